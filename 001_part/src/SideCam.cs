using UnityEngine;

[System.Serializable]
[AddComponentMenu("Camera-Control/Smooth Follow")]

public class SideCam : MonoBehaviour
{

	// The target we are following
	public Transform target;
	// The distance in the x-z plane to the target
	public float distance;
	// the height we want the camera to be above the target
	public float height;
	public float distance_forward = 1.5f;
	public float target_forward = 1.5f;
	public float heightDamping = 3.0f;
	public float rotationDamping = 3.0f;
	
	private Vector3 currentTargetPosition = new Vector3(0, 0, 0);
	private Vector3 currentPosition = new Vector3(0, 0, 0);
	private float currentDistance;
	private float currentHeight;
	private float current_target_forward = 0;
	private float current_distance_forward = 0;
	private float ORIGINAL_DISTANCE;
	private float ORIGINAL_HEIGHT;
	private float ORIGINAL_DISTANCE_FORWARD;
	private float ORIGINAL_TARGET_FORWARD;
	private float ORIGINAL_HEIGHT_DAMPING;
	private int culling_mask;
	private Vector3 cameraAdjust = new Vector3(0, 0, 0);
	private Vector3 targetAdjust = new Vector3(0, 0, 0);

	//specific camera controls
	public bool partner_mode = false;
	public bool sewer_mode = false;
	public bool idle_mode = false;
	public bool slide_mode = false;
	public bool wall_mode = false;
	public bool swing_mode = false;
	public bool run_mode = false;
	public float floorLevel = -2.5f;
	public float CAMERA_THRESHOLD; //the threshold the player needs to get out of threshold
	public float CAMERA_ADJUST; //How close to threshold the camera will get
	public float CAMERA_LIMIT; //The lowest the camera can be below the floor
	private PlayerDataFunctions playerData;
	private GameObject playerObject;
	
	//extra cam
	public Camera hudCam;
	
	//static instance of singleton
	[System.NonSerialized]
	public static SideCam instance = null;
	
	public virtual void Awake()
	{
		// A later Awake replaces the instance, and OnDestroy clears it whichever camera is
		// destroyed.
		SideCam.instance = this;
	}
	
	public virtual void OnDestroy()
	{
		SideCam.instance = null;
	}
	
	/// <summary>
	/// Unity writes serialized inspector values after the constructor runs, so these defaults only
	/// apply to fields that are not serialized.
	/// </summary>
	public SideCam()
	{
		distance_forward = 1.5f;
		target_forward = 1.5f;
		heightDamping = 3.0f;
		rotationDamping = 3.0f;
		currentTargetPosition = new Vector3(0, 0, 0);
		currentPosition = new Vector3(0, 0, 0);
		cameraAdjust = new Vector3(0, 0, 0);
		targetAdjust = new Vector3(0, 0, 0);
		floorLevel = -2.5f;
	}
	
    public static SideCam GetInstance()
    {
        return SideCam.instance;
    }
	
	//this needs to be called once by another script the first time the camera script is called.
	//better than calling it within functions repeadetly
	public virtual void Init()
	{
		// Init must run before the first LateUpdate, because LateUpdate dereferences playerData
		// and playerObject. It needs the player object to have a PlayerDataFunctions component.
		playerObject = PlayerDataFunctions.GetPlayerObject();
		target = ((PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions))).puppet;
		playerData = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
		
		currentTargetPosition = target.position + target.forward * distance_forward;
		// The starting position uses world +x like LateUpdate, so the first frame does not jump
		// sideways.
		currentPosition = target.position + new Vector3(1, 0, 0) * distance;
		
		cameraAdjust = currentPosition;
		targetAdjust = currentTargetPosition;

		transform.position = target.position + new Vector3(1,0,0) * distance;
		float wantedHeight = target.position.y + height;
		
		Vector3 eulerAngles = transform.position;
		eulerAngles.y = wantedHeight;
		transform.position = eulerAngles;
		
		transform.LookAt (new Vector3(currentTargetPosition.x, currentTargetPosition.y, currentTargetPosition.z));
		
		//these variables have to be here so that any other scripts lerping the camera
		//will have a reference to the camera settings
		currentDistance = distance;
		currentHeight = height;
		
		//instant local storage of initial script settings
		//no other way to do this other than call the scripting and find out
		//the initial vars, not good to hard code the original vars in here
		ORIGINAL_DISTANCE = distance;
		ORIGINAL_HEIGHT = height;
		ORIGINAL_DISTANCE_FORWARD = distance_forward;
		ORIGINAL_TARGET_FORWARD = target_forward;
		ORIGINAL_HEIGHT_DAMPING = heightDamping;
		
		//needed for the camera object to be set properly for the first time for
		//the lerping for things like height, distance, etc.
		current_target_forward = target_forward;
		current_distance_forward = distance_forward;
		
