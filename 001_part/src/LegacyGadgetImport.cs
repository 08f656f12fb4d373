using System;
using UnityEngine;

/// <summary>
/// Moves gadgets from saves of the version that kept them per character into the shared gadget
/// stacks that every character now uses.
/// </summary>
public class LegacyGadgetImport
{
	private static LegacyGadgetImport instance;

	public static LegacyGadgetImport Instance
	{
		get
		{
			if (instance == null)
				instance = new LegacyGadgetImport();
			return instance;
		}
	}

	/// <summary>
	/// Adds one character's old gadget counts to the shared base-tier stacks, through that
	/// character's info, which saves them.
	/// </summary>
	public virtual void HandleTotalNumberOfGadgets(SOLRALIOUpgradeStoreCharacterMask characterMask, int laserCount, int shieldCount, int coinerCount, int magnetCount, int smokeBombCount)
	{
		SOLRALIOCharacterInfo characterInfo = null;
		foreach (SOLRALIOCharacterInfo info in UnityEngine.Object.FindObjectsOfType(typeof(SOLRALIOCharacterInfo)))
		{
			if (info.characterMask == characterMask)
			{
				characterInfo = info;
				break;
			}
		}
		if (characterInfo == null)
		{
			Debug.LogError("LegacyGadgetImport: no character info for " + characterMask);
			return;
		}

		Debug.Log("Importing old gadgets of " + characterMask + ": laser " + laserCount + ", shield " + shieldCount + ", coiner " + coinerCount + ", magnet " + magnetCount + ", smoke bomb " + smokeBombCount);
		characterInfo.HandleOldGadgetCounts(laserCount, shieldCount, coinerCount, magnetCount, smokeBombCount);
	}
}
