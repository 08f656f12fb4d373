/*
 * Serializable map cell kinds, with NONE as zero and thus the default value.
 */
using System;
using UnityEngine;

[Serializable]
public enum MapCellType
{
	NONE,
	ORB,
	ORB_LEFT,
	ORB_RIGHT,
	TRANSITION,
	REPEATABLE,
	OBSTACLE,
	JUMP,
	RAMP,
	DEBRIS,
}
