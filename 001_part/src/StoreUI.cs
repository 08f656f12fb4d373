/*
 * Runs an upgrade store panel built on NGUI. Choosing a tab starts the OnTabChanged coroutine,
 * which clears the old rows, may load a per-character atlas from an asset bundle, and then spawns
 * one UpgradeStoreListItem per matching item over several frames. Each row's buttons call back
 * into the buy, upgrade, equip and preview handlers. These spend coins or ooze through
 * AccountManager, change the inventory through characterInfo, report achievements and analytics,
 * and then redraw the rows. Treasury items go through StoreManager callbacks, and all three
 * callbacks are cleared on any outcome. Closing plays outro animations, destroys the rows, unloads
 * the bundle and hands control back to the character or garage select screen; currentTab,
 * populatingList, characterInfo and itemList are the shared state most methods read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class StoreUI : MonoBehaviour
{
	/// <summary>
	/// Each entry pairs a STORE_TAB with its tab object. OnTabChanged activates only the matching
	/// object, and countUptheItems enables or disables the ComplexNGUIBridge found on each tab
	/// object's parent.
	/// </summary>
	public List<StoreTab> tabs = new List<StoreTab>();
	
	public CharacterSelectUI characterSelectUI;
	public GarageSelectUI garageSelectUI;
	public CameraMovement cameraMovement;

	public GameObject fxToKillRoot;
	public ParticleSystem shellRaiserUpgradeFx;
	public Animation shellRaiserUpgradeFXAnim;

	public GameObject scrollingArea;
	
	/// <summary>
	/// Found once in Start; it supplies the displayed character object and its locked state to
	/// OnTabChanged and countUptheItems.
	/// </summary>
	TurtleChange changeCharacter;
	
	/// <summary>
	/// Reassigned on every tab build from the displayed character object, and null when there is
	/// none. IsItemEquipped, GetStackCount, GetUpgradeLevel and CharacterOwns each have their own
	/// fallback for a null value.
	/// </summary>
	public SOLRALIOCharacterInfo characterInfo;
	UIPanel scrollingAreaPanel;
	UIDraggablePanel scrollingAreaDraggablePanel;
	
	/// <summary>
	/// Cloned once per visible item. The clones are kept in itemList until ClearList destroys them,
	/// so itemList is the only record of the rows currently shown.
	/// </summary>
	[SerializeField] private UpgradeStoreListItem listItemPrefab;
	private List<UpgradeStoreListItem> itemList = new List<UpgradeStoreListItem>();

	/// <summary>
	/// NONE marks the store as closed. Both back handlers reset it to NONE, so the next Setup
	/// cannot take OnTabChanged's same-tab early exit.
	/// </summary>
	private STORE_TAB currentTab = STORE_TAB.NONE;
	/// <summary>
	/// Compared against the active mask in OnTabChanged; the skin atlas load is attempted only
	/// while the two differ.
	/// </summary>
	private SOLRALIOUpgradeStoreCharacterMask currentCharacter = SOLRALIOUpgradeStoreCharacterMask.None;
	
	/// <summary>
	/// Used only on the GEAR and WEAPONS tabs (see GetTabsAtlas). loadedBundleName keeps the
	/// bundle's name so the back handlers can unload it, and it stays empty until a load completes.
	/// </summary>
	private UIAtlas characterAtlas = null;
	string loadedBundleName = string.Empty;
	
	/// <summary>
	/// Set by Setup. It selects vehicle versus character items, garage versus character callbacks,
	/// and the close path.
	/// </summary>
	private bool inGarage = false;

	[SerializeField] public UIAtlas sharedAtlas;

	/// <summary>
	/// Looked up by comparing each entry's name with the character mask's enum name, so an entry's
	/// name must match an enum member exactly to be found.
	/// </summary>
	public List<CharacterUIElement> characterBars = new List<CharacterUIElement>();
	public GameObject currentCharacterMenu;
	/// <summary>
	/// Written back to the store panel before it animates in, so each opening starts from the same
	/// place.
	/// </summary>
	public Vector3 defaultStorePanelLocation;
	
	public Animation storePanelAnim;
	public Animation storeTopBarAnim;
	public Animation storeFanoutAnim;

	public AudioClip upgradeSound;

	/// <summary>
	/// The vertical distance between these two anchors becomes the scroll panel's clip height in
	/// ResizePanel.
	/// </summary>
	public Transform scrollerTopAnchor;
	public Transform scrollerBottomAnchor;
	public BoxCollider scrollerCollider;

	/// <summary>
	/// Shown when a buy or upgrade lacks funds, or when a treasury purchase is attempted in Nabi
	/// mode; hidden again by Start and OnErrorWindowClosed.
	/// </summary>
	public GameObject errorWindow;
	public UILabel errorHeader;
	public UILabel errorBody;
	public UIButtonMessage errorOkButton;

	/// <summary>
	/// Id of the skin the character wears. Releasing a preview button puts this item back on, so
	/// equip and UpdateStoreItem keep it current.
	/// </summary>
	private string currentItem = string.Empty;
	/// <summary>
	/// True from just after OnTabChanged's first frame wait until it finishes building. GoToGold
	/// and GoToOoze refuse to start while it is set, and a set flag lets OnTabChanged rebuild even
	/// the tab that is already current.
	/// </summary>
	private bool populatingList = false;
	/// <summary>
	/// Time.time before which _PlayRandomSound will not start another voice line.
	/// </summary>
	private float nextVOTime = 0;
	
	public virtual void Start ()
	{
		// OnTabChanged reads changeCharacter and the draggable panel only after its first yield.
		changeCharacter = FindObjectOfType( typeof ( TurtleChange ) ) as TurtleChange;
		
		scrollingAreaDraggablePanel = scrollingArea.GetComponent<UIDraggablePanel>();

		if( errorWindow != null )
			NGUITools.SetActive( errorWindow, false );
		if( errorOkButton != null )
			errorOkButton.trigger = UIButtonMessage.Trigger.OnPress;
	}
	
	/// <summary>
	/// Opens the store on BOOSTS. It also points the error OK button's message at this object and,
	/// when a garage screen is linked, resets the panel position before animations move it.
	/// </summary>
	public virtual void Setup( bool garage )
	{
		inGarage = garage;
		StartCoroutine( OnTabChanged( STORE_TAB.BOOSTS ) );

		if (this.errorOkButton != null)
			errorOkButton.target = this.gameObject;
		if (this.garageSelectUI != null)
			storePanelAnim.gameObject.transform.localPosition = this.defaultStorePanelLocation;
	}
	
	/// <summary>
	/// Same as the other Setup overload, but opens on the given tab.
	/// </summary>
	public virtual void Setup( bool garage, STORE_TAB tabToOpen )
	{
		inGarage = garage;
		StartCoroutine( OnTabChanged( tabToOpen ) );

		if (this.errorOkButton != null)
			errorOkButton.target = this.gameObject;
		if (this.garageSelectUI != null)
			storePanelAnim.gameObject.transform.localPosition = this.defaultStorePanelLocation;
	}
	
	/// <summary>
	/// Shows the side bar whose name matches the mask, places it at the select bar's x and y with
	/// world z fixed at 20, sets its level display, and slides it 300 units left.
	/// </summary>
	public virtual void SetCharacterBar ( SOLRALIOUpgradeStoreCharacterMask characterMask, GameObject selectUIBar )
	{
		
		storePanelAnim.gameObject.transform.localPosition = this.defaultStorePanelLocation;

		string characterMaskName = characterMask.ToString();
		CharacterUIElement matchingElement = characterBars.Find(searchElement => searchElement.name == characterMaskName);				
		
		// matchingElement is a default value when no bar name matches, so its element is null and
		// no bar is shown.
		if(matchingElement.element != null)
		{
			matchingElement.element.SetActive(true);
			matchingElement.element.transform.position = new Vector3(selectUIBar.transform.position.x,selectUIBar.transform.position.y,20);
			currentCharacterMenu = matchingElement.element;
		
			matchingElement.element.GetComponent<CharacterBar>().SetLevel(characterMask);
			// Started by name, so it can be stopped by name; StopAllCoroutines in any tab click
			// also halts it part way.
			StartCoroutine("AnimateTheBarIntoPlace", matchingElement.element);
		}
	}
	
	/// <summary>
	/// Moves the bar toward a target 300 local units to its left. Each frame covers deltaTime × 3.5
	/// of the remaining gap, about 5.8% at 60 fps, so the motion eases out and ends only when
	/// Vector3 equality holds within its small tolerance, which takes a few hundred frames.
	/// </summary>
	public virtual IEnumerator AnimateTheBarIntoPlace(GameObject characterMenu)
	{
		Vector3 Destination = new Vector3(characterMenu.transform.localPosition.x-300,characterMenu.transform.localPosition.y,characterMenu.transform.localPosition.z);
		
		while(characterMenu.transform.localPosition != Destination)
		{
			characterMenu.transform.localPosition = Vector3.Lerp(characterMenu.transform.localPosition,Destination,Time.deltaTime * 3.5f);
			yield return new WaitForEndOfFrame();			
		}
	}

	/// <summary>
	/// Drops the skin atlas and unloads its bundle. It then resets currentTab so that reopening
	/// rebuilds the list, animates the close, and sends the camera to position 2.
	/// </summary>
	public virtual void OnBackClicked()
	{
		characterAtlas = null;
		BundleDownloader.UnloadBundle(loadedBundleName, true);
		currentTab = STORE_TAB.NONE;
		
		StartCoroutine("DelayedClose");
		
		CameraMovement.Instance.MoveToNewPosition(2);
	}
	
	/// <summary>
	/// The rows stay alive while the outros play. The wait uses only the item group clip's length,
	/// after which the rows are destroyed and Close hands control back.
	/// </summary>
	public virtual IEnumerator DelayedClose()
	{	
		Debug.Log("Trying to animate the window");
		
		storePanelAnim.Play ("store_itemgroup_outro");
		storeTopBarAnim.Play ("store_topbar_out");
		storeFanoutAnim.Play("store_buttonfanout_outro");
		yield return new WaitForSeconds(storePanelAnim.GetClip ("store_itemgroup_outro").length);


		ClearList();
		Close();
	}
	
	/// <summary>
	/// Garage version of OnBackClicked: same cleanup, but the camera goes to position 7 and the
	/// close goes through CloseGarageStore.
	/// </summary>
	public virtual void OnBackClickedGarage()
	{
		characterAtlas = null;
		BundleDownloader.UnloadBundle(loadedBundleName, true);
		currentTab = STORE_TAB.NONE;

		StartCoroutine("DelayedCloseGarage");
		
		CameraMovement.Instance.MoveToNewPosition(7);
	}
	
	/// <summary>
	/// Same timing as DelayedClose, ending in CloseGarageStore.
	/// </summary>
	public virtual IEnumerator DelayedCloseGarage()
	{	
		Debug.Log("Trying to animate the window");
		storePanelAnim.Play ("store_itemgroup_outro");
		storeTopBarAnim.Play ("store_topbar_out");
		storeFanoutAnim.Play("store_buttonfanout_outro");
		yield return new WaitForSeconds(storePanelAnim.GetClip ("store_itemgroup_outro").length);

		ClearList();
		CloseGarageStore();
	}

	public virtual void OnBoostClicked()
	{
		// StopAllCoroutines halts any build still running, including an atlas load, a pending
		// voice line and the bar slide. An interrupted build leaves populatingList set, and the
		// next OnTabChanged responds to that.
		StopAllCoroutines();
		StartCoroutine( OnTabChanged( STORE_TAB.BOOSTS ) );	
	}

	public virtual void OnGadgetClicked() {
		StopAllCoroutines();
		StartCoroutine( OnTabChanged( STORE_TAB.GADGETS ) );
	}

	public virtual void OnTreasuryClicked()
	{
		StopAllCoroutines();
		StartCoroutine( OnTabChanged( STORE_TAB.TREASURY ) );		
	}

	public virtual void OnGearClicked()
	{
		StopAllCoroutines();
		StartCoroutine( OnTabChanged( STORE_TAB.GEAR ) );	
	}

	public virtual void OnWeaponsClicked()
	{	
		StopAllCoroutines();
		StartCoroutine( OnTabChanged( STORE_TAB.WEAPONS ) );
	}

	/// <summary>
	/// Rebuilds the list for a tab over several frames: clears old rows, loads the character atlas
	/// when a skin tab needs it, then adds one row per visible item for the current character or
	/// vehicle. Returns at once if the tab is already current and fully built, so re-clicking the
	/// open tab does nothing.
	/// </summary>
	public virtual IEnumerator OnTabChanged( STORE_TAB tab )
	{
		if( currentTab == tab && !populatingList )
			yield break;
		// Waits one frame before any state changes.
		yield return null;
		
		// A set flag here means an earlier build was stopped before it ended, so the owning screen
		// gets the StoreOpened call that build never made.
		if(populatingList)
		{
			if( inGarage ) 
				garageSelectUI.StoreOpened();
			else		
				characterSelectUI.StoreOpened();
		}
		
		populatingList = true;
		
		// Clears the new-item badge on the tab being left, but only when a tab was open and the
		// character has a non-empty name.
		if(currentTab != STORE_TAB.NONE && (TurtleChange.Instance().CharacterName != null && TurtleChange.Instance().CharacterName.Length >= 1))
			NewNotificationsManager.Instance.UnsetNotificationForShopCharacter(TurtleChange.Instance().CharacterName,currentTab);
		
		currentTab = tab;
		
		foreach( StoreTab storeTab in tabs )
		{		
			storeTab.tabGameObject.SetActive( storeTab.tab == tab );
		}			

		// Tabs outside the switch, such as NONE, keep this default.
		SOLRALIOUpgradeStoreItemType itemType = 0;
		switch( tab )
		{
		case STORE_TAB.BOOSTS: 		itemType = SOLRALIOUpgradeStoreItemType.Enhancement; 	break;
		case STORE_TAB.GADGETS: 	itemType = SOLRALIOUpgradeStoreItemType.Gadget; 		break;		
		case STORE_TAB.GEAR: 		itemType = SOLRALIOUpgradeStoreItemType.CharacterSkin; 	break;
		case STORE_TAB.WEAPONS: 	itemType = SOLRALIOUpgradeStoreItemType.WeaponSkin; 	break;
		// TREASURY maps to coin items, and the loop below also admits ooze treasury items while
		// this tab is current.
		case STORE_TAB.TREASURY: 	itemType = SOLRALIOUpgradeStoreItemType.CoinTreasury; 		break;
		}	
		
		ClearList();
		
		UpgradeStoreDataSource dataSource = UpgradeStoreDataSource.GetInstance();
		UpgradeStoreItemData[] data = dataSource.GetStoreData();
		
		GameObject characterObject = null;
		
		characterObject = changeCharacter.GetCharacterObject();
		
		SOLRALIOCharacterInfo info = null;
		
		if( characterObject != null )
			info = characterObject.GetComponent( typeof ( SOLRALIOCharacterInfo ) ) as SOLRALIOCharacterInfo;
		
		SOLRALIOUpgradeStoreCharacterMask characterMask = SOLRALIOUpgradeStoreCharacterMask.None;
		if( info != null )
			characterMask = info.characterMask;

		// In the garage, the current vehicle's mask replaces the character's mask for item
		// filtering.
		characterMask = !inGarage ? characterMask : GarageSelectUI.Instance.currentVehicle;

		// Recomputes which tabs are enabled, and may restart the build on another tab.
		if( !inGarage )
			countUptheItems(data,characterMask);
		
		// Make sure the prefab exists and Scrolling area Game Object is set
		if( listItemPrefab == null || scrollingArea == null || dataSource == null )
			yield break;
		
		// Resets the horizontal scroll offset, clip origin and momentum, so the new list starts at
		// its left edge without carrying over motion.
		scrollingArea.transform.localPosition =	scrollingArea.transform.localPosition = new Vector3(0,
		                                                                                             scrollingArea.transform.localPosition.y,
		                                                                                             scrollingArea.transform.localPosition.z); 
		
		if( scrollingAreaPanel != null )
		{
			Vector4 clipRange = scrollingAreaPanel.clipRange;
			clipRange.x = 0;
			scrollingAreaPanel.clipRange = clipRange;
		}
		
		if( scrollingAreaDraggablePanel != null )
		{
			scrollingAreaDraggablePanel.currentMomentum = new Vector3(0, 0, 0);
		}
		
		//pass the character info because we will need it to determine the item status.
		//The added item status on an item refers specifically to the character in question
		//too.
		characterInfo = info;
		
		string resourcePrefix = string.Empty;
		// A skin atlas is loaded only for GEAR or WEAPONS, only when the mask differs from
		// currentCharacter, and only when no atlas is held. A mask with no case below leaves
		// characterAtlas null, so skin rows get a null atlas from GetTabsAtlas.
		if(currentCharacter != characterMask)
		{
			if(tab == STORE_TAB.GEAR || tab == STORE_TAB.WEAPONS)
			{
				if (characterAtlas == null)
				{
					switch(characterMask)
					{	
					case SOLRALIOUpgradeStoreCharacterMask.April:
						resourcePrefix = "prefabs/atlas_april.assetbundle";
						// The coroutine waits here until the bundle is loaded. The callback then
						// takes the bundle's prefab, keeps its UIAtlas, and records the bundle
						// name that the back handlers will unload.
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});
						break;			
						
					case SOLRALIOUpgradeStoreCharacterMask.Casey:
						resourcePrefix = "prefabs/atlas_casey.assetbundle";
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});									
						break;
						
					case SOLRALIOUpgradeStoreCharacterMask.Don:
						resourcePrefix = "prefabs/atlas_donatello.assetbundle";
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});		
						break;
						
					case SOLRALIOUpgradeStoreCharacterMask.Mike:
						resourcePrefix = "prefabs/atlas_michaelangelo.assetbundle";
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});		
						break;
						
					case SOLRALIOUpgradeStoreCharacterMask.Raph:
						resourcePrefix = "prefabs/atlas_raphael.assetbundle";
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});		
						break;
						
					case SOLRALIOUpgradeStoreCharacterMask.Leo:
						resourcePrefix = "prefabs/atlas_leonardo.assetbundle";
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});		
						break;
						
					case SOLRALIOUpgradeStoreCharacterMask.DogPound:
						// DogPound uses the dogpound bundle path.
						resourcePrefix = "prefabs/atlas_dogpound.assetbundle";
						yield return BundleDownloader.LoadBundle(resourcePrefix, (string bundleName, AssetBundle bundle) =>
						{
							GameObject atlas = BundleDownloader.LoadPrefabFromBundle(bundle);
							characterAtlas = atlas.GetComponent<UIAtlas>();
							loadedBundleName = bundleName;
						});		
						break;				
					}
				}						
			}		
		}
		
		// Gives the loaded atlas one frame before rows start using it.
		yield return null;
		
		// count sets each row's vertical slot. The first three rows are spaced 0.1 s apart, and
		// later rows almost at once.
		int count = 0;
		float waitTime = 0.1f;
		int currentButtonIndex = 0;
		
		foreach( UpgradeStoreItemData item in data )
		{	
			// On the treasury tab, coin and ooze items are both listed even though itemType holds
			// only the coin type.
			bool treasuryItem = (item.itemType == SOLRALIOUpgradeStoreItemType.CoinTreasury || item.itemType == SOLRALIOUpgradeStoreItemType.OozeTreasury) && currentTab == STORE_TAB.TREASURY;
			if( item.itemType == itemType || treasuryItem )
			{
				// Bitwise test against the mask. An item whose flags include both the active
				// character's bit and another bit matches, because the AND keeps the shared bit;
				// hidden items are skipped.
				if( (item.characters & characterMask) != 0 && item.shopVisible )
				{
					GameObject itemObject = NGUITools.AddChild(scrollingArea.gameObject,listItemPrefab.gameObject) as GameObject;
					
					if( itemObject != null )
					{
						UpgradeStoreListItem listItem = itemObject.GetComponent(typeof(UpgradeStoreListItem)) as UpgradeStoreListItem;
						
						if( listItem != null )
						{
							listItem.SetItem( item );
							
							// Rows stack downward 200 units apart from y 0, so the third row
							// (count 2) sits at y -400 with x fixed at -147.
							itemObject.transform.localPosition = new Vector3( -147, -(count * 200), itemObject.transform.localPosition.z );
							// Runs after SetItem so that every label, price and button state comes
							// from the row's own item.
							UpdateStoreItem( listItem, listItem.GetItem() );

							UIButtonHighlight buyBtnHighlight = listItem.buyButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
							UIButtonHighlight upgradeBtnHighlight = listItem.upgradeButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
							UIButtonHighlight equipBtnHighlight = listItem.equipButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
							UIButtonHighlight previewBtnHighlight = listItem.previewButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;

							
							// The four buttons of one row share its row index as their highlight
							// page, so controller navigation moves row by row.
							if(buyBtnHighlight != null)
								buyBtnHighlight.pageIndex = currentButtonIndex;
							
							if(upgradeBtnHighlight != null)
								upgradeBtnHighlight.pageIndex = currentButtonIndex;
							
							if(previewBtnHighlight != null)
								previewBtnHighlight.pageIndex = currentButtonIndex;
							
							if (equipBtnHighlight != null)
								equipBtnHighlight.pageIndex = currentButtonIndex;
														
							currentButtonIndex++;
							itemList.Add( listItem );		
							count++;
							if( count >= 3 )
								waitTime = 0.001f;
						}
						else
						{
							Destroy( itemObject ); // there is some problem with this object ( it would have been created without a listItem component )
						}
						// The wait happens for every spawned object, including one destroyed for
						// lacking the component.
						yield return new WaitForSeconds(waitTime);
					}
				}
				
				
				
			}			
		}

		// Recomputes scroll bounds for the new rows. Unlike the momentum reset above, this line
		// has no null check.
		scrollingAreaDraggablePanel.ResetPosition();
		
		// When in-app purchases are unavailable, the failure is logged with diagnostics, every
		// treasury buy button is disabled, and a localized alert is shown.
		if( tab == STORE_TAB.TREASURY && !StoreManager.Instance().CanMakePurchases )
		{
			Debug.LogError("IAP: Can't make purchases");
			Debug.LogError("\tUsing Amazon = " + RezPicker.Instance.UsingAmazonDevice);
			Debug.LogError("\tAvailable Products : " + StoreManager.Instance().availableProducts.Values.Count);
			// disable all the buy buttons!
			foreach( UpgradeStoreListItem listItem in itemList )
			{
				listItem.DisableBuyButton();
			}	
			
			EtceteraAndroid.showAlert(LORNETIALocalization.Get("!!IAP_ERROR"), LORNETIALocalization.Get("!!NOTIFY_IAP_ERROR"), LORNETIALocalization.Get("!!AB_OK"));
		}
		
		// get the count for the number of items the user has purchased,
		// then update the tabs and toggle the available tabs accordingly.
		if( inGarage ) 
			garageSelectUI.StoreOpened();
		else		
			characterSelectUI.StoreOpened();
		
		// Only a build that reaches the end clears the flag; the earlier yield break taken when
		// the prefab or scrolling area is missing leaves it set.
		populatingList = false;
	}
	
	public virtual void OnEnable()
	{
		// The clip size is recomputed every time the store object is enabled.
		StartCoroutine(ResizePanel());
	}
	
	/// <summary>
	/// Sets the clip height to the anchor distance and shifts the clip centre so its top edge stays
	/// put. With anchors at y 300 and -200, ySize is 500; from an old height of 400 the centre
	/// moves down by (500 − 400) / 2 = 50, and the top edge stays at centre + half height.
	/// </summary>
	public virtual IEnumerator ResizePanel()
	{
		yield return null; // need a frame delay to properly resize
		// This local hides the field of the same name; only the local is updated here.
		UIPanel scrollingAreaPanel = scrollingArea.GetComponent<UIPanel>();
		Vector4 oldClipRange = scrollingAreaPanel.clipRange;
		
		float ySize = scrollerTopAnchor.localPosition.y - scrollerBottomAnchor.localPosition.y;
		
		Vector4 clipRange = scrollingAreaPanel.clipRange;
		clipRange.w = ySize;
		scrollingAreaPanel.clipRange = clipRange;
		clipRange = scrollingAreaPanel.clipRange;
		clipRange.y = clipRange.y - ((ySize - oldClipRange.w) / 2);
		scrollingAreaPanel.clipRange = clipRange;
		scrollingAreaPanel.Refresh();
		
		scrollingAreaDraggablePanel.ResetPosition();
	}
	
	/// <summary>
	/// Counts the character's items of each skin, gadget and boost type. It then walks every tab:
	/// it enables the tab, disables non-treasury tabs for a locked character, and sets the treasury
	/// buy buttons from StoreManager's purchase state. The zero-count checks come last, so a tab
	/// with no items ends up disabled even for an unlocked character.
	/// </summary>
	public virtual void countUptheItems(object data, SOLRALIOUpgradeStoreCharacterMask characterMask)
	{
		int boosts = 0;
		int gadgets = 0;
		int weapons = 0;
		int gear = 0;
		
		// data is enumerated as UpgradeStoreItemData, so every element must be of that type.
		foreach( UpgradeStoreItemData item in (IEnumerable)data )
		{
			if( (item.characters & characterMask) != 0 )
			{	
				switch( item.itemType ) 
				{
				case SOLRALIOUpgradeStoreItemType.Gadget		: gadgets++; break;
				case SOLRALIOUpgradeStoreItemType.WeaponSkin	: weapons++; break;
				case SOLRALIOUpgradeStoreItemType.CharacterSkin: gear++;	 break;
				case SOLRALIOUpgradeStoreItemType.Enhancement	: boosts++;  break;		
				}
			}			
		}

		foreach( StoreTab item in tabs )
		{
			if( item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge)) != null )
			{
				if( !((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).isEnabled)
				{
					((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).Enable();				
				}
			}
			
			if( item.tab != STORE_TAB.TREASURY )
			{
				// Every tab except the treasury depends on whether the displayed character is
				// locked.
				if( changeCharacter.Character.IsLocked() )
				{
					((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).Disable();
				}
				else
				{
					((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).Enable();
				}
			}
			else if( StoreManager.Instance().PurchaseInProgress )
			{
				foreach( UpgradeStoreListItem listItem in itemList )
				{
					listItem.DisableBuyButton();
				}					
			}
			else
			{
				foreach( UpgradeStoreListItem listItem in itemList )
				{
					listItem.EnableBuyButton();
				}					
			}
			if( item.tab == STORE_TAB.BOOSTS && boosts == 0 )
			{
				((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).Disable();
				
				// BOOSTS is the tab Setup opens by default, so an empty BOOSTS tab sends the store
				// on to GADGETS.
				if(currentTab == STORE_TAB.BOOSTS)
					StartCoroutine( OnTabChanged( STORE_TAB.GADGETS ) );	
			}
			if( item.tab == STORE_TAB.GEAR && gear == 0 )
			{
				((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).Disable();
			}
			if( item.tab == STORE_TAB.WEAPONS && weapons == 0 )
			{
				((ComplexNGUIBridge)item.tabGameObject.transform.parent.gameObject.GetComponent(typeof(ComplexNGUIBridge))).Disable();
			}
		}
	}
	
	#region Achievement Conditions		
	/// <summary>
	/// Marks the gadget as bought with a value of 1 and then sums the five known gadget flags, so
	/// buying the same gadget again does not raise the total. After three distinct gadgets, the
	/// notification carries 3.
	/// </summary>
	public virtual void IncrementGadgetTotal(string id)
	{
		SaveDataManager.Instance.SetSavedInt("BoughtGadget_" + id, 1);
		
		int gadgetTotal = 0;
		
		//This is a simpler way to check buyEveryGadget:
		gadgetTotal += (int)SaveDataManager.Instance.GetSavedInt("BoughtGadget_" + "GADGET_LASER", 0);
		gadgetTotal += (int)SaveDataManager.Instance.GetSavedInt("BoughtGadget_" + "GADGET_SHIELD", 0);
		gadgetTotal += (int)SaveDataManager.Instance.GetSavedInt("BoughtGadget_" + "GADGET_PIZZACATCHER", 0);
		gadgetTotal += (int)SaveDataManager.Instance.GetSavedInt("BoughtGadget_" + "GADGET_SMOKEBOMB", 0);
		gadgetTotal += (int)SaveDataManager.Instance.GetSavedInt("BoughtGadget_" + "GADGET_COINMULTIPLIER", 0);
		
		AchievementManager.Instance().Notify(AchievementTypes.Collection, "buyEveryGadget", gadgetTotal, true);
	}
	
	/// <summary>
	/// Counts enhancement purchases per challenging character under its own save key. Once the
	/// count reaches 20, every further purchase sends the notification again.
	/// </summary>
	public virtual void IncrementCharacterEnchancementsTotal()
	{
		int count = (int)SaveDataManager.Instance.GetSavedInt("EnhancementCount_" + ChallengeManager.Instance().ChallengingCharacter, 0);
		count++;
		SaveDataManager.Instance.SetSavedInt("EnhancementCount_" + ChallengeManager.Instance().ChallengingCharacter, count);
		if(count >= 20)
		{
			AchievementManager.Instance().Notify(AchievementTypes.Collection, "maxEnhance");
		}
	}
	#endregion

	public virtual void OnEquipButtonClicked( UpgradeStoreListItem listItem )
	{
		// This voice line plays only for CharacterID 7 equipping a weapon skin.
		if( characterSelectUI.CharacterManager.CharacterID == 7 && listItem.GetItem().itemType == SOLRALIOUpgradeStoreItemType.WeaponSkin)
		PlayRandomSound( characterSelectUI.VO_Manager.vo_casey_bought_a_new_skin ); 
		// Remembered before equipping, so releasing a preview restores this item.
		currentItem = listItem.GetItem().id;
		EquipItemOnCharacter( listItem.GetItem() );
	}
	
	/// <summary>
	/// Hold-to-preview. For the Casey mask on the weapons tab, pressing swaps which of the two
	/// weapon object sets is visible, and releasing shows only the set whose skin is equipped. For
	/// every other case, pressing previews the row's item and releasing previews currentItem again.
	/// </summary>
	public virtual void OnPreviewButtonPressed(UpgradeStoreListItem listItem, bool down)
	{
		if(characterInfo.characterMask == SOLRALIOUpgradeStoreCharacterMask.Casey && currentTab == STORE_TAB.WEAPONS)
		{
			if(down)
			{
				foreach(GameObject go in ((WeaponReferences)characterInfo.gameObject.GetComponentInChildren(typeof(WeaponReferences))).weapon1)
				{
					go.SetActive(!characterInfo.IsItemEquipped("WEAPONSKIN_CASEY1"));
				}
				
				foreach(GameObject go in ((WeaponReferences)characterInfo.gameObject.GetComponentInChildren(typeof(WeaponReferences))).weapon2)
				{
					go.SetActive(!characterInfo.IsItemEquipped("WEAPONSKIN_CASEY2"));
				}
			}
			else
			{
				foreach(GameObject go in ((WeaponReferences)characterInfo.gameObject.GetComponentInChildren(typeof(WeaponReferences))).weapon1)
				{
					go.SetActive(characterInfo.IsItemEquipped("WEAPONSKIN_CASEY1"));
				}
				
				foreach(GameObject go in ((WeaponReferences)characterInfo.gameObject.GetComponentInChildren(typeof(WeaponReferences))).weapon2)
				{
					go.SetActive(characterInfo.IsItemEquipped("WEAPONSKIN_CASEY2"));
				}
			}
		}
		else
		{
			if(down)
				characterInfo.PreviewItem( listItem.GetItem().id );
			else
				characterInfo.PreviewItem (currentItem);
		}
	}

	public virtual void OnErrorWindowClosed()
	{
		if( errorWindow != null )
			NGUITools.SetActive( errorWindow, false );
	} 

	// provides a check to see if the user even has enough coins to buy the item.
	// if so the purchase goes through, if not ..  redirect 
	// to the treasury!
	public virtual void OnBuyButtonClicked( UpgradeStoreListItem listItem )
	{
		UpgradeStoreItemData item = listItem.GetItem();
		
		// disable all the buy buttons!
		if( item.itemType == SOLRALIOUpgradeStoreItemType.CoinTreasury || item.itemType == SOLRALIOUpgradeStoreItemType.OozeTreasury )
		{
			// In Nabi mode a treasury purchase only shows the error window and no store request is
			// made.
			if ( RezPicker.Instance.IsInNabiMode())
			{
				Debug.Log("IAP IsNabiMode");
				if( errorWindow != null )
					NGUITools.SetActive( errorWindow, true );
			}
			else
			{
		 
				// The buy buttons are disabled before the request starts, and OnPurchaseSuccess,
				// OnPurchaseFail or OnPurchaseCancelled re-enable them.
				OnPurchaseStarted();
				StoreManager.Instance().purchaseSuccessful = OnPurchaseSuccess;
				StoreManager.Instance().purchaseFailure = OnPurchaseFail;
				StoreManager.Instance().purchaseCancelled = OnPurchaseCancelled;
				StoreManager.Instance().PurchaseProduct( item.id );
			}
		}
		else
		{
			// buyPrice is stored as text; int.Parse throws on a non-numeric value, and a negative
			// price makes the click do nothing.
			int realBuyPrice = int.Parse(item.buyPrice);
			
			if(realBuyPrice >= 0)
			{
				
				if( AccountManager.Instance().Coins < realBuyPrice)
				{
					// On the device types flagged here, the error window opens and controller
					// focus is moved to it (page -1, group 10), with the previous page saved; the
					// store stays on the current tab.
					if(RezPicker.Instance.UsingAmazonFreetime || RezPicker.Instance.UsingFireTV)
					{
						if(errorWindow != null)
						{
							if(FireTVControllerSupport.Instance != null)
							{
								FireTVControllerSupport.Instance.OldPageBeforeOverride = FireTVControllerSupport.Instance.CurrentPage;
								FireTVControllerSupport.Instance.CurrentPage = -1;
								FireTVControllerSupport.Instance.OverrideGroupIndex = 10;
							}
							NGUITools.SetActive(errorWindow,true);
						}
					}
					else
					{
						// Elsewhere, the error window opens and the store also switches to the
						// treasury tab.
						NGUITools.SetActive(errorWindow,true);
						StartCoroutine( OnTabChanged( STORE_TAB.TREASURY ) );
					}
				}
				else
				{
					// Achievement notifications are sent before the inventory check below, so they
					// go out even if the inventory refuses the item.
					if(item.itemType == SOLRALIOUpgradeStoreItemType.Gadget)
					{
						AchievementManager.Instance().Notify(AchievementTypes.Collection, "buyGadget");
						if(item.id == "GADGET_SMOKEBOMB")
						{
							AchievementManager.Instance().Notify(AchievementTypes.Collection, "buyASmokeBomb");
						}
						
						IncrementGadgetTotal(item.id);
					}
					else if(item.itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin)
					{
						AchievementManager.Instance().Notify(AchievementTypes.Collection, "buySkin");
					}
					else if(item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement)
					{
						IncrementCharacterEnchancementsTotal();
						AchievementManager.Instance().Notify(AchievementTypes.Collection, "buyEnhancement");
					}
					
					if(item.itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin)
					{
						if(characterSelectUI.CharacterManager.CharacterID == 1)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_leo_bought_a_new_skin );
						if(characterSelectUI.CharacterManager.CharacterID == 2)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_raph_bought_a_new_skin );
						if(characterSelectUI.CharacterManager.CharacterID == 3)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_don_bought_a_new_skin );
						if(characterSelectUI.CharacterManager.CharacterID == 4)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_mike_bought_a_new_skin );
						if(characterSelectUI.CharacterManager.CharacterID == 5)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_dog_bought_a_new_skin );
						if(characterSelectUI.CharacterManager.CharacterID == 6)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_april_bought_a_new_skin );
					}
					else if(item.itemType == SOLRALIOUpgradeStoreItemType.WeaponSkin)
					{
						if(characterSelectUI.CharacterManager.CharacterID == 7)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_casey_bought_a_new_skin );
					}
					else if(item.itemType == SOLRALIOUpgradeStoreItemType.Gadget)
					{
						if(characterSelectUI.CharacterManager.CharacterID == 1)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_leo_bought_an_item );
						if(characterSelectUI.CharacterManager.CharacterID == 2)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_raph_bought_an_item );
						if(characterSelectUI.CharacterManager.CharacterID == 3)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_don_bought_an_item );
						if(characterSelectUI.CharacterManager.CharacterID == 4)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_mike_bought_an_item );
						if(characterSelectUI.CharacterManager.CharacterID == 5)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_dog_bought_an_item );
						if(characterSelectUI.CharacterManager.CharacterID == 6)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_april_bought_an_item );
						// For CharacterID 7, a gadget purchase plays the boost clip.
						if(characterSelectUI.CharacterManager.CharacterID == 7)
							PlayRandomSound( characterSelectUI.VO_Manager.vo_casey_boost_obtained );
					}

					// Coins are deducted only after the inventory accepts the item. For stackable
					// items already owned, that means AddToStack returned a positive value;
					// otherwise AddItemToInventory must return true.
					if( characterInfo.HasItem( item.id ) )
					{
						if(characterInfo.AddToStack( item.id, 1 ) > 0)
						{
							AccountManager.Instance().Coins = AccountManager.Instance().Coins - realBuyPrice;
							UpdateStoreItem( listItem, item );
						}
					}
					else if( characterInfo.AddItemToInventory( item.id, true ) )
					{
						AccountManager.Instance().Coins = AccountManager.Instance().Coins - realBuyPrice;
						UpdateStoreItem( listItem, item );
					}
				
					Analytics analytics = Analytics.GetInstance();				
					if( analytics != null )
					{
						string itemType = "Unknown";
						Debug.LogError(" Item type is " + item.itemType);
						switch (item.itemType)
						{
						case SOLRALIOUpgradeStoreItemType.Gadget: 
							itemType = "Gadget";
							break;
						case SOLRALIOUpgradeStoreItemType.Weapon: 
							itemType = "Weapon";
							break;
						case SOLRALIOUpgradeStoreItemType.Enhancement: 
							itemType = "Enhancement";
							break;
						case SOLRALIOUpgradeStoreItemType.Character: 
							itemType = "Character";
							break;
						case SOLRALIOUpgradeStoreItemType.CharacterSkin: 
							itemType = "CharacterSkin";
							break;
						case SOLRALIOUpgradeStoreItemType.WeaponSkin: 
							itemType = "WeaponSkin";
							break;
						default:
							print( " WARNING unknown Store item type: " + item.itemType );
							break;
						}
						analytics.LogPowerupsByRun( itemType, item.id, realBuyPrice );
						analytics.LogPowerupsByTotalDistance( itemType, item.id, realBuyPrice );
						analytics.LogPowerupsByTurtleLevel( itemType, item.id, realBuyPrice, AccountManager.Instance().GetCharacterLevel(characterInfo.characterMask) );

						analytics.LogEconomySpendsCoinsUpgrade( realBuyPrice );
					}
					
					// Newly bought skins and weapons are equipped immediately through the same
					// path as the equip button.
					if( item.itemType == SOLRALIOUpgradeStoreItemType.WeaponSkin || 
					   item.itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin ||
					   item.itemType == SOLRALIOUpgradeStoreItemType.Weapon )
					{ 
							OnEquipButtonClicked( listItem );
					}
					else if(item.characters == SOLRALIOUpgradeStoreCharacterMask.ShellRaiser)
					{
							shellRaiserUpgradeFx.Play();
							shellRaiserUpgradeFXAnim.Play ();
					}

					// Refresh each row in place; the rows are not rebuilt.
					RefreshStoreItems();
				}
			}
		}	
	}

	#region IAP
	public virtual void OnUpgradeButtonClicked( UpgradeStoreListItem listItem )
	{
		UpgradeStoreItemData item = listItem.GetItem();
		
		// Looks only in the main inventory, where gadgets are not stored.
		InventoryItemInfo info =(characterInfo.GetInventory().ContainsKey(item.id)) ? characterInfo.GetInventory()[item.id] : null;

		// The next enhancement level as text, or "1" when the item is not owned or is already at
		// max. For example, level 2 with max 5 gives "3". It is used only for the analytics id
		// suffix.
		string enhancementLvlString = (info == null || info.level >= info.itemData.maxLevel) ? "1" : (info.level + 1).ToString();

		
		//This is different than buyPrice, which just ends up somehow being the base enhancement cost, not the current level's cost.
		int actualBuyPrice = int.Parse((!string.IsNullOrEmpty(item.referenceID) && item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement) ? characterInfo.GetUpgradePrice(item.id ).ToString(): item.buyPrice);

		if(actualBuyPrice >= 0)	
		{
			// These two reference ids are paid for in ooze; every other upgrade is paid for in
			// coins.
			bool needsOoze = item.referenceID == "shellraiserExtendTT" || item.referenceID == "bikeExtendTT";
			if(needsOoze ? AccountManager.Instance().Ooze < actualBuyPrice : AccountManager.Instance().Coins < actualBuyPrice)
			{
				if(RezPicker.Instance.UsingAmazonFreetime  || RezPicker.Instance.UsingFireTV)
				{
					if(errorWindow != null)
					{
						if(FireTVControllerSupport.Instance != null)
						{
							FireTVControllerSupport.Instance.OldPageBeforeOverride = FireTVControllerSupport.Instance.CurrentPage;
							FireTVControllerSupport.Instance.CurrentPage = -1;
							FireTVControllerSupport.Instance.OverrideGroupIndex = 10;
						}
						NGUITools.SetActive(errorWindow,true);
					}
				}
				else
				{
					NGUITools.SetActive(errorWindow,true);
					StartCoroutine( OnTabChanged( STORE_TAB.TREASURY ) );
				}
			}
			else
			{
				// If CharacterCanUpgrade fails, nothing is charged and no feedback is given.
				if(CharacterCanUpgrade( item ))
				{
					if(item.referenceID == "shellraiserExtendTT" || item.referenceID == "bikeExtendTT")
						AccountManager.Instance().Ooze = AccountManager.Instance().Ooze - actualBuyPrice;
					else
						AccountManager.Instance().Coins = AccountManager.Instance().Coins - actualBuyPrice;
					
					TSGame.GetInstance().PlayOneShot( upgradeSound, 1, 1 );
					
					if(characterSelectUI.CharacterManager.CharacterID == 1)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_leo_boost_obtained );
					if(characterSelectUI.CharacterManager.CharacterID == 2)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_raph_boost_obtained );
					if(characterSelectUI.CharacterManager.CharacterID == 3)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_don_boost_obtained );
					if(characterSelectUI.CharacterManager.CharacterID == 4)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_mike_boost_obtained );
					if(characterSelectUI.CharacterManager.CharacterID == 5)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_dog_boost_obtained );
					if(characterSelectUI.CharacterManager.CharacterID == 6)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_april_boost_obtained );
					if(characterSelectUI.CharacterManager.CharacterID == 7)
						PlayRandomSound( characterSelectUI.VO_Manager.vo_casey_boost_obtained );
					
					// SetUpgradeLevel ignores values above 5, so an item already at level 5 stays
					// there.
					SetUpgradeLevel( item, GetUpgradeLevel( item ) + 1);

					// The extra true argument makes the row play its pip effect.
					UpdateStoreItem( listItem, item, true );
					
					if(item.characters == SOLRALIOUpgradeStoreCharacterMask.ShellRaiser)
					{
						AchievementManager.Instance().Notify(AchievementTypes.Collection, "buyShellUpgrade");
						shellRaiserUpgradeFx.Play();
						shellRaiserUpgradeFXAnim.Play();
					}
					
					Analytics analytics = Analytics.GetInstance();
					
					if( analytics != null )
					{
						string itemType = "Unknown";
						string id = item.id;
						switch (item.itemType)
						{
						case SOLRALIOUpgradeStoreItemType.Gadget: 
							itemType = "Gadget";
							break;
						case SOLRALIOUpgradeStoreItemType.Weapon: 
							itemType = "Weapon";
							break;
						// The enhancement counter and its achievement sit inside the analytics
						// branch, so they advance only when an Analytics instance exists.
						case SOLRALIOUpgradeStoreItemType.Enhancement:
							itemType = "Enhancement";
							IncrementCharacterEnchancementsTotal();
							AchievementManager.Instance().Notify(AchievementTypes.Collection, "buyEnhancement");
							
							// For example, an enhancement bought at next level 3 is logged as its
							// id plus "_3"; the turtle-level log below uses the plain id.
							id = id + "_" + enhancementLvlString;
							break;
						case SOLRALIOUpgradeStoreItemType.Character: 
							itemType = "Character";
							break;
						case SOLRALIOUpgradeStoreItemType.CharacterSkin: 
							itemType = "CharacterSkin";
							break;
						case SOLRALIOUpgradeStoreItemType.WeaponSkin: 
							itemType = "WeaponSkin";
							break;
						default:
							print( " WARNING unknown Store item type: " + item.itemType ); 
							break;
						}
						analytics.LogPowerupsByRun( itemType, id, actualBuyPrice );
						analytics.LogPowerupsByTotalDistance( itemType, id, actualBuyPrice );
						analytics.LogPowerupsByTurtleLevel( itemType, item.id, actualBuyPrice, AccountManager.Instance().GetCharacterLevel(characterInfo.characterMask) );
						
						analytics.LogEconomySpendsCoinsUpgrade( actualBuyPrice );
					}
					
					RefreshStoreItems();
				}
			}
		}
	}
	
	/// <summary>
	/// Disables the buy button on every row until a purchase callback runs.
	/// </summary>
	public virtual void OnPurchaseStarted ()
	{
		foreach( UpgradeStoreListItem listItem in itemList )
		{
			listItem.DisableBuyButton();
		}		
	}
	
	public virtual void OnPurchaseSuccess (Purchase purchase)
	{	
		// Each callback clears all three delegates, so none of them fires for a later purchase.
		// Buy buttons come back only if the treasury tab is still open.
		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;
		
		if( currentTab == STORE_TAB.TREASURY)
		{
			foreach( UpgradeStoreListItem listItem in itemList )
			{
				listItem.EnableBuyButton();
			}		
		}
	}
	
	public virtual void OnPurchaseFail (string error)
	{
		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;
		
		if(currentTab == STORE_TAB.TREASURY)
		{
			foreach( UpgradeStoreListItem listItem in itemList )
			{
				listItem.EnableBuyButton();
			}
		}
		Debug.LogError(error);
	}
	
	public virtual void OnPurchaseCancelled ()
	{
		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;
		
		if(currentTab == STORE_TAB.TREASURY)
		{
			foreach( UpgradeStoreListItem listItem in itemList )
			{
				listItem.EnableBuyButton();
			}		
		}
	}
	#endregion

	public virtual void Update()
	{
		// The hardware back button acts like the back button of whichever mode the store is in.
		if(enabled && gameObject.activeInHierarchy && TSGame.HandleBackButton())
		{
			if(inGarage)
				OnBackClickedGarage();
			else
				OnBackClicked();
		}
	}

	/// <summary>
	/// Refresh lets each row redraw itself. UpdateStoreItems, below, instead recomputes every row's
	/// state from the item data.
	/// </summary>
	public virtual void RefreshStoreItems()
	{
		foreach( UpgradeStoreListItem listItem in itemList )
		{
			if( listItem != null )
			{
				listItem.Refresh();
			}
		}
	}
	
	public virtual void UpdateStoreItems()
	{
		foreach( UpgradeStoreListItem listItem in itemList )
		{
			if( listItem != null )
			{
				UpdateStoreItem( listItem, listItem.GetItem() );
			}		
		}
	}
	
	public virtual void UpdateStoreItem( UpgradeStoreListItem b, UpgradeStoreItemData item )
	{
		UpdateStoreItem( b, item, false );
	}
	
	/// <summary>
	/// Derives ownership, equip, buy and upgrade flags for the item, then pushes name, description,
	/// price, atlas, icon, button states, level pips and stack count into the row.
	/// </summary>
	public virtual void UpdateStoreItem( UpgradeStoreListItem b, UpgradeStoreItemData item, bool isFromUpgrade )
	{
		bool hasItem = CharacterOwns( item );
		bool hasCorrectLevel = CharacterCanEquip( item );
		bool equipped = IsItemEquipped( item );
		bool canBuy = CharacterCanBuy( item );
		bool upgradable = IsItemUpgradable( item );
		
		InventoryItemInfo info = null;		
		// Gadgets are kept in a separate inventory from other items.
		if( item.itemType == SOLRALIOUpgradeStoreItemType.Gadget )
			info = (!characterInfo.GetGadgetInventory().ContainsKey(item.id)) ? null : characterInfo.GetGadgetInventory()[item.id];
		else
			info = (!characterInfo.GetInventory().ContainsKey(item.id)) ? null : characterInfo.GetInventory()[item.id];
		
		// The level shown is the next one to buy. It is "1" when the item is not owned, the owned
		// level plus one otherwise, and the max level once the item is maxed; for example, level 2
		// of 5 shows "3" and level 5 of 5 shows "5".
		string curLevel = String.Empty;
		if(info == null)
			curLevel = "1";
		else
			curLevel = (info.level >= info.itemData.maxLevel) ? "" + info.itemData.maxLevel : "" + (info.level + 1);

		//This is used to support the upgrades to the character stats
		string itemName = ((!String.IsNullOrEmpty(item.referenceID) && item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement) ? GameDataManager.Instance().enhancementData[item.referenceID+curLevel].title : item.itemName);
		string itemDescription = ((!String.IsNullOrEmpty(item.referenceID) && item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement) ? GameDataManager.Instance().enhancementData[item.referenceID+curLevel].description : item.description);
		Debug.Log(curLevel);
		// Only these two enhancement ids take the table's effect value for the description; all
		// other items use item.amount.
		String effectValue = ((item.id == "ENHANCEMENT_CASEY5" || item.id == "ENHANCEMENT_CASEY4") ? GameDataManager.Instance().enhancementData[(item.referenceID)+curLevel].effectValue.ToString() : item.amount.ToString());
		
		// The localized text's "{0}" placeholder is replaced with the effect value.
		itemDescription = LORNETIALocalization.Get(itemDescription).Replace("{0}",effectValue);
		
		int requiredLevel = ((!String.IsNullOrEmpty(item.referenceID) && item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement) ? GameDataManager.Instance().enhancementData[item.referenceID+curLevel].lvlReq : item.requiredLevel);
		string buyPrice = "0";
		
		// Treasury prices come from the store product list as text; other tabs use item or
		// enhancement-table prices.
		if(currentTab == STORE_TAB.TREASURY)
			buyPrice = StoreManager.Instance().GetProductPrice(item.id);
		else
			buyPrice = ((!String.IsNullOrEmpty(item.referenceID) && item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement) ? GameDataManager.Instance().enhancementData[item.referenceID+curLevel].costCoins : item.buyPrice);
		
		b.SetName( itemName );
		b.SetDescription( itemDescription );
		b.SetStoreUI( this ); // allows the store item to call back into this instance to do store specific functions.
		
		// An owned, non-stackable item shows the upgrade price when it can be upgraded and no
		// price when it is equipped. Items not owned, and stackable ones, show the buy price.
		if( hasItem && !item.IsStackable() )
		{
			if( IsItemEquipped( item ) )
			{
			}
			else if( item.IsUpgradable() )
			{
				if( characterInfo != null && characterInfo.CanUpgradeItem( item.id ) )
					b.SetPrice( characterInfo.GetUpgradePrice( item.id ) );
				else
					//We've got an item that can be upgraded, but the upgrade price is zero, thus we dont know the right cost
					Debug.LogError("WHAT? The item is upgradeable but its either null, or now says we cant upgrade it");
			}
		}
		else
		{
			b.SetPrice( buyPrice ); // do I have the buy price based on this particular character?
		}
		
		// For example, a character at level 3 against a required level of 5 is locked, and its buy
		// highlight stops taking input.
		bool lockedFromLevel = AccountManager.Instance().GetCharacterLevel(characterInfo.characterMask) < requiredLevel;
		
		//Important for showing proper button state throughout the states/levels
		b.SetAtlas( GetTabsAtlas() );
		b.SetIcon( item.iconResourceName );
		b.ShowEquipButton( hasCorrectLevel, equipped );
		b.ShowPreviewButton( !equipped && (currentTab == STORE_TAB.WEAPONS || currentTab == STORE_TAB.GEAR));
		b.ShowBuyButton( canBuy && !upgradable, AccountManager.Instance().GetCharacterLevel(characterInfo.characterMask), requiredLevel);
		
		//disable buy if the item is locked via level
		if( lockedFromLevel )
		{
			UIButtonHighlight buttonHighlight = b.buyButton.GetComponent(typeof(UIButtonHighlight)) as UIButtonHighlight;
			
			if(buttonHighlight != null)
				buttonHighlight.inputEnabled = false;
		}
		
		// The upgrade button appears when the item is upgradable and not currently buyable. It is
		// shown in its disabled state when the item is level-locked or cannot be upgraded further.
		b.ShowUpgradeButton( upgradable && !canBuy, lockedFromLevel || !CharacterCanUpgrade( item ));
		// Non-upgradable items pass -1 for the level, and non-stackable items pass -1 for the
		// stack count below.
		b.SetLevel( (!item.IsUpgradable() ) ? -1 : GetUpgradeLevel( item ), AccountManager.Instance().GetCharacterLevel(characterInfo.characterMask), requiredLevel);
		
		if( isFromUpgrade )
			b.PlayPipFX();
		
		// An equipped skin becomes the item that a preview release restores.
		if(equipped && (item.itemType == SOLRALIOUpgradeStoreItemType.WeaponSkin || item.itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin))
		{
			currentItem = item.id;
		}	
		b.SetStackCount( (item.IsStackable()) ? GetStackCount( item ) : -1 );
	}
	/// <summary>
	/// Skin tabs use the per-character atlas loaded in OnTabChanged; all other tabs use the shared
	/// atlas.
	/// </summary>
	public virtual UIAtlas GetTabsAtlas()
	{
		UIAtlas atlas = null;
		
		if( currentTab == STORE_TAB.WEAPONS || currentTab == STORE_TAB.GEAR )
			atlas = characterAtlas;
		else
			atlas = sharedAtlas;
		
		return atlas;
	}
	
	public virtual bool IsItemEquipped( UpgradeStoreItemData item )
	{
		return ( item == null ) ? false : ( characterInfo != null && characterInfo.IsItemEquipped( item.id ) );
	}
	
	/// <summary>
	/// A null item gives 0, and a missing characterInfo gives 1.
	/// </summary>
	public virtual int GetStackCount( UpgradeStoreItemData item )
	{
		return ( item == null ) ? 0 : ( characterInfo == null ) ? 1 : characterInfo.GetStackCount( item.id );
	}
	

	/// <summary>
	/// A null item gives level 0, and a missing characterInfo gives level 1.
	/// </summary>
	public virtual int GetUpgradeLevel( UpgradeStoreItemData item )
	{
		return ( item == null ) ? 0 : ( characterInfo == null ) ? 1 : characterInfo.GetUpgradeLevelForItem( item.id );
	}

	/// <summary>
	/// Requests above level 5, null items and a missing characterInfo are all ignored.
	/// </summary>
	public virtual void SetUpgradeLevel( UpgradeStoreItemData item, int level )
	{
		if( level > 5 )
			return;
		
		if( item == null )
			return;
		
		if( characterInfo != null )
			characterInfo.SetUpgradeLevelForItem( item.id, level );
	}
	
	/// <summary>
	/// Each row's atlas is cleared before the row is destroyed. Destroy takes effect at the end of
	/// the frame, while the list is emptied right away.
	/// </summary>
	public virtual void ClearList()
	{
		foreach( UpgradeStoreListItem b in itemList )
		{
			if( b != null )
			{
				b.SetAtlas( null );
				Destroy( b.gameObject );
			}
		}
		itemList.Clear();
	}
	
	public virtual bool CharacterOwns( UpgradeStoreItemData item )
	{	
		return ( item != null ) ? CharacterOwns( item.id ) : false;
	}
	
	/// <summary>
	/// A null or empty id counts as not owned, as does a missing characterInfo.
	/// </summary>
	public virtual bool CharacterOwns( string itemID )
	{	
		return ( itemID != null && itemID.Length > 0 ) ? characterInfo != null && characterInfo.HasItem( itemID ) : false;
	}
		
	/// <summary>
	/// True only when the item is owned and characterInfo allows equipping it; since ownership
	/// already requires characterInfo, the null branch never decides the result.
	/// </summary>
	public virtual bool CharacterCanEquip( UpgradeStoreItemData item )
	{
		return   ( ( !CharacterOwns( item ) ) ? false : 
					( ( characterInfo != null && !characterInfo.CanEquipItem( item.id) ) ? false : 
							( true ) ? true : false ) ? true : false );
	}
	
	/// <summary>
	/// An item that can be upgraded right now counts as not buyable, so its row shows the upgrade
	/// button instead of buy.
	/// </summary>
	public virtual bool CharacterCanBuy( UpgradeStoreItemData item )
	{
		return ( characterInfo != null && item != null ) ? characterInfo.CanBuyItem( item ) && !characterInfo.CanUpgradeItem( item.id ) : false;
	}
	
	public virtual bool CharacterMustOwnToUpgrade( UpgradeStoreItemData item )
	{
		// True for any item that is not a gadget; false for gadgets and for null.
		return ( item != null ) ? !( item.itemType == SOLRALIOUpgradeStoreItemType.Gadget ) : false;
	}
	
	public virtual bool CharacterCanUpgrade( UpgradeStoreItemData item )
	{
		// A non-upgradable item gives false. With no characterInfo an upgradable item gives true;
		// otherwise characterInfo decides.
		return ( item.IsUpgradable() ) ? (characterInfo != null) ? characterInfo.CanUpgradeItem( item.id ) : true : false;
	}
		
	public virtual bool IsItemUpgradable( UpgradeStoreItemData item )
	{
		return item.IsUpgradable();
	}
	
	/// <summary>
	/// Hands control back to the select screens. The character branch sends the camera to 2 and
	/// slides the bar back, and a linked garage screen then sets 7, so when both are linked the
	/// camera ends at 7. Finally the store deactivates itself and notifies whichever screen matches
	/// inGarage.
	/// </summary>
	public virtual void Close()
	{
		if(fxToKillRoot != null)
			Destroy(fxToKillRoot);
		
		if(characterSelectUI != null)
		{
			characterSelectUI.ShowControls(true);
			
			cameraMovement.Destination = 2;
			characterSelectUI.AnimtateBarBackToCenter(currentCharacterMenu);
			
		}
		if(garageSelectUI != null)
		{
			garageSelectUI.ShowControls(true);
			cameraMovement.Destination = 7;
		}
		
		if( currentCharacterMenu != null )
		{
			NGUITools.SetActive( currentCharacterMenu, false );
		}
		
		if( TurtleChange.Instance() != null )
		{
			TurtleChange.Instance().fixTheButtons();
		}
		
		NGUITools.SetActive( this.gameObject, false );
		
		if( inGarage ) 
			garageSelectUI.StoreOpened();
		else		
			characterSelectUI.StoreOpened();
	}
	
	/// <summary>
	/// Like Close, but without the character screen steps; in the garage, StoreClosed follows
	/// StoreOpened.
	/// </summary>
	public virtual void CloseGarageStore()
	{
		if(fxToKillRoot != null)
			Destroy(fxToKillRoot);
		
		if(garageSelectUI != null)
		{
			garageSelectUI.ShowControls(true);
			cameraMovement.Destination = 7;
		}
		
		if( currentCharacterMenu != null )
		{
			NGUITools.SetActive( currentCharacterMenu, false );
		}		
		
		NGUITools.SetActive( this.gameObject, false );
		
		if( inGarage ) 
		{
			garageSelectUI.StoreOpened();
			garageSelectUI.StoreClosed();
		}
		else		
			characterSelectUI.StoreOpened();
	}
	
	/// <summary>
	/// For the Casey mask, the two weapon skins first swap the model through TurtleChange. Every
	/// other mask plays the equip animation. The result is saved with Serialize, and every row is
	/// recomputed so equip buttons match the new state.
	/// </summary>
	public virtual void EquipItemOnCharacter( UpgradeStoreItemData item )
	{
		if( item == null )
		{
			return;
		}
		
		if( characterInfo != null )
		{
			if( characterInfo.characterMask == SOLRALIOUpgradeStoreCharacterMask.Casey )
			{
				if(item.id == "WEAPONSKIN_CASEY1" || item.id == "WEAPONSKIN_CASEY2")
				{
					TurtleChange.Instance().SwapCasey(item.id);
				}
			}
			
			characterInfo.EquipItem( item.id, true  );
			
			if( characterInfo.characterMask != SOLRALIOUpgradeStoreCharacterMask.Casey )
				TurtleChange.Instance().Character.PlayEquipAnim();
			
			characterInfo.Serialize();
			UpdateStoreItems(); //update all UpgradeStoreListItems
		}
		else
		{
			Debug.LogError( "Character info is null!" );	
		}
	}
	
	//This is added as a safeup to the original sound play method used.
	public virtual void PlayRandomSound( Dictionary<string, List<string>> clip )
	{
		// Stopping by name first leaves at most one voice request waiting at a time.
		StopCoroutine( "_PlayRandomSound" );
		StartCoroutine( "_PlayRandomSound", clip );
	}
	
	/// <summary>
	/// A voice line starts only after the previous one has had time to finish. The coroutine waits
	/// up to 2 s for the clip to be reported; if it arrives, the next allowed time is now plus its
	/// length. For example, a 1.5 s clip reported at t = 10 blocks new lines until t = 11.5.
	/// </summary>
	public virtual IEnumerator _PlayRandomSound( Dictionary<string, List<string>> clip )
	{
		if(Time.time >= nextVOTime)
		{
			AudioInfo audioInfo = new AudioInfo();
			AudioSource audioSource = TSGame.PlayRandomVOSound( Camera.main.gameObject, clip, audioInfo, false);
			
			float timeOut = 2.0f; // if the audioInfo takes longer than 2 seconds then we should probably abort
			
			while( audioInfo.clip == null )
			{
				timeOut -= Time.deltaTime;
				if( timeOut <= 0 )
				{
					yield return null; //TIME IS UP!
					yield break; // get out of this loop asap
				}
				yield return null; // wait for next frame 
			}

			nextVOTime = Time.time + audioInfo.clip.length;
		}
	}
	
	//Contains a couple routines to shorten circuit the moving of the scrolling panel to certain
	//parts of the content
	public virtual void GoToGold()
	{
		if( populatingList )
			return;
		
		OnTreasuryClicked();
		StartCoroutine( ResizePanel() );
		StartCoroutine( "_GoToGold" );
	}
	
	public virtual IEnumerator _GoToGold()
	{
		// The first frame wait matters because OnTabChanged sets populatingList only after its own
		// first yield.
		yield return null;
		while( null == scrollingAreaDraggablePanel || populatingList )
			yield return null; // Hold up until the store has wrapped up the party
		
		// Springs the list to local y 50 with strength 13 once the build has finished.
		SpringPanel.Begin( scrollingAreaDraggablePanel.gameObject, new Vector3( 0f, 50f, 0f ), 13f );	
	}
	
	/// <summary>
	/// Same as GoToGold, but the list scrolls to y 850.
	/// </summary>
	public virtual void GoToOoze()
	{
		if( populatingList )
			return;
		
		OnTreasuryClicked();
		StartCoroutine( ResizePanel() );
		StartCoroutine( "_GoToOoze" );
	}
	
	public virtual IEnumerator _GoToOoze()
	{
		yield return null;
		while( null == scrollingAreaDraggablePanel || populatingList )
			yield return null; // Hold up until the store has wrapped up the party
		
		SpringPanel.Begin( scrollingAreaDraggablePanel.gameObject, new Vector3( 0f, 850f, 0f ), 13f );	
	}
}
