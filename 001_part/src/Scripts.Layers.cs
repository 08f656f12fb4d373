/*
 * Names two values with explicit numbers, Player as 8 and Enemy as 9.
 */
using System;
using UnityEngine;

[Serializable]
public enum Layers
{
	Player = 8,
	Enemy = 9,
}
