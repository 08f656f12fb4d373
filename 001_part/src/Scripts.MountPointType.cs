/*
 * Four serializable mount point kinds, SIDE through MOUSER, numbered zero to three.
 */
using System;
using UnityEngine;

[Serializable]
public enum MountPointType
{
	SIDE,
	TOP,
	FLYING,
	MOUSER,
}
