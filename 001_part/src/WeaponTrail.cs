using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A swoosh trail behind a moving object (the player's body, the swords, the vehicle's puck).
/// While emitting it samples the object's position each frame; each sample lives for time
/// seconds, so a longer time gives a longer trail (PlayerDataFunctions ties it to the speed
/// meter). color1 is the trail's colour.
/// </summary>
[Serializable]
public class WeaponTrail : MonoBehaviour
{
	public float time = 0.5f;
	public Color color1 = Color.white;

	/// <summary>
	/// A new sample is taken only after the object has moved this far from the last one.
	/// </summary>
	public float minVertexDistance = 0.1f;

	public bool emit = true;

	private class TrailSample
	{
		public Vector3 position;
		public float time;
	}

	private List<TrailSample> samples = new List<TrailSample>();

	/// <summary>
	/// Turning emission off lets the existing trail fade out on its own.
	/// </summary>
	public virtual void Enable(bool enable)
	{
		emit = enable;
	}

	/// <summary>
	/// Drops the whole trail at once, so an object that jumps does not draw a streak across.
	/// </summary>
	public virtual void Reset()
	{
		samples.Clear();
	}

	public virtual void LateUpdate()
	{
		float now = Time.time;
		while (samples.Count > 0 && now - samples[0].time > time)
		{
			samples.RemoveAt(0);
		}
		if (!emit)
		{
			return;
		}
		Vector3 position = transform.position;
		if (samples.Count == 0 || Vector3.Distance(samples[samples.Count - 1].position, position) >= minVertexDistance)
		{
			TrailSample sample = new TrailSample();
			sample.position = position;
			sample.time = now;
			samples.Add(sample);
		}
	}
}
