/*
 * Holds the selected character across scene loads. The static Character keeps the chosen ID, and a
 * SOLRALIOCharacterInfo on the same object receives a copy of the picked character's data.
 * HandOutTheRewards finds every character info in the scene, caches each one by its character
 * mask, and then sends each reward string to one of the four turtles based on a substring match.
 */
using System;

[Serializable]
public class CharacterSelectScript : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and read by other code as the current character ID (1 to 7, as set
	/// by CharacterSelectButton).
	/// </summary>
	[NonSerialized]
	public static int Character;

	public bool gadget_drone_active;

	public bool gadget_shield_active;

	public bool gadget_magnet_active;

	public int[] gadget_inventory;

	public int[] gadget_levels_list;

	public int[] weapon_levels_list;

	public int[] player_levels_list;

	public SOLRALIOCharacterInfo DogPoundCharInfo;

	public SOLRALIOCharacterInfo AprilCharInfo;

	public SOLRALIOCharacterInfo CaseyCharInfo;

	public SOLRALIOCharacterInfo DonCharInfo;

	public SOLRALIOCharacterInfo LeoCharInfo;

	public SOLRALIOCharacterInfo RaphCharInfo;

	public SOLRALIOCharacterInfo MikeCharInfo;

	/// <summary>
	/// Always the SOLRALIOCharacterInfo on this same object, never the info passed in. Callers
	/// receive this copy.
	/// </summary>
	private SOLRALIOCharacterInfo selectedCharacterInfo;

	public System.Collections.Generic.List<SOLRALIOCharacterInfo> CharacterInfoList;

	public CharacterSelectScript()
	{
		this.CharacterInfoList = new System.Collections.Generic.List<SOLRALIOCharacterInfo>();
	}

	static CharacterSelectScript()
	{
	}

	public virtual void Awake()
	{
		this.selectedCharacterInfo = this.GetComponent(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
		// Fixed sizes: six entries each for gadget inventory and gadget levels, five each for
		// weapon and player levels.
		this.gadget_inventory = new int[6];
		this.gadget_levels_list = new int[6];
		this.weapon_levels_list = new int[5];
		this.player_levels_list = new int[5];
		// Keeps this object, and with it the selected character data, alive when a new scene
		// loads.
		UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
	}

	public virtual void Start()
	{
	}

	public virtual void HandOutTheRewards(System.Collections.Generic.List<string> listOfRewards)
	{
		SOLRALIOCharacterInfo[] charInfos = UnityEngine.Object.FindObjectsOfType(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo[];
		// The list is rebuilt from scratch on every call. If two infos share a mask, the later one
		// in the found array replaces the earlier one in the cached field.
		this.CharacterInfoList.Clear();
		SOLRALIOCharacterInfo[] array = charInfos;
		for (int index = 0; index < array.Length; index++)
		{
			this.CharacterInfoList.Add(array[index]);
			if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.DogPound)
			{
				this.DogPoundCharInfo = array[index];
			}
			else if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.April)
			{
				this.AprilCharInfo = array[index];
			}
			else if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.Casey)
			{
				this.CaseyCharInfo = array[index];
			}
			else if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.Leo)
			{
				this.LeoCharInfo = array[index];
			}
			else if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.Don)
			{
				this.DonCharInfo = array[index];
			}
			else if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.Mike)
			{
				this.MikeCharInfo = array[index];
			}
			else if (array[index].characterMask == SOLRALIOUpgradeStoreCharacterMask.Raph)
			{
				this.RaphCharInfo = array[index];
			}
		}
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(listOfRewards);
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			// Non-string entries are coerced to string before matching.
			if (!(obj is string))
			{
				obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(string));
			}
			string rewardString = (string)obj;
			// The first matching test wins, in the order Leo, Raph, Mike, Don. For example, a
			// string containing both "SAI" and "DON" goes to Raph. Strings matching none of the
			// tests are not handed to anyone, and DogPound, April and Casey never receive rewards
			// here.
			if (rewardString.IndexOf("LEO") >= 0 || rewardString.IndexOf("KATANA") >= 0)
			{
				this.LeoCharInfo.AddItemToInventory(rewardString, true);
				// Writes the reward string back through the enumerator after it has been added to
				// inventory.
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, rewardString);
			}
			else if (rewardString.IndexOf("RAPH") >= 0 || rewardString.IndexOf("SAI") >= 0)
			{
				this.RaphCharInfo.AddItemToInventory(rewardString, true);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, rewardString);
			}
			else if (rewardString.IndexOf("MIKE") >= 0 || rewardString.IndexOf("NUNCHAKU") >= 0)
			{
				this.MikeCharInfo.AddItemToInventory(rewardString, true);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, rewardString);
			}
			else if (rewardString.IndexOf("DON") >= 0 || rewardString.IndexOf("BO") >= 0)
			{
				this.DonCharInfo.AddItemToInventory(rewardString, true);
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, rewardString);
			}
		}
	}

	/// <summary>
	/// Re-reads the local component on each call, then copies the given info into it and
	/// deserializes it using the given info's mask. If either one is null, nothing changes.
	/// </summary>
	public virtual void SetSelectedCharacterInfo(SOLRALIOCharacterInfo info)
	{
		this.selectedCharacterInfo = this.GetComponent(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
		if (info != null && this.selectedCharacterInfo != null)
		{
			this.selectedCharacterInfo.CopyFrom(info);
			this.selectedCharacterInfo.Deserialize(info.characterMask);
		}
	}

	public virtual SOLRALIOCharacterInfo GetSelectedCharacterInfo()
	{
		return this.selectedCharacterInfo;
	}

	public virtual void Main()
	{
	}
}
