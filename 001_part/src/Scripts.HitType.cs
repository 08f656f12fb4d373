/*
 * Two serializable hit kinds: SMALL_OBSTACLE is zero, BIG_OBSTACLE is one.
 */
using System;
using UnityEngine;

[Serializable]
public enum HitType
{
	SMALL_OBSTACLE,
	BIG_OBSTACLE,
}
