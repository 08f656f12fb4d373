using System;
using UnityEngine;

/// <summary>
/// Side-on follow camera. It sits `distance` units along world +X from the target, so the offset
/// ignores which way the target faces.
/// </summary>
[Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]
public class FollowCam : MonoBehaviour {
	
	/// <summary>
	/// Must be assigned before Start runs, because Start reads it without the null check that
	/// LateUpdate has.
	/// </summary>
	public Transform target;
	public float distance = 10;
	public float height = 5;
	public float heightDamping = 2;
	public float rotationDamping = 3;
	
	// Use this for initialization
	public void Start () {
	float wantedRotationAngle;
		float wantedHeight;
	float currentRotationAngle;
		float currentHeight;
		Quaternion currentRotation;
	
		wantedRotationAngle  = target.eulerAngles.y - 90;
		wantedHeight  = target.position.y + height;
		
		currentRotationAngle  = transform.eulerAngles.y;
		currentHeight         = transform.position.y;
	
		currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	
		transform.position = target.position;
		// Set the position of the camera on the x-z plane to:
	    // distance meters behind the target
		transform.position = target.position + Vector3.right * distance;
	
		// Set the height of the camera
		Vector3 position = transform.position;
		// Start snaps straight to the target height plus `height`. Only LateUpdate damps the
		// height.
		position.y = wantedHeight;
		transform.position = position;
		
		// Always look at the target	
		transform.LookAt (new Vector3(target.position.x, target.position.y+0.3f, target.position.z));
	
	}
	
	// Update is called once per frame
	public void LateUpdate () {
	// Runs in LateUpdate so the target has finished moving for this frame before the camera
	// follows it.
	float wantedRotationAngle;
		float wantedHeight;
	float currentRotationAngle;
		float currentHeight;
		Quaternion currentRotation;
		
		// Early out if we don't have a target
		if (!target)
			return;
	
		wantedRotationAngle  = target.eulerAngles.y - 90;
		wantedHeight  = target.position.y + height;
		
		currentRotationAngle  = transform.eulerAngles.y;
		currentHeight         = transform.position.y;
	
		// Damp the rotation around the y-axis
		currentRotationAngle  = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);
	
		// Damp the height
		currentHeight  = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);
	
		currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
	
		transform.position = target.position;
		// Set the position of the camera on the x-z plane to:
	    // distance meters behind the target
		transform.position = target.position + Vector3.right * distance;
	
		// Set the height of the camera
		Vector3 position = transform.position;
		// The damped height moves heightDamping*deltaTime of the remaining gap each frame, e.g.
		// 2*0.016 closes about 3%. Mathf.Lerp clamps a factor above 1, so a very long frame snaps
		// to the target height.
		position.y = currentHeight;
		transform.position = position;
		
		// Always look at the target	
		transform.LookAt (new Vector3(target.position.x, target.position.y+0.3f, target.position.z));
	
	}
	
	public void Main () {
		
	}
}
