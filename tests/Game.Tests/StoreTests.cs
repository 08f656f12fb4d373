/*
 * Tests the store's buy, upgrade and equip flows on a hand-built character select menu and store,
 * over a booted game. StoreScene.Build fills the static Store, Select and Leo fields, which Open,
 * Row, Click and Saved all use, so Build must run first in each test. A test opens a tab, finds a
 * row by item id, clicks one of its buttons, and checks the coins and per-item values saved in
 * PlayerPrefs. StoreTests.Dispose reloads game data, because tests overwrite store prices in
 * memory.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The character select screen and its store as the main menu scene holds them, over the booted
/// game: Leonardo (owning two weapon skins, the second worn) in TurtleChange, the store with its
/// tabs, a row prefab whose buttons send their messages to the row, and the store data source
/// under the persistent game object. PurchaseTests opens its treasury.
/// </summary>
static class StoreScene
{
    /// <summary>
    /// Set by Build and kept between tests until the next Build overwrites them.
    /// </summary>
    public static StoreUI Store;
    public static CharacterSelectUI Select;
    public static SOLRALIOCharacterInfo Leo;

    /// <summary>
    /// A new object, parented under parent unless parent is null, in which case it is left at the
    /// root.
    /// </summary>
    static GameObject Node(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }

    static T Add<T>(GameObject parent, string name) where T : Component => Node(parent, name).AddComponent<T>();

    static CharacterUIElement Element(string name, GameObject element) => new CharacterUIElement { name = name, element = element };

    /// <summary>
    /// A character bar with its level label and XP sprite as children.
    /// </summary>
    static GameObject Bar(GameObject parent, string name)
    {
        CharacterBar bar = Add<CharacterBar>(parent, name);
        bar.levelLabel = Add<UILabel>(bar.gameObject, "lvl"); bar.xpBar = Add<UISprite>(bar.gameObject, "xp");
        return bar.gameObject;
    }

    /// <summary>
    /// The UIButtonMessage targets the row, so an OnClick on the button calls the row method named
    /// by message.
    /// </summary>
    static ButtonUI Button(GameObject row, string name, string message)
    {
        ButtonUI button = Add<ButtonUI>(row, name);
        button.gameObject.AddComponent<BoxCollider>();
        UIButtonMessage send = button.gameObject.AddComponent<UIButtonMessage>();
        send.target = row;
        send.functionName = message;
        return button;
    }

    /// <summary>
    /// A store row template with every label and sprite a row fills in and its four buttons wired
    /// to the row's handlers. The five green and five white pip children exist before UpgradePipsUI
    /// is added.
    /// </summary>
    static UpgradeStoreListItem RowPrefab(GameObject root)
    {
        GameObject row = Node(root, "StoreRow");
        UpgradeStoreListItem item = row.AddComponent<UpgradeStoreListItem>();
        item.nameLabel = Add<UILabel>(row, "name"); item.priceLabel = Add<UILabel>(row, "price");
        item.messageLabel = Add<UILabel>(row, "message"); item.descriptionLabel = Add<UILabel>(row, "description");
        item.upgradeDescriptionLabel = Add<UILabel>(row, "upgradeDescription"); item.levelLabel = Add<UILabel>(row, "level");
        item.buyLabel = Add<UILabel>(row, "buy"); item.buyLabelGrey = Add<UILabel>(row, "buyGrey");
        item.stackCountLabel = Add<UILabel>(row, "stack"); item.iconTexture = Add<UISprite>(row, "icon");
        item.coinSprite = Add<UISprite>(row, "coin"); item.oozeSprite = Add<UISprite>(row, "ooze");
        item.buyButton = Button(row, "BuyButton", "BuyButtonClicked");
        item.upgradeButton = Button(row, "UpgradeButton", "UpgradeButtonClicked");
        item.equipButton = Button(row, "EquipButton", "EquipButtonClicked");
        item.previewButton = Button(row, "PreviewButton", "PreviewButtonPressed").gameObject;
        GameObject pips = Node(row, "pips");
        for (int i = 1; i <= 5; i++) { Node(pips, "green_pip" + i); Node(pips, "white_pip" + i); }
        item.upgradePips = pips.AddComponent<UpgradePipsUI>();
        return item;
    }

    /// <summary>Boots the game with this balance and builds the scene; Leonardo is selected.</summary>
    public static void Build(int coins)
    {
        Assert.True(Program.Boot(600));
        // Both selection keys are saved before the first frame and before the menu exists.
        SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 1);
        SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterSelection", 1);
        // Coins are set on the account; the tests check the saved "Coins" key afterwards.
        AccountManager.Instance().Coins = coins;
        Engine.RunFrames(1);
        // The main camera is tagged "MainCamera".
        Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";

        GameObject menu = Node(null, "CharacterSelect");
        // The menu stays inactive until every reference its components use has been assigned, and
        // is activated at the end of its setup.
        menu.SetActive(false);
        GameObject leo = Node(menu, "Leonardo");
        Leo = leo.AddComponent<SOLRALIOCharacterInfo>();
        Leo.characterMask = SOLRALIOUpgradeStoreCharacterMask.Leo;
        // Leo owns these two skins by default, and the weapons tests rely on the second being
        // worn.
        Leo.defaultInventoryItemIDs = new[] { "WEAPONSKIN_KATANA1", "WEAPONSKIN_KATANA2" };
        Leo.skinNodeNames = new string[0]; Leo.skinMaterials = new Material[0]; Leo.weaponMaterials = new Material[0];
        Leo.buyAnimation = "buy"; Leo.idleAnimation = "idle";
        Animation anim = leo.AddComponent<Animation>();
        anim.AddClip(new AnimationClip { length = 1f }, "buy"); anim.AddClip(new AnimationClip { length = 1f }, "idle");

        Select = Add<CharacterSelectUI>(menu, "CharacterSelectUI");
        Select.VO_Manager = Add<Menu_VO_Manager>(menu, "Menu_VO_Manager");
        Select.playButton = Node(menu, "Play"); Select.lockedButton = Node(menu, "Unlock");
        Select.storeButton = Add<UIButton>(menu, "StoreButton"); Select.storeButtonLabel = Add<UILabel>(menu, "StoreLabel");
        Select.playButtonLableAnim = Add<Animation>(menu, "a1"); Select.storeButtonLableAnim = Add<Animation>(menu, "a2");
        Select.unlockButtonLabelAnim = Add<Animation>(menu, "a3"); Select.playIconRootAnim = Add<Animation>(menu, "a4");
        Select.unlockIconRootAnim = Add<Animation>(menu, "a5"); Select.coinCountLabel = Add<UILabel>(menu, "Coins");

        TurtleChange turtles = Add<TurtleChange>(menu, "TurtleChange");
        turtles.characterSelectUI = Select;
        turtles.characterSelectScript = Add<CharacterSelectScript>(menu, "CharacterSelectScript");
        turtles.Leonardo = leo; turtles.Casey = Node(menu, "Casey"); turtles.lockedIcon = Add<Animation>(menu, "LockIcon");
        turtles.characterPlayIcons.Add(Element("Leonardo", Node(menu, "PlayIcon")));
        turtles.characterUnlockIcons.Add(Element("Leonardo", Node(menu, "UnlockIcon")));
        turtles.characterWeapons.Add(Element("Leonardo", Node(menu, "Weapon")));
        turtles.characterBars.Add(Element("Leonardo", Bar(menu, "LeoBar")));
        Select.CharacterManager = turtles;
        menu.SetActive(true);

        GameObject storeRoot = Node(null, "Store");
        // The store root starts inactive; opening the store shows it.
        storeRoot.SetActive(false);
        Store = storeRoot.AddComponent<StoreUI>();
        Store.characterSelectUI = Select; Select.storeUI = Store;
        GameObject tabs = Node(storeRoot, "Tabs");
        // Five tabs, each with a button that has a ComplexNGUIBridge and a "List" child for its
        // rows.
        foreach (STORE_TAB tab in new[] { STORE_TAB.BOOSTS, STORE_TAB.GADGETS, STORE_TAB.GEAR, STORE_TAB.WEAPONS, STORE_TAB.TREASURY })
        {
            GameObject button = Node(tabs, tab + "Tab");
            button.AddComponent<ComplexNGUIBridge>();
            Store.tabs.Add(new StoreTab { tab = tab, tabGameObject = Node(button, "List") });
        }
        Store.scrollingArea = Node(storeRoot, "Scroll");
        Store.scrollingArea.AddComponent<UIPanel>(); Store.scrollingArea.AddComponent<UIDraggablePanel>();
        Store.scrollerTopAnchor = Node(storeRoot, "Top").transform; Store.scrollerBottomAnchor = Node(storeRoot, "Bottom").transform;
        Store.characterBars.Add(Element("Leo", Bar(storeRoot, "LeoStoreBar")));
        Store.errorWindow = Node(storeRoot, "NotEnoughCoins");
        Store.storePanelAnim = Add<Animation>(storeRoot, "Panel"); Store.storeTopBarAnim = Add<Animation>(storeRoot, "TopBar");
        Store.storeFanoutAnim = Add<Animation>(storeRoot, "Fanout");
        GameObject prefabs = Node(null, "Prefabs");
        // The template sits under an inactive root, so Row's FindObjectsOfType, which skips
        // inactive objects, never returns it.
        prefabs.SetActive(false);
        // listItemPrefab is a private field, so it is set by reflection.
        typeof(StoreUI).GetField("listItemPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(Store, RowPrefab(prefabs));
        Engine.RunFrames(2);
    }

    /// <summary>Opens the store from the character select screen, on a tab, and lets it fill.</summary>
    public static void Open(string tabMessage)
    {
        // The store gets 30 frames to open and then 60 to build the tab's rows.
        Select.InventoryClicked();
        Engine.RunFrames(30);
        Store.gameObject.SendMessage(tabMessage);
        Engine.RunFrames(60);
    }

    /// <summary>
    /// Returns the first active row whose item has this id, skipping rows with no item. It returns
    /// null when there is none, and the garage test relies on that.
    /// </summary>
    public static UpgradeStoreListItem Row(string id) =>
        System.Array.Find(Object.FindObjectsOfType<UpgradeStoreListItem>(), row => row.GetItem() != null && row.GetItem().id == id);

    public static void Click(ButtonUI button)
    {
        // Two frames let the click's purchase or equip and the refresh that follows finish.
        button.gameObject.SendMessage("OnClick");
        Engine.RunFrames(2);
    }

    /// <summary>A field of an item as saved under the owner's keys ("Leo", "gadget"), or -1.</summary>
    public static int Saved(string owner, string id, string field)
    {
        // Items are saved as a count plus indexed keys. For example, the equipped flag of Leo's
        // item i is "SOLRALIOCharacterInfo_Leo_equipped" + i. The scan returns the field of the
        // first matching id. An owner with no saved count gives 0 and so -1.
        string key = "SOLRALIOCharacterInfo_" + owner + "_";
        for (int i = 0; i < PlayerPrefs.GetInt(key + "itemcount"); i++)
            if (PlayerPrefs.GetString(key + "itemid" + i) == id) return PlayerPrefs.GetInt(key + field + i);
        return -1;
    }
}

public class StoreTests : GameTest
{
    public override void Dispose()
    {
        // Undoes the laser price written to storeData.
        GameDataManager.Instance().Load(null);
        base.Dispose();
    }

    [Fact]
    public void BuyUpgradeAndEquipFromTheirButtonsReachTheSavedKeys()
    {
        // 1100 coins and a laser price of 100 leave 1000 after the purchase.
        StoreScene.Build(1100);
        GameDataManager.Instance().storeData["GADGET_LASER"].buyPrice = "100";
        StoreScene.Open("OnGadgetClicked");
        UpgradeStoreListItem laser = StoreScene.Row("GADGET_LASER");
        // The grey buy label stays hidden while the item is affordable.
        Assert.False(laser.buyLabelGrey.gameObject.activeSelf);
        Assert.Equal("Laser Bot", laser.nameLabel.text);
        Assert.Equal("Shoots enemies in front of you.", laser.descriptionLabel.text);
        StoreScene.Click(laser.buyButton);
        Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, StoreScene.Saved("gadget", "GADGET_LASER", "stackCount"));

        StoreScene.Store.OnBoostClicked();
        Engine.RunFrames(60);
        // Upgrading takes ENHANCEMENT_LEO1 from level 1 to 2, at leoClimbing2's coin cost.
        StoreScene.Click(StoreScene.Row("ENHANCEMENT_LEO1").upgradeButton);
        Assert.Equal(1000 - int.Parse(GameDataManager.Instance().enhancementData["leoClimbing2"].costCoins), PlayerPrefs.GetInt("Coins"));
        Assert.Equal(2, StoreScene.Saved("Leo", "ENHANCEMENT_LEO1", "level"));

        StoreScene.Store.OnWeaponsClicked();
        Engine.RunFrames(60);
        // Equipping KATANA1 also un-equips KATANA2, the one worn before.
        StoreScene.Click(StoreScene.Row("WEAPONSKIN_KATANA1").equipButton);
        Assert.Equal(1, StoreScene.Saved("Leo", "WEAPONSKIN_KATANA1", "equipped"));
        Assert.Equal(0, StoreScene.Saved("Leo", "WEAPONSKIN_KATANA2", "equipped"));
    }

    [Fact]
    public void TooFewCoinsShowTheErrorAndTheTreasuryAndChargeNothing()
    {
        // 50 coins is less than the laser's price of 100.
        StoreScene.Build(50);
        GameDataManager.Instance().storeData["GADGET_LASER"].buyPrice = "100";
        StoreScene.Open("OnGadgetClicked");
        // The price shows red while unaffordable, and white again once a refresh finds it affordable.
        UILabel price = StoreScene.Row("GADGET_LASER").priceLabel;
        Assert.Equal(Color.red, price.color);
        AccountManager.Instance().Coins = 500;
        StoreScene.Store.RefreshStoreItems();
        Assert.Equal(Color.white, price.color);
        // The balance goes back to 50 before the click, so the buy is attempted while
        // unaffordable.
        AccountManager.Instance().Coins = 50;
        StoreScene.Click(StoreScene.Row("GADGET_LASER").buyButton);
        Engine.RunFrames(60);

        Assert.Equal(50, PlayerPrefs.GetInt("Coins"));
        // The item is saved with a stack count of 0, unlike an unsaved item, which would give -1.
        Assert.Equal(0, StoreScene.Saved("gadget", "GADGET_LASER", "stackCount"));
        Assert.True(StoreScene.Store.errorWindow.activeSelf);
        // The treasury tab's rows are shown along with the error window.
        Assert.NotNull(StoreScene.Row("COIN_PURCHASE_1"));
    }

    [Fact]
    public void AnUpgradeAtItsMaximumAndAnUnownedSkinChangeNothing()
    {
        StoreScene.Build(5000);
        // The test treats level 3 as the top level of this upgrade.
        StoreScene.Leo.SetUpgradeLevelForItem("ENHANCEMENT_LEO1", 3);
        StoreScene.Open("OnBoostClicked");
        StoreScene.Click(StoreScene.Row("ENHANCEMENT_LEO1").upgradeButton);
        Assert.Equal(5000, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(3, StoreScene.Saved("Leo", "ENHANCEMENT_LEO1", "level"));

        StoreScene.Store.OnWeaponsClicked();
        Engine.RunFrames(60);
        StoreScene.Click(StoreScene.Row("WEAPONSKIN_KATANA3").equipButton);
        // KATANA3 is not owned, so it has no saved entry and KATANA2 stays worn.
        Assert.Equal(-1, StoreScene.Saved("Leo", "WEAPONSKIN_KATANA3", "equipped"));
        Assert.Equal(1, StoreScene.Saved("Leo", "WEAPONSKIN_KATANA2", "equipped"));
    }

    [Fact]
    public void TheGarageStoreSellsTheVehicleItemsAndClosesBackToTheGarage()
    {
        StoreScene.Build(5000);
        GarageSelectUI garage = new GameObject("GarageSelectUI").AddComponent<GarageSelectUI>();
        garage.storeUI = StoreScene.Store;
        StoreScene.Store.garageSelectUI = garage;
        garage.controls = new[] { new GameObject("GarageStoreButton") };
        CameraMovement camera = new GameObject("Camera").AddComponent<CameraMovement>();
        // The camera script is disabled, so only the store drives it.
        camera.enabled = false;
        camera.Destination = 7;
        camera.animationContainerParentObject = camera.gameObject;
        camera.gameObject.AddComponent<Animation>();
        StoreScene.Store.cameraMovement = camera;
        StoreScene.Store.shellRaiserUpgradeFx = camera.gameObject.AddComponent<ParticleSystem>();
        StoreScene.Store.shellRaiserUpgradeFXAnim = camera.gameObject.GetComponent<Animation>();
        // The closing animation needs this clip on the store panel.
        StoreScene.Store.storePanelAnim.AddClip(new AnimationClip { length = 0.5f }, "store_itemgroup_outro");

        // Opening from the garage hides the garage controls and lists only vehicle items, so Leo's
        // enhancement row is absent.
        garage.gameObject.SendMessage("StoreClicked");
        Engine.RunFrames(60);
        Assert.False(garage.controls[0].activeSelf);
        Assert.Null(StoreScene.Row("ENHANCEMENT_LEO1"));
        StoreScene.Click(StoreScene.Row("ENHANCEMENT_SHELLRAISER1").upgradeButton);
        Assert.Equal(5000 - int.Parse(GameDataManager.Instance().enhancementData["shellraiserArmor2"].costCoins), PlayerPrefs.GetInt("Coins"));
        // The shellraiser upgrade is saved under the "shellraiserItem" owner, going from level 1
        // to 2.
        Assert.Equal(2, StoreScene.Saved("shellraiserItem", "ENHANCEMENT_SHELLRAISER1", "level"));

        // Escape is held for one frame and then released. After 60 frames the store is closed and
        // the garage controls are back.
        Input.SetKey(KeyCode.Escape, true);
        Engine.RunFrames(1);
        Input.SetKey(KeyCode.Escape, false);
        Engine.RunFrames(60);
        Assert.False(StoreScene.Store.gameObject.activeSelf);
        Assert.True(garage.controls[0].activeSelf);
    }
}
