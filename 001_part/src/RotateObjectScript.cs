/*
 * Turns the object by axis_speed degrees per second on each local axis, independent of frame rate.
 */
using UnityEngine;

[System.Serializable]
public class RotateObjectScript : MonoBehaviour
{
	public Vector3 axis_speed;

	public RotateObjectScript()
	{
		axis_speed = new Vector3(0, 0, 0);
	}

	public virtual void Start()
	{

	}

	public virtual void Update()
	{
		transform.localEulerAngles = (transform.localEulerAngles + (axis_speed * Time.deltaTime));
	}
}
