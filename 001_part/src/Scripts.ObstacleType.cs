/*
 * Serializable obstacle kinds, with NONE as zero and thus the default value.
 */
using System;
using UnityEngine;

[Serializable]
public enum ObstacleType
{
	NONE,
	REPEATABLE,
	MOVING,
	STATIONARY,
}
