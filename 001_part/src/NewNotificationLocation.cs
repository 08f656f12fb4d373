using UnityEngine;

[System.Serializable]
public class NewNotificationLocation : MonoBehaviour
{
	public NewNotificationsManager.MainNotificationArea mainArea = NewNotificationsManager.MainNotificationArea.CHARACTER_STORE;
	public STORE_TAB storeTab = STORE_TAB.NONE; //only used if the mainNotificationArea is CHARACTER_STORE (as we do per character per tab notifications)
	string specificItemId = string.Empty;
	bool hasStarted;
	
	public virtual void  Start ()
	{
		NewNotificationsManager.Instance.registerNewNotificationLocation(this);
		notificationStateChanged();
	}
	
	public virtual void setSpecificId(string specificItemId)
	{
		this.specificItemId = specificItemId;
		notificationStateChanged();
	}
	
	public virtual void notificationStateChanged()
	{
		//If the player name wasn't set yet just don't bother and they'll all get alerted right after the player data is loaded in.
		if(TurtleChange.Instance().CharacterName == null)
			return;
		
		bool shouldBeOn = false;
		//check for a specific item id first (since we get an ID larger than the mainID, we want the more specific one when both are set)
		if(specificItemId != null && specificItemId.Length > 0)
		{
			// A non-empty specific id overrides mainArea and storeTab entirely, so the badge
			// follows only that one id.
			shouldBeOn = NewNotificationsManager.Instance.isSpecificIDSetForNotification(specificItemId);
		}
		else
		{
			switch(mainArea)
			{
			// STORE_TAB.NONE asks about every tab for the current character, while any other tab
			// narrows the check to that tab.
			case NewNotificationsManager.MainNotificationArea.CHARACTER_STORE:
				if(storeTab == STORE_TAB.NONE)
					shouldBeOn = NewNotificationsManager.Instance.isStoreNotificationSetForCharacter(TurtleChange.Instance().CharacterName);
				else
					shouldBeOn = NewNotificationsManager.Instance.isStoreNotificationSetForCharacterAndTab(TurtleChange.Instance().CharacterName, storeTab);
				break;
			// SHELLRAISER_STORE and ACHIEVEMENTS are read from the general set. GADGET has no case
			// here, so it leaves shouldBeOn false and the badge is always hidden.
			case NewNotificationsManager.MainNotificationArea.SHELLRAISER_STORE:
			case NewNotificationsManager.MainNotificationArea.ACHIEVEMENTS:
				shouldBeOn = NewNotificationsManager.Instance.isGeneralNotificationSet(mainArea);
				break;
			}
		}
		
		// Turning this object off also hides the badge, yet it stays registered and can be turned
		// back on by the next alert.
		gameObject.SetActive(shouldBeOn);
	}
}
