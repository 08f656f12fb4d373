using System;
using UnityEngine;

/// <summary>
/// The game scene's record of the player character chosen on the menu: chosenPlayerIndex counts
/// from 0 (0 Leo, 1 Raph, 2 Don, 3 Mike, 4 Dogpound, 5 April, 6 Casey), while
/// CharacterSelectScript.Character counts the same characters from 1.
/// </summary>
[Serializable]
public class PlayerManager : MonoBehaviour
{
	[NonSerialized]
	private static PlayerManager instance;

	public int chosenPlayerIndex = 0;

	public static PlayerManager GetInstance()
	{
		if (instance == null)
			instance = (PlayerManager)UnityEngine.Object.FindObjectOfType(typeof(PlayerManager));
		return instance;
	}

	public virtual void Awake()
	{
		instance = this;
		// No choice made yet (0) counts as the first character.
		chosenPlayerIndex = Math.Max(CharacterSelectScript.Character - 1, 0);
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
