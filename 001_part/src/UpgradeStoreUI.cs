/*
 * Runs an upgrade store window that lists the store items of one type the current character may
 * use, and buys, upgrades and equips them. SelectTab maps a tab index to an item type through
 * tabItemTypes and calls SetupStore, which reads the character from TurtleChange, filters the data
 * source by type and character mask, and builds a row of list items. Ownership, price and equip
 * queries all go through the characterInfo that SetupStore stores, so SetupStore must run before
 * they mean anything. Purchases and upgrades charge AccountManager coins, save the character,
 * refresh every row and then report to achievements and analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;
using UnityRuntimeServices = UnityScript.Lang.UnityRuntimeServices;

[Serializable]
public class UpgradeStoreUI : UpgradeUIBase
{
    public UpgradeStoreListItem listItemPrefab;
    public GameObject scrollingArea;
    public float listItemLeftX;
    public float listItemY;
    public float listItemXInc;
    public BuyPanelUI buyPanelUI;
    public GameObject[] tabButtons;
    public UILabel[] tabButtonLabels;
    public Color selectedTabColor;
    public Color unselectedTabColor;
    public int selectedTabYOffset;
    /// <summary>
    /// Rows built by the last SetupStore; ClearList destroys their objects and empties this list.
    /// </summary>
    private List<UpgradeStoreListItem> itemList;
    private TurtleChange changeCharacter;
    private CharacterSelectUI characterSelectUI;
    private UIPanel scrollingAreaPanel;
    private SpringPanel scrollingAreaSpringPanel;
    private UIDraggablePanel scrollingAreaDraggablePanel;
    /// <summary>
    /// Set by each SetupStore from the selected character; while it is null, the query methods fall
    /// back to fixed answers such as a stack count of 1 or an upgrade price of 0.
    /// </summary>
    private SOLRALIOCharacterInfo characterInfo;
    /// <summary>
    /// Indexed by tab number; SelectTab does nothing until SetTabItemTypes has supplied this array.
    /// </summary>
    private SOLRALIOUpgradeStoreItemType[] tabItemTypes;
    /// <summary>
    /// Stays -1 until a SelectTab call succeeds.
    /// </summary>
    private int selectedTabIndex;
    /// <summary>
    /// Each tab's local y as captured in Start, so a selected tab can be raised and later put back;
    /// it is empty until Start runs, and in that case tab positions are left alone.
    /// </summary>
    private float[] origYCoordinates;
    /// <summary>
    /// Called with null at the end of Close, after the window is hidden and the window stack has
    /// been updated.
    /// </summary>
    private CompilerGenerated.sa closedCallback;

    public UpgradeStoreUI() {
        // With these defaults, row n sits at x = -294 + 170·n, so the first three rows are at
        // -294, -124 and 46.
        this.listItemLeftX = (float)-294;
        this.listItemY = -3.570005f;
        this.listItemXInc = (float)170;
        this.selectedTabColor = new Color(0.75f, 0.75f, 0.75f, (float)1);
        this.unselectedTabColor = new Color(0.4f, 0.4f, 0.4f, (float)1);
        // Number of units a selected tab is raised above its original y.
        this.selectedTabYOffset = 4;
        this.itemList = new List<UpgradeStoreListItem>();
        this.selectedTabIndex = -1;
        this.origYCoordinates = new float[0];
    }
    public override void Start() {
        UpgradeStoreUI upgradeStoreUI = this;
        upgradeStoreUI.FindObjects();
        // Sized to tabButtons so both arrays share an index; a null button leaves its entry at 0.
        this.origYCoordinates = new float[((Array)this.tabButtons).Length];
        for (int i = 0; i < ((Array)this.tabButtons).Length; i++) {
            GameObject o = this.tabButtons[i];
            if (o != null) this.origYCoordinates[i] = o.transform.localPosition.y;
        }
        // In play mode the store starts hidden, and Open activates it later.
        if (Application.isPlaying) NGUITools.SetActive(this.gameObject, false);
        base.Start();
    }
    private void FindObjects() {
        // Each lookup takes the first active object of that type in the scene and yields null if
        // there is none.
        this.changeCharacter = UnityEngine.Object.FindObjectOfType(typeof (TurtleChange)) as TurtleChange;
        this.characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof (CharacterSelectUI)) as CharacterSelectUI;
        if (this.scrollingArea != null) {
            // The panel, spring and drag components are all looked up on the scroll area, and each
            // one stays null if it is missing.
            this.scrollingAreaPanel = this.scrollingArea.gameObject.GetComponent(typeof (UIPanel)) as UIPanel;
            this.scrollingAreaSpringPanel = this.scrollingArea.gameObject.GetComponent(typeof (SpringPanel)) as SpringPanel;
            this.scrollingAreaDraggablePanel = this.scrollingArea.gameObject.GetComponent(typeof (UIDraggablePanel)) as UIDraggablePanel;
        }
    }
    public virtual void BackClicked() {
        this.CloseUI();
    }
    public virtual void CloseUI() {
        this.Close();
    }
    public override void Close() {
        // The rows are destroyed before the base class deactivates the window, so a reopened store
        // always starts from a new SetupStore.
        this.ClearList();
        // The spring panel is turned off here and turned back on by SetupStore.
        if (this.scrollingAreaSpringPanel != null) this.scrollingAreaSpringPanel.enabled = false;
        base.Close();
        if (this.closedCallback != null) this.closedCallback.Call(null);
    }
    /// <summary>
    /// Rebuilds the list with the items of one type that the current character may use. Without a
    /// prefab, scroll area, data source or TurtleChange object it only clears the list and returns.
    /// </summary>
    public virtual void SetupStore(SOLRALIOUpgradeStoreItemType itemtype) {
        UpgradeStoreUI upgradeStoreUI = this;
        // The scene references are looked up again, because this can be called before Start.
        upgradeStoreUI.FindObjects();
        this.ClearList();
        UpgradeStoreDataSource instance = UpgradeStoreDataSource.GetInstance();
        if (this.listItemPrefab == null || this.scrollingArea == null || instance == null || this.changeCharacter == null) return; {
            // When the guard passes, this block scrolls the area back to x 0, moves the clip range
            // to match, and clears any drag momentum, so a rebuilt list starts at its left edge.
            int num1 = 0;
            Vector3 localPosition = this.scrollingArea.transform.localPosition;
            localPosition.x = (float)num1;
            Vector3 vector3 = this.scrollingArea.transform.localPosition = localPosition;
            if (this.scrollingAreaPanel != null) {
                int num2 = 0;
                Vector4 vector4 = this.scrollingAreaPanel.clipRange;
                vector4.x = (float)num2;
                Vector4 clipRange = this.scrollingAreaPanel.clipRange = vector4;
            }
            if (this.scrollingAreaSpringPanel != null) this.scrollingAreaSpringPanel.enabled = true;
            if (this.scrollingAreaDraggablePanel != null) this.scrollingAreaDraggablePanel.currentMomentum = new Vector3((float)0, (float)0, (float)0);
        }GameObject character1 = (GameObject) null;
        GameObject characterObject;
        if ((characterObject = this.changeCharacter.GetCharacterObject()) != null) character1 = characterObject;
        
        SOLRALIOCharacterInfo component1 = null;
        if (character1 != null) component1 = character1.GetComponent(typeof (SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
        // A mask of 0 matches no item, so without character info the list stays empty.
        SOLRALIOUpgradeStoreCharacterMask storeCharacterMask = 0;
        if (component1 != null) storeCharacterMask = component1.characterMask;
        this.characterInfo = component1;
        int num3 = 0;
        
        UpgradeStoreItemData[] storeData = instance.GetStoreData();
        for (int index = 0; index < storeData.Length; ++index) {
            // An item is listed when its type matches and its characters bitmask shares at least
            // one bit with the character's mask.
            if (storeData[index].itemType == itemtype && ((storeData[index].characters & storeCharacterMask) != 0)) {
                // The variable is reused to hold the new row object created under the scroll area.
                character1 = NGUITools.AddChild(this.scrollingArea, this.listItemPrefab.gameObject) as GameObject;
                if (character1 != null) {
                    // The scale is reset to 1 so the row keeps the prefab's size under its new
                    // parent.
                    character1.transform.localScale = new Vector3((float)1, (float)1, (float)1);
                    UpgradeStoreListItem component2 = character1.GetComponent(typeof (UpgradeStoreListItem)) as UpgradeStoreListItem;
                    if (component2 != null) {
                        
                        component2.SetItem(storeData[index]);
                        // The x position comes from the count of rows placed so far; the y is the
                        // same for every row and z is -1.
                        float num2 = this.listItemLeftX + (float) num3 * this.listItemXInc;
                        Vector3 localPosition = component2.transform.localPosition;
                        localPosition.x = num2;
                        Vector3 vector3 = component2.transform.localPosition = localPosition;
                        float num4 = this.listItemY;
                        Vector3 vector4 = component2.transform.localPosition;
                        vector4.y = num4;
                        Vector3 position1 = component2.transform.localPosition = vector4;
                        int num5 = -1;
                        Vector3 vector5 = component2.transform.localPosition;
                        vector5.z = (float)num5;
                        Vector3 position2 = component2.transform.localPosition = vector5;
                        // The row's labels, price and lock state are filled in before it is added
                        // to the list.
                        this.UpdateStoreItem(component2, component2.GetItem());
                        this.itemList.Add(component2);
                        ++num3;
                    } else UnityEngine.Object.Destroy((UnityEngine.Object) character1);
                }
            }
        }
    }
    public virtual void ClearList() {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) this.itemList);
        while (enumerator.MoveNext()) {
            object current = enumerator.Current;
            // Elements that are not already list items are coerced to that type before the cast.
            if (current != null && !(current is UpgradeStoreListItem)) current = RuntimeServices.Coerce(current, typeof (UpgradeStoreListItem));
            UpgradeStoreListItem upgradeStoreListItem = (UpgradeStoreListItem) current;
            if (upgradeStoreListItem != null) {
                // Destroy removes each row's GameObject from the scene; clearing the list
                // afterwards drops the references.
                UnityEngine.Object.Destroy((UnityEngine.Object) upgradeStoreListItem.gameObject);
                UnityRuntimeServices.Update(enumerator, (object) upgradeStoreListItem);
            }
        }
        this.itemList.Clear();
    }
    public virtual bool CharacterOwns(UpgradeStoreItemData item) {
        // A null item counts as not owned; otherwise the check is made by item id.
        return !RuntimeServices.EqualityOperator((object) item, (object) null) ? this.CharacterOwns(item.id) : false;
    }
    public virtual bool CharacterOwns(string itemID) {
        // A null or empty id is never owned, and without character info nothing is owned.
        if (itemID == (string) null || itemID.Length <= 0) return false;
        return this.characterInfo != null && this.characterInfo.HasItem(itemID);
    }
    public virtual bool CharacterCanEquip(UpgradeStoreItemData item) {
        int num;
        // Equipping is allowed only when the item is owned, the character allows it (or there is
        // no character info), and it is not already equipped.
        if (!this.CharacterOwns(item)) num = 0;
        else if (this.characterInfo != null && !this.characterInfo.CanEquipItem(item.id)) num = 0;
        else if (this.IsItemEquipped(item)) num = 0;
        else num = 1;
        return num != 0;
    }
    public virtual bool CharacterCanBuy(UpgradeStoreItemData item) {
        return this.characterInfo != null && !RuntimeServices.EqualityOperator((object) item, (object) null) && this.characterInfo.CanBuyItem(item);
    }
    public virtual bool CharacterMustOwnToUpgrade(UpgradeStoreItemData item) {
        // Gadgets can be upgraded without being owned; every other type has to be owned first.
        return !RuntimeServices.EqualityOperator((object) item, (object) null) && item.itemType != SOLRALIOUpgradeStoreItemType.Gadget;
    }
    public virtual bool CharacterCanUpgrade(UpgradeStoreItemData item) {
        if (this.CharacterMustOwnToUpgrade(item) && !this.CharacterOwns(item)) return false;
        if (!item.IsUpgradable()) return false;
        // Once ownership and IsUpgradable pass, a missing characterInfo allows the upgrade.
        return this.characterInfo == null || this.characterInfo.CanUpgradeItem(item.id);
    }
    public virtual void EquipItemOnCharacter(UpgradeStoreItemData item) {
        if (RuntimeServices.EqualityOperator((object) item, (object) null)) return;
        if (this.characterInfo != null) {
            // The equip is saved at once, and all rows are refreshed so equipped labels and equip
            // state update.
            this.characterInfo.EquipItem(item.id, true);
            this.characterInfo.Serialize();
            this.UpdateStoreItems();
        }
    }
    public virtual bool IsItemEquipped(UpgradeStoreItemData item) {
        return !RuntimeServices.EqualityOperator((object) item, (object) null) ? this.characterInfo != null && this.characterInfo.IsItemEquipped(item.id) : false;
    }
    public virtual bool BuyItem(UpgradeStoreItemData item) {
        return this.BuyItem(item, true);
    }
    public virtual bool BuyItem(UpgradeStoreItemData item, bool playAnimation) {
        if (RuntimeServices.EqualityOperator((object) item, (object) null)) return false;
        // The price is parsed from the item's buyPrice string, and int.Parse throws if that string
        // is not an integer.
        int price = int.Parse(item.buyPrice);
        if (this.characterInfo != null && AccountManager.Instance().Coins >= price) {
            // Buying an item already owned adds one to its stack, while a new item goes into the
            // inventory; coins are taken only when that step succeeds, and a failed step returns
            // false with nothing charged.
            if (this.characterInfo.HasItem(item.id)) {
                if (this.characterInfo.AddToStack(item.id, 1) > 0) AccountManager.Instance().Coins -= price;
                else return false;
            } else if (this.characterInfo.AddItemToInventory(item)) AccountManager.Instance().Coins -= price;
            else return false;
            // The purchase time is stored as DateTime.ToBinary text.
            item.purchaseDate = DateTime.Now.ToBinary().ToString();
            switch (item.itemType) {
                case SOLRALIOUpgradeStoreItemType.WeaponSkin:
                // Skins are equipped right after purchase when CharacterCanEquip allows it.
                case SOLRALIOUpgradeStoreItemType.CharacterSkin:
                    if (this.CharacterCanEquip(item)) this.EquipItemOnCharacter(item);
                    break;
            }
            this.characterInfo.Serialize();
            this.UpdateStoreItems();
            this.characterSelectUI.UpdateCoinCount();
            SOLRALIOAchievements instance1 = SOLRALIOAchievements.GetInstance();
            if (instance1 != null) {
                // Both coin-spending achievements grow by the full price paid.
                instance1.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS1.ToString(), price);
                instance1.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS2.ToString(), price);
                switch (item.itemType) {
                    case SOLRALIOUpgradeStoreItemType.Gadget:
                        instance1.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYGADGET.ToString(), 1);
                        if ((item.id == "GADGET_SMOKEBOMB")) instance1.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_WHOWANTSOMLETS.ToString(), 1);
                        // The buy-every-gadget progress is a bitmask with one bit per gadget
                        // index; for example, index 3 sets bit 8 (1 << 3), and index & 31 keeps
                        // the shift inside an int.
                        int currentProgress = instance1.GetCurrentProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYEVERYGADGET.ToString());
                        int index = UpgradeStore.GetGadgetIndex(item.id);
                        if (index >= 0) {
                            currentProgress |= 1 << (index & 31);
                            instance1.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYEVERYGADGET.ToString(), currentProgress);
                        }
                        break;
                    case SOLRALIOUpgradeStoreItemType.CharacterSkin:
                        instance1.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYCHARACTERSKIN.ToString(), 1);
                        break;
                    case SOLRALIOUpgradeStoreItemType.Enhancement:
                        instance1.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYENHANCEMENT.ToString(), 1);
                        break;
                }
                instance1.UpdateUpgradeAchievements();
            }
            Analytics instance2 = Analytics.GetInstance();
            if (instance2 != null) {
                // Holds the text name of the item type, sent with each analytics event; a type not
                // listed below is sent as "Unknown".
                string itemType = "Unknown";
                Debug.LogError((object)(" Item type is "+ item.itemType));
                switch (item.itemType) {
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
                        print((object) (" WARNING unknown Store item type: " + item.itemType));
                        break;
                }
                instance2.LogPowerupsByRun(itemType, item.id, price);
                instance2.LogPowerupsByTotalDistance(itemType, item.id, price);
                // The character level is looked up by the character's mask.
                instance2.LogPowerupsByTurtleLevel(itemType, item.id, price, AccountManager.Instance().GetCharacterLevel(this.characterInfo.characterMask));
                instance2.LogEconomySpendsCoinsUpgrade(price);
            }
            if (playAnimation && this.characterSelectUI != null) this.characterSelectUI.PlayBuyAnimation();
        }
        return true;
    }
    public virtual void UpgradeItem(UpgradeStoreItemData item) {
        this.UpgradeItem(item, true);
    }
    public virtual void UpgradeItem(UpgradeStoreItemData item, bool playAnimation) {
        if (RuntimeServices.EqualityOperator((object) item, (object) null)) return;
        int upgradePrice = this.GetUpgradePrice(item);
        // Coins are taken before the upgrade is applied; the upgrade price comes from the
        // character info before anything is charged.
        if (this.characterInfo != null && AccountManager.Instance().Coins >= upgradePrice) {
            AccountManager.Instance().Coins -= upgradePrice;
            this.characterInfo.UpgradeItem(item.id);
            this.characterInfo.Serialize();
            this.UpdateStoreItems();
            this.characterSelectUI.UpdateCoinCount();
            SOLRALIOAchievements instance = SOLRALIOAchievements.GetInstance();
            if (instance != null) {
                bool r=false;
                if (instance.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS1.ToString(), upgradePrice)) r= true;
                if (instance.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS2.ToString(), upgradePrice)) r= true;
                // UpdateUpgradeAchievements runs only when at least one of the two spending
                // increments returned true.
                if (r) instance.UpdateUpgradeAchievements();
            }
            if (playAnimation && this.characterSelectUI != null) this.characterSelectUI.PlayBuyAnimation();
        }
    }
    public virtual int GetStackCount(UpgradeStoreItemData item) {
        // A null item gives 0, and a missing characterInfo gives 1; otherwise the count comes from
        // the character info.
        return !RuntimeServices.EqualityOperator((object) item, (object) null) ? this.characterInfo == null ? 1 : this.characterInfo.GetStackCount(item.id) : 0;
    }
    public virtual int GetUpgradeLevel(UpgradeStoreItemData item) {
        // Same fallbacks as GetStackCount: 0 for a null item and 1 without character info.
        return !RuntimeServices.EqualityOperator((object) item, (object) null) ? this.characterInfo == null ? 1 : this.characterInfo.GetUpgradeLevelForItem(item.id) : 0;
    }
    public virtual void SetUpgradeLevel(UpgradeStoreItemData item, int level) {
        if (RuntimeServices.EqualityOperator((object) item, (object) null)) return;
        if (this.characterInfo != null) this.characterInfo.SetUpgradeLevelForItem(item.id, level);
    }
    public virtual int GetUpgradePrice(UpgradeStoreItemData item) {
        // Without an item or character info the price is 0, and an upgrade at that price passes
        // the coin check.
        return !RuntimeServices.EqualityOperator((object) item, (object) null) ? this.characterInfo == null ? 0 : this.characterInfo.GetUpgradePrice(item.id) : 0;
    }
    /// <summary>
    /// Recomputes every row's display from the current character state; it is called after each
    /// equip, buy and upgrade.
    /// </summary>
    public virtual void UpdateStoreItems() {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator((object) this.itemList);
        while (enumerator.MoveNext()) {
            object current = enumerator.Current;
            if (current != null && !(current is UpgradeStoreListItem)) current = RuntimeServices.Coerce(current, typeof (UpgradeStoreListItem));
            UpgradeStoreListItem upgradeStoreListItem = (UpgradeStoreListItem) current;
            if (upgradeStoreListItem != null) {
                this.UpdateStoreItem(upgradeStoreListItem, upgradeStoreListItem.GetItem());
                UnityRuntimeServices.Update(enumerator, (object) upgradeStoreListItem);
            }
        }
    }
    public virtual void UpdateStoreItem(UpgradeStoreListItem b, UpgradeStoreItemData item) {
        // All four states are computed before the row is changed, and they decide both the price
        // text and the lock icon.
        bool flag1 = this.CharacterOwns(item);
        bool flag2 = this.CharacterCanEquip(item);
        bool flag3 = this.CharacterCanBuy(item);
        bool flag4 = this.CharacterCanUpgrade(item);
        b.SetUpgradeStoreUI(this);
        b.SetName(item.itemName);
        // An owned item that does not stack shows "equipped", its upgrade price, an empty message
        // or "purchased"; stackable or unowned items show their buy price.
        if (flag1 && !item.IsStackable()) {
            if (this.IsItemEquipped(item)) b.SetMessageText(LORNETIALocalization.Get("!!INVENTORY_EQUIPPED")); else if (item.IsUpgradable()) {
                if (this.characterInfo != null && this.characterInfo.CanUpgradeItem(item.id)) b.SetPrice(this.characterInfo.GetUpgradePrice(item.id)); else b.SetMessageText(string.Empty);
            } else b.SetMessageText(LORNETIALocalization.Get("!!ENHANCEMENTS_PURCHASED"));
        } else b.SetPrice(item.buyPrice);
        b.SetIcon(item.iconResourceName);
        UpgradeStoreListItem upgradeStoreListItem = b;
        // The lock shows only when the item is not owned, cannot be bought and cannot be upgraded;
        // an owned item is never locked.
        bool flag5 = !flag1;
        if (!flag1) {
            flag5 = !flag3;
        }
        if (flag5) {
            flag5 = !flag4;
        }
        upgradeStoreListItem.ShowLockIcon(flag5);
        // Passes -1 in place of a count for items that do not stack.
        b.SetStackCount(!item.IsStackable() ? -1 : this.GetStackCount(item));
    }
    public virtual void EquipButtonClicked(UpgradeStoreListItem b) {
        this.EquipItemOnCharacter(b.GetItem());
    }
    public virtual void BuyButtonClicked(UpgradeStoreListItem b) {
        if (this.buyPanelUI != null) {
            // An owned item with a max stack of 1 cannot be bought again, so the panel is not
            // opened for it.
            if (this.CharacterOwns(b.GetItem()) && b.GetItem().maxStack == 1) return;
            CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof (CharacterSelectUI)) as CharacterSelectUI;
            // The buy panel is pushed onto the window stack and the collider is shown before the
            // panel opens, so it becomes the topmost window.
            if (characterSelectUI != null) characterSelectUI.AddWindowToStack(this.buyPanelUI.gameObject);
            this.ShowWindowCollider(true);
            this.buyPanelUI.Open();
            UpgradeStoreItemData upgradeStoreItemData = b.GetItem();
            // Each value that does not apply is passed to the panel as -1.
            int upgradePrice1 = !this.CharacterCanUpgrade(upgradeStoreItemData) ? -1 : this.GetUpgradePrice(upgradeStoreItemData);
            int upgradeLevel1 = !upgradeStoreItemData.IsUpgradable() ? -1 : this.GetUpgradeLevel(upgradeStoreItemData);
            int stackCount1 = !upgradeStoreItemData.IsStackable() ? -1 : this.GetStackCount(upgradeStoreItemData);
            int buyPrice = int.Parse(upgradeStoreItemData.buyPrice);
            this.buyPanelUI.Setup(b.GetItem(), buyPrice, upgradePrice1, upgradeLevel1, stackCount1);
        }
    }
    public virtual void UpgradeButtonClicked(UpgradeStoreListItem b) {
        if (this.buyPanelUI != null) {
            CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof (CharacterSelectUI)) as CharacterSelectUI;
            if (characterSelectUI != null) characterSelectUI.AddWindowToStack(this.buyPanelUI.gameObject);
            this.ShowWindowCollider(true);
            this.buyPanelUI.Open();
            UpgradeStoreItemData upgradeStoreItemData = b.GetItem();
            int upgradePrice1 = !this.CharacterCanUpgrade(upgradeStoreItemData) ? -1 : this.GetUpgradePrice(upgradeStoreItemData);
            int upgradeLevel1 = !upgradeStoreItemData.IsUpgradable() ? -1 : this.GetUpgradeLevel(upgradeStoreItemData);
            int stackCount1 = !upgradeStoreItemData.IsStackable() ? -1 : this.GetStackCount(upgradeStoreItemData);
            // Same flow as BuyButtonClicked, but the buy price is -1 so the panel offers only the
            // upgrade, and owned single items are not turned away.
            this.buyPanelUI.Setup(b.GetItem(), -1, upgradePrice1, upgradeLevel1, stackCount1);
        }
    }
    public virtual void SetTabButtonText(int tabIndex, string txt) {
        // An index out of range or a missing label is ignored.
        if (tabIndex >= 0 && tabIndex < ((Array)this.tabButtonLabels).Length && this.tabButtonLabels[tabIndex] != null) this.tabButtonLabels[tabIndex].text = txt;
    }
    public virtual void ShowTabButton(int tabIndex, bool show) {
        if (tabIndex >= 0 && tabIndex < ((Array)this.tabButtons).Length && this.tabButtons[tabIndex] != null) NGUITools.SetActive(this.tabButtons[tabIndex], show);
    }
    public virtual void ShowTabButtons(bool show) {
        int index = 0;
        GameObject[] gameObjectArray = this.tabButtons;
        for (int length = ((Array) gameObjectArray).Length; index < length; ++index) if (gameObjectArray[index] != null) NGUITools.SetActive(gameObjectArray[index], show);
    }
    /// <summary>
    /// Disabling a tab marks it as the selected one; an index outside the array is ignored.
    /// </summary>
    public virtual void EnableTabButton(int tabIndex, bool enable) {
        UpgradeStoreUI upgradeStoreUI = this;
        if (!RuntimeServices.EqualityOperator((object) this.tabButtons, (object) null) && tabIndex >= 0 && tabIndex < ((Array)this.tabButtons).Length) {
            GameObject tabButton = this.tabButtons[tabIndex];
            upgradeStoreUI.EnableTabButton(tabButton, enable, tabIndex);
        }
    }
    public virtual void EnableTabButtons(bool enable) {
        UpgradeStoreUI upgradeStoreUI = this;
        for (int index = 0; index < ((Array)this.tabButtons).Length; ++index) {
            GameObject tabButton = this.tabButtons[index];
            upgradeStoreUI.EnableTabButton(tabButton, enable, index);
        }
    }
    private void EnableTabButton(GameObject obj, bool enable, int tabIndex) {
        if (obj != null) {
            UIButtonTween component1 = obj.GetComponent(typeof (UIButtonTween)) as UIButtonTween;
            if (component1 != null) component1.enabled = enable;
            UIButtonMessage component2 = obj.GetComponent(typeof (UIButtonMessage)) as UIButtonMessage;
            if (component2 != null) component2.enabled = enable;
            TweenColor componentInChildren1 = obj.GetComponentInChildren(typeof (TweenColor)) as TweenColor;
            // A disabled (selected) tab takes the selected colour and enabled tabs the unselected
            // one, both as the tween's start colour and as the sprite colour.
            if (componentInChildren1 != null) componentInChildren1.from = !enable ? this.selectedTabColor : this.unselectedTabColor;
            UISprite componentInChildren2 = obj.GetComponentInChildren(typeof (UISprite)) as UISprite;
            if (componentInChildren2 != null) componentInChildren2.color = !enable ? this.selectedTabColor : this.unselectedTabColor;
            UIButtonSound componentInChildren3 = obj.GetComponentInChildren(typeof (UIButtonSound)) as UIButtonSound;
            if (componentInChildren3 != null) componentInChildren3.enabled = enable;
            if (tabIndex >= 0 && tabIndex < ((Array)this.origYCoordinates).Length) {
                // A selected tab sits selectedTabYOffset above its original y; for example, with
                // an original y of 10 and the default offset of 4, it moves to 14 and goes back to
                // 10 when enabled.
                float num = this.origYCoordinates[tabIndex] + (!enable ? (float)this.selectedTabYOffset : 0);
                Vector3 localPosition = obj.transform.localPosition;
                localPosition.y = num;
                Vector3 vector3 = obj.transform.localPosition = localPosition;
            }
        }
    }
    public virtual void SetTabItemTypes(SOLRALIOUpgradeStoreItemType[] itemTypes) {
        this.tabItemTypes = itemTypes;
    }
    public virtual SOLRALIOUpgradeStoreItemType[] GetTabItemTypes() {
        return this.tabItemTypes;
    }
    /// <summary>
    /// The tab handlers map to indices 0 and 1 of tabItemTypes.
    /// </summary>
    public virtual void Tab1Clicked() {
        this.SelectTab(0);
    }
    public virtual void Tab2Clicked() {
        this.SelectTab(1);
    }
    public virtual void SelectTab(int tabIndex) {
        // An out-of-range index or a null type array leaves everything unchanged, including the
        // selected index.
        if (!RuntimeServices.EqualityOperator((object) this.tabItemTypes, (object) null) && tabIndex >= 0 && tabIndex < ((Array)this.tabItemTypes).Length) {
            this.SetupStore(this.tabItemTypes[tabIndex]);
            // All tabs are reset first, and then only the chosen one is marked as selected.
            this.EnableTabButtons(true);
            this.EnableTabButton(tabIndex, false);
            this.selectedTabIndex = tabIndex;
        }
    }
    public virtual int GetSelectedTabIndex() {
        return this.selectedTabIndex;
    }
    public virtual void SetClosedCallback(CompilerGenerated.sa callback) {
        this.closedCallback = callback;
    }
    public override void HandleBackButton() {
        // Replaces the base check: the store closes on Escape only when it is the topmost window.
        if (this.IsTopMost() && Input.GetKeyDown(KeyCode.Escape)) this.Close();
    }
    
}
