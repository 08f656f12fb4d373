/*
 * Serializable side values LEFT and RIGHT, with NONE as the zero default.
 */
using System;
using UnityEngine;

[Serializable]
public enum Side
{
	NONE,
	LEFT,
	RIGHT,
}
