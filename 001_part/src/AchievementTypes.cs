/*
 * Names the kind of each achievement; AchievementData stores one in achievementType.
 */
using System;
using UnityEngine;

[Serializable]
public enum AchievementTypes
{
	Collection,
	Defeat,
	Action,
	Rating,
	Distance,
}
