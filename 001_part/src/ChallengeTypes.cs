/*
 * Names the kind of each challenge; ChallengeData stores one in challengeType.
 */
using System;
using UnityEngine;

[Serializable]
public enum ChallengeTypes
{
	GENERAL,
	DISTANCE,
	Activity,
	AnyOf,
	PickUpItem,
	SOLRALIO_BASIC,
	bonus,
	destroy,
}
