using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A driving enemy that attacks from range: when it starts attacking it plays its attack clip and
/// launches a DrivingEnemyRangedAttack from attackStartPosition, which flies to the vehicle and
/// deals the damage the enemy sheet gives for the current difficulty level.
/// JumpingAttackingDrivingEnemyController jumps first and then launches the same attack.
/// </summary>
[Serializable]
public class AttackingDrivingEnemyController : DrivingEnemyController
{
	public GameObject rangedAttackPrefab;

	/// <summary>
	/// Where the attack leaves from; the enemy's own position when unset.
	/// </summary>
	public Transform attackStartPosition;

	/// <summary>
	/// Share of the attack clip played before the attack leaves, e.g. 0.5 launches at mid-swing.
	/// </summary>
	public float attackLaunchFraction = 0.5f;

	/// <summary>
	/// An enemy killed or passed before the launch point never fires.
	/// </summary>
	protected override IEnumerator handleAttack()
	{
		if (attackAnimation != null)
		{
			playAnimation(attackAnimation);
			yield return new WaitForSeconds(attackAnimation.length * attackLaunchFraction);
		}
		if (getCurrentState() != DrivingEnemyState.ATTACKING)
		{
			yield break;
		}
		launchAttack();
	}

	protected virtual void launchAttack()
	{
		if (rangedAttackPrefab == null)
		{
			Debug.LogError("AttackingDrivingEnemyController: " + name + " missing its rangedAttackPrefab");
			return;
		}
		Transform start = attackStartPosition != null ? attackStartPosition : ourTransform;
		GameObject attack = (GameObject)GameObject.Instantiate(rangedAttackPrefab, start.position, start.rotation);
		DrivingEnemyRangedAttack rangedAttack = attack.GetComponent(typeof(DrivingEnemyRangedAttack)) as DrivingEnemyRangedAttack;
		if (rangedAttack != null)
		{
			rangedAttack.setDamage(ourData.getDamageForLevel(GameSceneRoot.instance.gameDifficultyLevel));
		}
	}
}
