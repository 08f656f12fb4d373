/*
 * Two serializable TurtleTime modes: ROOFTOPS, which is the zero default, and DRIVING.
 */
using System;
using UnityEngine;

[Serializable]
public enum TurtleTimeType
{
	ROOFTOPS,
	DRIVING,
}
