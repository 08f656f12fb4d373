/*
 * Runs an enemy that, when it attacks, jumps onto a free mount point on the van and deals damage
 * each attack cycle until it falls off. If no mount point is free, it leaps upward and destroys
 * itself. Van events arrive through the public lane-change, jump and end-of-driving methods. These
 * only set hasFallenOff, losingGripEndTime and the grip flags, and the attack coroutine polls
 * those flags each frame. Clip playback uses a "_Bike" variant when the challenging character
 * matches and the animation component holds one.
 */
using System.Collections;
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class JumpOnDrivingEnemyController : FlyOffDrivingEnemyController {
  
  public MountPointType ourMountPointType;
  public float slerpTime;
  public float flyUpMaxHeight;
  public float attackTime;
  public float losingGripTime;
  public AnimationClip loopingAttackAnimation;
  public AnimationClip fallingOffAnimation;
  public AnimationClip losingGripAnimationIn;
  public AnimationClip losingGripAnimationIdle;
  public AnimationClip losingGripAnimationOut;

  protected Transform ourTargetMountPoint;
  protected bool hasLatchedOn;
  protected bool hasFallenOff;
  protected bool isAlreadyPlayingLosingGripAnimation;
  protected bool hitEndOfLanePointSinceBeginningLosingGrip;
  protected float losingGripEndTime;

  public JumpOnDrivingEnemyController():base() {
    ourMountPointType = MountPointType.SIDE;
    slerpTime = 0.2f;
    flyUpMaxHeight = 0.5f;
    attackTime = 0.7f;
    losingGripTime = 2f;
  }

  public override void Start () {
    base.Start ();
       // Runs after base setup so the per-difficulty value from data replaces the constructor
       // default.
       losingGripTime = ourData.losingGripTimeForLevel (GameSceneRoot.instance.gameDifficultyLevel);
   }

  protected override IEnumerator handleAttack () {
    // The base attack runs as its own coroutine and is not awaited, so it proceeds alongside the
    // jump below.
    StartCoroutine_Auto ( base.handleAttack() );
    // Null means no free mount point of our type in our lane.
    ourTargetMountPoint = VanController.Instance.getFreeMountPoint(ourMountPointType, getLane ());
    if(ourTargetMountPoint == null) {
      yield return StartCoroutine ( jumpUpAndAway() );
      yield break;
    }
    // Once parented to the mount point, local zero is the mount itself, so the jump below lerps
    // toward Vector3.zero.
    ComplexGuiUtilities.reparentObject(ourTransform, ourTargetMountPoint, 7);
    Vector3 ourStartLerpPosition = ourTransform.localPosition;
    Vector3 ourStartSlerpRotation = ourTransform.localEulerAngles;
    float timeElapsed = 0;
    playAnimationToMatchTime(attackAnimation, 0.6f);
    // Takes half the clip's real play time, with the apex halfway through. For example, a clip
    // that plays for 1.2s gives 0.6s of travel and peaks at 0.3s.
    float timeToWait = ComplexGuiUtilities.getRealAnimationPlayTime(attackAnimation, animatedCharacter)/2f;
    float jumpApexTime = timeToWait/2f;
    Vector3 jumpApexHeightVector = new Vector3 (0, flyUpMaxHeight, 0);
    while(getCurrentState() == DrivingEnemyState.ATTACKING && timeElapsed < timeToWait) {
      // A straight lerp toward the mount plus a rise-and-fall arc of up to flyUpMaxHeight.
      ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(ourStartLerpPosition, Vector3.zero, timeElapsed, timeToWait)
                                    + ComplexGuiUtilities.LerpBackAndForth(Vector3.zero, jumpApexHeightVector, timeElapsed, jumpApexTime, timeToWait);
      // During the first slerpTime seconds the rotation eases to zero and the scale shrinks from 1
      // to 0.6.
      if(timeElapsed < slerpTime) {
       if(Vector3.Dot(ourStartSlerpRotation, Vector3.zero) < 0.99f)
        ourTransform.localEulerAngles = ComplexGuiUtilities.SlerpBetween(ourStartSlerpRotation, Vector3.zero, timeElapsed, slerpTime);
       else
        ourTransform.localEulerAngles = Vector3.zero;
       ourTransform.localScale = ComplexGuiUtilities.LerpBetween(Vector3.one, new Vector3(0.6f,0.6f,0.6f), timeElapsed, slerpTime);
      } else {
         ourTransform.localEulerAngles = Vector3.zero;
      }
     yield return null;
     timeElapsed += Time.deltaTime;
    }
    // Snaps to the exact mount pose, because the loop ends on a frame boundary rather than exactly
    // at timeToWait.
    ourTransform.localPosition = Vector3.zero;
    ourTransform.localEulerAngles = Vector3.zero;
    hasLatchedOn = true;
        VanController.Instance.VanGenericEnemyLatchedOn();
    // Each pass is one attack cycle lasting attackTime seconds, unless grip loss cuts it short.
    while(getCurrentState() == DrivingEnemyState.ATTACKING) {
      animatedCharacter.Stop();
      playAnimationToMatchTime(loopingAttackAnimation, attackTime);
      yield return StartCoroutine(waitForTimeOrGripLoss(attackTime));
      if(hasFallenOff) {
        break;
      }
      if(isLosingGrip()) {
        if(!isAlreadyPlayingLosingGripAnimation) {
          // Skipped when laneChangeStarted has already started the sequence.
          playLosingGripSequence(losingGripTime);
          isAlreadyPlayingLosingGripAnimation = true;
        }
        // Waits out the grip window. The two flags are cleared afterwards, so the next lane change
        // starts a fresh count.
        yield return StartCoroutine(waitUntilTimeOrFallingOff(losingGripEndTime));
        isAlreadyPlayingLosingGripAnimation = false;
        hitEndOfLanePointSinceBeginningLosingGrip = false;
        if(hasFallenOff) {
          break;
        }
      }
      else {
        // The per-level rate is multiplied by the cycle length. For example, a rate of 10 at
        // attackTime 0.7 deals 7 per cycle.
        float damageAmount = ourData.getDamageForLevel(GameSceneRoot.instance.gameDifficultyLevel)*attackTime;
          VanController.Instance.VanTookDamageWithAnim(damageAmount);
      }
    }
    // Detaches from the van, then destroys the object once the fall animation has had time to
    // play.
    ComplexGuiUtilities.reparentObject(ourTransform, null, 7);
    if (fallingOffAnimation != null)
      playAnimation(fallingOffAnimation);
     if (fallingOffAnimation != null)
      UnityEngine.Object.Destroy(gameObject, fallingOffAnimation.length);
     else
       UnityEngine.Object.Destroy(gameObject);
  }

  private IEnumerator waitUntilTimeOrFallingOff(float timeToWaitUntil) {
    // Returns as soon as the deadline passes or an event sets hasFallenOff.
    while(!(Time.time >= timeToWaitUntil) && !hasFallenOff) //if neither of them are true
       yield return null;
  }

  protected virtual IEnumerator waitForTimeOrGripLoss(float timeToWait) {
   float elapsedTime = 0;
    // Exits early when grip loss begins, so the attack loop can react before the cycle ends.
    while(!(elapsedTime >= timeToWait) && !isLosingGrip()) { //if neither of them are true
      yield return null;
      elapsedTime += Time.deltaTime;
    }
  }

  protected virtual bool isLosingGrip() {
   // Grip counts as lost while Time.time is inside the window that ends at losingGripEndTime, and
   // always once the enemy has fallen off.
   return hasFallenOff || Time.time < losingGripEndTime;
  }

  public virtual  void endOfDriving() {
    hasFallenOff = true; //when the driving is over, make sure the animation playes out and then the controller gets destroyed when it finishes the animation
  }

  /// <summary>
  /// Ignored before latching on. The window covers the lane change plus losingGripTime. For
  /// example, 0.5 + 2 gives 2.5s.
  /// </summary>
  public virtual void laneChangeStarted(float laneChangeTime) {
    if(!hasLatchedOn)
      return;
    playLosingGripSequence(losingGripTime + laneChangeTime);
    isAlreadyPlayingLosingGripAnimation = true;
    losingGripEndTime = Time.time + losingGripTime + laneChangeTime;
  }

  public virtual void laneChangeEnded(float unusedTimeToMakeMessagePassingEasier) {
    if(!hasLatchedOn)
      return;
    // A second lane-change end before the attack loop clears this flag knocks the enemy off.
    if(hitEndOfLanePointSinceBeginningLosingGrip) {
      hasFallenOff = true;
    }
    // When no sequence is playing, this opens a fresh window of losingGripTime. The attack loop
    // then starts the animation for it.
    if(!isAlreadyPlayingLosingGripAnimation) {
      losingGripEndTime = Time.time + losingGripTime;        
    }
    hitEndOfLanePointSinceBeginningLosingGrip = true;
  }

  public virtual void jumpStarted(float unusedTimeToMakeMessagePassingEasier) {
    // A van jump always knocks the enemy off.
    hasFallenOff = true;
  }

  protected virtual void playLosingGripSequence(float sequenceTime) {
    // Stopping by name only works because the coroutine is started by name too. This keeps a
    // single sequence running.
    StopCoroutine("handlePlayLosingGripSequence");
    StartCoroutine("handlePlayLosingGripSequence", sequenceTime);
  }

  private IEnumerator handlePlayLosingGripSequence(float sequenceTime) {
    if(losingGripAnimationIn == null || losingGripAnimationIdle == null || losingGripAnimationOut == null)
      yield break;
    playAnimation(losingGripAnimationIn);
    yield return new WaitForSeconds(losingGripAnimationIn.length);
    playAnimation(losingGripAnimationIdle);
    // The idle clip fills the remaining time. For example, 2.5s total with a 0.3s in-clip and a
    // 0.4s out-clip idles for 1.8s.
    yield return new WaitForSeconds(sequenceTime - losingGripAnimationIn.length - losingGripAnimationOut.length);
    playAnimation(losingGripAnimationOut);
  }

    private IEnumerator jumpUpAndAway()
    {
        // Rises 10 units in local space over 0.5s, relative to the current parent, since no mount
        // point was found.
        Vector3 ourStartLerpPosition = ourTransform.localPosition;
        float timeElapsed = 0;
        float timeToWait = 0.5f;
        Vector3 jumpApexHeightVector = new Vector3(0, 10, 0);
        while (getCurrentState() == DrivingEnemyState.ATTACKING && timeElapsed < timeToWait)
        {
            ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(ourStartLerpPosition, jumpApexHeightVector, timeElapsed, timeToWait);
            yield return null;
            timeElapsed += Time.deltaTime;
        }
        Destroy(gameObject);
    }

  protected override void playAnimationToMatchTime(AnimationClip animationClip, float timeToPlay) {
    string animationNameToPlay;
    // Uses the clip's "_Bike" variant when the challenging character matches and the animation
    // component has that clip.
    if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey && animatedCharacter != null && animatedCharacter[animationClip.name + "_Bike"] != null)
      animationNameToPlay = animationClip.name + "_Bike";
    else
      animationNameToPlay = animationClip.name;
       // The clip's length is scaled so it plays over timeToPlay seconds.
       ComplexGuiUtilities.playAnimationWithLengthScaled(animatedCharacter[animationNameToPlay].clip, animatedCharacter, timeToPlay);
   }

  protected override void playAnimation(AnimationClip animationClip) {
   string animationNameToPlay;
   if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey && animatedCharacter != null && animatedCharacter[animationClip.name + "_Bike"] != null)
       animationNameToPlay = animationClip.name + "_Bike";
   else
       animationNameToPlay = animationClip.name;
        // Same variant lookup as playAnimationToMatchTime, but the clip plays at its normal
        // length.
        ComplexGuiUtilities.playAnimation(animatedCharacter[animationNameToPlay].clip, animatedCharacter);
   }
}
