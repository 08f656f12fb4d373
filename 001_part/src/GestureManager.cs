/*
 * Reads device shake and single-finger swipes and taps once per frame and holds the results for
 * other objects to poll. Shake strength passes through a low-pass filter. Once it stays above a
 * threshold long enough, the van's attached enemies are told that a jump started. One touch at a
 * time is tracked by finger id, and its travel from the start point sets horizontal and vertical
 * directions. A short touch with no direction becomes a tap when it ends, and callers consume a
 * direction or tap so it is not acted on twice.
 */
using System;
using System.Linq;
using UnityEngine;

public class GestureManager : MonoBehaviour
{

    /// <summary>
    /// Seconds the filtered shake must stay above shakeThreshold. Start replaces both values from
    /// game constants.
    /// </summary>
    float	timeToShakeIt = 0.5f;
    float	shakeTime;
    float	shakeThreshold = 25.0f;

    [NonSerialized]
    public static GestureManager Instance;
    void Awake () {
        Instance = this;
    }

    [SerializeField]
    float	horizontalMinimumDistance = 0.25f;

    [SerializeField]
    float	verticalMinimumDistance = 0.25f;

    [NonSerialized]
    static int NO_TOUCH = -2; // Unity returs fingerId 0 as the initial touch
    int currentlyWatchingTap = NO_TOUCH;
    Vector2 initialTouchPosition = Vector2.zero;
    Vector2 lastTouchPosition = Vector2.zero;
    float touchStartTime = 0;
    bool hasTap = false;
    Direction horizontalMovement = Direction.NO_DIRECTION;
    Direction verticalMovement = Direction.NO_DIRECTION;

    public void	Start() {
        timeToShakeIt = GameDataManager.Instance().floatConstants["SHAKE_TIME"];
        if(!TSGame.GetInstance().IsTablet())
            shakeThreshold = GameDataManager.Instance().floatConstants["SHAKE_THRESHOLD"];
        else
            shakeThreshold = GameDataManager.Instance().floatConstants["SHAKE_THRESHOLD_TABLET"];

        if(Screen.dpi > 0){
            // The serialized distances are taken as inches and turned into pixels; at 326 dpi, 0.25
            // becomes 81.5. When dpi is unknown, fixed pixel values are used.
            horizontalMinimumDistance *= Screen.dpi;
            verticalMinimumDistance *= Screen.dpi;
        } else {
            horizontalMinimumDistance = 75.0f;
            verticalMinimumDistance = 50.0f;
        }
		
        resetCurrentlyWatchingTouch();
    }

    void resetCurrentlyWatchingTouch() {

        // A touch counts as a tap only when it was short, neither axis picked a direction, and
        // UIButtonMessage.CanPress allows it. A consumed swipe leaves WAITING_FOR_TOUCH_END, which
        // also rules out a tap.
        float durationOfTouch = Time.realtimeSinceStartup- touchStartTime;

        // Non directional swipe, this is a tap
        if( durationOfTouch < GameDataManager.Instance().floatConstants["MAX_HOLD_TIME_FOR_TAP"] && horizontalMovement == Direction.NO_DIRECTION && verticalMovement == Direction.NO_DIRECTION ) {
            if(UIButtonMessage.CanPress)
                hasTap = true;
        }
        horizontalMovement = Direction.NO_DIRECTION;
        verticalMovement = Direction.NO_DIRECTION;
        currentlyWatchingTap = NO_TOUCH;
        initialTouchPosition = Vector2.zero; // Other places check for a 0 vector, keep it that way
        lastTouchPosition = Vector2.zero;
        touchStartTime = 0;
    }

    public float shakeAlpha = 0.1f; // Low pass filter constant. At this time (Nov 2013). 0.1 seems to work well for just shaking (Not intentional flicked OR Not intentional shaken)
    public float currentShakeValue = 0; // Current magnitude with a low pass applied to it. Used to filter out the shake values that are from people intentionally shaking the device.

