/*
 * Drives one reusable cannon shot that is either fired straight ahead for a computed lifetime or
 * steered onto a target and its end point. Start hides the shot, and each launch goes through
 * commonSetup, which shows it and detaches it from its parent. A coroutine then moves the shot
 * until its lifetime runs out. On finishing, the shot leaves cloned impact effects behind and
 * calls reset. reset re-parents and hides the shot, or destroys it when no ShellRaiserController
 * exists, and tells the controller through ShotReset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShellRaiserShot : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] launchEffects;

    [SerializeField]
    private ParticleSystem[] impactEffects;

    [SerializeField]
    private ParticleSystem[] lightImpactEffects;

    [SerializeField]
    private String[] hitEnemySounds;

    [SerializeField]
    private String[] hitObstacleSounds;

    [SerializeField]
    private ParticleSystem[] trailParticles;

    [SerializeField]
    private WeaponTrail puckTrail;

    [SerializeField]
    private Renderer[] renderObjects;

    /// <summary>
    /// Set only by NewTarget; FireForward clears it to null.
    /// </summary>
    private Transform ourTarget;

    private Transform shotEndPosition;

    private Transform ourTransform;

    /// <summary>
    /// World position captured at launch after detaching; NewTarget's lifetime and the homing lerp
    /// both start from here.
    /// </summary>
    private Vector3 initialPosition = Vector3.zero;

    /// <summary>
    /// Seconds the flight coroutine runs before the shot finishes.
    /// </summary>
    private float timeToLive;

    private float damageToDeal;

    /// <summary>
    /// Local pose under initialParent, captured in Start and restored before every launch and on
    /// reset.
    /// </summary>
    private Vector3 initialLocalPosition = Vector3.zero;

    private Transform initialParent;

    /// <summary>
    /// Replaced in Start by the SHELLRAISER_SHOT_SPEED constant, in world units per second.
    /// </summary>
    private float shotSpeed = 150f;

    private float wildShotDistanceModifierOutsideOfBoss;

    /// <summary>
    /// Caches the home pose and constants, and stops the impact systems. Then it hides the shot;
    /// hiding calls ShellRaiserController.instance.ShotReset, so a controller is expected to exist
    /// here.
    /// </summary>
    public virtual void Start()
    {
        ourTransform = transform;
        initialLocalPosition = ourTransform.localPosition;
        initialParent = ourTransform.parent;
        shotSpeed = GameDataManager.Instance().floatConstants["SHELLRAISER_SHOT_SPEED"];
        wildShotDistanceModifierOutsideOfBoss = GameDataManager.Instance().floatConstants["MAX_RANGE_MODIFIER_FOR_WILD_SHOTS_OUTSIDE_OF_BAXTER"];
        ParticleSystem[] particleSystemArray = impactEffects;
        int index = 0;
        for (int length = particleSystemArray.Length; index < length; index++)
        {
            ParticleSystem system = particleSystemArray[index];
            system.Stop();
        }
        ParticleSystem[] particleSystemArray2 = lightImpactEffects;
        int index2 = 0;
        for (int length2 = particleSystemArray2.Length; index2 < length2; index2++)
        {
            ParticleSystem system2 = particleSystemArray2[index2];
            system2.Stop();
        }
        SetRenderingActive(false);
    }

    /// <summary>
    /// Shows or hides every visual part of the shot at once: trail emission, any Animation on the
    /// trail objects, the puck trail and the renderers.
    /// </summary>
    private void SetRenderingActive(bool activate)
    {
        ParticleSystem[] particleSystemArray = trailParticles;
        int index = 0;
        for (int length = particleSystemArray.Length; index < length; index++)
        {
            ParticleSystem system = particleSystemArray[index];
            system.enableEmission = activate;
        }
        ParticleSystem[] objects = trailParticles;
        int num2 = 0;
        for (int num3 = objects.Length; num2 < num3; num2++)
        {
            if (objects[num2].GetComponent<Animation>() != null)
            {
                if (activate)
                {
                    objects[num2].GetComponent<Animation>().Play();
                }
                else
                {
                    objects[num2].GetComponent<Animation>().Stop();
                }
            }
        }
        if (puckTrail != null)
        {
            puckTrail.Enable(activate);
        }
        Renderer[] rendererArray = renderObjects;
        int num4 = 0;
        for (int num5 = rendererArray.Length; num4 < num5; num4++)
        {
            Renderer renderer = rendererArray[num4];
            renderer.enabled = activate;
        }
        // Hiding also reports the shot as free to the controller.
        if (!activate)
        {
            ShellRaiserController.instance.ShotReset();
        }
    }

    /// <summary>
    /// Flies straight ahead with no target. The range is the max-range constant times the van's
    /// range modifier, raised by DON_RANGE_MOD when CharacterSelectScript.Character is 3. The
    /// distance the van covers during the first lifetime estimate is taken off that range. Example:
    /// range 300 and speed 150 give 2 s; at a van speed of 30 the van covers 60, so the range
    /// becomes 240 and the lifetime 1.6 s.
    /// </summary>
    public virtual void FireForward()
    {
        commonSetup();
        float num = PlayerController.Instance.van_range_modifier * (((float)GameDataManager.Instance().floatConstants["SHELLRAISER_MAX_RANGE"]) * (1f + (float)((CharacterSelectScript.Character != 3) ? 0 : GameDataManager.Instance().floatConstants["DON_RANGE_MOD"])));
        timeToLive = num / shotSpeed;
        float num2 = VanDriver.Instance.getCurrentSpeed() * timeToLive;
        num -= num2;
        timeToLive = num / shotSpeed;
        // Outside the driving boss, the lifetime is scaled by the wild-shot constant, e.g. 1.6 s ×
        // 0.5 = 0.8 s.
        if (!DrivingBoss.isRunning())
        {
            timeToLive *= wildShotDistanceModifierOutsideOfBoss;
        }
        ourTarget = null;
        shotEndPosition = null;
        startFlyingForward();
    }

    /// <summary>
    /// commonSetup must run first so initialPosition is the freshly detached launch point; the
    /// lifetime is then the straight distance to the end point divided by speed.
    /// </summary>
    public virtual void NewTarget(Transform newTarget, float newDamageToDeal, Transform shotEndPosition)
    {
        commonSetup();
        ourTarget = newTarget;
        this.shotEndPosition = shotEndPosition;
        damageToDeal = newDamageToDeal;
        float magnitude = (initialPosition - this.shotEndPosition.position).magnitude;
        timeToLive = magnitude / shotSpeed;
        ourTransform.LookAt(this.shotEndPosition);
        startFlyingToTarget();
        dropGroupOfParticleEffects(launchEffects);
    }

    /// <summary>
    /// The shot returns to its parent's pose and is then un-parented, so it flies in world space
    /// and does not follow the moving parent.
    /// </summary>
    private void commonSetup()
    {
        SetRenderingActive(true);
        ourTransform.parent = initialParent;
        ourTransform.localPosition = initialLocalPosition;
        ourTransform.localRotation = Quaternion.identity;
        ourTransform.parent = null;
        initialPosition = ourTransform.position;
    }

    private void startFlyingForward()
    {
        StartCoroutine("handleStartFlyingForward");
    }

    /// <summary>
    /// Advances along the facing direction each frame. When time runs out it drops the light impact
    /// effects and resets.
    /// </summary>
    private IEnumerator handleStartFlyingForward()
    {
        for (float timeSinceLaunch = 0; timeSinceLaunch < timeToLive; timeSinceLaunch += Time.deltaTime)
        {
            ourTransform.position += ourTransform.forward * shotSpeed * Time.deltaTime;
            yield return null;
        }
        dropParticleEffectsNow(true);
        reset();
        yield break;
    }

    private void startFlyingToTarget()
    {
        StartCoroutine("handleStartFlyingToTarget");
    }

    /// <summary>
    /// Lerps from the launch point to the end point's current position, so a moving end point is
    /// followed. The null check runs after each yield, so a target or end point destroyed
    /// mid-flight ends the shot with light effects and no damage.
    /// </summary>
    private IEnumerator handleStartFlyingToTarget()
    {
        for (float timeSinceLaunch = 0; timeSinceLaunch < timeToLive; timeSinceLaunch += Time.deltaTime)
        {
            ourTransform.position = ComplexGuiUtilities.LerpBetween(initialPosition, shotEndPosition.position, timeSinceLaunch, timeToLive);
            this.ourTransform.LookAt(shotEndPosition);
            yield return null;
            if (ourTarget == null || shotEndPosition == null)
            {
                dropParticleEffectsNow(true);
                reset();
                yield break;
            }
        }
        // On arrival the damage goes to the target by SendMessage. Heavy impact effects are used
        // only for a ShellRaiserTargetableObject that is not invulnerable; anything else gets
        // light effects.
        playRandomSound(hitEnemySounds);
        ourTarget.SendMessage("HitByPlayerShot", damageToDeal);
        ShellRaiserTargetableObject targetableObject = ourTarget.GetComponent(typeof(ShellRaiserTargetableObject)) as ShellRaiserTargetableObject;
        bool flag = targetableObject == null;
        if (!flag)
        {
            flag = targetableObject.getIsInvulnerable();
        }
        dropParticleEffectsNow(flag);
        reset();
        yield break;
    }

    /// <summary>
    /// Ends a homing flight early. StopCoroutine with the name works because the coroutine was
    /// started by that same string.
    /// </summary>
    public virtual void doBossHitFX()
    {
        StopCoroutine("handleStartFlyingToTarget");
        playRandomSound(hitEnemySounds);
        dropParticleEffectsNow(true);
        reset();
    }

    private void dropParticleEffectsNow(bool useLightParticles)
    {
        if (useLightParticles)
        {
            dropGroupOfParticleEffects(lightImpactEffects);
        }
        else
        {
            dropGroupOfParticleEffects(impactEffects);
        }
    }

    /// <summary>
    /// Each effect is cloned at its current world pose so it stays behind after the shot is hidden,
    /// and each clone is destroyed after 1 second.
    /// </summary>
    private void dropGroupOfParticleEffects(ParticleSystem[] particleToDrop)
    {
        ParticleSystem[] particleSystemArray = particleToDrop;
        int index = 0;
        for (int length = particleSystemArray.Length; index < length; index++)
        {
            ParticleSystem system = particleSystemArray[index];
            GameObject obj = Instantiate(system.gameObject, system.transform.position, system.transform.rotation) as GameObject;
            ParticleSystem particleSystem = obj.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
            particleSystem.Play();
            Destroy(obj, 1f);
        }
    }

    private void OnDisable()
    {
        if (ShellRaiserController.instance != null)
        {
            ShellRaiserController.instance.ShotReset();
        }
    }

    /// <summary>
    /// Without a controller the shot object is destroyed instead of being pooled; rotation is
    /// restored by the next commonSetup.
    /// </summary>
    private void reset()
    {
        if (ShellRaiserController.instance == null)
        {
            Destroy(gameObject);
        }
        else
        {
            ShellRaiserController.instance.ShotReset();
            ourTransform.parent = initialParent;
            ourTransform.localPosition = initialLocalPosition;
            SetRenderingActive(false);
        }
    }

    /// <summary>
    /// Does nothing for an empty list. Random.Range with ints excludes the upper bound, so any
    /// index is valid; the folder depends on RezPicker.IsLowRez.
    /// </summary>
    private void playRandomSound(String[] listOfAudioClips)
    {
        if (listOfAudioClips.Length <= 0)
        {
            return;
        }
        String sound = listOfAudioClips[UnityEngine.Random.Range(0, listOfAudioClips.Length)];
        String character = (!RezPicker.IsLowRez) ? "_hirez/" : "_lowrez/";
        Debug.Log("Playing " + "Assets/" + character + "Sounds/ShellRaiserSounds/" + sound + ".wav");
        StartCoroutine(TSGame.GetInstance().PlaySound(null, sound, "Assets/" + character + "Sounds/ShellRaiserSounds/" + sound + ".wav", true, false));
    }

    public virtual void Main()
    {
    }
}
