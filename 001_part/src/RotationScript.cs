/*
 * Each frame adds speed degrees of yaw, so spin rate follows frame rate; pitch stays at Angle.
 */
using UnityEngine;

[System.Serializable]
public class RotationScript : MonoBehaviour
{
	public float Spin;
	public float Angle;
	public float speed;

	public RotationScript()
	{
		Spin = 90;
		Angle = 270;
		speed = 5f;
	}

	public virtual void Start()
	{

	}

	public virtual void Update()
	{
		Spin = (Spin + speed);
		transform.eulerAngles = new Vector3(Angle, Spin, 0);
	}
}
