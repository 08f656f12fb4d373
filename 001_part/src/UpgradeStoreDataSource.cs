/*
 * Keeps one scene-wide copy of the upgrade store item list, taken from GameDataManager's store
 * data, and serves it whole, by id, or filtered by item type and character mask. GetInstance finds
 * or creates the component, Start decides whether it stays and when LoadData runs, and LoadData
 * fills the array and rebuilds the id dictionary that GetItem reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class UpgradeStoreDataSource : MonoBehaviour
{
	private Dictionary<string, UpgradeStoreItemData> itemDictionary = new Dictionary<string, UpgradeStoreItemData>();

	private UpgradeStoreItemData[] upgradeStoreItems;

	[NonSerialized]
	private static string itemIconPath = "ItemIcons/";

	[NonSerialized]
	private static UpgradeStoreDataSource the_instance;

	/// <summary>
	/// Searches the scene when the cached reference is missing or destroyed. While playing, it
	/// calls TSGame.GetInstance before a second search, and if that also fails it creates a
	/// persistent object placed far from the scene content.
	/// </summary>
	public static UpgradeStoreDataSource GetInstance()
	{
		if (!(bool)the_instance)
		{
			the_instance = (UpgradeStoreDataSource)Object.FindObjectOfType(typeof(UpgradeStoreDataSource));
		}
		if (Application.isPlaying && the_instance == null)
		{
			TSGame.GetInstance();
			the_instance = (UpgradeStoreDataSource)Object.FindObjectOfType(typeof(UpgradeStoreDataSource));
			if (the_instance == null)
			{
				GameObject gameObject = new GameObject("UpgradeStoreDataSource");
				if (gameObject != null)
				{
					the_instance = (UpgradeStoreDataSource)gameObject.AddComponent(typeof(UpgradeStoreDataSource));
					gameObject.transform.position = new Vector3(999999f, 999999f, 999999f);
					gameObject.name = "AutomaticallyCreatedUpgradeStoreDataSource";
					Object.DontDestroyOnLoad(gameObject);
				}
			}
		}
		return the_instance;
	}

	public virtual void OnDestroy()
	{
		// Clearing the cache makes the next GetInstance call search again.
		the_instance = null;
	}

	/// <summary>
	/// Keeps this object only when its parent holds the current TSGame instance. Any other copy,
	/// including one created by GetInstance with no parent, is destroyed at Start. The kept one
	/// loads the store data now if the game data is there, else once it has loaded.
	/// </summary>
	public virtual void Start()
	{
		bool flag = true;
		if (base.transform.parent != null)
		{
			GameObject gameObject = ((Component)base.transform.parent).gameObject;
			TSGame tSGame = gameObject.GetComponent(typeof(TSGame)) as TSGame;
			TSGame instance = TSGame.GetInstance();
			if (tSGame != null && tSGame == instance)
			{
				flag = false;
			}
		}
		if (flag)
		{
			Object.DestroyImmediate(base.gameObject);
		}
		else if (GameDataManager.Instance().IsLoaded())
		{
			LoadData();
		}
		else
		{
			// Without loaded data, the object is registered in completionSubscribers;
			// OnGameDataLoaded performs the same load.
			GameDataManager.Instance().completionSubscribers.Add(base.gameObject);
		}
	}

	public virtual void OnGameDataLoaded()
	{
		LoadData();
	}

	public virtual void LoadData()
	{
		upgradeStoreItems = GameDataManager.Instance().storeData.Values.ToArray();
		BuildDictionary();
	}

	private void BuildDictionary()
	{
		// Keeps the first item with a given id and skips later duplicates and null entries.
		itemDictionary.Clear();
		UpgradeStoreItemData[] array = upgradeStoreItems;
		for (int i = 0; i < array.Length; i++)
		{
			UpgradeStoreItemData upgradeStoreItemData = array[i];
			if (upgradeStoreItemData != null && !itemDictionary.ContainsKey(upgradeStoreItemData.id))
			{
				itemDictionary[upgradeStoreItemData.id] = upgradeStoreItemData;
			}
		}
	}

	public virtual UpgradeStoreItemData GetItem(string itemID)
	{
		// Unknown ids return null, and before any load the dictionary is empty.
		return itemDictionary.ContainsKey(itemID) ? itemDictionary[itemID] : null;
	}

	public virtual UpgradeStoreItemData[] GetStoreData()
	{
		// Returns the loaded array itself, not a copy, or null before LoadData has run.
		return upgradeStoreItems;
	}

	public virtual UpgradeStoreItemData[] GetItemsOfType(SOLRALIOUpgradeStoreItemType t)
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		UpgradeStoreItemData[] array2 = upgradeStoreItems;
		for (int i = 0; i < array2.Length; i++)
		{
			UpgradeStoreItemData upgradeStoreItemData = array2[i];
			if (upgradeStoreItemData != null && upgradeStoreItemData.itemType == t)
			{
				array.Add(upgradeStoreItemData);
			}
		}
		return (UpgradeStoreItemData[])array.ToBuiltin(typeof(UpgradeStoreItemData));
	}

	public virtual UpgradeStoreItemData[] GetItemsOfTypeForCharacter(SOLRALIOUpgradeStoreItemType t, SOLRALIOUpgradeStoreCharacterMask characters)
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		UpgradeStoreItemData[] array2 = upgradeStoreItems;
		for (int i = 0; i < array2.Length; i++)
		{
			UpgradeStoreItemData upgradeStoreItemData = array2[i];
			// The mask test passes when the query shares at least one character bit with the
			// item's mask.
			if (upgradeStoreItemData != null && upgradeStoreItemData.itemType == t && (upgradeStoreItemData.characters & characters) != 0)
			{
				array.Add(upgradeStoreItemData);
			}
		}
		return (UpgradeStoreItemData[])array.ToBuiltin(typeof(UpgradeStoreItemData));
	}
}
