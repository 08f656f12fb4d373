using System;
using UnityEngine;

/// <summary>
/// The distant city skyline behind the rooftop run. Once Init gives it the player, it moves
/// along the run (z) with the player, scaled by followFactor, so the skyline never runs out and
/// drifts back slowly for a parallax feel. PlayerController enables it only while the runner is
/// active; CleanUp lets go of the player before a level change.
/// </summary>
[Serializable]
public class SkylineManager : MonoBehaviour
{
	[NonSerialized]
	private static SkylineManager instance;

	/// <summary>
	/// 1 keeps the skyline at a fixed distance from the player; 0.9 lets it fall back a tenth of
	/// the distance run.
	/// </summary>
	public float followFactor = 0.9f;

	private Transform player;
	private float playerStartZ;
	private Vector3 startPosition;

	public static SkylineManager GetInstance()
	{
		return instance;
	}

	public virtual void Awake()
	{
		instance = this;
		startPosition = transform.position;
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public virtual void Init(GameObject playerObject)
	{
		player = playerObject != null ? playerObject.transform : null;
		startPosition = transform.position;
		if (player != null)
		{
			playerStartZ = player.position.z;
		}
	}

	public virtual void LateUpdate()
	{
		if (player == null)
		{
			return;
		}
		Vector3 position = startPosition;
		position.z = startPosition.z + (player.position.z - playerStartZ) * followFactor;
		transform.position = position;
	}

	/// <summary>
	/// Stops following and leaves the skyline where it was placed, ready for the next Init.
	/// </summary>
	public virtual void CleanUp()
	{
		player = null;
		transform.position = startPosition;
	}
}
