/*
 * Each frame turns toward transformToFollow, then restores the local x and z Euler angles captured
 * in Start, so only the y rotation follows the target.
 */
using UnityEngine;

[System.Serializable]
public class RotateToFollowPlayer : MonoBehaviour
{
	[SerializeField]
	private Transform	transformToFollow;
	
	private Transform	ourTransform;
	
	private Vector3		initialRotation;
	
	public RotateToFollowPlayer()
	{
		initialRotation = Vector3.zero;
	}
	
	public virtual void Start()
	{
		ourTransform = transform;
		initialRotation = ourTransform.localEulerAngles;
	}
	
	public virtual void Update()
	{
		ourTransform.LookAt(transformToFollow);
		Vector3 temp = ourTransform.localEulerAngles;
		temp.x = initialRotation.x;
		temp.z = initialRotation.z;
		ourTransform.localEulerAngles = temp;
	}
}
