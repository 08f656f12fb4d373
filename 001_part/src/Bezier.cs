using System;
using UnityEngine;

/// <summary>
/// A cubic Bezier curve from p0 to p3. The two middle arguments are handles relative to their
/// end: the first control point is p0 + p1 and the second is p3 + p2. VanController passes the
/// branch centre minus the start as p1 and a zero p2, so a turn bends toward the centre and runs
/// straight into the destination.
/// </summary>
[Serializable]
public class Bezier
{
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;

	public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
	{
		p0 = v0;
		p1 = v1;
		p2 = v2;
		p3 = v3;
	}

	/// <summary>
	/// t runs from 0 (p0) to 1 (p3).
	/// </summary>
	public virtual Vector3 GetPointAtTime(float t)
	{
		Vector3 b0 = p0;
		Vector3 b1 = p0 + p1;
		Vector3 b2 = p3 + p2;
		Vector3 b3 = p3;
		float u = 1f - t;
		return b0 * (u * u * u) + b1 * (3f * u * u * t) + b2 * (3f * u * t * t) + b3 * (t * t * t);
	}
}
