/*
 * An enemy that arcs in to a landing point, runs along its lane, and then either jumps onto the
 * van to damage it or, once killed, arcs into the boss and damages the boss. Its birth, idle,
 * attack and death coroutines override the base controller's state handlers and share the
 * deathStarted and attackStarted flags, which end the birth and idle loops. setFlyEndLocation must
 * be called before birth runs, because the flight path is built around that transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BaxterMouserController : JumpOnDrivingEnemyController
{
    public float timeToCrashIntoBoss;
    public float runningTime;
    public float runningSpeed;
    public float mouserAttackSpeedFactor;
    public float flyTime;
    public float damageWeDealToBoss;
    public AnimationClip mouserExplode;
    public AudioClip mouserLatchSound;
    public AudioClip attackSound;
    public AudioClip[] landSounds;
    public AudioClip[] hitBaxter;
    public ParticleSystem smokeTrailVFX;
    public ParticleSystem[] onCrashParticleEffects;
    public GameObject[] ourArtPieces;

    private Vector3 spawnLocation;
    private Transform flyEndLocation;
    private Transform bossTransform;
    private bool deathStarted;
    private bool attackStarted;

    /// <summary>
    /// Defaults only; Start replaces runningSpeed and damageWeDealToBoss with values from
    /// GameDataManager.
    /// </summary>
    public BaxterMouserController()
    {
        timeToCrashIntoBoss = 0.5f;
        runningTime = 0.5f;
        // Negative because handleIdle moves along world Vector3.forward, so this default runs
        // toward world -Z.
        runningSpeed = -3;
        mouserAttackSpeedFactor = 2;
        flyTime = 0.5f;
        damageWeDealToBoss = 20;
        spawnLocation = Vector3.zero;
    }

    public override void Start()
    {
        ourTransform = transform;
        // Taken before base.Start so handleBirth can measure the flight offset from the real spawn
        // point.
        spawnLocation = ourTransform.position;
        runningSpeed = GameDataManager.Instance().floatConstants["MOUSER_RUNNING_SPEED"];
        base.Start();
        // With no boss, bossTransform stays null and handleDeath ends at once, with no crash or
        // cleanup.
        if (DrivingBoss.instance == null)
        {
            Debug.LogError("BaxterMouserController spawned but there isn't a boss?");
        }
        else
        {
            bossTransform = DrivingBoss.instance.transform;
        }
        damageWeDealToBoss = GameDataManager.Instance().floatConstants["MOUSER_BOSS_DAMAGE"];
        
        // Records a miss carrying the full damage at spawn; if the attack later lands,
        // handleAttack reports the same damage as a negative miss plus a hit, cancelling this
        // entry.
        Analytics analytics = Analytics.GetInstance();
        if(analytics != null)
	        Analytics.NewBossMissedPlayer("Mouser_Lane_"+getLane(),(int)ourData.getDamageForLevel(GameSceneRoot.instance.gameDifficultyLevel));
    }
    
    public override void setFlyEndLocation(Transform newFlyEndLocation)
    {
        flyEndLocation = newFlyEndLocation;
    }


    /// <summary>
    /// Fails if setFlyEndLocation has not been called first.
    /// </summary>
    private Vector3 getCurrentFlyEndLocationPosition()
    {
        return flyEndLocation.position;
    }

    protected override IEnumerator handleBirth()
    {
        Vector3 relStartPoint = Vector3.zero;
        Debug.Log("BaxterMouserController.handleBirth called");
        float lastBirthAnimationFrac = getBirthTimeFrac();
        Debug.Log("lastBirthAnimationFrac = " + lastBirthAnimationFrac);
        // The offset is taken only when birth is in progress, so the start point stays tied to
        // flyEndLocation and moves with it while the mouser is in the air.
        if (!(lastBirthAnimationFrac < 0) && !(lastBirthAnimationFrac >= 1) && !deathStarted && !attackStarted)
        {
            relStartPoint = spawnLocation - flyEndLocation.position;
        }
        while(lastBirthAnimationFrac >= 0 && lastBirthAnimationFrac < 1 && (!deathStarted) && (!attackStarted))
        {
            // The control points are rebuilt every frame from the live end point and the van's
            // current forward direction.
            float peakHeight = 10;

            Vector3 startPoint = flyEndLocation.position + relStartPoint;
            Vector3 finalPoint = flyEndLocation.position;
            Vector3 peakPoint1 = startPoint + 4 * VanController.Instance.transform.forward + (peakHeight * Vector3.up);
            Vector3 peakPoint2 = finalPoint + -0.2f * VanController.Instance.transform.forward + (0.7f * peakHeight * Vector3.up);
            Debug.DrawLine(startPoint, peakPoint1);
            Debug.DrawLine(finalPoint, peakPoint2);
            // Nested lerps over four points give a cubic Bezier; at frac 0.5 the position is
            // (start + 3*peak1 + 3*peak2 + final) / 8.
            Vector3 ptA = Vector3.Lerp(startPoint, peakPoint1, lastBirthAnimationFrac);
            Vector3 ptB = Vector3.Lerp(peakPoint1, peakPoint2, lastBirthAnimationFrac);
            Vector3 ptC = Vector3.Lerp(peakPoint2, finalPoint, lastBirthAnimationFrac);
            Vector3 ptD = Vector3.Lerp(ptA, ptB, lastBirthAnimationFrac);
            Vector3 ptE = Vector3.Lerp(ptB, ptC, lastBirthAnimationFrac);
            ourTransform.position = Vector3.Lerp(ptD, ptE, lastBirthAnimationFrac);

            yield return null;
            lastBirthAnimationFrac = getBirthTimeFrac();
        }
        // Runs even if the loop never ran, so the landing sound plays and the smoke trail stops in
        // every case.
        playRandomSound(landSounds);
        if (smokeTrailVFX != null)
        {
            smokeTrailVFX.Stop();
        }
    }

    protected override IEnumerator handleIdle()
    {
        while (!deathStarted && !attackStarted)
        {
            // Uses world Vector3.forward, not the mouser's own facing, so each lane moves the same
            // way.
            ourTransform.position = ourTransform.position + Vector3.forward * runningSpeed * Time.deltaTime;
            yield return null;
        }
    }

    
    protected override IEnumerator handleDeath()
    {
        // Set first so the birth and idle loops exit on their next frame.
        deathStarted = true;
        
        if(bossTransform == null)
            yield break;
        
        
        Transform ourTransform = transform;
        Vector3 originalPosition = ourTransform.position;
        float timeElapsed = 0;
        while (timeElapsed < timeToCrashIntoBoss)
        {
            float peakHeight = 10;
            
            // The end point is recomputed each frame, so the arc follows a moving boss.
            Vector3 endPoint = bossTransform.position + 4 * Vector3.up;
            Vector3 peakPoint = 0.5f * (originalPosition + endPoint) + (peakHeight * Vector3.up);
            // These three nested LerpBetween calls form a quadratic Bezier from originalPosition
            // through peakPoint to endPoint.
            Vector3 ptA = ComplexGuiUtilities.LerpBetween(originalPosition, peakPoint, timeElapsed, timeToCrashIntoBoss);
            Vector3 ptB = ComplexGuiUtilities.LerpBetween(peakPoint, endPoint, timeElapsed, timeToCrashIntoBoss);
            ourTransform.position = ComplexGuiUtilities.LerpBetween(ptA, ptB, timeElapsed, timeToCrashIntoBoss);
            yield return null;
            // Time advances after the yield, so the last position set may fall just short of
            // endPoint.
            timeElapsed += Time.deltaTime;
        }

        playRandomSound(hitBaxter);
        // Calls bossHitByBaxterMouser, passing the damage, on every script on the boss object that
        // defines it.
        bossTransform.SendMessage("bossHitByBaxterMouser", damageWeDealToBoss);
        // Ends the coroutine's work; the object itself lives two more seconds.
        handleEffectsAndCleanUsUp();
        
        yield break;
    }

    /// <summary>
    /// Lane changes are ignored when they start; only their end affects grip.
    /// </summary>
    public override void laneChangeStarted(float laneChangeTime)
    {
        return;
    }

    /// <summary>
    /// The first call starts losing grip, records its end time and plays the grip animations. Any
    /// later call finds hitEndOfLanePointSinceBeginningLosingGrip already true, so the mouser falls
    /// off, detaches and is destroyed.
    /// </summary>
    public override void laneChangeEnded(float unusedTime)
    {
        if (hitEndOfLanePointSinceBeginningLosingGrip)
        {
            hasFallenOff = true;
        }

        if (!isAlreadyPlayingLosingGripAnimation)
        {
            // only do this for the first pass
            losingGripEndTime = Time.time + losingGripTime;
        }
        hitEndOfLanePointSinceBeginningLosingGrip = true;

        if (!isAlreadyPlayingLosingGripAnimation)
        {
            animatedCharacter[losingGripAnimationIdle.name].layer = 2;

			playAnimationToMatchTime(losingGripAnimationIdle, losingGripTime);

			playLosingGripSequence(losingGripTime);

            isAlreadyPlayingLosingGripAnimation = true;
        }
        
        if (hasFallenOff)
        {
            ComplexGuiUtilities.reparentObject(ourTransform, null, 7);
            playAnimation(fallingOffAnimation);
            // Destruction waits for the falling clip when there is one, otherwise it is immediate.
            if (fallingOffAnimation != null)
                Destroy(gameObject, fallingOffAnimation.length);
            else
                Destroy(gameObject);
        }
    }

    protected override IEnumerator handleAttack()
    {
        ourTargetMountPoint = VanController.Instance.getFreeMountPoint(MountPointType.MOUSER, getLane());

        // Without a free mount point, the coroutine waits one frame, logs and stops, and the
        // object is not destroyed here.
        if (ourTargetMountPoint == null)
        {
            yield return null;
            Debug.LogError("Mouser failing jumping on");
            yield break;
        }
        
        // Reparenting first makes the local position and rotation relative to the mount, so
        // lerping them to zero lands exactly on it.
        ComplexGuiUtilities.reparentObject(ourTransform, ourTargetMountPoint, 7);
        Vector3 ourStartLerpPosition = ourTransform.localPosition;
        Vector3 ourStartSlerpRotation = ourTransform.localEulerAngles;
        float timeElapsed = 0;
        
        playAnimationToMatchTime(attackAnimation, 0.6f);
        
        float timeToWait = ComplexGuiUtilities.getRealAnimationPlayTime(attackAnimation, animatedCharacter);

        // The hop reaches flyUpMaxHeight halfway through the clip's real play time.
        float jumpApexTime = timeToWait/2;
        Vector3 jumpApexHeightVector = new Vector3(0, flyUpMaxHeight, 0);
        // Leaves early if the state changes, for example on death, during the jump.
        while (getCurrentState() == DrivingEnemyController.DrivingEnemyState.ATTACKING && timeElapsed < timeToWait)
        {
            ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(ourStartLerpPosition, Vector3.zero, timeElapsed, timeToWait) +
                ComplexGuiUtilities.LerpBackAndForth(Vector3.zero, jumpApexHeightVector, timeElapsed, jumpApexTime, timeToWait);
            
            if (timeElapsed < slerpTime)
            {
                if (Vector3.Dot(ourStartSlerpRotation, Vector3.zero) < 0.99f)
                {
                    ourTransform.localEulerAngles = ComplexGuiUtilities.SlerpBetween(ourStartSlerpRotation, Vector3.zero, timeElapsed, slerpTime);	
                }
                else
                {
                    ourTransform.localEulerAngles = Vector3.zero;
                }
				// Shrinks from full size to 0.6 over slerpTime; the scale is not restored
				// afterwards.
				ourTransform.localScale = ComplexGuiUtilities.LerpBetween(Vector3.one, new Vector3(0.6f, 0.6f, 0.6f), timeElapsed, slerpTime);
            }
            else
            {
                ourTransform.localEulerAngles = Vector3.zero;
            }

            yield return null;
            timeElapsed += Time.deltaTime;
        }
        // Snaps onto the mount in case the last frame stopped short.
        ourTransform.localPosition = Vector3.zero;
        ourTransform.localEulerAngles = Vector3.zero;

        hasLatchedOn = true;
        TSGame.GetInstance().PlayOneShot(mouserLatchSound);
        // Latching deals its own fixed damage, separate from the later attack damage.
        VanController.Instance.VanTookDamageWithAnim(GameDataManager.Instance().floatConstants["MOUSER_LATCH_ON_DAMAGE"]);
        float timeBeforeAtt = 3f;
        
        // If the state changed during the jump, the mouser skips the attack and goes straight to
        // the error and destroy below.
        if (getCurrentState() == DrivingEnemyState.ATTACKING)
        {
            animatedCharacter.Stop();
            playAnimationToMatchTime(loopingAttackAnimation, timeBeforeAtt);

            // Layer 1 lets the explode clip play over the looping attack, both timed to the same
            // three seconds.
            animatedCharacter[mouserExplode.name].layer = 1;
            playAnimationToMatchTime(mouserExplode, timeBeforeAtt);

            yield return new WaitForSeconds(timeBeforeAtt);
            // A mouser that fell off during the wait deals no attack damage and reaches the error
            // path below.
            if (!hasFallenOff)
            {
                float ourDamage = ourData.getDamageForLevel(GameSceneRoot.instance.gameDifficultyLevel);	
                VanController.Instance.VanTookDamageWithAnim(ourDamage);
                        
                // Mouser always misses, thus always calculating a hit!
                Analytics analytics = Analytics.GetInstance();
                if(analytics != null)
                {
                    Analytics.NewBossMissedPlayer("Mouser_Lane_"+getLane(), -(int) ourDamage);
                    Analytics.NewBossHitPlayer("Mouser_Lane_"+getLane(),(int) ourDamage);
                }
                
                TSGame.GetInstance().PlayOneShot(attackSound);					
                // The constant is a percentage; a value of 25 gives roughly a one-in-four chance
                // of the boss line.
                if(UnityEngine.Random.Range(0f,100f) <= GameDataManager.Instance().floatConstants["MOUSER_HIT_VO_CHANCE"])
                {
                    DrivingBoss.instance.playMouserVO();
                }
                // Stays three more seconds after the hit before removing itself.
                yield return new WaitForSeconds(3f);
                Destroy(gameObject);
                yield break;
            }
        }
        // Reached when the mouser stopped attacking or fell off before the attack.
        Debug.LogError("Mouser doesn't know what it's doing");
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Crash effects start, art pieces go at once, and the object is removed two seconds later,
    /// leaving time for the effects.
    /// </summary>
    private void handleEffectsAndCleanUsUp(){
        foreach (ParticleSystem p in onCrashParticleEffects)
        {
            p.Play();
        }
        
        foreach (GameObject g in ourArtPieces)
        {
            Destroy(g);
        }
        Destroy(gameObject,2);
    }
    
    /// <summary>
    /// Returns the chosen clip's length, or 0 for an empty array; the int Range excludes its upper
    /// bound, so every index is valid.
    /// </summary>
    private float playRandomSound(AudioClip[] listOfAudioClips){
		if(listOfAudioClips.Length > 0)
		{
	        AudioClip theClip = listOfAudioClips[UnityEngine.Random.Range(0, listOfAudioClips.Length)];
	        TSGame.GetInstance().PlayOneShot(theClip);
	        return theClip.length;
		}
		else
		{
			return 0;
		}
    }
}
