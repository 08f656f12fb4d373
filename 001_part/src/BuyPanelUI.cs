/*
 * Shows one upgrade-store item in a detail panel and turns its buy and upgrade clicks into store
 * calls. Setup stores the item, prices, level and stack count, and SetupPanel redraws the labels,
 * icon and buttons from them. A negative price hides its button, and a negative level or stack
 * count hides its label. Each click first checks the account's coins: if there are too few, it
 * opens the not-enough-coins window, and otherwise it calls the store. A successful weapon buy or
 * upgrade keeps the panel open and raises playBuyAnimation. CharacterSelectUI.PlayBuyAnimation
 * then runs once, when the panel is closed or disabled.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BuyPanelUI : UpgradeUIBase
{
	public CharacterSelectUI characterSelectUI;
	public UpgradeStoreUI upgradeStoreUI;
	public CoinStoreUI coinStoreUI;

	public UILabel nameLabel;
	public UILabel buyPriceLabel;
	public UILabel upgradePriceLabel;
	public UILabel levelLabel;
	public UILabel stackCountLabel;
	public UITexture iconTexture;
	public UILabel descriptionLabel;
	public GameObject buybutton;
	public GameObject upgradebutton;
	private UpgradeStoreItemData item;
	private int buyPrice;
	private int upgradePrice;
	private Vector2 origIconSize;
	private bool playBuyAnimation = false;
	private int level;
	private int stackCount;
	private bool iconAnimationStart = false;
	private Vector3 icon_from;
	public NotEnoughCoinsUI notEnoughCoinsUI;
	public TweenScale iconAnimation;
	public AudioClip cash_sound;
	public GameObject sound_source;
	public GameObject dimmer;
	private UITexture dimmerTexture;
	private Collider dimmerCollider;
	
	// Required by base class.
	public override UpgradeStoreItemData Item
	{
		get
		{
			return this.item;
		}
	}
	
	/// <summary>
	/// Caches the dimmer's texture and collider so ShowDimmer can switch them; if dimmer is
	/// unassigned, ShowDimmer does nothing.
	/// </summary>
	public override void Awake()
	{		
		if(Application.isPlaying && iconTexture != null)
		{
			origIconSize.x = iconTexture.transform.localScale.x;
			origIconSize.y = iconTexture.transform.localScale.y;
		}
		if(dimmer != null)
		{
			// Setup dimmer
			dimmerTexture = dimmer.GetComponent(typeof(UITexture)) as UITexture;
			dimmerCollider = dimmer.GetComponent(typeof(Collider)) as Collider;
		}
	}
	
	public override void Start()
	{
		if(Application.isPlaying)
		{
			// Records the tween's starting scale, which SetupPanel restores on the icon, and hides
			// the panel until Setup opens it.
			icon_from = iconAnimation.from;
			NGUITools.SetActive(gameObject,false);
			ShowDimmer(false);			
		}
		base.Start();
	}
	
    public override void  Setup (UpgradeStoreItemData itm, int buyprice, int upgradeprice, int lvl, int stackcount)
    {
        item = itm;
        this.buyPrice = buyprice;
        this.upgradePrice = upgradeprice;
		this.playBuyAnimation = false;
		this.level = lvl;
		this.stackCount = stackcount;
		
        SetupPanel();
    }
	
    public override void SetupPanel()
    {
       if(item != null)
		{
			if(nameLabel != null)
				nameLabel.text = LORNETIALocalization.Get(item.itemName);
			
			if(buyPriceLabel != null)
				this.buyPriceLabel.text = "" + buyPrice;
			
			if(upgradePriceLabel != null)
				upgradePriceLabel.text = "" + upgradePrice;
			
			if(iconTexture != null)
			{
				Texture comboIcon = Resources.Load(item.iconResourceName,typeof(Texture)) as Texture;
				iconTexture.mainTexture = comboIcon;
				if(comboIcon != null)
				{
					// The icon is reset to the tween's start scale only when a texture loaded, so
					// a scale left by an earlier buy animation does not carry over.
					iconTexture.transform.localScale = icon_from;
				}
			}
			
			if(descriptionLabel != null)
			{
				descriptionLabel.text = LORNETIALocalization.Get(item.description);
			}
						
			if(buybutton != null)
			{
				// The buy button is placed at x = 150 and the upgrade button at x = -150,
				// whichever of them are active.
				NGUITools.SetActive(buybutton,(buyPrice>=0));
				float newX = 150;
				Vector3 currentPosition = buybutton.transform.localPosition;
				currentPosition.x = newX;
				buybutton.transform.localPosition = currentPosition;
			}
			
			if(upgradebutton != null)
			{
				NGUITools.SetActive(upgradebutton,(upgradePrice>=0));
				
				float newX = -150;
				Vector3 currentPosition = upgradebutton.transform.localPosition;
				currentPosition.x = newX;
				upgradebutton.transform.localPosition = currentPosition;
			}
			
			if(levelLabel != null)
			{
				// Weapons never show a level; for other items with level 3 the label reads the
				// localized level text followed by " 3".
				if(item.itemType == SOLRALIOUpgradeStoreItemType.Weapon)
				{
					NGUITools.SetActive(levelLabel.gameObject,false);
				}
				else
				{
					NGUITools.SetActive(levelLabel.gameObject,(level>=0));
                    levelLabel.text = LORNETIALocalization.Get("!!WEAPON_UPGRADES_LEVEL") + " " + level;
				}
			}
			
			if(stackCountLabel != null)
			{
                NGUITools.SetActive(stackCountLabel.gameObject, (stackCount >= 0));
                // With stackCount 2 the label reads "X 2"; with -1 it is hidden.
                stackCountLabel.text = "X " + stackCount;
			}
		}
	}
	
	public override void BuyClicked ()
	{
		if(buyPrice >= 0)
		{
			// With 90 coins and a price of 100 the not-enough-coins window opens; if
			// notEnoughCoinsUI is unassigned, the click does nothing.
			if(AccountManager.Instance().Coins < this.buyPrice)
			{
				if(notEnoughCoinsUI != null)
				{
					CharacterSelectUI csu = FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
					if(csu != null)
					{
						csu.AddWindowToStack(notEnoughCoinsUI.gameObject);
					}
					
					ShowWindowCollider(true);
					notEnoughCoinsUI.Open();
				}
			}
			else
			{
				if(upgradeStoreUI != null)
				{
					StartCoroutine(BuyItem());
				}
			}
		}
	}
	
    public override IEnumerator BuyItem()
    {
        // Dims and blocks the panel and shows the busy icon. It then lets two frames pass before
        // the store call, so both can be drawn first; both are switched off whatever the call
        // returns.
        ShowDimmer(true);
        TSGame.GetInstance().ShowBusyIcon(true);

        yield return null;
        yield return null;

        // let user buy this
        if (upgradeStoreUI.BuyItem(item, !(item.itemType == SOLRALIOUpgradeStoreItemType.Weapon)))
        {
            // The store's second argument is true exactly for non-weapons, and a successful
            // non-weapon purchase hides this panel.
            if (item.itemType != SOLRALIOUpgradeStoreItemType.Weapon)
            {
                NGUITools.SetActive(this.gameObject, false);
            }
            else
            {

                playBuyAnimation = true;

                // Marks the forward leg of the icon tween; IconAnimationFinished then plays it in
                // reverse, so the icon scales out and back once.
                iconAnimationStart = true;
                iconAnimation.enabled = true;
                iconAnimation.Reset();
                iconAnimation.Play(true);
                iconAnimation.eventReceiver = this.gameObject;
                iconAnimation.callWhenFinished = "IconAnimationFinished";

                // Reads the new stack count back from the store so the label shows the count after
                // the purchase.
                this.stackCount = upgradeStoreUI.GetStackCount(item);

                if (cash_sound != null)
                {
                    TSGame.GetInstance().PlayGUISound(cash_sound, true);
                }

                if (stackCountLabel != null)
                {
                    NGUITools.SetActive(stackCountLabel.gameObject, (stackCount >= 0));
                    stackCountLabel.text = "X " + stackCount;
                }
            }
        }

        TSGame.GetInstance().ShowBusyIcon(false);
        ShowDimmer(false);
    }
	
	
	public override void UpgradeClicked()
	{
		// Uses the same coin check as BuyClicked, but against upgradePrice.
		if(upgradePrice >= 0)
		{
			// do we have enough cash?
			if(AccountManager.Instance().Coins < this.upgradePrice)
			{
				if(notEnoughCoinsUI != null)
				{
					CharacterSelectUI csu = FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
					if(csu != null)
					{
						csu.AddWindowToStack(notEnoughCoinsUI.gameObject);
					}
					
					ShowWindowCollider(true);
					notEnoughCoinsUI.Open();
				}
			}
			else
			{
				// if upgradeStoreUI isn't set then maybe the bg change store is
				// open
				if(upgradeStoreUI != null)
				{
					// let user buy this
					upgradeStoreUI.UpgradeItem(item, false);
					
					// For weapons the level and stack count are re-read from the store, and
					// SetupPanel redraws everything, including the icon scale.
					if(item.itemType != SOLRALIOUpgradeStoreItemType.Weapon)
					{
						NGUITools.SetActive(this.gameObject,false);
					}
					else
					{
						
						playBuyAnimation = true;
						
						this.stackCount = upgradeStoreUI.GetStackCount(item);
						this.level = upgradeStoreUI.GetUpgradeLevel(item);
						
						SetupPanel();
					}
				}
			}
		}
	}
	
	public override void CancelClicked()
	{
		Close();
	}
	
	public override void Close()
	{
		// Call base class Close() function
		base.Close();
		
		// The flag is cleared after the call, so the character animation plays once whether Close
		// or OnDisable runs first.
		if(characterSelectUI != null && playBuyAnimation == true)
		{
			characterSelectUI.PlayBuyAnimation();
			playBuyAnimation = false;
		}
	}
	
    public override void OnDisable()
	{
		if(characterSelectUI != null && playBuyAnimation == true)
		{
			characterSelectUI.PlayBuyAnimation();
			playBuyAnimation = false;
		}
	}
	
	public override void IconAnimationFinished()
	{
	    // On the first finish it replays the tween backwards and keeps itself as the callback; on
	    // the second finish it disables the tween.
	    if(iconAnimationStart)
		{
			iconAnimation.Play(false);
			iconAnimation.eventReceiver = this.gameObject;
			iconAnimation.callWhenFinished = "IconAnimationFinished";
			
			iconAnimationStart = false;
		}
		else
		{
			iconAnimation.enabled = false;
		}
	}
	
	public override void ShowDimmer(bool show)
	{
		// Texture and collider are switched together, so the dimmer blocks input only while it is
		// visible.
		if(dimmerTexture != null)
		{
			dimmerTexture.enabled = show;
		}
		if(dimmerCollider != null)
		{
			dimmerCollider.enabled = show;
		}
	}
}
