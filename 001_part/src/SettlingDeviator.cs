using System;
using UnityEngine;

/// <summary>
/// Jolts an object when it is hit and lets it settle back: DrivingBoss knocks Baxter off his pose
/// by a number of degrees per hit (small for a cannon shot, large for a mouser). Deviations add up
/// and then decay toward the rest pose at settleSpeed; Reset snaps straight back.
/// </summary>
[Serializable]
public class SettlingDeviator : MonoBehaviour
{
	/// <summary>
	/// Local axes the deviation tips around, scaled by the deviation in degrees.
	/// </summary>
	public Vector3 deviationAxis = new Vector3(-1f, 0f, 0f);

	/// <summary>
	/// Fraction of the remaining deviation removed per second, e.g. 4 takes about a quarter of a
	/// second to lose most of it.
	/// </summary>
	public float settleSpeed = 4f;

	/// <summary>
	/// Below this many degrees the object counts as settled and is put back exactly.
	/// </summary>
	public float settledThreshold = 0.01f;

	private float deviation;
	private Vector3 restEulerAngles;
	private bool hasRest;

	public virtual void Awake()
	{
		StoreRest();
	}

	private void StoreRest()
	{
		if (!hasRest)
		{
			restEulerAngles = transform.localEulerAngles;
			hasRest = true;
		}
	}

	public virtual void ApplyDeviation(float degrees)
	{
		StoreRest();
		deviation += degrees;
		ApplyPose();
	}

	public virtual void Reset()
	{
		StoreRest();
		deviation = 0f;
		transform.localEulerAngles = restEulerAngles;
	}

	public virtual void Update()
	{
		if (deviation == 0f)
		{
			return;
		}
		deviation = Mathf.Lerp(deviation, 0f, Mathf.Clamp(Time.deltaTime * settleSpeed, 0f, 1f));
		if (Mathf.Abs(deviation) < settledThreshold)
		{
			deviation = 0f;
		}
		ApplyPose();
	}

	private void ApplyPose()
	{
		transform.localEulerAngles = restEulerAngles + deviationAxis * deviation;
	}
}
