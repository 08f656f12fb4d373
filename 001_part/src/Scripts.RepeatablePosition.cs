/*
 * Serializable repeatable positions FIRST, MIDDLE and END, with NONE as the zero default.
 */
using System;
using UnityEngine;

[Serializable]
public enum RepeatablePosition
{
	NONE,
	FIRST,
	MIDDLE,
	END,
}
