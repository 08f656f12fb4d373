/*
 * Keeps one character's store inventory and shows its equipped skins on the model, saving
 * everything through SaveDataManager under keys built from characterMask. Items the character owns
 * sit in its own itemInventory, while gadget, shellraiser and casey-bike items sit in three
 * dictionaries fetched from AccountManager, so every character instance reads and writes the same
 * copies of those. Awake loads or resets the saved state, and Start then finds the skin and weapon
 * renderers by name. Equipping an item changes which skin node is active and which material the
 * base skin and weapon renderers use. Mutators either save at once or take a serialize flag, and a
 * few change only memory and rely on a later Serialize call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class SOLRALIOCharacterInfo : MonoBehaviour
{	
	[NonSerialized]
	public static int TMNTCHARACTERINFO_SAVE_VERSION;
	public int characterID;

	/// <summary>
	/// Selects the character. It is joined into every per-character save key and picks the unlock
	/// price entry, and the value None makes Serialize and Deserialize do nothing.
	/// </summary>
	public SOLRALIOUpgradeStoreCharacterMask characterMask;
	
	/// <summary>
	/// One slot per SOLRALIOUpgradeStoreItemType value, because the array length is the count of
	/// that enum's values; CopyFrom copies it slot by slot.
	/// </summary>
	public Transform[] equipItemSlotTargetBones = new Transform[Enum.GetValues(typeof(SOLRALIOUpgradeStoreItemType)).Length];

	/// <summary>
	/// IDs given by ResetInventory, which also equips those the store marks as equippable. A later
	/// ID of the same type ends up as the equipped one, because EquipItem unequips the whole type
	/// first.
	/// </summary>
	public string[] defaultInventoryItemIDs;

	/// <summary>
	/// Scene object names looked up by FindNodes. Entry i of skinNodeNames becomes skinNodes[i],
	/// and ShowSkinNode keeps only one of those active.
	/// </summary>
	public string[] skinNodeNames;
	public string baseSkinNodeName;
	public string weaponNodeName;

	/// <summary>
	/// OnItemEquip and OnItemPreview use indices 0, 1 and 2 for the first, second and third skin or
	/// weapon variant; SetSkinMaterial and SetWeaponMaterial ignore indices outside the array.
	/// </summary>
	public Material[] skinMaterials;
	public Material[] weaponMaterials;
	
	public string buyAnimation;
	public string idleAnimation;
	public string victoryAnimation;
	
	public Animation anim;

	/// <summary>
	/// Any type listed here makes CanBuyItemsOfType return false for that type; every type not
	/// listed is buyable.
	/// </summary>
	public SOLRALIOUpgradeStoreItemType[] unbuyableItemTypes;

	/// <summary>
	/// initiallyLocked is used as the lock state while the first-time selection flag is still 0.
	/// unlockPrice keeps this inspector value only for masks with no case in the price switches in
	/// Deserialize.
	/// </summary>
	public bool initiallyLocked = false;
	public int unlockPrice = 10000;

	/// <summary>
	/// Filled at runtime by FindNodes from the name fields and null until Start runs; while they
	/// are null, ShowSkinNode, SetSkinMaterial and SetWeaponMaterial do nothing.
	/// </summary>
	GameObject modelRoot;	
	GameObject[] skinNodes;
	Renderer baseSkinNode;
	Renderer weaponNode;

	/// <summary>
	/// Unlock state. SetLocked changes only memory, and Serialize writes it under the per-character
	/// IsLocked key.
	/// </summary>
	bool locked;

	/// <summary>
	/// Each access asks AccountManager for its dictionary, so these three collections are one
	/// account-wide set shared by every character instance, and a change or reload through any
	/// character is seen by all of them. Because they are virtual, a subclass can return other
	/// dictionaries and every method here that uses the properties follows it.
	/// </summary>
	public virtual Dictionary<string, InventoryItemInfo> shellraiserInventory {
		get {
			return AccountManager.Instance().shellraiserInventory;
		}
	}
	public virtual Dictionary<string, InventoryItemInfo> caseyBikeInventory {
		get {
			return AccountManager.Instance().caseyBikeInventory;
		}
	}
	//The account-wide gadget inventory
	public virtual Dictionary<string, InventoryItemInfo> gadgetInventory {
		get {
			return AccountManager.Instance().gadgetInventory;
		}
	}

	/// <summary>
	/// Per-character items, and the only collection saved under this characterMask. Equip state,
	/// type queries and GetItemsOfType look only here.
	/// </summary>
	public  Dictionary<string, InventoryItemInfo> itemInventory = new Dictionary<string,InventoryItemInfo>(); //The items this character owns

	public bool coming_soon;
	
	/// <summary>
	/// Awake loads the save before Start has found any nodes, so OnItemEquip calls made during this
	/// load leave the model untouched. SetModelRoot reloads after FindNodes and so applies the
	/// equipped visuals.
	/// </summary>
	public  virtual void Awake() 
	{
		Deserialize();		
	}
		
	public  virtual void Start()
	{
		// Start replaces anim with this object's Animation component, overriding any value from
		// the inspector or from an earlier CopyFrom. modelRoot defaults to this object, and
		// FindNodes needs it to be non-null before it searches.
		anim = GetComponent<Animation>();
		modelRoot = gameObject;
		FindNodes();
	}
	
	// Add the item to the inventory
	public  virtual bool AddItemToInventory(UpgradeStoreItemData item)
	{
		// A null item counts as not added. Otherwise only the ID is passed on, so the stored
		// entry's data is looked up again from the store rather than taken from this object.
		if (item == null)
		{
			return false;
		}
		return AddItemToInventory(item.id);
	}
	/// <summary>
	/// Never saves, so callers must call Serialize for the addition to persist.
	/// </summary>
	public virtual bool AddItemToInventory(string itemID)
	{
		if (AddItemToInventory(itemID, false))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// An ID that is already owned only grows its stack by one, and the call reports success only
	/// when the stack really grew, so an item already at its maxStack returns false. The ownership
	/// check visits the per-character, gadget, shellraiser and casey-bike dictionaries in that
	/// order, the same order AddToStack uses, so the stack that grows is the one found here.
	/// </summary>
	public  virtual bool AddItemToInventory(string itemID, bool serialize)
	{
		if (itemInventory.ContainsKey(itemID)) //this is a non-gadget item that they already own
		{
			return AddToStack(itemID, 1, serialize) > 0;
		}
		if (gadgetInventory.ContainsKey(itemID)) //they already have this gadget
		{
			return AddToStack(itemID, 1, serialize) > 0;
		}
		if (shellraiserInventory.ContainsKey(itemID)) //they already own this item
		{
			return AddToStack(itemID, 1, serialize) > 0;
		}
		if (caseyBikeInventory.ContainsKey(itemID)) //the already own this item
		{
			return AddToStack(itemID, 1, serialize) > 0;
		}
		// A new entry starts unequipped with one in the stack. Its level is the store's
		// startingLevel, or 1 when the store or its record for this ID is missing.
		var info = new InventoryItemInfo();
		info.itemID = itemID;
		var store = UpgradeStoreDataSource.GetInstance();
		var startingLevel = 1;
		if (store != null)
		{
			info.itemData = store.GetItem(itemID);
			if (info.itemData != null)
			{
				startingLevel = info.itemData.startingLevel;
			}
		}
		else
		{
			info.itemData = null;
		}
		info.equipped = false;
		info.stackCount = 1;
		info.level = startingLevel;

		// Because && binds tighter than ||, any ID containing GADGET goes to the gadget dictionary
		// even without store data. Enhancements go to shellraiserInventory or caseyBikeInventory
		// only when the marker appears after the first character, since IndexOf gives 0 for a
		// leading match. For example, X_CASEYBIKE gives 2 and is routed there, while CASEYBIKE_X
		// gives 0 and lands in itemInventory with everything else.
		if (info.itemData != null && info.itemData.itemType == SOLRALIOUpgradeStoreItemType.Gadget || info.itemID.Contains("GADGET"))
		{
			gadgetInventory[itemID] = info;
		}
		else if (info.itemData != null && info.itemData.itemType == SOLRALIOUpgradeStoreItemType.Enhancement && info.itemID.IndexOf("SHELLRAISER") > 0)
		{
			shellraiserInventory[itemID] = info;
		}
		else if (info.itemData != null && info.itemData.itemType == SOLRALIOUpgradeStoreItemType.Enhancement && info.itemID.IndexOf("CASEYBIKE") > 0)
		{
			caseyBikeInventory[itemID] = info;
		}
		else
		{
			itemInventory[itemID] = info;
		}
		
		// The flag lets batch callers such as ResetInventory add many items and save once at the
		// end.
		if (serialize == true)
		{
			Serialize();
		}
		
		return true;
	}

	//Remove the item from the inventory
	public  virtual void RemoveItemFromInventory(UpgradeStoreItemData item)
	{
		if (item != null)
		{
			RemoveItemFromInventory(item.id);
		}		
	}
	/// <summary>
	/// Only the per-character and gadget dictionaries are searched, so shellraiser and casey-bike
	/// entries are never removed here. Nothing is saved, which is why RemoveFromStack saves
	/// afterwards. An upgradable item is kept with a stack of 0, so its level survives a later
	/// purchase while HasItem reports it as not owned. A Gadget-typed entry is dropped from the
	/// gadget dictionary, and anything else is dropped from itemInventory.
	/// </summary>
	public  virtual void RemoveItemFromInventory(string itemID)
	{
		if (itemInventory.ContainsKey(itemID) || gadgetInventory.ContainsKey(itemID))
		{
			bool remove = true;
			InventoryItemInfo info = null;
			if (gadgetInventory.ContainsKey(itemID))
			{
				info = gadgetInventory[itemID];
			}
			else
			{
				info = itemInventory[itemID];
			}
			if (info != null && info.itemData != null && info.itemData.IsUpgradable())
			{
				info.stackCount = 0;
				remove = false;
			}
			if (info != null && info.itemData != null && info.itemData.itemType == SOLRALIOUpgradeStoreItemType.Gadget)
			{
				gadgetInventory.Remove(itemID);
				remove = false;
			}
			if (remove)
			{
				itemInventory.Remove(itemID);
			}			
		}
	}

	//Check if an item has been purchased and added to the character's inventory
	public  virtual bool HasItem(UpgradeStoreItemData item)
	{
		if (item == null) return false;
		
		return HasItem(item.id);
	}
	/// <summary>
	/// The first dictionary that holds the ID decides, checked in the order per-character, gadget,
	/// shellraiser, casey-bike. A present entry counts as owned only while its stack is above 0, so
	/// an upgradable item emptied by RemoveItemFromInventory reads as not owned. Null or empty IDs
	/// return false.
	/// </summary>
	public virtual bool HasItem(string itemID)
	{
		if (itemID != null && itemID.Length > 0)
		{
			if (itemInventory.ContainsKey(itemID))
			{
				InventoryItemInfo info = itemInventory[itemID];
				if (info == null) return false;			
				return info.stackCount > 0;
			}
			if (gadgetInventory.ContainsKey(itemID))
			{
				InventoryItemInfo info = gadgetInventory[itemID];
				if (info == null) return false;			
				return info.stackCount > 0;
			}
			if (shellraiserInventory.ContainsKey(itemID))
			{
				InventoryItemInfo info = shellraiserInventory[itemID];
				if (info == null) return false;
				return info.stackCount > 0;
			}
			if (caseyBikeInventory.ContainsKey(itemID))
			{
				InventoryItemInfo info = caseyBikeInventory[itemID];
				if (info == null) return false;
				return info.stackCount > 0;
			}
		}
		
		return false;
	}

	//Check if the character has an item of a given type
	public  virtual bool HasItemOfType(SOLRALIOUpgradeStoreItemType type)
	{
		// Looks only at itemInventory, so gadget and vehicle items never satisfy this check;
		// entries with a zero stack are skipped.
		foreach (InventoryItemInfo info in itemInventory.Values)
		{
			if (info != null && info.itemData != null && info.itemData.itemType == type && info.stackCount > 0)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// True when at least one listed type is owned; a null or empty array gives false.
	/// </summary>
	public  virtual bool HasItemOfType(SOLRALIOUpgradeStoreItemType[] types)
	{
		if (types != null)
		{
			foreach (SOLRALIOUpgradeStoreItemType t in types)
			{
				if (HasItemOfType(t))
				{
					return true;
				}
			}
		}
		
		return false;		
	}
	
	//Equip/unequip any equippable item. When an item is purchased, this is usually expected to equip it.
	public virtual void EquipItem(string itemID, bool equip)
	{
		// Only per-character items can be equipped. Every item of the same type is unequipped
		// first, running OnItemUnequip for those that were equipped, so after equip true this is
		// the only equipped item of its type. Passing equip false therefore clears the whole type,
		// not just this item. The flag changes in memory only.
		if (itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null && info.itemData != null)
			{
				UnequipAll(info.itemData.itemType);

				info.equipped = equip;
				if (equip)
				{
					OnItemEquip(info);
				}
			}
		}
	}
	
	//Calls the "on item equip" code for one item, but does not actually set it to equipped in the inventory.
	//We'll use this to flash a bomb for example when the player selection is immediately changed
	public virtual void PreviewItem(string itemID)
	{
		// Takes the item data straight from the store, so it works for items that are not owned;
		// it changes only visuals, through OnItemPreview, and leaves every inventory flag as it
		// is.
		if (itemID != null && itemID.Length > 0)
		{
			UpgradeStoreItemData item = UpgradeStoreDataSource.GetInstance().GetItem(itemID);
			if (item != null)
			{
				OnItemPreview(item);
			}
		}
	}

	public virtual bool IsItemEquipped(string itemID)
	{
		// Only per-character items report an equipped state; unknown IDs give false.
		if (itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null) 
			{
				return info.equipped;
			}			
		}
		return false;
	}

	public virtual void UnequipAll(SOLRALIOUpgradeStoreItemType itemType)
	{
		// OnItemUnequip runs only for entries that were equipped, and before their flag is
		// cleared; entries without store data are left untouched.
		foreach (InventoryItemInfo info in itemInventory.Values)
		{
			if (info != null && info.itemData != null && info.itemData.itemType == itemType)
			{
				if (info.equipped)
				{
					OnItemUnequip(info);
				}
				info.equipped = false;
			}
		}
	}
	
	//STACKABLE ITEMS
	public virtual int GetStackCount(string itemID)
	{
		// IDs containing GADGET skip the per-character branch even if present there and are read
		// from the gadget dictionary instead. Shellraiser and casey-bike stacks are not consulted,
		// so those IDs read 0, as do unknown IDs.
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID) && !itemID.Contains("GADGET"))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				return info.stackCount;
			}
		}
		else if (itemID != null && itemID.Length > 0 && gadgetInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = gadgetInventory[itemID];
			if (info != null)
			{
				return info.stackCount;
			}
		}
		
		return 0;
	}
	
	public  virtual string GetPurchaseDate(string itemID) {
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				return info.itemData.purchaseDate;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// Saves by default; call the three-argument overload with false to put off saving.
	/// </summary>
	public  virtual void SetStackCount(string itemID, int count)
	{
		SetStackCount(itemID, count, true);
	}
	
	/// <summary>
	/// A maxStack of zero or more caps the count, while a negative maxStack means no cap; for
	/// example, maxStack 5 and count 8 stores 5. The per-character and gadget branches are
	/// independent, so an ID present in both is set in both and saved once per branch. Shellraiser
	/// and casey-bike entries are not touched.
	/// </summary>
	public  virtual void SetStackCount(string itemID, int count, bool serialize)
	{
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				if (info.itemData != null && info.itemData.maxStack >= 0 && count > info.itemData.maxStack)
				{
					count = info.itemData.maxStack;
				}
				info.stackCount = count;
				
				if (serialize == true)
				{
					Serialize();
				}
			}		
		}
		if(itemID != null && itemID.Length > 0 && gadgetInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = gadgetInventory[itemID];
			if (info != null)
			{
				if (info.itemData != null && info.itemData.maxStack >= 0 && count > info.itemData.maxStack)
				{
					count = info.itemData.maxStack;
				}
				info.stackCount = count;
				
				if (serialize == true)
				{
					Serialize();
				}
			}		
		}
	}
	/// <summary>
	/// Saves after the change; use the three-argument overload to put off saving.
	/// </summary>
	public  virtual int AddToStack(string itemID, int count)
	{
		return AddToStack(itemID, count, true);
	}
	
	/// <summary>
	/// Add the specified count to the stack of items with the specified itemID.
	/// Returns the amount that the stack increased by. This value may be less than count
	/// if the stack limit exceeded the expected value.
	/// </summary>
	public  virtual int AddToStack(string itemID, int count, bool serialize)
	{
		// A count of zero or less changes nothing. Only the first dictionary holding the ID is
		// updated, checked in the order per-character, gadget, shellraiser, casey-bike. The gain
		// is the capped new value minus the old one: with stack 3, count 4 and maxStack 5, newVal
		// 7 is cut to 5 and 2 is returned. An unknown ID returns 0.
		if (count <= 0) return 0;
		
		int increased = 0;
		
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				int newVal = info.stackCount+count;
				if (info.itemData != null && info.itemData.maxStack >= 0 && newVal > info.itemData.maxStack)
				{
					newVal = info.itemData.maxStack;
				}
				increased = newVal-info.stackCount;
				info.stackCount = newVal;
				
				if (serialize == true)
				{
					Serialize();
				}
			}
		}
		else if(itemID != null && itemID.Length > 0 && gadgetInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = gadgetInventory[itemID];
			if (info != null)
			{
				int newVal = info.stackCount+count;
				if (info.itemData != null && info.itemData.maxStack >= 0 && newVal > info.itemData.maxStack)
				{
					newVal = info.itemData.maxStack;
				}
				increased = newVal-info.stackCount;
				info.stackCount = newVal;
				
				if (serialize == true)
				{
					Serialize();
				}
			}
		}
		else if(itemID != null && itemID.Length > 0 && shellraiserInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = shellraiserInventory[itemID];
			if (info != null)
			{
				int newVal = info.stackCount+count;
				if (info.itemData != null && info.itemData.maxStack >= 0 && newVal > info.itemData.maxStack)
				{
					newVal = info.itemData.maxStack;
				}
				increased = newVal-info.stackCount;
				info.stackCount = newVal;
				
				if (serialize == true)
				{
					Serialize();
				}
			}
		}
		else if(itemID != null && itemID.Length > 0 && caseyBikeInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = caseyBikeInventory[itemID];
			if (info != null)
			{
				int newVal = info.stackCount+count;
				if (info.itemData != null && info.itemData.maxStack >= 0 && newVal > info.itemData.maxStack)
				{
					newVal = info.itemData.maxStack;
				}
				increased = newVal-info.stackCount;
				info.stackCount = newVal;
				
				if (serialize == true)
				{
					Serialize();
				}
			}
		}
		return increased;
	}
	
	/// <summary>
	/// Unlike AddToStack this has no serialize flag and saves every time, and it covers only the
	/// per-character and gadget dictionaries. When the count would reach zero or below, the whole
	/// stack is reported as removed and RemoveItemFromInventory takes over. With stack 5, removing
	/// 2 leaves 3 and returns 2, while removing 7 returns 5 and removes the entry, or zeroes it for
	/// an upgradable item.
	/// </summary>
	public  virtual int RemoveFromStack(string itemID, int count)
	{
		if (count <= 0) return 0;
		int removed = 0;
		
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				int newVal = info.stackCount-count;
				if (newVal <= 0)
				{
					removed = info.stackCount;
					//Remove the item if the stack count goes to zero
					RemoveItemFromInventory(itemID);
				}
				else
				{
					removed = info.stackCount-newVal;
					info.stackCount = newVal;					
				}
				Serialize();
			}
		}
		if(itemID != null && itemID.Length > 0 && gadgetInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = gadgetInventory[itemID];
			if (info != null)
			{
				int newVal = info.stackCount-count;
				if (newVal <= 0)
				{
					removed = info.stackCount;
					//Remove the item if the stack count goes to zero
					RemoveItemFromInventory(itemID);
				}
				else
				{
					removed = info.stackCount-newVal;
					info.stackCount = newVal;					
				}
				Serialize();
			}
		}
		return removed;
	}
	
	
	
	
	
	/// <summary>
	/// Returns -1 when the ID is in none of the per-character, shellraiser or casey-bike
	/// dictionaries; gadget levels are not read here.
	/// </summary>
	public  virtual int GetUpgradeLevelForItem(string itemID)
	{
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				return info.level;
			}
		}
		else if(itemID != null && itemID.Length > 0 && shellraiserInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = shellraiserInventory[itemID];
			if (info != null)
			{
				return info.level;
			}
		}
		else if(itemID != null && itemID.Length > 0 && caseyBikeInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = caseyBikeInventory[itemID];
			if (info != null)
			{
				return info.level;
			}
		}
		return -1;
	}
	/// <summary>
	/// Stores the level as given, without checking maxLevel, then saves; gadgets are not covered.
	/// </summary>
	public  virtual void SetUpgradeLevelForItem(string itemID, int level)
	{
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				info.level = level;
				Serialize();
			}
		}
		else if(itemID != null && itemID.Length > 0 && shellraiserInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = shellraiserInventory[itemID];
			if (info != null)
			{
				info.level = level;
				Serialize();
			}
		}
		else if(itemID != null && itemID.Length > 0 && caseyBikeInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = caseyBikeInventory[itemID];
			if (info != null)
			{
				info.level = level;
				Serialize();
			}
		}
	}
	
	
	
	/// <summary>
	/// True while the level is below the store's maxLevel. Only the first dictionary holding the ID
	/// is examined, so the result reflects that entry alone.
	/// </summary>
	public  virtual bool CanUpgradeItem(string itemID)
	{
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null && info.level < info.itemData.maxLevel)
			{
				return true;
			}
		}
		else if(itemID != null && itemID.Length > 0 && shellraiserInventory != null && shellraiserInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = shellraiserInventory[itemID];
			if (info != null && info.level != null && info.itemData != null && info.level < info.itemData.maxLevel)
			{
				return true;
			}
		}
		else if(itemID != null && itemID.Length > 0 && caseyBikeInventory != null && caseyBikeInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = caseyBikeInventory[itemID];
			if (info != null && info.level != null && info.itemData != null && info.level < info.itemData.maxLevel)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The entry computes its own price through GetUpgradePrice; 0 means the ID was not found in
	/// the per-character, shellraiser or casey-bike dictionaries.
	/// </summary>
	public  virtual int GetUpgradePrice(string itemID)
	{
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null)
			{
				return info.GetUpgradePrice();
			}
		}
		else if(itemID != null && itemID.Length > 0 && shellraiserInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = shellraiserInventory[itemID];
			if (info != null)
			{
				return info.GetUpgradePrice();
			}
		}
		else if(itemID != null && itemID.Length > 0 && caseyBikeInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = caseyBikeInventory[itemID];
			if (info != null)
			{
				return info.GetUpgradePrice();
			}
		}
		return 0;
	}
	/// <summary>
	/// Raises the level by exactly one when it is below maxLevel and reports whether it did. Unlike
	/// SetUpgradeLevelForItem nothing is saved here, so the caller must call Serialize for the new
	/// level to persist.
	/// </summary>
	public  virtual bool UpgradeItem(string itemID)
	{
		if(itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null && info.level < info.itemData.maxLevel)
			{
				info.level = info.level+1;
				return true;
			}
		}
		else if(itemID != null && itemID.Length > 0 && shellraiserInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = shellraiserInventory[itemID];
			if (info != null && info.level < info.itemData.maxLevel)
			{
				info.level = info.level+1;
				return true;
			}
		}
		else if(itemID != null && itemID.Length > 0 && caseyBikeInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = caseyBikeInventory[itemID];
			if (info != null && info.level < info.itemData.maxLevel)
			{
				info.level = info.level+1;
				return true;
			}
		}
		return false;
	}



	/// <summary>
	/// Decided by the store's equippable flag, and only for items in itemInventory, so an item the
	/// character does not own is never equippable.
	/// </summary>
	public virtual bool CanEquipItem(string itemID)
	{
		if (itemID != null && itemID.Length > 0 && itemInventory.ContainsKey(itemID))
		{
			InventoryItemInfo info = itemInventory[itemID];
			if (info != null && info.itemData != null)
			{
				return info.itemData.equippable;
			}
		}	
		return false;
	}
	
	//Is the player able to buy an item? If they already own it, or if they're not
	//able to buy/own that type of item, no.
	public virtual bool CanBuyItem(string itemID)
	{
		// Without a store instance nothing can be bought. An ID the store does not know yields
		// null, and the overload below turns that into false.
		UpgradeStoreDataSource src = UpgradeStoreDataSource.GetInstance();
		if (src != null)
		{
			UpgradeStoreItemData item = src.GetItem(itemID);
			return CanBuyItem(item);
		}
		else
		{
			return false;
		}
	}
	/// <summary>
	/// Rejects buying an owned item again unless it is stackable, and rejects any item whose
	/// prerequisite ID is set but not owned. Stackable items stay buyable while owned. Locks,
	/// prices and unbuyableItemTypes are not checked here; CanBuyItemsOfType covers the last of
	/// these.
	/// </summary>
	public  virtual bool CanBuyItem(UpgradeStoreItemData item)
	{
		if (item == null)
		{
			return false;
		}
		if(HasItem(item) && !item.IsStackable())
		{
			return false;
		}
		if(item.prerequisiteItemID != null && item.prerequisiteItemID.Length >0 && !HasItem(item.prerequisiteItemID))
		{
			return false;
		}
		return true;
	}
	public virtual bool CanBuyItemsOfType(SOLRALIOUpgradeStoreItemType type)
	{
		foreach (SOLRALIOUpgradeStoreItemType t in unbuyableItemTypes)
		{
			if (t == type)
			{
				return false;
			}
		}
		return true;
	}
	//Can the player buy any of the that type?
	public  virtual bool CanBuyItemsOfType(SOLRALIOUpgradeStoreItemType[] types)
	{
		// A null or empty list gives false.
		if (types != null)
		{
			foreach (SOLRALIOUpgradeStoreItemType t in types)
			{
				if (CanBuyItemsOfType(t))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Rebuilds this character's starting state. It clears itemInventory only, leaving the shared
	/// dictionaries in place, and adds the defaults without saving each one. Gadgets, the
	/// AccountManager grants and the Casey-mask weapon follow, and one Serialize near the end
	/// writes them all.
	/// </summary>
	public virtual void ResetInventory()
	{
		UpgradeStoreItemData item = null;
			
		itemInventory.Clear();
		var store = UpgradeStoreDataSource.GetInstance();
		if (store != null && defaultInventoryItemIDs != null)
		{
			foreach (string id in defaultInventoryItemIDs)
			{
				AddItemToInventory(id, false);
				// And now equip them if they are equippable
				item = store.GetItem(id);
				if (item != null && item.equippable)
				{
					EquipItem(id, true);
				}
			}
		}
		
		if (store != null)
		{
			//Only add gadgets, with an empty stack
			UpgradeStoreItemData[] data = store.GetStoreData();
			if (data != null)
			{
				foreach (object _item  in data)
				{
					if (_item != null)
					{
						item = _item as UpgradeStoreItemData;
						// Every store entry of Gadget type, or whose ID contains GADGET, ends with
						// a stack of 0. AddItemToInventory either creates it with 1 or grows an
						// existing stack, and SetStackCount then overwrites that with 0. That
						// SetStackCount overload saves on each call.
						if (item != null && (item.itemType == SOLRALIOUpgradeStoreItemType.Gadget || item.id.Contains("GADGET")))
						{
							AddItemToInventory(item.id, false);
							SetStackCount(item.id, 0);
						}
					}	
				}
			}
		}
		// These grants receive this character and run before the Serialize below, so whatever they
		// place in the dictionaries is written by that save.
		AccountManager.Instance().GiveAllEnhancements(this, false);
		AccountManager.Instance().GiveAllShellRaiserEnhancements(this, false);
		AccountManager.Instance().GiveAllCaseyBikeEnhancements(this, false);
		
		// For the Casey mask, WEAPONSKIN_CASEY1 is added and equipped when it is not owned, which
		// makes OnItemEquip select weapon material 0.
		if(this.characterMask == SOLRALIOUpgradeStoreCharacterMask.Casey)
		{
			Debug.Log("Checking Casey's weapon");
			if(!HasItem("WEAPONSKIN_CASEY1"))
			{
				Debug.Log("Casey doesn't have weapon, giving it to him");
				AddItemToInventory("WEAPONSKIN_CASEY1");
				EquipItem("WEAPONSKIN_CASEY1", true);
			}
		}
		
		
		Serialize();
		
		// While the first-time selection flag is still 0, initiallyLocked is used. Otherwise the
		// saved IsLocked value wins, and a missing value reads as locked (default 1).
		bool needSelection = (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0);

		locked = !needSelection ? (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_IsLocked", 1) != 0) : initiallyLocked;

	}
	
	/// <summary>
	/// Returns the live dictionary, not a copy, so a caller's changes affect this character
	/// directly.
	/// </summary>
	public virtual Dictionary<string, InventoryItemInfo> GetInventory()
	{
		return itemInventory;
	}
	
	//GetAllGadgets from the account's inventory
	public virtual Dictionary<string, InventoryItemInfo> GetGadgetInventory()
	{
		// Reads AccountManager directly rather than through the virtual gadgetInventory property,
		// so a subclass override of that property does not change this result.
		return AccountManager.Instance().gadgetInventory;
	}

	//Get a list or array of things the player owns of a given type.
	//Return the properties of the things, like the level or the stack count.
	//The list can then be iterated through to check for stackable items, etc.
	public  virtual InventoryItemInfo[] GetItemsOfType(SOLRALIOUpgradeStoreItemType t)
	{
		// Only per-character items are scanned. A new array is built on each call, so changing the
		// array does not alter the inventory, though the entries inside are the same objects.
		List<InventoryItemInfo> list = new List<InventoryItemInfo>();
		
		foreach (InventoryItemInfo thing in itemInventory.Values)
		{
			if (thing != null && thing.itemData != null && thing.itemData.itemType == t)
			{
				list.Add(thing);
			}
		}
		return list.ToArray();
	}
	
	//This is called when an item is equipped. It shows the matching skin node and sets the materials.
	public  virtual void OnItemEquip(InventoryItemInfo iteminfo) 
	{
		// Skin IDs ending in 1, 2 or 3 select skin node and skin material 0, 1 or 2, and weapon
		// IDs select weapon material 0, 1 or 2. For example, CHARACTERSKIN_RAPH2 activates
		// skinNodes[1] and applies skinMaterials[1]. Any other ID, such as an enhancement or a
		// gadget, resets skin and weapon to index 0.
		if (iteminfo != null && iteminfo.itemData != null)
		{
			string id = iteminfo.itemData.id;
			if (id == "CHARACTERSKIN_LEO1" || id == "CHARACTERSKIN_RAPH1" || id == "CHARACTERSKIN_MIKE1" || id == "CHARACTERSKIN_DON1")
			{
				ShowSkinNode(0);
				SetSkinMaterial(0);
			}
			else if (id == "CHARACTERSKIN_LEO2" || id == "CHARACTERSKIN_RAPH2" || id == "CHARACTERSKIN_MIKE2" || id == "CHARACTERSKIN_DON2")
			{
				ShowSkinNode(1);
				SetSkinMaterial(1);
			}
			else if (id == "CHARACTERSKIN_LEO3" || id == "CHARACTERSKIN_RAPH3" || id == "CHARACTERSKIN_MIKE3" || id == "CHARACTERSKIN_DON3")
			{
				ShowSkinNode(2);
				SetSkinMaterial(2);
			}
			   
			else if (id == "WEAPONSKIN_KATANA1" || id == "WEAPONSKIN_SAI1" || id == "WEAPONSKIN_NUNCHAKU1" || id == "WEAPONSKIN_BO1" || id == "WEAPONSKIN_CASEY1")
			{
				SetWeaponMaterial(0);
			}
			
			else if (id == "WEAPONSKIN_KATANA2" || id == "WEAPONSKIN_SAI2" || id == "WEAPONSKIN_NUNCHAKU2" || id == "WEAPONSKIN_BO2" || id == "WEAPONSKIN_CASEY2")
			{
				SetWeaponMaterial(1);
			}
			
			else if (id == "WEAPONSKIN_KATANA3" || id == "WEAPONSKIN_SAI3" || id == "WEAPONSKIN_NUNCHAKU3" || id == "WEAPONSKIN_BO3")
			{
				SetWeaponMaterial(2);
			}
				
			else {
				ShowSkinNode(0);
				SetSkinMaterial(0);
				SetWeaponMaterial(0);
			}
		
			// PlayAnimThenIdle only stops this behaviour's running coroutines, which ends any
			// sequence started by PlayEquipAnim before it switches to the idle clip.
			PlayAnimThenIdle(buyAnimation);
		}
		else
		{
			// A null entry or missing store data only logs an error.
			Debug.LogError("item is null!");
		}
	}
	
	/// <summary>
	/// Uses the same ID-to-index mapping as OnItemEquip but has no fallback and plays no animation,
	/// so unrecognized IDs leave the model as it is.
	/// </summary>
	public virtual void OnItemPreview(UpgradeStoreItemData itemData) 
	{
		
		if (itemData != null)
		{
			string id = itemData.id;
			if (id == "CHARACTERSKIN_LEO1" || id == "CHARACTERSKIN_RAPH1" || id == "CHARACTERSKIN_MIKE1" || id == "CHARACTERSKIN_DON1")
			{
				ShowSkinNode(0);
				SetSkinMaterial(0);
			}
			else if (id == "CHARACTERSKIN_LEO2" || id == "CHARACTERSKIN_RAPH2" || id == "CHARACTERSKIN_MIKE2" || id == "CHARACTERSKIN_DON2")
			{
				ShowSkinNode(1);
				SetSkinMaterial(1);
			}
			else if (id == "CHARACTERSKIN_LEO3" || id == "CHARACTERSKIN_RAPH3" || id == "CHARACTERSKIN_MIKE3" || id == "CHARACTERSKIN_DON3")
			{
				ShowSkinNode(2);
				SetSkinMaterial(2);
			}
			   
			else if (id == "WEAPONSKIN_KATANA1" || id == "WEAPONSKIN_SAI1" || id == "WEAPONSKIN_NUNCHAKU1" || id == "WEAPONSKIN_BO1" || id == "WEAPONSKIN_CASEY1")
			{
				SetWeaponMaterial(0);
			}
			
			else if (id == "WEAPONSKIN_KATANA2" || id == "WEAPONSKIN_SAI2" || id == "WEAPONSKIN_NUNCHAKU2" || id == "WEAPONSKIN_BO2" || id == "WEAPONSKIN_CASEY2")
			{
				SetWeaponMaterial(1);
			}
			
			else if (id == "WEAPONSKIN_KATANA3" || id == "WEAPONSKIN_SAI3" || id == "WEAPONSKIN_NUNCHAKU3" || id == "WEAPONSKIN_BO3")
			{
				SetWeaponMaterial(2);
			}
		}
	}

	//This is called when an item is switched OUT of
	public  virtual void OnItemUnequip(InventoryItemInfo iteminfo)
	{
			//All skins are unset when the current skin is unequipped
			GameObject pivot = null;
			// Only unequipping a character skin has a visible effect: every skin node is
			// deactivated, and none is shown until the next equip or preview activates one. Other
			// types change nothing. The caller must pass an entry that has store data, which
			// UnequipAll does.
			SOLRALIOUpgradeStoreItemType itemType = iteminfo.itemData.itemType;
			if (itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin)
			{
				//Unequipped current skin
				foreach (var v in skinNodes)
				{
					pivot = v as GameObject;
					ShowNode(pivot, false);
				}
			}
	}

	//--------------------------------------------------------------------


	public  virtual void ShowNode(GameObject obj, bool show)
	{
		// Null objects are ignored, so callers can pass the entries that FindNodes could not find.
		if (obj != null)
		{
			obj.SetActive(show);
		}
	}
	
	public  virtual void ShowSkinNode(int idx)
	{
		// Activates only the node at idx and deactivates the rest; with three nodes, idx 1 turns
		// off 0 and 2 and turns on 1. An idx outside the array hides every node, and null entries
		// are skipped.
		if (skinNodes != null)
		{
			for (int i=0; i<skinNodes.Length; i++)
			{
				if (skinNodes[i] != null)
				{
					ShowNode(skinNodes[i], i == idx);
				}
			}
		}
	}
	
	public  virtual void SetSkinMaterial(int idx)
	{
		// An out-of-range index or a missing base renderer leaves the current material in place.
		if (baseSkinNode != null && idx >= 0 && idx < skinMaterials.Length)
		{
			baseSkinNode.material = skinMaterials[idx];
		}
	}
	
	public  virtual void SetWeaponMaterial(int idx)
	{
		// Same bounds rule as SetSkinMaterial, applied to the weapon renderer.
		if (weaponNode != null && idx >= 0 && idx < weaponMaterials.Length)
		{
			weaponNode.material = weaponMaterials[idx];
		}
	}

	public virtual void SetModelRoot(GameObject root)
	{
		// Saves first so SaveDataManager holds the current inventory, then switches the root and
		// finds the nodes, then reloads. The reload calls OnItemEquip for equipped items now that
		// renderers exist, so the new model shows the saved skins.
		Serialize();
		
		modelRoot = root;
		FindNodes();
		
		Deserialize();
	}

	//Copy the properties of another character to apply to this innocent character
	public  virtual  void CopyFrom(SOLRALIOCharacterInfo src)
	{
		// Copies configuration only; inventory, lock settings, prices, characterID and
		// unbuyableItemTypes stay as they were. Arrays are recreated and filled element by
		// element, so the two objects never share an array, though the Transforms and Materials
		// inside are the same objects. FindNodes then looks up the copied names.
		characterMask = src.characterMask;
		equipItemSlotTargetBones = new Transform[src.equipItemSlotTargetBones.Length];
		for (int i=0; i<src.equipItemSlotTargetBones.Length; i++)
		{
			this.equipItemSlotTargetBones[i] = src.equipItemSlotTargetBones[i];
		}
		defaultInventoryItemIDs = new string[src.defaultInventoryItemIDs.Length];
		for (int i=0; i<src.defaultInventoryItemIDs.Length; i++)
		{
			this.defaultInventoryItemIDs[i] = src.defaultInventoryItemIDs[i];
		}
		skinNodeNames = new string[src.skinNodeNames.Length];
		for (int i=0; i<src.skinNodeNames.Length; i++)
		{
			this.skinNodeNames[i] = src.skinNodeNames[i];
		}
		baseSkinNodeName = src.baseSkinNodeName;
		weaponNodeName = src.weaponNodeName;
		
		skinMaterials = new Material[src.skinMaterials.Length];
		for (int i=0; i<src.skinMaterials.Length; i++)
		{
			this.skinMaterials[i] = src.skinMaterials[i];
		}
		weaponMaterials = new Material[src.weaponMaterials.Length];
		for (int i=0; i<src.weaponMaterials.Length; i++)
		{
			this.weaponMaterials[i] = src.weaponMaterials[i];
		}
		
		this.anim = src.anim;
		this.buyAnimation = src.buyAnimation;
		this.idleAnimation = src.idleAnimation;
		this.victoryAnimation = src.victoryAnimation;
				
		FindNodes();
	}
	
	
	public virtual void FindNodes()
	{
		// Nothing is found until modelRoot is set, which Start and SetModelRoot do.
		if (modelRoot != null)
		{
	
			// GameObject.Find returns only active objects and searches the whole scene by name,
			// not just below modelRoot, so the root is activated first. A missing name leaves a
			// null skin entry, while a base or weapon node that is not found keeps its previous
			// renderer.
			modelRoot.SetActive(true);
			
			GameObject node = null;
			skinNodes = new GameObject[skinNodeNames.Length];
			for (int i=0; i<skinNodeNames.Length; i++)
			{
				skinNodes[i] = GameObject.Find(skinNodeNames[i]);
			}
			node = GameObject.Find(baseSkinNodeName);
			if (node != null)
			{
				baseSkinNode = node.GetComponent<Renderer>();
			}
			node = GameObject.Find(weaponNodeName);
			if (node != null)
			{
				weaponNode = node.GetComponent<Renderer>();
			}
		}
	}
	
	public  virtual void Serialize()
	{
		if(characterMask != SOLRALIOUpgradeStoreCharacterMask.None){
			// Writing the current version here is what lets the next Deserialize take the load
			// path instead of resetting.
			SaveDataManager.Instance.SetSavedInt("TMNTCHARACTERINFO_SAVE_VERSION_"+characterMask, TMNTCHARACTERINFO_SAVE_VERSION);
			
			int count = 0;
			
			//iterate through itemInventory, and write (item.itemID, item.equipped) to file as itemCount increases
			foreach (InventoryItemInfo info in itemInventory.Values)
			{
				if (info != null)
				{
					SaveDataManager.Instance.SetSavedString("SOLRALIOCharacterInfo_"+characterMask+"_"+"itemid"+count, info.itemID);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"equipped"+count, info.equipped ? 1 : 0);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"stackCount"+count, info.stackCount);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"level"+count, info.level);
					count++;
				}
			}
			// Readers loop only up to itemcount, so keys left from a longer earlier list are never
			// read back.
			SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"itemcount", count);
			SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_IsLocked", locked ? 1 : 0);
			
			int count2 = 0;
			foreach (InventoryItemInfo info in gadgetInventory.Values)
			{
				if (info != null)
				{
					SaveDataManager.Instance.SetSavedString("SOLRALIOCharacterInfo_"+"gadget"+"_"+"itemid"+count2, info.itemID);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"equipped"+count2, info.equipped ? 1 : 0);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"stackCount"+count2, info.stackCount);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"level"+count2, info.level);
					count2++;
				}
			}
			SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"itemcount", count2);
			
			int count3 = 0;
			foreach(InventoryItemInfo info in shellraiserInventory.Values)
			{
				if(info != null)
				{
					SaveDataManager.Instance.SetSavedString("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"itemid"+count3, info.itemID);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"equipped"+count3, info.equipped ? 1 : 0);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"stackCount"+count3, info.stackCount);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"level"+count3, info.level);
					count3++;
				}
			}
			SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"itemcount", count3);
			
			int count4 = 0;
			foreach(InventoryItemInfo info in caseyBikeInventory.Values)
			{
				if(info != null)
				{
					SaveDataManager.Instance.SetSavedString("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"itemid"+count4, info.itemID);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"equipped"+count4, info.equipped ? 1 : 0);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"stackCount"+count4, info.stackCount);
					SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"level"+count4, info.level);
					count4++;
				}
			}
			SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"itemcount", count4);
		}
	}

	public virtual void Deserialize(SOLRALIOUpgradeStoreCharacterMask mask)
	{
		// Sets the mask before loading, so the load reads, and later saves, under that character's
		// keys.
		characterMask = mask;
		Deserialize();
	}
	

	
	public virtual void DeserializeOldData()
	{
		// Imports the earlier layout, in which gadgets were saved in each character's own list,
		// and resets under the same rule as Deserialize. Otherwise enhancements are added again
		// with level 1, other non-gadget items go into itemInventory with their stored values, and
		// gadget stacks are only totalled. The lock state is then worked out and everything is
		// rewritten in the current layout.
		if(characterMask != SOLRALIOUpgradeStoreCharacterMask.None)
		{
			bool needSelection = (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0);
			
			int version = SaveDataManager.Instance.GetSavedInt("TMNTCHARACTERINFO_SAVE_VERSION_"+characterMask, -1);
			if (version < TMNTCHARACTERINFO_SAVE_VERSION || needSelection)
			{
				Debug.Log("Resetting inventory");
				Debug.Log(version+" "+TMNTCHARACTERINFO_SAVE_VERSION+" "+needSelection);
				ResetInventory();
			}
			else
			{

				// Running totals of the old gadget stacks by kind, filled in the loop and passed
				// to LegacyGadgetImport after it.
				int laserCount = 0;
				int shieldCount = 0;
				int coinerCount = 0;
				int magnetCount = 0;
				int smokeBombCount = 0;

				var store = UpgradeStoreDataSource.GetInstance();
				int itemCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"itemcount");
				for (int i=0; i<itemCount; i++)
				{
					Debug.Log(characterMask);
					string id = SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_"+characterMask+"_"+"itemid"+i);
					Debug.Log(id);
					//ignore this for now
					if (id == "ENHANCEMENT_LEO5" || id == "ENHANCEMENT_RAPH5" || id == "ENHANCEMENT_MIKE5" || id == "ENHANCEMENT_DON5")
					{
						continue;
					}

					bool equipped = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"equipped"+i) != 0;
					int stackCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"stackCount"+i);
					int level = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"level"+i);
					var info = new InventoryItemInfo();
					info.itemID = id;
					info.itemData = store != null ? store.GetItem(id) : null;
					info.equipped = equipped;
					info.stackCount = stackCount;
					info.level = level;
					// Enhancements go through AddItemToInventory with saving on, which also routes
					// shellraiser and casey-bike enhancements to the shared dictionaries. Their
					// level is then set to 1 and saved again, whatever level was stored.
					if (info != null && info.itemData != null && info.itemData.itemType == SOLRALIOUpgradeStoreItemType.Enhancement)
					{
						Debug.Log(info.itemID);
						Debug.Log("ADDING "+info.itemID+" to inventory");
						
						AddItemToInventory(info.itemID, true);
						SetUpgradeLevelForItem(info.itemID, 1); //default upgrade level for bike;
						if (equipped)
						OnItemEquip(info);
						Debug.Log("Done with "+info.itemID);
					}
					else
					{					
						if (info.itemData.itemType == SOLRALIOUpgradeStoreItemType.Gadget || info.itemID.Contains("GADGET"))
						{
							// Plain and _2 gadgets add their stack to the total and _3 gadgets add
							// double, so a GADGET_SHIELD_3 stack of 4 adds 8. For the shield,
							// pizza catcher, coin multiplier and smoke bomb _3 variants the
							// doubled value is also written back to info.stackCount, but these
							// gadget entries are not placed in any dictionary here.
							if (info.itemID == "GADGET_LASER_2" || info.itemID == "GADGET_LASER")
							{
								laserCount += info.stackCount;
							}
							else if (info.itemID == "GADGET_LASER_3")
							{
								laserCount += (2 * info.stackCount);
							}
							if (info.itemID == "GADGET_SHIELD_2" || info.itemID == "GADGET_SHIELD")
							{
								shieldCount += info.stackCount;
							}
							else if (info.itemID == "GADGET_SHIELD_3")
							{
								info.stackCount *= 2;
								shieldCount += info.stackCount;
							}
							if (info.itemID == "GADGET_PIZZACATCHER_2" || info.itemID == "GADGET_PIZZACATCHER")
							{
								magnetCount += info.stackCount;
							}
							else if (info.itemID == "GADGET_PIZZACATCHER_3")
							{
								info.stackCount *= 2;
								magnetCount += info.stackCount;
							}
							if (info.itemID == "GADGET_COINMULTIPLIER_2" || info.itemID == "GADGET_COINMULTIPLIER")
							{
								coinerCount += info.stackCount;
							}
							else if (info.itemID == "GADGET_COINMULTIPLIER_3")
							{
								info.stackCount *= 2;
								coinerCount += info.stackCount;
							}
							if (info.itemID == "GADGET_SMOKEBOMB_2" || info.itemID == "GADGET_SMOKEBOMB")
							{
								smokeBombCount += info.stackCount;
							}
							else if (info.itemID == "GADGET_SMOKEBOMB_3")
							{
								info.stackCount *= 2;
								smokeBombCount += info.stackCount;
							}
						}
						else
						{
							// Other items are placed directly, without AddItemToInventory, so
							// their stored stack and level are kept exactly.
							itemInventory[id] = info;
						}
						if (equipped)
						OnItemEquip(info);
						Debug.Log("done "+id);
					}
				}
				
				Debug.LogWarning("DOES HANDLE TOTAL GET CALLED?");
				// The five totals are passed with this character's mask.
				LegacyGadgetImport.Instance.HandleTotalNumberOfGadgets(characterMask, laserCount, shieldCount, coinerCount, magnetCount, smokeBombCount);
				
				// Here a missing IsLocked value reads as unlocked (default 0), unlike
				// ResetInventory's default of 1. The key built from "_" and "IsLocked" is the same
				// one Serialize writes.
				locked = !needSelection ? (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"IsLocked", 0) != 0) : initiallyLocked;
				SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_IsLocked", locked ? 1 : 0);
				Serialize();
			}
		}
	}
	
	public virtual void HandleOldGadgetCounts(int laserCount, int shieldCount, int coinerCount, int magnetCount, int smokeBombCount)
	{
		// Reloads the shared gadget list from the save and adds each total only to the stack of
		// the matching base ID; a saved GADGET_LASER stack of 2 with laserCount 5 becomes 7. A
		// total is not applied when its base ID is missing from the saved list. Entries replace
		// those in gadgetInventory, equipped ones call OnItemEquip, and the result is saved once.
		UpgradeStoreDataSource store = UpgradeStoreDataSource.GetInstance();
		int itemCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"itemcount", 0);
		for (int i=0; i<itemCount; i++)
		{
			string id = SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_"+"gadget"+"_"+"itemid"+i);
			bool equipped = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"equipped"+i) != 0;
			int stackCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"stackCount"+i);
			int level = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"level"+i);
			InventoryItemInfo info = new InventoryItemInfo();
			Debug.Log("Incrementing "+id+" "+stackCount+" "+characterMask);
			info.itemID = id;
			info.itemData = store != null ? store.GetItem(id) : null;
			info.equipped = equipped;
			info.stackCount = stackCount;
			info.level = level;
			
			if (info.itemID == "GADGET_LASER")
			{
				info.stackCount += laserCount;
			}
			else if (info.itemID == "GADGET_SHIELD")
			{
				info.stackCount += shieldCount;
			}
			else if (info.itemID == "GADGET_PIZZACATCHER")
			{
				info.stackCount += magnetCount;
			}
			else if (info.itemID == "GADGET_COINMULTIPLIER")
			{
				info.stackCount += coinerCount;
			}
			else if (info.itemID == "GADGET_SMOKEBOMB")
			{
				info.stackCount += smokeBombCount;
			}
			
			gadgetInventory[id] = info;
			
			if (equipped)
			OnItemEquip(info);
		}
		
		Serialize();
	}
	
	public  virtual void Deserialize()
	{
		if(characterMask != SOLRALIOUpgradeStoreCharacterMask.None){
			
			
			// needSelection is true while the first-time selection flag is 0 or missing; together
			// with an older or missing version number, it sends the character down the reset path.
			bool needSelection = (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0);
			
			int version = SaveDataManager.Instance.GetSavedInt("TMNTCHARACTERINFO_SAVE_VERSION_"+characterMask, -1);
			if (version < TMNTCHARACTERINFO_SAVE_VERSION || needSelection)
			{
				ResetInventory();
				// The unlock price comes from GameDataManager's store data and is parsed as an
				// integer; a mask without a case keeps the inspector's unlockPrice. The same
				// switch runs again after a normal load.
				switch(characterMask) //sets up price dynamically for each character
				{
					case SOLRALIOUpgradeStoreCharacterMask.Leo:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_LEO"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Raph:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_RAPH"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Don:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_DON"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Mike:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_MIKE"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.April:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_APRIL"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.DogPound:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_DOGPOUND"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Casey:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_CASEY"].buyPrice);
						break;	
				}
							

			}
			else
			{
				
				// Normal load: each collection is cleared and rebuilt from its saved list, taking
				// store data for each ID and keeping the saved equipped, stackCount and level
				// values. Per-character IDs containing GADGET are skipped, because gadgets are
				// read from the shared gadget list instead.
				itemInventory.Clear();
				var store = UpgradeStoreDataSource.GetInstance();
				bool lastEquipped = false;
				InventoryItemInfo lastInfo = null;
				int itemCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"itemcount");
				for (int i=0; i<itemCount; i++)
				{
					string id = SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_"+characterMask+"_"+"itemid"+i, "");
					if(id.Contains("GADGET"))
					{
						continue;
					}
					bool equipped = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"equipped"+i) != 0;
					int stackCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"stackCount"+i);
					int level = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"level"+i);
					var info = new InventoryItemInfo();
					info.itemID = id;
					info.itemData = store != null ? store.GetItem(id) : null;
					info.equipped = equipped;
					info.stackCount = stackCount;
					info.level = level;
					lastEquipped = equipped;
					lastInfo = info;
					
					itemInventory[id] = info;
					
					// Equipped per-character entries call OnItemEquip so the model follows the
					// save.
					if (equipped)
					OnItemEquip(info);
				}
				
				// The gadget, shellraiserItem and bikeItem lists are shared by all characters, so
				// loading any character replaces these dictionaries for every character.
				gadgetInventory.Clear();
				int gadgetCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"itemcount", 0);
				for (int i=0; i<gadgetCount; i++)
				{
					string id = SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_"+"gadget"+"_"+"itemid"+i);
					bool equipped = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"equipped"+i) != 0;
					int stackCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"stackCount"+i);
					int level = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"gadget"+"_"+"level"+i);
					InventoryItemInfo info = new InventoryItemInfo();
					info.itemID = id;
					info.itemData = store != null ? store.GetItem(id) : null;
					info.equipped = equipped;
					info.stackCount = stackCount;
					info.level = level;
					
					gadgetInventory[id] = info;
					
					if (lastEquipped)
					OnItemEquip(lastInfo);
				}
				
				shellraiserInventory.Clear();
				int shellraiserItemCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"itemcount", 0);
				for(int i=0; i<shellraiserItemCount; i++)
				{
					string id = SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"itemid"+i);
					bool equipped = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"equipped"+i) != 0;
					int stackCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"stackCount"+i);
					int level = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"shellraiserItem"+"_"+"level"+i);
					InventoryItemInfo info = new InventoryItemInfo();
					info.itemID = id;
					info.itemData = store != null ? store.GetItem(id) : null;
					info.equipped = equipped;
					info.stackCount = stackCount;
					info.level = level;
					
					shellraiserInventory[id] = info;
					
					if (lastEquipped)
					OnItemEquip(lastInfo);
				}
				
				caseyBikeInventory.Clear();
				int caseyBikeItemCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"itemcount", 0);
				for(int i=0; i<caseyBikeItemCount; i++)
				{
					string id = SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"itemid"+i);
					bool equipped = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"equipped"+i) != 0;
					int stackCount = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"stackCount"+i);
					int level = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+"bikeItem"+"_"+"level"+i);
					InventoryItemInfo info = new InventoryItemInfo();
					info.itemID = id;
					info.itemData = store != null ? store.GetItem(id) : null;
					info.equipped = equipped;
					info.stackCount = stackCount;
					info.level = level;
					
					caseyBikeInventory[id] = info;
					
					if (lastEquipped)
					OnItemEquip(lastInfo);
				}
				// A missing IsLocked value reads as unlocked, and the value is written straight
				// back so the key exists afterwards.
				locked = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"IsLocked", 0) != 0;
				SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_"+characterMask+"_"+"IsLocked", locked ? 1 : 0);

				//UPDATE UNLOCK PRICE
				switch(characterMask) //sets up price dynamically for each character
					{
					case SOLRALIOUpgradeStoreCharacterMask.Leo:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_LEO"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Raph:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_RAPH"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Don:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_DON"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Mike:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_MIKE"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.April:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_APRIL"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.DogPound:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_DOGPOUND"].buyPrice);
						break;
					case SOLRALIOUpgradeStoreCharacterMask.Casey:
						unlockPrice = int.Parse(GameDataManager.Instance().storeData["CHARACTER_CASEY"].buyPrice);
						break;	
				}
				
				//If player doesn't have any gadgets, give them out
				if(gadgetInventory.Values.Count <= 0)
				{
					// Reached only when the gadget dictionary is empty after loading, for instance
					// when no gadget list was saved; AccountManager then hands out gadgets through
					// this character.
					Debug.Log("give all gadgets!");
					AccountManager.Instance().GiveAllGadgets(this);
				}
				
				// After a load the Casey mask always owns and equips WEAPONSKIN_CASEY1; the
				// addition itself is not saved here.
				if(this.characterMask == SOLRALIOUpgradeStoreCharacterMask.Casey)
				{
					//First, always give the player the weapon skin
					if(!HasItem("WEAPONSKIN_CASEY1"))
					{
						AddItemToInventory("WEAPONSKIN_CASEY1");
						EquipItem("WEAPONSKIN_CASEY1", true);
					}
				}
				
			}
		}
	}

	public virtual void SetLocked(bool l)
	{
		// Changes memory only; the value reaches the save on the next Serialize.
		locked = l;
	}
	
	public virtual bool IsLocked()
	{
		return locked;		
	}
	
	public virtual void PlayEquipAnim()
	{
		// Stopping this behaviour's other coroutines first, including one from an earlier call,
		// means only one play-then-idle sequence runs at a time.
		StopAllCoroutines();
		StartCoroutine(_PlayAnimThenIdle(buyAnimation));
	}
	
	void PlayAnimThenIdle(string animName)
	{
		StopAllCoroutines();
	}
	
	IEnumerator _PlayAnimThenIdle(string animName)
	{
		// Plays the clip, waits for the clip's length in scaled game time, then switches to the
		// idle clip. It uses the Animation component that Start fetched.
		anim.Play(animName);
		yield return new WaitForSeconds(anim[animName].length);
		anim.Play(idleAnimation);
	}
	
	static string UTF8ToString(byte[] bytes){
		// A UTF8Encoding built this way replaces invalid byte sequences with the Unicode
		// replacement character instead of throwing.
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		return encoding.GetString(bytes);
	}

	static byte[] StringToUTF8(string str){
		// GetBytes returns only the encoded characters, with no byte-order mark.
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		return encoding.GetBytes( str );
	}
}
