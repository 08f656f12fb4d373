/*
 * Shakes the camera with a spring by moving it along its own up axis each frame by the spring's
 * current position.
 */
using UnityEngine;

[System.Serializable]
public class SOLRALIOCamera : MonoBehaviour{
	
	public Spring spring;
	Vector3 shakeCameraOffset = new Vector3(0, 0, 0);
	
	public void Update()
	{
		//begin spring stuff
		if( shakeCameraOffset.x != 0 || shakeCameraOffset.y != 0 || shakeCameraOffset.z != 0 )
		{
			// Last frame's offset is taken off first, so offsets never build up and the camera
			// goes back to its base spot once the spring rests.
			transform.position = transform.position - shakeCameraOffset;
			shakeCameraOffset = new Vector3(0, 0, 0);
		}

		float distance = spring.GetPosition();
		if( distance != 0 )
		{
			shakeCameraOffset = transform.up * distance;
		}
		
		if( shakeCameraOffset.x != 0 || shakeCameraOffset.y != 0 || shakeCameraOffset.z != 0 )
		{
			transform.position = transform.position + shakeCameraOffset;
		}
		//end spring stuff
	}
	
	public void ShakeCamera(){
		// The default kick is a force of 3.
		ShakeCamera(3f);
	}
	
	public void ShakeCamera(float force){
		spring.AddForce(force);
	}
}
