/*
 * Names twelve serializable event transition kinds, numbered from zero in declaration order.
 */
using System;
using UnityEngine;

[Serializable]
public enum EventTransitionType
{
	TurtleTime,
	TurtleTime_Recap,
	HeadStart,
	Boss,
	Boss_Recap,
	SmokeBomb,
	LevelChange,
	TurtleTimeVan,
	TurtleTimeVan_Recap,
	DrivingBoss,
	DrivingBoss_Recap,
	RooftopToStreetTransition,
	StreetToRooftopTransition,
}
