/*
 * Drives one store button per gadget: Item picks it (1 drone, 2 magnet, 3 shield), Start shows it
 * as bought if the save says so, and OnClick spends Price coins, saves the purchase and sets the
 * character's flag.
 */
using System;
using UnityEngine;

[Serializable]
public class StoreScript : MonoBehaviour
{
	public CharacterSelectScript Character;
		
	public int Price;
	public int Item;
	
	public GameObject Coin;
		
	public GameObject Button;
	
	public GameObject BuyText;
	public GameObject PriceText;
	
	public GameObject BoughtButton;
	public GameObject BoughtText;
	
	public virtual void Start()
	{
		if(Item == 1 && SaveDataManager.Instance.GetSavedInt("Drone") == 1)
		{
			Deactivate();
		}
		if(Item == 2 && SaveDataManager.Instance.GetSavedInt("Magnet") == 1)
		{
			Deactivate();
		}
		if(Item == 3 && SaveDataManager.Instance.GetSavedInt("Shield") == 1)
		{
			Deactivate();
		}
	}
	
	public virtual void OnClick()
	{
		// Buying needs at least Price coins; example: Price 500 with 800 coins saved leaves 300.
		if(SaveDataManager.Instance.GetSavedInt("Coins") >= Price)
		{
			SaveDataManager.Instance.SetSavedInt("Coins", SaveDataManager.Instance.GetSavedInt("Coins") - Price);
					
			Deactivate();
			
			if(Item == 1)
			{
				SaveDataManager.Instance.SetSavedInt("Drone", 1);
				Character.gadget_drone_active = true;
			}
			
			if(Item == 2)
			{
				SaveDataManager.Instance.SetSavedInt("Magnet", 1);
				Character.gadget_magnet_active = true;
			}
			
			if(Item == 3)
			{
				SaveDataManager.Instance.SetSavedInt("Shield", 1);
				Character.gadget_shield_active = true;
			}
		}
	}
	
	/// <summary>
	/// Swaps the buy controls for the bought ones; Start and OnClick both use it.
	/// </summary>
	public virtual void Deactivate()
	{
		Coin.SetActive(false);
		Button.SetActive(false);
		BuyText.SetActive(false);
		PriceText.SetActive(false);
		BoughtButton.SetActive(true);
		BoughtText.SetActive(true);
	}
}
