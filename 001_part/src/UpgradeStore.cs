/*
 * Maps each gadget item ID to a fixed index from 0 to 5; any other string, including null, gives
 * -1.
 */
using System;
using UnityEngine;

[Serializable]
public class UpgradeStore : MonoBehaviour
{
	public static int GetGadgetIndex(string itemID)
	{
		switch (itemID)
		{
		case "GADGET_LASER":				return 0;
		case "GADGET_SHIELD":				return 1;
		case "GADGET_PIZZACATCHER":			return 2;
		case "GADGET_HEADSTART":			return 3;
		case "GADGET_COINMULTIPLIER":		return 4;
		case "GADGET_TURTLESAVER":          return 5;
		default:							return -1;
		}
	}
}
