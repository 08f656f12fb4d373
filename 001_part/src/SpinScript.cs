/*
 * Yaws the object 100 degrees per second around world y, keeping its other angles.
 */
using UnityEngine;

[System.Serializable]
public class SpinScript : MonoBehaviour
{
	public virtual void Update()
	{
		float yValue;
		Vector3 vector;
		yValue = transform.eulerAngles.y + Time.deltaTime * 100;
		vector = transform.eulerAngles;
		vector.y = yValue;
		transform.eulerAngles = vector;
	}
}
