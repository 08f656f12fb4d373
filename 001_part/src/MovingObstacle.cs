using UnityEngine;
using System.Collections;

/// <summary>
/// Parked car that slides toward its resting spot as the player nears, then drives on past at the
/// speed it used on approach.
/// </summary>
[System.Serializable]
public class MovingObstacle : MonoBehaviour 
{
    private Transform ourTransform = null;

    private Vector3 initialPosition = Vector3.zero;
    private Vector3 finalPosition = Vector3.zero;


    private float distanceWeAreToMove;
    
    private bool  startedMoving;
    private bool passedByPlayer;

    private float playerDistanceToStartDrivingAt = 50;
    private float playerDistanceToConvertToNormalDriveAt = 9;

    /// <summary>
    /// Recorded when driving starts, not read afterward in this script.
    /// </summary>
    private float playerDistanceWeStartedDrivingAt = 50;

    private float startedDrivingTime;

    private float impliedContinueDrivingSpeed;

    private float lastDistanceToPlayer = 0;

    private Transform characterTransform;

    private float pauseStartTime;

    public virtual void Awake()
    {

        ourTransform = transform;
        characterTransform = VanController.Instance.transform;
    }

    public virtual void Setup(float distanceWeAreToMove)
    {
        this.distanceWeAreToMove = distanceWeAreToMove;

        // The trigger distance is never shorter than the travel distance, keeping the lerp range
        // below positive when travel exceeds the constant.
        playerDistanceToStartDrivingAt = Mathf.Max(GameDataManager.Instance().floatConstants["CAR_DRIVING_START_DISTANCE"], distanceWeAreToMove);

        SetMovePositions();
    }

    private void SetMovePositions()
    {
        finalPosition = ourTransform.position;
        // The car starts distanceWeAreToMove ahead along its forward and moves backward toward
        // where it was placed.
        initialPosition = ourTransform.position + ourTransform.forward * distanceWeAreToMove;

        ourTransform.position = initialPosition;
    }


	
	// Update is called once per frame
	protected virtual void Update () 
    {
        //if we were determined to have passed by the player
        if (passedByPlayer == true)
        {
            ourTransform.position -= ourTransform.forward * impliedContinueDrivingSpeed * Time.deltaTime;
        }
        else
        {
            //if the character is null, get out
            if (characterTransform == null)
            {
                return;
            }

            //get the absolute value of the distance to the player

            float distanceToPlayer = (Mathf.Abs(Mathf.Abs(finalPosition.x) - Mathf.Abs(characterTransform.position.x)) + Mathf.Abs(Mathf.Abs(finalPosition.z) - Mathf.Abs(characterTransform.position.z)));

            bool sideToSide = (ourTransform.forward == characterTransform.forward);


            lastDistanceToPlayer = distanceToPlayer;


            //if the car is gonna move, move it - driving towards us or away from us
            //stop the driving so it can actually drive away from us
            if (startedMoving == true)
            {
                //if we aren't close enough to the player to continue driving
                //just move based on percentage till we are in the right range
                if (distanceToPlayer > playerDistanceToConvertToNormalDriveAt)
                {
                    // Position follows player distance, not time: at 9 units away it reaches
                    // finalPosition, at the start distance it sits at initialPosition.
                    ourTransform.position = ComplexGuiUtilities.LerpBetween(finalPosition, initialPosition, distanceToPlayer - playerDistanceToConvertToNormalDriveAt, playerDistanceToStartDrivingAt - playerDistanceToConvertToNormalDriveAt);
                }
                //if we are close enough then do the drive by
                else
                {
                    passedByPlayer = true;

                    float time = Time.time - startedDrivingTime;

                    // Average approach speed, e.g. 30 units over 3 seconds gives 10 units per
                    // second for the drive-past.
                    impliedContinueDrivingSpeed = (distanceWeAreToMove / time);

                    ourTransform.position -= ourTransform.forward * impliedContinueDrivingSpeed * Time.deltaTime;


                    // Only this script is destroyed after 2 seconds, halting movement while the
                    // car object stays.
                    StartCoroutine(DelayedDestroyScript(2.0f));
                }


            }
            else
            {
                //once the player is close enough, start moving
                if (distanceToPlayer <= playerDistanceToStartDrivingAt)
                {
                    //find the percent we should be between the two positions
                    float percent = ((playerDistanceToStartDrivingAt - distanceToPlayer) / playerDistanceToStartDrivingAt);


                    //drive that straight percent we want to start off at
                    float startingMoveWay = percent * distanceWeAreToMove;

                    //move the position forward by the distance
                    ourTransform.position -= ourTransform.forward * startingMoveWay; ;


                    //record the distance we saved at
                    playerDistanceWeStartedDrivingAt = distanceToPlayer - startingMoveWay;




                    //flag the started moving
                    startedMoving = true;

                    // Start time feeds the drive-past speed, so pauses shift it forward in
                    // SetPaused.
                    startedDrivingTime = Time.time;
                }
            }
        }
	}    
    

    public virtual IEnumerator DelayedDestroyScript(float time)
    {

        yield return new WaitForSeconds(time);
        Destroy(this);
        yield break;
    }

    public virtual void SetPaused(bool goToPause)
    {
        enabled = !goToPause;

        if (goToPause == true)
        {
            //don't pause multiple times
            if (pauseStartTime == 0)
            {
                pauseStartTime = Time.time;
            }
        }
        else
        {
            //if we haven't set a pause start time, this has already been called 
            if (pauseStartTime > 0)
            {
                //the time passed in
                float pauseTotalTime = Time.time - pauseStartTime;

                startedDrivingTime += pauseTotalTime;

                pauseStartTime = 0;
            }
            else
            {
                // Unpausing without a recorded pause resets the start time to now.
                startedDrivingTime = Time.time;
            }
        }
    }

    public virtual void ConfirmPositions()
    {
        initialPosition = ourTransform.position;
        // Resets the path to run from the current spot to the parent's position.
        finalPosition = ourTransform.parent.position;
    }
}
