/*
 * Tracks which unlocked store items and which general areas should show a "new" badge, and keeps
 * both as strings in SaveDataManager. After each change it tells every registered
 * NewNotificationLocation to re-query its state. An item unlock appends the item id to a delimited
 * list. Queries split that list and look each id up in GameDataManager's store data to match it
 * against a character and store tab. General areas are stored by appending enum names to a second
 * string, except SHELLRAISER_STORE, which is worked out from the item list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NewNotificationsManager : MonoBehaviour
{
	/// <summary>
	/// Locations reach the manager only through this field, so Awake must have run before any
	/// location registers; a later manager's Awake replaces it.
	/// </summary>
	[System.NonSerialized]public static NewNotificationsManager Instance = null;
	
    [System.Serializable]
    public enum MainNotificationArea
    {
      CHARACTER_STORE,
      SHELLRAISER_STORE,
      ACHIEVEMENTS,
	  GADGET
    }
	
	/// <summary>
	/// Unity makes a destroyed location compare equal to null, so entries go null as badges are
	/// destroyed and are pruned before each registration and broadcast.
	/// </summary>
	List<NewNotificationLocation> currentNotificationManagers = new List<NewNotificationLocation>();
	
	/// <summary>
	/// With both areas set, the saved value reads e.g. "CHARACTER_STOREACHIEVEMENTS", since enum
	/// names are concatenated with no separator.
	/// </summary>
	[System.NonSerialized] static string GENERAL_NOTIFICATION_PLAYER_PREF = "GeneralNotificationState";
	/// <summary>
	/// The list begins with the delimiter, e.g. ":a1:b2" after unlocking a1 then b2, so Split
	/// yields a leading empty entry that every reader skips with a length check.
	/// </summary>
	[System.NonSerialized] static  string CHARACTER_SPECIFIC_NOTIFICATION = "CharacterNoticications";
	
	//character ids
	[System.NonSerialized] static string ALL = "all";
	[System.NonSerialized] static string DONATELLO = "Donatello";
	[System.NonSerialized] static string LEONARDO = "Leonardo";
	[System.NonSerialized] static string MICHELANGELO = "Michelangelo";
	[System.NonSerialized] static string RAPHAEL = "Raphael";
	[System.NonSerialized] static string DOG_POUND = "DogPound";
	[System.NonSerialized] static string APRIL = "April";
	[System.NonSerialized] static string SHELL_RAISER = "ShellRaiser";
	[System.NonSerialized] static string CASEY = "Casey";
	[System.NonSerialized] static string ID_DELIMITER = ":";
	
	public virtual void Awake()
	{
		Instance = this;	
	}
	
	public virtual void ItemJustUnlocked(UpgradeStoreItemData newItem)
	{
		if(newItem == null)
		{
			Debug.LogError("ItemJustUnlocked passed a null item... ?");	
			return;
		}
		
		// A missing key yields the empty default, so the first unlock stores ":id".
		string currentSavedData = SaveDataManager.Instance.GetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, string.Empty);

		//don't check for duplicates, they could see it again in the same character and thus need it on the shellraiser, etc, I beleive it will just remove effectively once.		
		currentSavedData += ID_DELIMITER + newItem.id;
		// The string is written and saved before the broadcast so the refreshed locations read the
		// new list.
		SaveDataManager.Instance.SetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, currentSavedData);
		
		
		SaveDataManager.Instance.Save();
		alertNotificationsToStateChange();
	}
	
	/// <summary>
	/// Only single-character mask values have a name; any other value returns "unknown". That
	/// equals no character name, so such items fail the character comparisons in
	/// doesIDMatchCharacterAndStoreTab.
	/// </summary>
	string getPlayerNameFromStoreCharacterMask(SOLRALIOUpgradeStoreCharacterMask maskValue)
	{
		switch(maskValue)
		{
		    case SOLRALIOUpgradeStoreCharacterMask.All:
			{
				return ALL;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.Don:
			{
				return DONATELLO;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.Leo:
			{
				return LEONARDO;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.Mike:
			{
				return MICHELANGELO;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.Raph:
			{
				return RAPHAEL;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.DogPound:
			{
				return DOG_POUND;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.April:
			{
				return APRIL;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.ShellRaiser:
			{
				return SHELL_RAISER;
			} 
		    case SOLRALIOUpgradeStoreCharacterMask.Casey:
			{
				return CASEY;
			} 
		}
		
		Debug.LogError("getPlayerNameFromStoreCharacterMask asked to get character name from: " + maskValue + " but we have no idea who this is, may be a combination value?");
		return "unknown";
		
	}


	/// <summary>
	/// Removes every saved id that belongs to the character on that tab; STORE_TAB.NONE clears the
	/// character's ids on all tabs. It saves and broadcasts only if something was removed.
	/// </summary>
	public virtual void UnsetNotificationForShopCharacter(string character, STORE_TAB storeTab)
	{
		string currentSavedData = SaveDataManager.Instance.GetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, string.Empty);
		
		bool foundItem = false;
		// The loop walks a snapshot while unsetSpecificNotificationID re-reads and rewrites the
		// saved string on each call. Earlier removals therefore persist, and a repeated id is
		// already gone when it is met again.
		string[] allSavedIDs = currentSavedData.Split(ID_DELIMITER.ToCharArray());
		foreach(string id in allSavedIDs)
		{
			if(id != null && id.Length >= 1 && doesIDMatchCharacterAndStoreTab(character, storeTab, id))
			{
				foundItem = true;
				unsetSpecificNotificationID(id);
			}
		}
		
		if(foundItem)
		{
			SaveDataManager.Instance.Save();
			alertNotificationsToStateChange();	
		}
	}
	
	/// <summary>
	/// Writes the rebuilt string without calling Save; UnsetNotificationForShopCharacter saves once
	/// after all removals.
	/// </summary>
	void unsetSpecificNotificationID(string id)
	{
			string currentSavedData = SaveDataManager.Instance.GetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, string.Empty);
			// Rebuilding from the split entries removes every whole-entry match of the id, including
			// duplicates, and keeps delimiters single, e.g. ":a1:b2" minus "a1" becomes ":b2".
			string rebuiltData = string.Empty;
			foreach(string savedID in currentSavedData.Split(ID_DELIMITER.ToCharArray()))
			{
				if(savedID.Length >= 1 && savedID != id)
					rebuiltData += ID_DELIMITER + savedID;
			}
			currentSavedData = rebuiltData;
			SaveDataManager.Instance.SetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, currentSavedData);
	}
	
	/// <summary>
	/// STORE_TAB.NONE makes the match depend only on who can buy the item, not on its tab.
	/// </summary>
	public virtual bool isStoreNotificationSetForCharacter(string character)
	{
		return isStoreNotificationSetForCharacterAndTab(character, STORE_TAB.NONE);	
	}
	
	/// <summary>
	/// Stops at the first matching id; with no saved ids the split gives only empty entries and the
	/// result is false.
	/// </summary>
	public virtual bool isStoreNotificationSetForCharacterAndTab(string character, STORE_TAB storeTab)
	{
		string currentSavedData = SaveDataManager.Instance.GetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, string.Empty);
		string[] allSavedIDs = currentSavedData.Split(ID_DELIMITER.ToCharArray());
		foreach(string id in allSavedIDs)
		{
			if(id != null && id.Length >= 1 && doesIDMatchCharacterAndStoreTab(character, storeTab, id))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Item types not listed map to NONE, which doesIDMatchCharacterAndStoreTab never matches when
	/// a tab is given.
	/// </summary>
	STORE_TAB convertSOLRALIOUpgradeStoreItemTypeToStoreTab(SOLRALIOUpgradeStoreItemType solralioUpgradeStoreItemType)
	{
		switch(solralioUpgradeStoreItemType)
		{
		    case SOLRALIOUpgradeStoreItemType.CharacterSkin:
	        {
				return STORE_TAB.GEAR;
	        }
		    case SOLRALIOUpgradeStoreItemType.Weapon:
	        {
				return STORE_TAB.WEAPONS;
	        }
            // Gadget items show on the GADGETS tab.
            case SOLRALIOUpgradeStoreItemType.Gadget:
	        {
				return STORE_TAB.GADGETS;
	        }
            case SOLRALIOUpgradeStoreItemType.CoinTreasury:			
	        {
				return STORE_TAB.TREASURY;
	        }
            case SOLRALIOUpgradeStoreItemType.Enhancement:			
	        {
				return STORE_TAB.BOOSTS;
	        }
		}
		
		return STORE_TAB.NONE;
	}
	
	/// <summary>
	/// Trace for a Leonardo weapon: character "Leonardo" with tab WEAPONS gives true, with tab GEAR
	/// gives false, and with NONE gives true. GADGETS and TREASURY items match on the tab alone,
	/// for any character.
	/// </summary>
	bool doesIDMatchCharacterAndStoreTab(string character, STORE_TAB storeTab, string id)
	{
		if(id == null || id.Length <= 0)
		{
			Debug.LogError("um, we got a null or empty id in doesIDMatchCharacterAndStoreTab, this shouldn't be: id = " + id);
			return false;	
		}
		
		UpgradeStoreItemData upItem  = GameDataManager.Instance().storeData[id];
		if(upItem == null)
		{
			Debug.LogError("we were asked to check an id to see if it matchs char and store tab but the item was null, id = " + id + ", character = " + character + ", storeTab = " + storeTab);
			return false;
		}
		
		string playerThatCanBuyIt = getPlayerNameFromStoreCharacterMask(upItem.characters);
		
		// Checked before any tab logic, so ShellRaiser items count on every tab for the
		// ShellRaiser character; isGeneralNotificationSet depends on this.
		if(character.Equals(SHELL_RAISER) && playerThatCanBuyIt.Equals(SHELL_RAISER))
		{
			return true;
		}
		
		if(storeTab == STORE_TAB.NONE)
		{
			return character.Equals(playerThatCanBuyIt);
		}
		
		STORE_TAB storeTabFromData = convertSOLRALIOUpgradeStoreItemTypeToStoreTab(upItem.itemType);
		switch(storeTabFromData)
		{
			case STORE_TAB.GADGETS:
			case STORE_TAB.TREASURY:
			{
				return storeTab == storeTabFromData;
			}
			
			case STORE_TAB.GEAR:
			case STORE_TAB.WEAPONS:
			case STORE_TAB.BOOSTS:
			{
				if(storeTab == storeTabFromData)
					return character.Equals(playerThatCanBuyIt);	
				
				return false;
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Tests for the id as text anywhere in the whole saved string rather than comparing it with
	/// split entries.
	/// </summary>
	public virtual bool isSpecificIDSetForNotification(string id)
	{
		string currentSavedData = SaveDataManager.Instance.GetSavedString(CHARACTER_SPECIFIC_NOTIFICATION, string.Empty);
		return currentSavedData.Contains(id);
	}
	
	public virtual void SetGeneralNotification(MainNotificationArea notificationArea)
	{
		// The early return keeps each area name from being appended more than once.
		if(isGeneralNotificationSet(notificationArea))
			return;
		
		//really simple saving off the enum as a string, can consider byte, etc,... no need though.
		string currentSavedData = SaveDataManager.Instance.GetSavedString(GENERAL_NOTIFICATION_PLAYER_PREF);
		currentSavedData += notificationArea;
		SaveDataManager.Instance.SetSavedString(GENERAL_NOTIFICATION_PLAYER_PREF, currentSavedData);
		
		
		alertNotificationsToStateChange();
		
	}
	
	public virtual void UnsetGeneralNotification(MainNotificationArea notificationArea)
	{
		if(!isGeneralNotificationSet(notificationArea))
			return;
		string currentSavedData = SaveDataManager.Instance.GetSavedString(GENERAL_NOTIFICATION_PLAYER_PREF);
		// Replace drops every occurrence of the area name from the concatenated string.
		currentSavedData = currentSavedData.Replace(notificationArea.ToString(), string.Empty);
		SaveDataManager.Instance.SetSavedString(GENERAL_NOTIFICATION_PLAYER_PREF, currentSavedData);
		
		alertNotificationsToStateChange();	
	}
	
	public virtual bool isGeneralNotificationSet(MainNotificationArea notificationArea)
	{
		// SHELLRAISER_STORE is never read from the general string. With the ShellRaiser character,
		// any ShellRaiser item matches first, and a BOOSTS item matches only if its buyer is
		// ShellRaiser. So this is on exactly when a ShellRaiser item id is saved.
		if(notificationArea == MainNotificationArea.SHELLRAISER_STORE)
			return isStoreNotificationSetForCharacterAndTab(SHELL_RAISER, STORE_TAB.BOOSTS);
		
		string currentSavedData = SaveDataManager.Instance.GetSavedString(GENERAL_NOTIFICATION_PLAYER_PREF);
		
		if(currentSavedData == null || currentSavedData.Length <= 0)
			return false;
		
		return currentSavedData.Contains(notificationArea.ToString());
	}
	
	public virtual  void registerNewNotificationLocation(NewNotificationLocation newNotification)
	{
		cleanCurrentNotificationManagers();
		
		currentNotificationManagers.Add(newNotification);
	}
	
	public virtual void alertNotificationsToStateChange()
	{
		cleanCurrentNotificationManagers();
		
		foreach(NewNotificationLocation notification in currentNotificationManagers)
		{
			if(notification != null)
				notification.notificationStateChanged();	
		}
	}
	
	void cleanCurrentNotificationManagers()
	{
		// Walking backwards lets RemoveAt shift only indices that have already been visited.
		for(var i = currentNotificationManagers.Count - 1; i >= 0; i--)
		{
			if(currentNotificationManagers[i] == null)
				currentNotificationManagers.RemoveAt(i);
		}
	}
	
}