		//the initial layer settings of the camera
		culling_mask = this.gameObject.GetComponent<Camera>().cullingMask;
	}
	
	public virtual void LateUpdate()
	{
		// Early out if we don't have a target
		if (!target)
			return;
		
		//disable camera functions when in time wave
		if(playerData.time_wave_object)
			return;
		
		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y - 90;
		
		//target.position.y changes.  Watch out!! Only use for calculations with
		//property changing mind
		
		//normal camera adjust
		float wantedHeight = floorLevel + height;
		wantedHeight = target.position.y + height;
		
		if(slide_mode)
		{
			wantedHeight = target.position.y - height;
		}
		
		//when the player falls fast, place the camera below the target
		if(playerObject.GetComponent<Rigidbody>().velocity.y >= -4f)
		{
			
		}
		else
		{
			wantedHeight = target.position.y - height;
		}
		
		//keeping the lowest position of the camera lower than the "floorLevel"
		if(wantedHeight >= (floorLevel - CAMERA_ADJUST))
		{		

		}
		else//below bounds
		{
			// heightAdjust is negative here, so the offset above the target shrinks. With
			// floorLevel -2.5, CAMERA_ADJUST 1, height 2 and wantedHeight -4: heightAdjust is
			// -0.5, newHeight is 1.5, and the camera aims 1.5 above the target.
			float heightAdjust = wantedHeight - (floorLevel - CAMERA_ADJUST);
			float newHeight = height + heightAdjust;
			
			if(newHeight >= 0)
			{
				//prevent clamping
			}
			else
			{
				// The offset is floored at 0, so this branch never puts the camera below the
				// target itself.
				newHeight = 0;
			}
			wantedHeight = target.position.y + newHeight;

		}
		
		//keeping the highest position of the camera higher than the "floorLevel"
		if(wantedHeight <= (floorLevel + CAMERA_ADJUST))
		{		

		}
		else//above bounds
		{
			// This mirrors the low-side branch. The offset above the target is cut by the
			// overshoot but never goes below height - CAMERA_LIMIT.
			float heightAdjust = wantedHeight - (floorLevel + CAMERA_ADJUST);
			float newHeight = height - heightAdjust;
			
			if(newHeight >= (height - CAMERA_LIMIT))
			{
				//prevent clamping
			}
			else
			{
				newHeight = height - CAMERA_LIMIT;
			}
			wantedHeight = target.position.y + newHeight;

		}
		
		
		//final bounds check, lowest the camera can go
		if(wantedHeight >= floorLevel - 2)
		{		

		}
		else//below bounds
		{
			// These last two clamps run after the ones above and override them. With floorLevel
			// -2.5 and CAMERA_THRESHOLD 3, the final height always stays within -4.5 to 2.5.
			wantedHeight = floorLevel - 2;
		}
		
		//maximum height camera can go
		if(wantedHeight <= floorLevel + CAMERA_THRESHOLD + 2.0f)
		{		

		}
		else//above bounds
		{
			wantedHeight = floorLevel + CAMERA_THRESHOLD + 2.0f;
		}
		
		// Damp the rotation around the y-axis
		float eulerAngles = transform.eulerAngles.y;
		
		// Damp the height
		currentHeight = transform.position.y;
		
		//using Lerp to smoth the camera change= damping
		
		//applying angle changes
		eulerAngles = Mathf.LerpAngle (eulerAngles, wantedRotationAngle, rotationDamping * Time.deltaTime);
		
		//applying height changes
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		//applying distance settings
		currentDistance = Mathf.Lerp (currentDistance, distance, heightDamping * Time.deltaTime);
		
		current_target_forward = Mathf.Lerp (current_target_forward, target_forward, heightDamping * Time.deltaTime);
		//The positive or negative value forward/back of the target position relational to the distance
		current_distance_forward = Mathf.Lerp (current_distance_forward, distance_forward, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		var currentRotation = Quaternion.Euler (0, eulerAngles, 0);
		
		Vector3 pos;

		// Set the position of the camera on the x-z plane to:
		// distance meters beside the target
		
		Vector3 eulerAngle = transform.position;
		eulerAngle.y = currentHeight;
		transform.position = eulerAngle;
		
		pos = target.position + target.forward * current_target_forward;
		// The side offset is along world +x, not relative to the target, so the camera stays on
		// the same world side whichever way the target faces.
		transform.position = target.position + target.forward * current_distance_forward + new Vector3(1,0,0) * currentDistance;
		cameraAdjust = target.position + new Vector3(1,0,0) * currentDistance;
		
		// Set the height of the camera
		float newPositionHeight = currentHeight;

		eulerAngle = transform.position;
		eulerAngle.y = newPositionHeight;
		transform.position = eulerAngle;
			
		//For camera target position
		currentTargetPosition.x = Mathf.Lerp (currentTargetPosition.x, targetAdjust.x, 3 * Time.deltaTime);
		currentTargetPosition.z = Mathf.Lerp (currentTargetPosition.z, targetAdjust.z, 3 * Time.deltaTime);
		currentTargetPosition.y = Mathf.Lerp (currentTargetPosition.y, targetAdjust.y, 3 * Time.deltaTime);
		
		//LookAt is looking where the target forward is, not Quaternion 
		transform.LookAt (new Vector3(pos.x, currentHeight, pos.z));
	}
	
	//set damping value
	public virtual void SetDamping(float damp)
	{
		heightDamping = damp;
	}

	//return to origianl damping for camera
	//operation only if damping doesn't match original, prevents extra operations
	public virtual void ResetDamping()
	{
		// This only writes the field when the value differs; either way the result is the same.
		if(heightDamping != ORIGINAL_HEIGHT_DAMPING)
			heightDamping = ORIGINAL_HEIGHT_DAMPING;
	}
	
	public virtual void ResetDistance(bool snapFlag)
	{
		//prevents extra math operations
		if(distance != ORIGINAL_DISTANCE)
			distance = ORIGINAL_DISTANCE;
		//snaps camera to position instead of smooth moving transition
		if(snapFlag)
		{
			currentDistance = ORIGINAL_DISTANCE;
		}
		
	}
	
	//Hotswap appropriate settings for camera
	public virtual void ResetSettings(bool snapFlag)
	{
		
			distance = ORIGINAL_DISTANCE;
			height = ORIGINAL_HEIGHT;
			distance_forward = ORIGINAL_DISTANCE_FORWARD;
			target_forward = ORIGINAL_TARGET_FORWARD;
		
		
		//snaps camera to position instead of smooth moving transition
		if(snapFlag)
		{
			currentHeight = height;
			currentDistance = distance;
		}
	}
	
	//Hotswap appropriate settings for camera, with damping variable
	public virtual void SetCameraSettings(float targetDistance, float targetHeight, float targetDistanceForward, float targetTargetForward, float dampening, bool snapFlag)
	{
		// Damping is assigned after the overload runs, so the passed dampening is the value that
		// stays.
		SetCameraSettings(targetDistance, targetHeight, targetDistanceForward, targetTargetForward, snapFlag);
		heightDamping = dampening;
	}
	
	//Hotswap appropriate settings for camera
	public virtual void SetCameraSettings(float targetDistance, float targetHeight, float targetDistanceForward, float targetTargetForward, bool snapFlag)
	{
		
		distance = targetDistance;
		height = targetHeight;
		distance_forward = targetDistanceForward;
		target_forward = targetTargetForward;
		
		
		//snaps camera to position instead of smooth moving transition
		if(snapFlag)
		{
			currentHeight = height;
			currentDistance = distance;
		}
	}
	
	//controls for closing and restoring camera settings
	public virtual void ResetSettings(bool targetDistance, bool targetHeight, bool targetDistanceForward, bool targetTargetForward, bool snapFlag)
	{
		if(targetDistance)
			distance = ORIGINAL_DISTANCE;
		if(targetHeight)
			height = ORIGINAL_HEIGHT;
		if(targetDistanceForward)
			distance_forward = ORIGINAL_DISTANCE_FORWARD;
		if(targetTargetForward)
			target_forward = ORIGINAL_TARGET_FORWARD;
		
		//snaps camera to position instead of smooth moving transition
		if(snapFlag)
		{
			currentHeight = height;
			currentDistance = distance;
		}
	}
		
	//Setcamera culling mask
	public virtual void SetMask(int mask)
	{
		this.gameObject.GetComponent<Camera>().cullingMask = mask;
	}
	
	//Restore camera original culling mask
	public virtual void RestoreMask()
	{
		this.gameObject.GetComponent<Camera>().cullingMask = culling_mask;
	}
	
	//sync the current camera values to the given object
	public virtual void UpdateCurrentTarget(GameObject obj)
	{
		// currentDistance becomes the straight-line 3D distance to obj, while the other values are
		// y or z differences measured from the player object.
		currentDistance = Vector3.Distance(obj.transform.position, this.gameObject.transform.position);
		currentHeight = this.gameObject.transform.position.y - playerObject.transform.position.y;
		current_target_forward = obj.transform.position.z - playerObject.transform.position.z;
		current_distance_forward = this.gameObject.transform.position.z - playerObject.transform.position.z;
	}
	
	public virtual void ReturnToNormalCamera()
	{
		this.enabled = true;
		// ResetSettings(true) snaps distance and height to their originals instead of easing back.
		ResetSettings(true);
	}

	public virtual void Main()
	{

	}
}
