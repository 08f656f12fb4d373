/*
 * Two serializable targetable kinds: ENEMY is zero and the default, OBSTACLE one.
 */
using System;
using UnityEngine;

[Serializable]
public enum TargetableTypes
{
	ENEMY,
	OBSTACLE,
}
