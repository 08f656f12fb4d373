/*
 * Serializable store tabs, where NONE is last at five, so the default is BOOSTS.
 */
using System;
using UnityEngine;

[Serializable]
public enum STORE_TAB
{
	BOOSTS,
	TREASURY,
	GADGETS,
	GEAR,
	WEAPONS,
	NONE,
}
