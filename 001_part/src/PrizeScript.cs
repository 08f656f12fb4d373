/*
 * Represents one slot on the pizza wheel, whose prize is given by the lootItem string and
 * classified by substring search into coins, ooze, a free spin or one of four gadgets. UpdateIcon
 * picks the sprite and amount label, GetPrizeText builds the localized description, and
 * DoClickAction grants the reward and then has the wheel choose new prizes. Coin and ooze amounts
 * come from GameDataManager integerConstants, looked up with lootItem itself as the key.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class PrizeScript : MonoBehaviour
{
	public GameObject CollectEffect;
	public AudioClip PrizeCollect;
	public WheelOfPizzaScript WheelOfPizza;
	public UISprite Sprite;
	public UILabel Label;
	public string lootItem;
	/// <summary>
	/// Captured in Start and written back in DoClickAction; if a click comes before Start, both are
	/// still zero vectors and the slot's scale is set to zero.
	/// </summary>
	private Vector3 OriginalPosition;
	private Vector3 OriginalSize;
	public int ID = 0;
	private int Coins = 0;
	private string upgradeItemID;

	public virtual void UpdateIcon ()
	{
		SOLRALIOCharacterInfo characterInfo = null;
		CharacterSelectScript character_selecter = (CharacterSelectScript)GameObject.FindObjectOfType(typeof(CharacterSelectScript)) as CharacterSelectScript;
		if(character_selecter != null)
			characterInfo = character_selecter.GetSelectedCharacterInfo ();
		UpgradeStoreDataSource upgradeStore = UpgradeStoreDataSource.GetInstance ();
		
		Label.text = String.Empty;
		upgradeItemID = null;
		if (lootItem != null && lootItem != String.Empty) {
			// The blocks below are separate ifs, not else-ifs, so when lootItem holds several
			// keywords the last matching block decides the sprite; a name matching none leaves
			// spriteName empty.
			var tempSpriteName = String.Empty;
			
			// "COIN" is also a substring of "COINER", so the second test keeps a multiplier such
			// as "GADGET_COINER" out of this branch; it falls to the GADGET block and gets
			// "blueCoinMultiplier".
			if ((lootItem.IndexOf ("COIN") >= 0) && (lootItem.IndexOf ("COINER") < 0)) {
				tempSpriteName = "goldCircleBlank";
				Debug.Log (lootItem);
				Label.text = String.Empty + GameDataManager.Instance().integerConstants[lootItem];
				
			}
			if (lootItem.IndexOf ("MUTAGEN") >= 0) {
				tempSpriteName = "tealCicrcleMutagen";
				Debug.Log (lootItem);
				Label.text = String.Empty + GameDataManager.Instance().integerConstants[lootItem];
				
			}
			if (lootItem.IndexOf ("GADGET") >= 0) {
				if (lootItem.IndexOf ("LASERBOT") >= 0) {
					tempSpriteName = "blueCoinLaser";
				} else if (lootItem.IndexOf ("SHIELD") >= 0) {
					tempSpriteName = "blueCircleShield";
				} else if (lootItem.IndexOf ("MAGNET") >= 0) {
					tempSpriteName = "blueCircleEnergyMagnet";
				} else if (lootItem.IndexOf ("COINER") >= 0) {
					tempSpriteName = "blueCoinMultiplier";
				}
				// Gadgets show no amount, so the label is cleared even if an earlier block filled
				// it.
				Label.text = String.Empty;
				
			}
			if (lootItem.IndexOf ("EXTRA") >= 0) {
				tempSpriteName = "blueCirclePizza";
				Label.text = String.Empty;
			}
			Sprite.spriteName = tempSpriteName;
		}
	}
	
	public virtual void Start ()
	{
		OriginalPosition = this.transform.localPosition;
		OriginalSize = this.transform.localScale;	
	}
	
	public virtual void DoClickAction ()
	{
		// Effect, label reset, transform restore and sound all happen before the reward is
		// applied.
		ObjectRecycler.Instantiate(CollectEffect, this.transform.position,Quaternion.identity);
		WheelOfPizza.ResetPrizeLabel();
		this.transform.localPosition =  OriginalPosition;
		this.transform.localScale = OriginalSize;
		TSGame.GetInstance().PlaySound(this.gameObject, PrizeCollect, true, false, false);
		
		SOLRALIOCharacterInfo characterInfo = null;
		
		CharacterSelectScript character_selecter = (CharacterSelectScript)GameObject.FindObjectOfType(typeof(CharacterSelectScript)) as CharacterSelectScript;
		if(character_selecter != null)
			characterInfo = character_selecter.GetSelectedCharacterInfo ();
		
		Analytics analytics = Analytics.GetInstance();
		
		if (lootItem != null && lootItem != String.Empty) {
			// Unlike UpdateIcon, these branches are exclusive and tried in the order coin,
			// mutagen, extra, gadget, so a name holding several keywords gets only the first
			// matching reward.
			if ((lootItem.IndexOf ("COIN") >= 0) && (lootItem.IndexOf ("COINER") < 0)) {
				
				// The same amount goes to the account balance and the score tally; the static
				// pizza-wheel coin total is what SendAnalytics later prints.
				AccountManager.Instance().Coins += GameDataManager.Instance().integerConstants[lootItem];

				ScoreManager.instance.addCoin(GameDataManager.Instance().integerConstants[lootItem]);
				
				if (analytics != null)
				{
					Analytics.CoinsEarnedPizzaWheel += GameDataManager.Instance().integerConstants[lootItem];
					 
					Analytics.RecordPizzaPrize("COIN_PRIZE");
				}	
			}
			else if (lootItem.IndexOf ("MUTAGEN") >= 0)
			{
				AccountManager.Instance().Ooze += GameDataManager.Instance().integerConstants[lootItem];	
				ScoreManager.instance.addOoze(GameDataManager.Instance().integerConstants[lootItem]);
			}
			else if (lootItem.IndexOf ("EXTRA") >= 0)
			{
				// Free spins are an integer saved under the key "Pizza"; a stored 2 becomes 3.
				int curFreeSpins = SaveDataManager.Instance.GetSavedInt("Pizza");
				curFreeSpins ++;
				SaveDataManager.Instance.SetSavedInt("Pizza", curFreeSpins);
				if (analytics != null)
					Analytics.RecordPizzaPrize("FREE_SPIN");
			}
			else if (lootItem.IndexOf ("GADGET") >= 0)
			{
				string gadgetItem = String.Empty;
				if (lootItem.IndexOf ("LASERBOT") >= 0)
				{
					gadgetItem = "GADGET_LASER";
				}
				else if (lootItem.IndexOf ("SHIELD") >= 0)
				{
					gadgetItem = "GADGET_SHIELD";
				}
				else if (lootItem.IndexOf ("MAGNET") >= 0)
				{
					gadgetItem = "GADGET_PIZZACATCHER";
				}
				else if (lootItem.IndexOf ("COINER") >= 0)
				{
					gadgetItem = "GADGET_COINMULTIPLIER";
				}
				
				// A GADGET name without one of the four sub-keywords leaves gadgetItem empty, so
				// nothing is granted or recorded, though the log line below still runs.
				if (gadgetItem != String.Empty)
				{
					// Without a CharacterSelectScript in the scene, characterInfo is null and the
					// gadget is not stored, yet it is still recorded for analytics.
					if (characterInfo != null)
						characterInfo.AddItemToInventory(gadgetItem);
					
					if (analytics != null)
					{
						Analytics.RecordPizzaPrize(gadgetItem);
					}
				}
				Debug.Log("Player won a "+gadgetItem);
			}

		}
		
		// The wheel chooses new prizes only after this slot's reward is applied, and Serialize
		// runs after any gadget was added to the inventory.
		WheelOfPizza.ChoosePrizes();
		if(characterInfo != null)
			characterInfo.Serialize();		
	}

	public virtual String GetPrizeText()
	{
		String prizeText = String.Empty;
		UpgradeStoreDataSource upgradeStore = UpgradeStoreDataSource.GetInstance ();
		
		if (upgradeStore != null && upgradeItemID != null)
		{
			UpgradeStoreItemData item = upgradeStore.GetItem(upgradeItemID);
			if (item != null)
				prizeText = item.itemName;
		}
		
		// Coin and mutagen texts put the amount between two localized pieces; with a value of 500
		// the result is COIN_A's text, " 500 ", then the second piece. An unknown gadget or empty
		// lootItem returns null.
		if (lootItem != null && lootItem != String.Empty) {
			if ((lootItem.IndexOf ("COIN") >= 0) && (lootItem.IndexOf ("COINER") < 0))
			{
				return LORNETIALocalization.Get("!!PWHEEL_COIN_A") + " " + GameDataManager.Instance().integerConstants[lootItem] + " " + LORNETIALocalization.Get("!!PWHEEL_COIN_B");
			}
			else if (lootItem.IndexOf ("EXTRA") >= 0)
			{
				return LORNETIALocalization.Get("!!PWHEEL_FREE_SPIN");
			}
			else if (lootItem.IndexOf ("MUTAGEN") >= 0)
			{
				return LORNETIALocalization.Get("!!PWHEEL_COIN_A") + " " + GameDataManager.Instance().integerConstants[lootItem] + " " + LORNETIALocalization.Get("!!PWHEEL_MUTAGEN_B");
			}
			else if (lootItem.IndexOf ("GADGET") >= 0)
			{
				if (lootItem.IndexOf ("LASERBOT") >= 0)
				{
					return LORNETIALocalization.Get("!!PWHEEL_LASERCOPTER");
				}
				else if (lootItem.IndexOf ("SHIELD") >= 0)
				{
					return LORNETIALocalization.Get("!!PWHEEL_SHIELD");
				}
				else if (lootItem.IndexOf ("MAGNET") >= 0)
				{
					return LORNETIALocalization.Get("!!PWHEEL_MAGNETOMATIC");
				}
				else if (lootItem.IndexOf ("COINER") >= 0)
				{
					return LORNETIALocalization.Get("!!PWHEEL_MULTIPLIER");
				}				
			}
			else{
				return "THIS IS FILLER DATA FOR TESTING. PLEASE IGNORE";
			}
		}
		return null;
	}
	
	public virtual void SendAnalytics()
	{
		// Prints the accumulated coin total and logs the recorded prizes; nothing happens when
		// there is no Analytics instance.
		Analytics analytics = Analytics.GetInstance();
		
		if (analytics != null)
		{
			print ("pizza analytics -   coins earned is " + Analytics.CoinsEarnedPizzaWheel);
			analytics.LogPizzaPrizes();
		}
		
	}
}
