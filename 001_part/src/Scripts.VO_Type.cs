/*
 * Names forty serializable VO_Type categories, numbered from zero in declaration order, so
 * EnemyAttack is zero and the default.
 */
using System;
using UnityEngine;

[Serializable]
public enum VO_Type
{
	EnemyAttack,
	TurtleTime,
	Pizza,
	Achievement,
	Boss,
	Ninja,
	BaxterFightStart,
	SpotMouser,
	BaxterBattleHintFire,
	BaxterBattleHintHitMouser,
	BaxterBattleHintDodge,
	BaxterBattleSuccessfulHit,
	BaxterBattleCompleted,
	KraangShipFightStart,
	KraangBattleHintDodgeBomb,
	KraangBattleSuccessHit,
	KraangBattleCompleted,
	EnterShellRaiser,
	CrashShellRaiser,
	LaunchOffJump,
	GeneralExclamations,
	HitEnemyWithCannon,
	ToStreets,
	ToRooftop,
	EndResultsPlayAgain,
	KraangChasingPlayer,
	FallIntoGap,
	NearDeath,
	PickedUpByKraang,
	ChallengeComplete,
	TTSlowmoFoot,
	TTSlowmoKraang,
	TTSlowmoBug,
	Enter_TT,
	TTSlowmoGeneric,
	TTSlowmoComplete,
	TTSlowmoFail,
	TTDrivingComplete,
	GameStartPodReaction,
	/// <summary>
	/// Appending new members after ComeBackBoost keeps existing numbers unchanged, whereas
	/// inserting one mid-list shifts every later value.
	/// </summary>
	ComeBackBoost,
}
