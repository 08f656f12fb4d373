/*
 * Syncs the character's gadget flags with saved purchases when the store starts, and on click
 * clears all three gadget flags, shows Panel and hides the three buttons and their texts.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreManagerOld : MonoBehaviour
{
	public CharacterSelectScript Character;
		
	public GameObject Panel;
		
	public GameObject Button1;
	public GameObject Button2;
	public GameObject Button3;

	public GameObject Text1;
	public GameObject Text2;
	public GameObject Text3;
	
	public virtual void Start()
	{
		// A saved value of 1 marks a gadget as owned; any other value leaves the flag as set in
		// the inspector.
		if(SaveDataManager.Instance.GetSavedInt("Drone") == 1)
			Character.gadget_drone_active = true;
		if(SaveDataManager.Instance.GetSavedInt("Magnet") == 1)
			Character.gadget_magnet_active = true;
		if(SaveDataManager.Instance.GetSavedInt("Shield") == 1)
			Character.gadget_shield_active = true;
	}
	
	public virtual void OnClick()
	{
		SaveDataManager.Instance.GetSavedInt("Coins", 2000);
		SaveDataManager.Instance.GetSavedInt("Drone", 0);
		SaveDataManager.Instance.GetSavedInt("Magnet", 0);
		SaveDataManager.Instance.GetSavedInt("Shield", 0);
		
		Character.gadget_drone_active = false;
		Character.gadget_magnet_active = false;
		Character.gadget_shield_active = false;
		
		Panel.SetActive(true);
		
		Button1.SetActive(false);
		Button2.SetActive(false);
		Button3.SetActive(false);
		
		Text1.SetActive(false);
		Text2.SetActive(false);
		Text3.SetActive(false);
	}
}
