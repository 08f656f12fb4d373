/*
 * Three serializable level values, SHOPPING, CHINA and SLUM, numbered zero to two.
 */
using System;
using UnityEngine;

[Serializable]
public enum Level
{
	SHOPPING,
	CHINA,
	SLUM,
}
