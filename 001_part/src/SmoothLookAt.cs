using System;
using UnityEngine;

/// <summary>
/// Turns the camera toward target every frame. With smooth on it eases there, closing a share of
/// the remaining turn set by damping each second, so CameraMovement can make the turn quick or
/// lazy by changing damping; with smooth off it snaps.
/// </summary>
[Serializable]
public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;

	public virtual void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 toTarget = target.position - transform.position;
		if (toTarget == Vector3.zero)
		{
			return;
		}
		Quaternion look = Quaternion.LookRotation(toTarget);
		if (smooth)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * damping);
		}
		else
		{
			transform.rotation = look;
		}
	}
}
