/*
 * Mounts the player character on a van and moves a camera control point between several mount
 * transforms. MoveToVanRiding parents the character to the van's mount point, hands it to the van
 * and keeps snapping it to zero for a few frames. The setTo...Camera methods reparent the control
 * point and record its starting local pose, and Update then eases that pose to zero under the new
 * mount over the requested time. Objects attached to the control point follow these transitions.
 */
using UnityEngine;
using System.Collections;

public class DrivingCharacterController : MonoBehaviour
{
    [System.NonSerialized]
    public static DrivingCharacterController Instance;
    [SerializeField]
    Transform normalCameraMount,regularDrivingCameraMount,turtleTimeDrivingCameraMount,gateDrivingCameraMount,jumpingApexCameraMount,lerpingCameraControlPoint;

    Transform ourTransform;
    /// <summary>
    /// Start time and length of the current camera transition, read by Update. Both begin at zero,
    /// so the first Update takes the finalize branch and snaps the control point onto its mount.
    /// </summary>
    float lastCameraChangeStartTime;
    float lastCameraChangeDuration;
    Vector3 lastCameraStartPosition = Vector3.zero;
    Vector3 lastCameraStartRotatation = Vector3.zero;
    Quaternion lastCameraStartQuaterion = Quaternion.identity;

    /// <summary>
    /// Lets Update snap the control point once after a transition ends instead of every frame; each
    /// setUpCameraChange clears it.
    /// </summary>
    bool hasFinalizedPosition = false;
    public void	Awake () {
        Instance = this;
    }

    public void LockToVan(VanController vanController){
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        ourTransform = transform;	
        ourTransform.parent = vanController.characterMountPoint;
        ourTransform.localPosition = Vector3.zero;
        ourTransform.localRotation = Quaternion.identity;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
    
    public void MoveToVanRiding(VanController vanController){
        StartCoroutine(handleMoveToVanRiding(vanController));
    }
    /// <summary>
    /// All the work happens in the first frame, and the yield break then ends the coroutine.
    /// </summary>
    public IEnumerator handleMoveToVanRiding(VanController vanController){
        enabled = true;
        ourTransform = transform;	
        ourTransform.parent = vanController.characterMountPoint;
        ourTransform.localPosition = Vector3.zero;
        ourTransform.rotation = Quaternion.identity;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        instantlyGoToNormalCamera();
        GetComponent<Rigidbody>().useGravity = false;
		
        // The side camera is handed over only when one exists: it is parented to the normal mount,
        // sent StartZeroing with 1 and disabled, and the van is pointed at the same mount.
        if (SideCam.instance != null) {
            Transform sideCamTransform = SideCam.instance.transform;
            sideCamTransform.parent = normalCameraMount;
            sideCamTransform.SendMessage("StartZeroing", 1f);
            SideCam ourSideCam = (SideCam) sideCamTransform.GetComponent(typeof(SideCam));
            ourSideCam.enabled = false;
            VanController.Instance.drivingCameraMountPoint = normalCameraMount;			
        }
		
		
        vanController.setDrivingCharacter(this);
        GetComponent<Collider>().isTrigger = true;	
        // Needs ourTransform, which was set a few lines above.
        StartCoroutine("setUsBackToZeroRepeatedly");

        yield break;
    }

    /// <summary>
    /// The body runs five times, once when started and once in each of the next four frames, each
    /// time clearing velocity and resetting local position and world rotation.
    /// </summary>
    IEnumerator setUsBackToZeroRepeatedly(){
        int timesZeroedPosition = 0;
        while(timesZeroedPosition < 5){
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            ourTransform.localPosition = Vector3.zero;
            ourTransform.rotation = Quaternion.identity;
            timesZeroedPosition++;
            yield return null;
        }
    }

    public void setToNormalDrivingCamera(float changeTime){
        setUpCameraChange(regularDrivingCameraMount,changeTime);
    }
    
    public void setToTurtleTimeCamera(float changeTime){
        setUpCameraChange(turtleTimeDrivingCameraMount,changeTime);
    }

    public void setToJumpingCamera(float changeTime){
        setUpCameraChange(jumpingApexCameraMount,changeTime);
    }
    
    public void setToGateCamera(float changeTime){
        setUpCameraChange(gateDrivingCameraMount,changeTime);
    }

    public void instantlyGoToNormalCamera(){
        lerpingCameraControlPoint.parent = regularDrivingCameraMount;
        lerpingCameraControlPoint.localPosition = Vector3.zero;
        lerpingCameraControlPoint.localEulerAngles = Vector3.zero;
    }

    public void instantlyGoToTurtleTimeCamera(){
        lerpingCameraControlPoint.parent = turtleTimeDrivingCameraMount;
        lerpingCameraControlPoint.localPosition = Vector3.zero;
        lerpingCameraControlPoint.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Reparents first and then reads the local pose, so the recorded start values are relative to
    /// the new mount. Example: changeTime 0.5 started at time 10 gives Update an elapsed time of
    /// 0.25 at time 10.25, and from 10.5 on the pose is snapped to zero once.
    /// </summary>
    void setUpCameraChange(Transform newParent, float changeTime){
        lerpingCameraControlPoint.reparentObject(newParent);
        lastCameraChangeStartTime = Time.time;
        lastCameraChangeDuration = changeTime;
        hasFinalizedPosition = false;
		
        lastCameraStartPosition = lerpingCameraControlPoint.localPosition;
        lastCameraStartRotatation = lerpingCameraControlPoint.localEulerAngles;
        lastCameraStartQuaterion = lerpingCameraControlPoint.localRotation;
    }

    public void Update(){
        float timeSinceCameraChangeStarted = Time.time - lastCameraChangeStartTime;
        // During a transition both angles and position are interpolated from the recorded start
        // values toward zero, using elapsed time over duration.
        if(timeSinceCameraChangeStarted < lastCameraChangeDuration){
            if(Vector3.Dot(lerpingCameraControlPoint.localEulerAngles,Vector3.zero) < 0.99f){
                lerpingCameraControlPoint.localEulerAngles = ComplexGuiUtilities.SlerpEulerAnglesBetween(lastCameraStartRotatation,Vector3.zero,timeSinceCameraChangeStarted,lastCameraChangeDuration);
            }
            lerpingCameraControlPoint.localPosition = ComplexGuiUtilities.LerpBetween(lastCameraStartPosition,Vector3.zero,timeSinceCameraChangeStarted,lastCameraChangeDuration);
        } else if(!hasFinalizedPosition){
            hasFinalizedPosition = true;
            lerpingCameraControlPoint.localEulerAngles = Vector3.zero;
            lerpingCameraControlPoint.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The offset is local to the control point, so the object keeps that place relative to the
    /// camera while the control point moves between mounts.
    /// </summary>
    public void parentObjectInFrontOfCamera(Transform toParent, Vector3 positionOffset){
        toParent.reparentObject(lerpingCameraControlPoint);
        toParent.localRotation = Quaternion.identity;
        toParent.localPosition = positionOffset;
    }
}
