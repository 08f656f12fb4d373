/*
 * Drives one row of the upgrade store. It fills labels and the icon from an UpgradeStoreItemData,
 * switches between buy, upgrade and equip layouts, and forwards button clicks to a StoreUI; when
 * no StoreUI is set, a buy click goes to ResultsUI instead. SetupWithItem waits for AtlasSelection
 * to load the current challenger's atlas bundle, then applies the atlas, the item, the icon, the
 * name and the price in that order. The price, currency and treasury helpers read the stored item,
 * so SetItem or SetupWithItem has to run before SetPrice, Refresh, ShowUpgradeButton or
 * ShowBuyButton. The two extend items are priced in ooze and all others in coins.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class UpgradeStoreListItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel priceLabel;
	public UILabel messageLabel;
	public UILabel descriptionLabel;
	public UILabel upgradeDescriptionLabel;
	public UILabel levelLabel;
	public UILabel buyLabel;
	public UILabel buyLabelGrey;
	public UILabel stackCountLabel;
	public UISprite iconTexture;
	public UISprite coinSprite;
	public UISprite oozeSprite;
	public UISlicedSprite lockSprite;

	public ButtonUI buyButton;
	public ButtonUI upgradeButton;
	public ButtonUI equipButton;

	public UpgradePipsUI upgradePips;
	public GameObject previewButton;
	public GameObject buyButtonGameObject;

	public NewNotificationLocation ourNewNotificationManager;

	/// <summary>
	/// Receives the bundle name that BundleDownloader reports when an atlas bundle loads.
	/// </summary>
	private string loadedBundleName=string.Empty;
	public UIAtlas characterAtlas;
	/// <summary>
	/// Flips on each preview press that reaches a StoreUI, so the first press sends true and the
	/// second sends false.
	/// </summary>
	private bool previewPressed=false;
	private UpgradeStoreItemData item;
	private UpgradeStoreUI upgradeStoreUI;
	private StoreUI storeUI;
	private Vector2 origIconSize;

	public virtual void Awake()
	{
		// Captured only in play mode and only when an icon is assigned; otherwise origIconSize
		// stays zero.
		if(Application.isPlaying && this.iconTexture != null)
		{
			this.origIconSize.x = this.iconTexture.transform.localScale.x;
			this.origIconSize.y = this.iconTexture.transform.localScale.y;
		}
	}

	public virtual void SetItem(UpgradeStoreItemData itm) 
	{
		this.item = itm;
		
		if (this != null && ourNewNotificationManager!=null)
		{
			// Keys the notification marker to this row's item id.
			ourNewNotificationManager.setSpecificId(item.id);
		}
	}
	
	public virtual UpgradeStoreItemData GetItem()
	{
		return this.item;
	}

	public virtual IEnumerator SetupWithItem(UpgradeStoreItemData itm)
	{
		// The atlas load is awaited before SetAtlas reads characterAtlas. A mask that matches no
		// case loads nothing, so the atlas already in characterAtlas is used.
		yield return StartCoroutine( AtlasSelection(ChallengeManager.Instance().ChallengingCharacter) );
		SetAtlas(characterAtlas);
		SetItem(itm);
		// SetItem has to come before SetPrice because the price colour and the currency sprite
		// both read the item.
		SetIcon(itm.iconResourceName);
		SetName(itm.itemName);
		SetPrice(itm.buyPrice);
	}

	public virtual void SetName(string name)
	{
		if (nameLabel != null)
			nameLabel.text = LORNETIALocalization.Get(name);
	}

	public virtual void SetDescription(string description)
	{
		if (descriptionLabel != null)
			descriptionLabel.text = LORNETIALocalization.Get(description);
		upgradeDescriptionLabel.text = LORNETIALocalization.Get(description);
	}

	public virtual void SetPrice(int price)
	{
		// The number is written as plain digits, which lets SetPriceColor parse it back from the
		// label.
		this.SetPrice(price.ToString());
	}

	public virtual void SetPrice(string price)
	{
		// Undoes SetMessageText: the price label comes back and, at the end, the message label is
		// hidden.
		if (priceLabel != null)
		{
			NGUITools.SetActive(priceLabel.gameObject, true);
			priceLabel.text = price;
			SetPriceColor();
		}
		// Runs even without a price label. Treasury items get no currency sprite.
		SetCurrencySpriteActive(!isCurrentItemTreasuryItem());
					
		if (messageLabel) NGUITools.SetActive(messageLabel.gameObject, false);
	}

	public virtual void SetPriceColor()
	{

		// Treasury items keep whatever colour the label already has.
		if (!isCurrentItemTreasuryItem())
		{
			int i = 0;
			// The price comes from the label text rather than the item, so it reflects whatever
			// SetPrice last wrote. A red price also gets a black effect colour, and the white
			// branch leaves that effect colour as it was.
			if (Int32.TryParse(priceLabel.text, out i))
			{
				// The two extend items are priced in ooze and everything else in coins. For
				// example, a price of 500 against 300 coins turns red, and white again once it is
				// affordable. Non-numeric text is left as it is.
				if (i > ((item.referenceID == "shellraiserExtendTT" || item.referenceID == "bikeExtendTT") ? AccountManager.Instance().Ooze :AccountManager.Instance().Coins))
				{
					priceLabel.effectColor = Color.black;
					priceLabel.color = Color.red;	
				}
				else
				{
					priceLabel.color = Color.white;
				}
			}
		}
	}

	public virtual void Refresh()
	{
		// Checks the price shown on the label against the current coin or ooze balance again.
		this.SetPriceColor();
	}

	private bool isCurrentItemTreasuryItem()
	{
		// Treasury items show no currency sprite and skip price colouring.
		return (item.itemType == SOLRALIOUpgradeStoreItemType.CoinTreasury ||
		        item.itemType == SOLRALIOUpgradeStoreItemType.OozeTreasury);
	}

	public virtual void SetMessageText(string txt)
	{
		// Swaps the price and both currency sprites for a text message; SetPrice brings the price
		// back.
		if (priceLabel != null) NGUITools.SetActive(priceLabel.gameObject, false);
		if (oozeSprite != null) NGUITools.SetActive(oozeSprite.gameObject, false);
		if (coinSprite) NGUITools.SetActive(coinSprite.gameObject, false);
		
		if (messageLabel != null)
		{
			NGUITools.SetActive(messageLabel.gameObject, true);
			messageLabel.text = txt;
		}
	}

	public virtual IEnumerator AtlasSelection(SOLRALIOUpgradeStoreCharacterMask characterMask)
	{
		// Each mask maps to one atlas bundle path. The load callback takes the UIAtlas from the
		// bundle's prefab and stores it, together with the bundle name.
		string resourcePrefix = string.Empty;

		switch(characterMask)
		{
		case SOLRALIOUpgradeStoreCharacterMask.April:
			resourcePrefix = "prefabs/atlas_april.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Casey:
			resourcePrefix = "prefabs/atlas_casey.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Don:
			resourcePrefix = "prefabs/atlas_donatello.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Mike:
			resourcePrefix = "prefabs/atlas_michaelangelo.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Raph:
			resourcePrefix = "prefabs/atlas_raphael.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Leo:
			resourcePrefix = "prefabs/atlas_leonardo.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		case SOLRALIOUpgradeStoreCharacterMask.DogPound:
			resourcePrefix = "prefabs/atlas_dogpound.assetbundle";
			yield return BundleDownloader.LoadBundle(resourcePrefix, (bundleName, bundle) =>{ 
				characterAtlas = BundleDownloader.LoadPrefabFromBundle(bundle).GetComponent<UIAtlas>();
				loadedBundleName = bundleName;
			});
			break;
		}
	}

	public virtual void SetAtlas(UIAtlas atlas)
	{
		if(this.iconTexture != null)
			this.iconTexture.atlas = atlas;
	}

	public virtual void SetIcon(string iconName)
	{
		// On low-resolution devices the name is prefixed, so icon_x becomes low_icon_x and the
		// atlas is searched for that name.
		if(this.iconTexture != null)
			this.iconTexture.spriteName = RezPicker.IsLowRez ? "low_" + iconName : iconName;
	}

	public virtual void ShowEquipButton(bool show, bool equipped)
	{
		// Nothing changes without an equip button. The equip layout hides the pips, the upgrade
		// description, the price and both currency sprites, shows the plain description, and shows
		// the preview button only for an unequipped item.
		if (equipButton != null)
		{
			NGUITools.SetActive(equipButton.gameObject, show);
			NGUITools.SetActive(this.previewButton, !equipped);
			NGUITools.SetActive(upgradeDescriptionLabel.gameObject, false);
			NGUITools.SetActive(upgradePips.gameObject, false);
			NGUITools.SetActive(descriptionLabel.gameObject, true);
			NGUITools.SetActive(coinSprite.gameObject, false);
			if (oozeSprite != null) NGUITools.SetActive(oozeSprite.gameObject, false);
			NGUITools.SetActive(priceLabel.gameObject, false);

			if (show)
			{
				// The button state changes only when shown. An equipped item gets a pressed button
				// with highlight input off, and an unequipped one gets an active button with input
				// on.
				if (equipped)
				{
					equipButton.SetPressed();
					UIButtonHighlight highlight = equipButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
					if(highlight != null)
						highlight.inputEnabled = false;
				}
				else
				{
					equipButton.SetOn();
					UIButtonHighlight highlight = equipButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
					if(highlight != null)
						highlight.inputEnabled = true;
				}
			}
		}
	}
	public virtual void ShowPreviewButton(bool show)
	{
		NGUITools.SetActive(previewButton, show );
	}

		
	public virtual void ShowUpgradeButton(bool show, bool grey)
	{
		// Showing the upgrade layout swaps the plain description for the upgrade description and
		// pips; hiding it swaps them back.
		if (upgradeButton != null)
		{
			NGUITools.SetActive(upgradeButton.gameObject, show);
			NGUITools.SetActive(upgradeDescriptionLabel.gameObject, show);
			NGUITools.SetActive(descriptionLabel.gameObject, !show);
			NGUITools.SetActive(upgradePips.gameObject, show);

			if (show)
			{
				// When grey, the price and currency sprite are hidden and the button is greyed
				// with highlight input off. Otherwise the price shows, along with the sprite
				// unless the item is a treasury item, and input is on.
				SetCurrencySpriteActive(!grey && !isCurrentItemTreasuryItem());
				NGUITools.SetActive(priceLabel.gameObject, !grey);

				if (grey)
				{
					upgradeButton.SetGrey();
					UIButtonHighlight highlight = upgradeButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
					if(highlight != null)
						highlight.inputEnabled = false;
				}
				else
				{
					upgradeButton.SetOn();
					UIButtonHighlight highlight = upgradeButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
					if(highlight != null)
						highlight.inputEnabled = true;
				}
			}
		}
	}

	public virtual void ShowBuyButton(bool show, int currentCharLevel, int lvlReq)
	{
		if (buyButton != null)
		{
			NGUITools.SetActive(buyButton.gameObject, show);
			NGUITools.SetActive(upgradeDescriptionLabel.gameObject, !show);
			NGUITools.SetActive(descriptionLabel.gameObject, show);
			NGUITools.SetActive(upgradePips.gameObject, !show);
			// Example: at character level 4 with a requirement of 6, the price and currency hide
			// and the level label shows the localized text with {0} replaced by 6. The grey label
			// shows and the button is greyed. At level 6 or above the button is turned on, and
			// unlike DisableBuyButton the highlight input is left as it was.
			bool isLevelRestricted = (currentCharLevel < lvlReq);
			
			if (show)
			{
				SetCurrencySpriteActive(show && !isLevelRestricted && !isCurrentItemTreasuryItem());
				NGUITools.SetActive(priceLabel.gameObject, (show && !isLevelRestricted ));
				
				if (isLevelRestricted)
				{
					NGUITools.SetActive(levelLabel.gameObject, true);
					levelLabel.text = LORNETIALocalization.Get("!!AVAILABLE_AT_LEVEL_{0}").Replace("{0}",lvlReq.ToString());
					NGUITools.SetActive(buyLabelGrey.gameObject, true);
					buyButton.SetGrey();
				}
				else
				{	
					NGUITools.SetActive(levelLabel.gameObject, false);
					NGUITools.SetActive(buyLabelGrey.gameObject, false);
					buyButton.SetOn();
				}
			}
		}
	}

	public virtual void ShowLockIcon(bool show)
	{
		if (lockSprite != null)
			NGUITools.SetActive(lockSprite.gameObject, show);
	}

	public virtual void DisableBuyButton()
	{
		// Greys the button, shows the grey label and turns highlight input off; EnableBuyButton
		// undoes all three.
		NGUITools.SetActive(buyLabelGrey.gameObject, true);
		buyButton.SetGrey();
		UIButtonHighlight highlight = buyButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
		if(highlight != null)
			highlight.inputEnabled = false;
	}

	public virtual void EnableBuyButton()
	{
		NGUITools.SetActive(buyLabelGrey.gameObject, false);
		buyButton.SetOn();
		UIButtonHighlight highlight = buyButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
		if(highlight != null)
			highlight.inputEnabled = true;
	}

	public virtual void PlayPipFX()
	{
		this.upgradePips.PlayPipFX();
	}

	public virtual void SetLevel(int level, int currentCharLevel, int lvlReq )
	{
		// The text is set whenever the character is below the requirement, but the label is only
		// made visible inside the branch below.
		if (currentCharLevel < lvlReq)
			levelLabel.text = LORNETIALocalization.Get("!!AVAILABLE_AT_LEVEL_{0}").Replace("{0}",lvlReq.ToString());
		
		// This checks the upgrade button component's enabled flag, not whether its object is
		// active.
		if (upgradeButton.enabled)
		{
			// Below the requirement the label shows, exactly at it the label hides, and above it
			// the label's visibility is left unchanged.
			if (currentCharLevel < lvlReq)
			{
				NGUITools.SetActive(levelLabel.gameObject, true);
				levelLabel.text = LORNETIALocalization.Get("!!AVAILABLE_AT_LEVEL_{0}").Replace("{0}",lvlReq.ToString());
			} 
			else if (currentCharLevel == lvlReq)
				NGUITools.SetActive(levelLabel.gameObject, false);
			
			// From level 5 up, the localized max text replaces any requirement text and the label
			// is shown.
			if (level >= 5)
			{
				NGUITools.SetActive(levelLabel.gameObject, true);
				levelLabel.text = LORNETIALocalization.Get("!!MAX");
			}
			
			// Level 0 leaves the pips as they were, 1 to 4 light that many green pips, and 5 or
			// more shows the white row.
			if (level > 0 )
				upgradePips.SetLevel(level);
		}
	}

	public virtual void SetStackCount(int stackCount)
	{
		if (this.stackCountLabel != null)
		{
			// Any negative count hides the label; zero shows as 0.
			if(stackCount < 0)
			{
				NGUITools.SetActive(stackCountLabel.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(stackCountLabel.gameObject, true);
				stackCountLabel.text = stackCount.ToString();
			}
		}
	}

	public virtual void SetUpgradeStoreUI(UpgradeStoreUI ui)
	{
		this.upgradeStoreUI = ui;
	}

	public virtual void SetStoreUI(StoreUI ui)
	{
		this.storeUI = ui;
	}
	public virtual void EquipButtonClicked()
	{
		// Click handlers forward only once SetStoreUI has supplied a StoreUI.
		if (this.storeUI != null)
		{
			this.storeUI.OnEquipButtonClicked(this);
		}
	}
	public virtual void PreviewButtonPressed()
	{
		if (this.storeUI != null)
		{
			// The toggle flips only when there is a StoreUI to receive it.
			this.previewPressed = !this.previewPressed;
			this.storeUI.OnPreviewButtonPressed(this, this.previewPressed);
		}
	}
	
	public virtual void UpgradeButtonClicked()
	{
		if (this.storeUI != null)
		{
			this.storeUI.OnUpgradeButtonClicked(this);
		}
	}

	public virtual void BuyButtonClicked()
	{
		if (this.storeUI != null)
		{
			this.storeUI.OnBuyButtonClicked(this);
		}
		else if (ResultsUI.Instance != null)
		{
			ResultsUI.Instance.OnBuyButtonClicked(this);
			buyButtonGameObject.SetActive(false);
		}
	}

	public virtual void HidePriceInfo()
	{
		// Hides the same price and currency elements as SetMessageText, without showing a message.
		if (priceLabel != null) NGUITools.SetActive(priceLabel.gameObject, false);
		if (oozeSprite != null) NGUITools.SetActive(oozeSprite.gameObject, false);
		if (coinSprite) NGUITools.SetActive(coinSprite.gameObject, false);
	}

	private void SetCurrencySpriteActive(bool active)
	{
		// At most one currency sprite is visible: ooze for the two extend items and coins for the
		// rest, with the other always hidden.
		if (item.referenceID == "shellraiserExtendTT" || item.referenceID == "bikeExtendTT")
		{
			if (oozeSprite != null) NGUITools.SetActive(oozeSprite.gameObject, active);
			if (coinSprite != null) NGUITools.SetActive(coinSprite.gameObject, false);
		}
		else
		{
			if (oozeSprite != null) NGUITools.SetActive(oozeSprite.gameObject, false);
			if (coinSprite != null) NGUITools.SetActive(coinSprite.gameObject, active);
		}
	}
}