    public void Update()
    {
	// for shake
	if( VanController.Instance != null )
	{
		// Each frame adds the squared acceleration and then scales the sum by 1 - shakeAlpha. With
		// shakeAlpha 0.1 and a steady squared magnitude of 1, the value settles where v = 0.9 × (v
		// + 1), that is at 9.
		currentShakeValue += Input.acceleration.sqrMagnitude;
		currentShakeValue = (1-shakeAlpha) * currentShakeValue; // Apply low pass filter
		
		if( currentShakeValue > shakeThreshold)
		{
			shakeTime += Time.deltaTime;
			
			// Firing resets the timer, so a shake held above the threshold fires again every
			// timeToShakeIt seconds.
			if(shakeTime >= timeToShakeIt)
			{
				Debug.Log("WOW! SUCH SHAKE! MUCH POWER!");
				VanController.Instance.tellAttachedEnemeisJumpStarted();
				shakeTime = 0;
			}
			
		}
		else
		{
			shakeTime = 0;
		}
	}

	// for touches
	if (currentlyWatchingTap == NO_TOUCH) {
		if (Input.touches.Length == 0 && !Input.GetMouseButtonDown(0))
			return;
					
		// Only the first touch in the list is adopted. In later frames it is found again by finger
		// id, whatever index it then has.
		if (Input.touches.Length >= 1) {
			Touch newTouch = Input.touches[0];
			currentlyWatchingTap = newTouch.fingerId;
			initialTouchPosition = newTouch.position;
			lastTouchPosition = newTouch.position;
			touchStartTime = Time.realtimeSinceStartup;
			horizontalMovement = Direction.NO_DIRECTION;
			verticalMovement = Direction.NO_DIRECTION;
		}


	} else {
		// Searches the current touches for the tracked finger id and passes that touch's phase to
		// updateTouchInfo.
		for (int i = 0; i < Input.touchCount || currentlyWatchingTap == -1; i++) {
			Touch possibleCurrentTouch = Input.GetTouch(i);
			if (possibleCurrentTouch.fingerId != currentlyWatchingTap)
				continue;
			lastTouchPosition = possibleCurrentTouch.position;
			TouchPhase touchPhase = possibleCurrentTouch.phase;
			updateTouchInfo(touchPhase);
			return;
		}
	}
	// Resets tracking when no touches remain, which also runs the tap check.
	if(Input.touchCount <= 0 && currentlyWatchingTap != -1 && currentlyWatchingTap != NO_TOUCH) {
		resetCurrentlyWatchingTouch();
	}
    }

    void updateTouchInfo(TouchPhase touchPhase) {

        float totalTouchTime = Time.realtimeSinceStartup - touchStartTime;

        // Movement is measured from the start point, not from the last frame. With no dpi reported
        // the thresholds are 75 and 50 pixels, so a delta of (80, -40) gives RIGHT and leaves the
        // vertical unchanged. Moving back past the opposite threshold flips the direction.
        Vector2 deltaTouchMovement = lastTouchPosition - initialTouchPosition;
        if(horizontalMovement != Direction.WAITING_FOR_TOUCH_END) {
            if( deltaTouchMovement.x > horizontalMinimumDistance)	{
                horizontalMovement = Direction.RIGHT;
            }
            if( deltaTouchMovement.x < -horizontalMinimumDistance) {
                horizontalMovement = Direction.LEFT;
            }
        }
        if(verticalMovement != Direction.WAITING_FOR_TOUCH_END) {
            if(deltaTouchMovement.y > verticalMinimumDistance) {
                verticalMovement = Direction.UP;
            }
            if(deltaTouchMovement.y < -verticalMinimumDistance) {
                verticalMovement = Direction.DOWN;
            }
        }

        // Directions found in this call still count in the tap check before the reset clears them.
        if( touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled ){
            resetCurrentlyWatchingTouch();
        }
    }
	
    public Direction getCurrentTouchHorizontalDirection() {

        if(horizontalMovement == Direction.WAITING_FOR_TOUCH_END)
            return Direction.NO_DIRECTION;
        return horizontalMovement;
    }
	
    /// <summary>
    /// With setUpNextSwipe, the start x moves to the finger's current x, so the next swipe in the
    /// same touch needs another full threshold of travel. Without it, this axis stays blocked until
    /// the touch ends.
    /// </summary>
    public void consumeHorizontalSwipe(bool setUpNextSwipe = false) {
        if(!setUpNextSwipe) {
            horizontalMovement = Direction.WAITING_FOR_TOUCH_END;
        } else {
            initialTouchPosition.x = lastTouchPosition.x;
            horizontalMovement = Direction.NO_DIRECTION;
        }
    }

    public Direction getCurrentTouchVerticalDirection() {

        if(verticalMovement == Direction.WAITING_FOR_TOUCH_END)
            return Direction.NO_DIRECTION;
        return verticalMovement;
    }

    /// <summary>
    /// Same rules as consumeHorizontalSwipe, applied to the vertical axis. Here the argument has no
    /// default.
    /// </summary>
    public void consumeVerticalSwipe(bool setUpNextSwipe) {
        if(!setUpNextSwipe) {
            verticalMovement = Direction.WAITING_FOR_TOUCH_END;
        } else {
            initialTouchPosition.y = lastTouchPosition.y;
            verticalMovement = Direction.NO_DIRECTION;
        }
    }

    public bool didTap() {
        return hasTap;
    }
	
    /// <summary>
    /// hasTap stays true until this is called, even across later touches.
    /// </summary>
    public void consumeTap() {
        hasTap = false;
    }

    /// <summary>
    /// True from the frame a touch is adopted until tracking is reset.
    /// </summary>
    public bool isFingerDown() {
        return currentlyWatchingTap != NO_TOUCH;
    }
}
