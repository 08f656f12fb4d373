/*
 * Drives the van straight along its own forward axis each frame and keeps count of how far it has
 * gone. Speed is normal, post-collision while a countdown runs, or turtle time, which wins over
 * both; other code switches between these through the public methods and the static Instance set
 * in Awake. The component disables itself in Start, so the van moves only after startDriving or
 * startTurtleTime. A coroutine reports distance gained to matching distance challenges once a
 * second, and a snapshot can save and restore the van's pose and the distance meter.
 */
using UnityEngine;
using System.Collections;

public class VanDriver : MonoBehaviour
{
	Transform ourTransform;
	public float normalDrivingSpeed = 20;
	public float turtleTimeSpeed = 30;
	public float postCollisionDrivingSpeed = 10;
    /// <summary>
    /// Seconds of post-collision speed left; Update counts this down, and it can end slightly below
    /// zero.
    /// </summary>
    float slowDownTimeRemaining;//slowing down after a crash
    bool isInTurtleTime = false;
	float distanceTraveled = 0;
    [System.NonSerialized]
    public static VanDriver Instance;
    #region Challenge Variables
    bool trackingChallenges = false;
    float currentDistance = 0;
    float previousDistance = 0;
    #endregion
    Vector3 startOfPatternPosition = Vector3.zero;
    Quaternion startOfPatternOrientation = Quaternion.identity;
    float startOfPatternDistanceMeterDisplay;

	void Awake()
	{
        Instance = this;
	}

    void OnDestroy()
    {
        Instance = null;
    }

	// Use this for initialization
	void Start ()
	{
        ourTransform = transform;
		normalDrivingSpeed = GameDataManager.Instance().floatConstants["NORMAL_VAN_DRIVING_SPEED"];
		turtleTimeSpeed = GameDataManager.Instance().floatConstants["TURTLE_TIME_VAN_DRIVING_SPEED"];
		postCollisionDrivingSpeed = GameDataManager.Instance().floatConstants["POST_COLLISION_VAN_DRIVING_SPEED"];
		enabled = false;
        foreach(Challenge activeChallenge in ChallengeManager.Instance().ActiveChallengeList)
        {
            // The flag stops a second coroutine from starting when several challenges match.
            if(activeChallenge.ChallengeType == ChallengeTypes.DISTANCE && activeChallenge.KeyValue == "driveDistance" && !trackingChallenges)
            {
                trackingChallenges = true;
                StartCoroutine("HandleChallengeTracking");
            }
        }
	}

    //use update to propel the VanVehicle forward
	void Update ()
	{
		float speed = normalDrivingSpeed;
        if (slowDownTimeRemaining > 0)
        {
            slowDownTimeRemaining -= Time.deltaTime;
			speed = postCollisionDrivingSpeed;
		}
		
        // Turtle time overrides post-collision speed, though the countdown above keeps running in
        // the meantime.
        if (isInTurtleTime)
            speed = turtleTimeSpeed;
        float distance = speed * Time.deltaTime;
        Vector3 curPosition = ourTransform.position;
        Vector3 forwardVector = ourTransform.forward;

        curPosition += distance * forwardVector;
        ourTransform.position = curPosition;//move Van forward in its own forward direction
        distanceTraveled += distance;
	}

    public IEnumerator HandleChallengeTracking()
    {
        while (trackingChallenges)
        {
            currentDistance = distanceTraveled;
            float diff = currentDistance - previousDistance;
            // Only whole units are sent: a gain of 20.7 reports 20, and the fraction is dropped
            // because previousDistance moves to the full value.
            if (currentDistance > previousDistance)
            {
                //send stat updates
                foreach(Challenge challenge in ChallengeManager.Instance().ActiveChallengeList)
                {
                    if (challenge.ChallengeType == ChallengeTypes.DISTANCE && challenge.KeyValue == "driveDistance")
                        ChallengeManager.Instance().ProgressWithValue(challenge.id, (int)diff);
                }
                previousDistance = currentDistance;
            }
            yield return new WaitForSeconds(1f);
        }
    }
    #region Public Methods
    public virtual void stopDriving()
	{
		enabled = false;
	}
	
	public virtual void startDriving()
	{
		enabled = true;
	}
	
	public virtual void slowDownToZero(float time)
	{
		StartCoroutine(slowDown(time));
	}
	
	public virtual IEnumerator slowDown(float time)
	{
		float t = 0;
		float startingSpeed = normalDrivingSpeed;
		// Speed falls linearly from its starting value to 0 over about time seconds; with time 2,
		// t rises by deltaTime/2 each frame.
		while (t<=1)
		{
			normalDrivingSpeed = Mathf.Lerp(startingSpeed,0,t);
			t += Time.deltaTime / time;
			yield return null;
		}
		stopDriving();
		// Putting the speed back after stopping lets the next startDriving run at the original
		// speed.
		normalDrivingSpeed = startingSpeed;
	}
	
	public virtual void startTurtleTime()
	{
		startDriving();
		isInTurtleTime = true;
	}
	
	public virtual void endTurtleTime()
	{
		isInTurtleTime = false;
	}
	
	public virtual void goToPostCollisionSpeed(float timeForCollision)
	{
		slowDownTimeRemaining = timeForCollision;
	}

    public virtual void increasePostCollisionTime(float timeForCollision)
    {
        // A finished or negative countdown is replaced rather than added to; an active countdown
        // of 0.5 plus 2 becomes 2.5.
        if (slowDownTimeRemaining <= 0)
            slowDownTimeRemaining = timeForCollision;
        
        else
            slowDownTimeRemaining += timeForCollision;
            
    }
	
	public virtual float getCurrentSpeed()
	{
		// Post-collision speed is not reflected here.
		return isInTurtleTime ? turtleTimeSpeed : normalDrivingSpeed;
	}
	
	public virtual float getInitialDrivingSpeed()
	{
		return normalDrivingSpeed;
	}

	public virtual float getDistanceTraveled()
	{
		return distanceTraveled;
	}

    public virtual void TakeSnapshot()
    {
        startOfPatternPosition = ourTransform.position;
        startOfPatternOrientation = ourTransform.rotation;
        startOfPatternDistanceMeterDisplay = DistanceTraveledScript.Distance;
    }

    public virtual void ResetToSnapshot()
    {
        ourTransform.position = startOfPatternPosition;
        ourTransform.rotation = startOfPatternOrientation;
        // distanceTraveled is not rolled back; only the position, the rotation and the meter
        // display are.
        DistanceTraveledScript.Distance = startOfPatternDistanceMeterDisplay;
    }
    #endregion
}
