/*
 * Obstacle that acts as a ramp once shot: driving into it in the SHOT state makes the van jump,
 * and both spawns and jumps are reported to Analytics.
 */
using System;
using UnityEngine;

[Serializable]
public class ShootableRamp : Obstacle
{
    public Animation anim;

    public Ramp ramp;

    public override void ourStart()
    {
        base.ourStart();
        Analytics analytics = Analytics.GetInstance();
        if (analytics != null)
        {
            Analytics.NewRampSpawned(name);
        }
    }

    /// <summary>
    /// Contact before the ramp is shot is ignored here.
    /// </summary>
    public override void handleEncounteredObject(Collider other)
    {
        if (currentState != Obstacle.ObstacleState.SHOT)
        {
            return;
        }
        Analytics analytics = Analytics.GetInstance();
        if (analytics != null)
        {
            Analytics.NewRampJumped(name);
        }
        VanController.Instance.StartJump();
        ChallengeManager.Instance().Notify("jumpRamp");
    }

    public virtual void Main()
    {
    }
}
