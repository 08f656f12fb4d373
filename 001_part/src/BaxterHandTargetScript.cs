using System;
using UnityEngine;

/// <summary>
/// A point on one of Baxter's hands that DrivingBoss registers with the vehicle's cannon as an
/// attackable target. A cannon shot that reaches it sends HitByPlayerShot here, and the hit is
/// passed on to the boss, which takes the damage.
/// </summary>
[Serializable]
public class BaxterHandTargetScript : MonoBehaviour
{
	public DrivingBoss boss;

	public virtual void HitByPlayerShot(float damageDealt)
	{
		if (boss != null)
		{
			boss.HitByPlayerShot(damageDealt);
		}
	}
}
