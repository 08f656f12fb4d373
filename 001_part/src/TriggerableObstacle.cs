/*
 * Obstacle that activates its triggerAction object once the player comes within four times the
 * cannon's minimum range.
 */
using System;
using UnityEngine;

[Serializable]
public class TriggerableObstacle : Obstacle
{
    public GameObject triggerAction;

    public float triggerDistanceSquared;

    public override void ourStart()
    {
        base.ourStart();
        float num = GameDataManager.Instance().floatConstants["SHELLRAISER_MIN_RANGE"];
        num *= 4;
        // Squared so it can be compared with squared distance without a square root. Example:
        // minimum range 10 gives 40, stored as 1600.
        triggerDistanceSquared = num * num;
        triggerAction.SetActive(false);
    }

    /// <summary>
    /// Calls Trigger every frame the player is inside the range; activating an already active
    /// object leaves it active.
    /// </summary>
    public override void Update()
    {
        TriggerableObstacle triggerableObstacle = this;
        if (ourTransform != null && computeDistanceSquaredToPlayer() < triggerDistanceSquared)
        {
            triggerableObstacle.Trigger();
        }
    }

    private void Trigger()
    {
        triggerAction.SetActive(true);
    }
}
