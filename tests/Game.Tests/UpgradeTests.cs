/*
 * Tests a run's upgrades and gadgets by booting the game, building by hand only the scene objects
 * the upgrade manager and combat inventory read, and driving them with frames and button messages.
 * StartRun has to come first: it boots, selects Leo and creates the player, managers and HUD.
 * RunWith builds on it, setting gadget stacks, building the gadget panel, running
 * UpgradeManager.Init, placing the manager and character in the player controller's private
 * fields, and only then initializing the inventory UI. Results are read back from saved data, the
 * player, the panel's active state and the time scale.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class UpgradeTests : GameTest
{
    /// <summary>
    /// Set by StartRun, which every test calls directly or through RunWith before touching these.
    /// </summary>
    SOLRALIOCharacterInfo leo;
    UpgradeManager upgrades;
    PlayerController engine;
    PlayerDataFunctions player;

    /// <summary>The booted game with Leo selected on the menu and the run scene's objects UpgradeManager.Init reads.</summary>
    void StartRun()
    {
        Assert.True(Program.Boot(600));
        Engine.RunFrames(1);
        GameObject select = new GameObject("CharacterSelect");
        leo = select.AddComponent<SOLRALIOCharacterInfo>();
        leo.skinNodeNames = new string[0];
        select.AddComponent<CharacterSelectScript>();
        leo.Deserialize(SOLRALIOUpgradeStoreCharacterMask.Leo);

        GameObject playerObject = new GameObject("Player");
        player = playerObject.AddComponent<PlayerDataFunctions>();
        engine = playerObject.AddComponent<PlayerController>();
        engine.enabled = false; // its Start (InitGame) needs the whole run scene
        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        new GameObject("TargetEventManager").AddComponent<TargetEventManager>().enabled = false;
        new GameObject("SpeedMeter").AddComponent<SpeedMeter>().enabled = false;
        upgrades = new GameObject("UpgradeManager").AddComponent<UpgradeManager>();
        // Only index 2 names a gadget, the laser drone that GadgetPanel equips; the other 14
        // entries stay null.
        upgrades.gadget_objects = new string[15];
        upgrades.gadget_objects[2] = "Gadget_LaserDrone";
        new GameObject("CombatHUD").AddComponent<CombatHUD>();
    }

    [Fact]
    public void OwnedEnhancementLevelSetsTheRunModifier()
    {
        StartRun();
        GameDataManager.Instance().enhancementData["leoClimbing3"].effectValue = 0.1f;
        // With level 3 owned and 0.1 set as the leoClimbing3 effect, the test expects Init to give
        // 1 + 0.1 = 1.1, compared to 4 decimal places.
        leo.SetUpgradeLevelForItem("ENHANCEMENT_LEO1", 3);

        upgrades.Init();

        Assert.Equal(1.1f, engine.climb_speed_modifier, 4);
    }

    /// <summary>
    /// Each object the panel needs is made this way, named and hung under its parent, so the
    /// hierarchy mirrors the run scene's panel.
    /// </summary>
    GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>The gadget panel as the run scene holds it; returns its laser button.</summary>
    GameObject GadgetPanel()
    {
        GameObject root = new GameObject("CombatInventory");
        CombatInventoryUI ui = root.AddComponent<CombatInventoryUI>();
        GameObject opener = Child(root, "GadgetButton");
        opener.AddComponent<BoxCollider>();
        ui.buttonScript = opener.AddComponent<UIButtonMessage>();
        ui.buttonScript.target = root;
        ui.buttonScript.functionName = "InventoryClick";
        ui.btnGroup = Child(root, "Buttons");
        ui.animGroup = ui.btnGroup.AddComponent<Animation>();
        ui.animGroup.AddClip(new AnimationClip { length = 0.25f }, "combat_invintory_in");
        ui.animGroup.AddClip(new AnimationClip { length = 0.25f }, "combat_invintory_out");
        ui.highlightObjectAnimation = opener.AddComponent<Animation>();
        ui.normalButton = Child(opener, "Normal");
        ui.greyButton = Child(opener, "Grey");
        GameObject[] slots = new GameObject[5];
        string[] names = { "Laser", "Shield", "Magnet", "Coiner", "SmokeBomb" };
        for (int i = 0; i < 5; i++)
        {
            slots[i] = Child(ui.btnGroup, names[i]);
            Child(slots[i], "Count").AddComponent<UILabel>();
        }
        // The slot order fixes which field each fills: index 2, named Magnet, becomes
        // PizzaCatcherButton and index 3, Coiner, becomes CoinMulButton.
        ui.LaserButton = slots[0]; ui.ShieldButton = slots[1]; ui.PizzaCatcherButton = slots[2]; ui.CoinMulButton = slots[3]; ui.SmokeBombButton = slots[4];
        ui.laserNormalButton = Child(slots[0], "N"); ui.laserGreyButton = Child(slots[0], "G"); ui.laserCountBadge = Child(slots[0], "B");
        ui.shieldNormalButton = Child(slots[1], "N"); ui.shieldGreyButton = Child(slots[1], "G"); ui.shieldCountBadge = Child(slots[1], "B");
        ui.magnetNormalButton = Child(slots[2], "N"); ui.magnetGreyButton = Child(slots[2], "G"); ui.magnetCountBadge = Child(slots[2], "B");
        ui.coinerNormalButton = Child(slots[3], "N"); ui.coinerGreyButton = Child(slots[3], "G"); ui.coinerCountBadge = Child(slots[3], "B");
        ui.smokeBombNormalButton = Child(slots[4], "N"); ui.smokeBombGreyButton = Child(slots[4], "G"); ui.smokeBombCountBadge = Child(slots[4], "B");
        // Clicking this slot sends laserClicked to the panel root, as the opener sends
        // InventoryClick; the tests press both with SendMessage("OnClick").
        UIButtonMessage laser = slots[0].AddComponent<UIButtonMessage>();
        laser.target = root;
        laser.functionName = "laserClicked";
        // The laser drone prefab: its DroneManager with the parts its Start and Update use.
        GameObject prefab = Resources.Load("Prefabs/" + (RezPicker.IsLowRez ? "_lowrez/" : "_hirez/") + "Gadget_LaserDrone") as GameObject;
        prefab.AddComponent<SphereCollider>();
        prefab.AddComponent<AudioSource>();
        DroneManager drone = prefab.AddComponent<DroneManager>();
        drone.droneObject = Child(prefab, "Drone");
        drone.laserObject = Child(prefab, "Laser");
        drone.spawn_effect = new GameObject("SpawnEffect");
        drone.spawn_effect.SetActive(false);
        ui.btnGroup.SetActive(false);   // hidden until opened
        return slots[0];
    }

    /// <summary>Starts the run as PlayerController.InitGame does for these parts and returns the laser button.</summary>
    GameObject RunWith(int lasers, int shields)
    {
        StartRun();
        leo.SetStackCount("GADGET_LASER", lasers);
        leo.SetStackCount("GADGET_SHIELD", shields);
        GameObject laser = GadgetPanel();
        upgrades.Init();
        // InitGame keeps both in private fields; the rest of InitGame needs the whole run scene.
        typeof(PlayerController).GetField("upgrade_manager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, upgrades);
        typeof(PlayerController).GetField("charinfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, leo);
        // Runs last, once the stacks, the panel and the controller's fields are all in place.
        CombatInventoryUI.Instance.Init();
        return laser;
    }

    /// <summary>
    /// Walks the saved gadget list: it reads the count, then compares the id stored at each index i
    /// and returns the stack stored at the same i; an id not in the list gives 0. After one of
    /// three lasers is used, GADGET_LASER reads 2.
    /// </summary>
    static int SavedStack(string id)
    {
        int count = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_gadget_itemcount");
        for (int i = 0; i < count; i++)
            if (SaveDataManager.Instance.GetSavedString("SOLRALIOCharacterInfo_gadget_itemid" + i) == id)
                return SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_gadget_stackCount" + i);
        return 0;
    }

    [Fact]
    public void LaserButtonUsesOneOwnedLaserAndStartsTheDrone()
    {
        GameObject laser = RunWith(3, 0);

        CombatInventoryUI.Instance.buttonScript.SendMessage("OnClick"); // opens the panel
        // Sent after the panel is opened, as a player would; the panel starts hidden.
        laser.SendMessage("OnClick");
        Engine.RunFrames(60);

        // Three owned lasers minus the one used leaves 2.
        Assert.Equal(2, SavedStack("GADGET_LASER"));
        Assert.True(player.CheckDroneGadget());
        Assert.Equal(3, player.gadget_object.GetComponent<DroneManager>().current_level);
        Assert.False(CombatInventoryUI.Instance.btnGroup.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AfterTheGadgetIntroAClosedPanelGivesThePauseButtonBack()
    {
        // Set before RunWith starts the run; the test expects this run count to bring on the
        // gadget intro that the wait below lets finish.
        PlayerPrefs.SetInt("Run Count", 1);
        RunWith(1, 0);
        Engine.RunFrames(60 * 5);   // the intro opens the panel and closes it after 4 s
        Assert.False(CombatInventoryUI.Instance.btnGroup.activeSelf);
        // The panel is opened and then closed by hand, a second apart, before the pause button is
        // checked.
        CombatInventoryUI.Instance.buttonScript.SendMessage("OnClick");
        Engine.RunFrames(60);
        CombatInventoryUI.Instance.buttonScript.SendMessage("OnClick");
        Engine.RunFrames(60);
        Assert.True(CombatHUD.Instance().IsPauseButtonEnabled());
    }

    [Fact]
    public void LaserButtonWithNoLaserLeftDoesNothing()
    {
        // No lasers but one shield, so the click finds nothing to use and the shield's saved stack
        // shows the stored gadgets were left alone.
        GameObject laser = RunWith(0, 1);

        CombatInventoryUI.Instance.buttonScript.SendMessage("OnClick"); // opens the panel
        laser.SendMessage("OnClick");

        // The panel stays open, unlike after a successful use, and no gadget object is made.
        Assert.True(CombatInventoryUI.Instance.btnGroup.activeSelf);
        Assert.Null(player.gadget_object);
        Assert.Equal(1, SavedStack("GADGET_SHIELD"));
    }
}
