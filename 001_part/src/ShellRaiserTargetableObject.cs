/*
 * Base for objects the cannon can target, with no-op virtual hooks. ShellRaiserShot reads
 * getIsInvulnerable and delivers damage to HitByPlayerShot by SendMessage.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShellRaiserTargetableObject : MonoBehaviour
{
    /// <summary>
    /// Defaults to vulnerable, which makes ShellRaiserShot use heavy impact effects.
    /// </summary>
    public virtual bool getIsInvulnerable()
    {
        return false;
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void SetLane(int newLane)
    {
    }

    public virtual void HitByPlayerShot(float damageDealt)
    {
    }

    public virtual void setFlyEndLocation(Transform newFlyEndLocation)
    {
    }

    protected virtual void startRedicule()
    {
    }

    protected virtual void endRedicule()
    {
    }

    protected virtual IEnumerator handleBirth()
    {
        yield break;
    }

    public ShellRaiserTargetableObject()
    {
    }
}
