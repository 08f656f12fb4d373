/*
 * Plays the cannon character's shoot, cannon-on and cannon-off animations and shoot sounds. It
 * also swings the gun back to its rest rotation at a speed capped by a game constant read in
 * Start.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShellrasierGunController : MonoBehaviour
{
    private float GUN_AIM_TOLLERANCE = 0.98f;

    [SerializeField]
    private Animation animatedCharacter;

    [SerializeField]
    private AnimationClip shootAnimation;

    [SerializeField]
    private AnimationClip jumpShootAnimation;

    [SerializeField]
    private AnimationClip cannonOnAnim;

    [SerializeField]
    private AnimationClip cannonOffAnim;

    [SerializeField]
    private AudioClip[] shootSounds;

    [SerializeField]
    private Transform gunTransform;

    private Transform ourTransform;

    private float maxGunRotationSpeed;

    public virtual void Start()
    {
        ourTransform = transform;
        maxGunRotationSpeed = GameDataManager.Instance().floatConstants["SHELLRAISER_GUN_MAX_ROTATION_SPEED"];
    }

    /// <summary>
    /// Stopping first makes the shoot clip restart even mid-animation. The jump variant is used
    /// while the van is jumping.
    /// </summary>
    public virtual void playShootAnimation()
    {
        animatedCharacter.Stop();
        playRandomSound(shootSounds);
        ComplexGuiUtilities.playAnimation((!VanController.Instance.isJumping()) ? shootAnimation : jumpShootAnimation, animatedCharacter);
    }

    /// <summary>
    /// Does nothing when no clip is assigned; PlayCannonOff behaves the same way.
    /// </summary>
    public virtual void PlayCannonOn()
    {
        if (cannonOnAnim != null)
        {
            animatedCharacter.Stop();
            ComplexGuiUtilities.playAnimation(cannonOnAnim, animatedCharacter);
        }
    }

    public virtual void PlayCannonOff()
    {
        if (cannonOffAnim != null)
        {
            animatedCharacter.Stop();
            ComplexGuiUtilities.playAnimation(cannonOffAnim, animatedCharacter);
        }
    }

    /// <summary>
    /// Stopping all coroutines first keeps two returns from fighting over the gun rotation.
    /// </summary>
    public virtual void ReturnGunToNormalPosition()
    {
        StopAllCoroutines();
        StartCoroutine("handleReturnGunToNormalPosition");
    }

    /// <summary>
    /// Waits one frame, then rotates toward identity by at most maxGunRotationSpeed degrees per
    /// second. The loop ends once all euler angles read zero or the van is gone, then snaps exactly
    /// to identity.
    /// </summary>
    public virtual IEnumerator handleReturnGunToNormalPosition()
    {
        yield return null;
        while (gunTransform.localEulerAngles.sqrMagnitude > (float)0 && gunTransform != null && VanController.Instance != null && VanController.Instance.transform != null)
        {
            gunTransform.localRotation = Quaternion.RotateTowards(gunTransform.localRotation, Quaternion.identity, maxGunRotationSpeed * Time.deltaTime);
            yield return null;
        }
        gunTransform.localRotation = Quaternion.identity;
        yield break;
    }

    /// <summary>
    /// Returns the chosen clip's length in seconds, or 0 for an empty list with nothing played.
    /// </summary>
    protected virtual float playRandomSound(AudioClip[] listOfAudioClips)
    {
        if (listOfAudioClips.Length <= 0)
        {
            return 0f;
        }
        AudioClip audioClip = listOfAudioClips[UnityEngine.Random.Range(0, listOfAudioClips.Length)];
        TSGame.GetInstance().PlayOneShot(audioClip, 1f, 1f);
        return audioClip.length;
    }
}
