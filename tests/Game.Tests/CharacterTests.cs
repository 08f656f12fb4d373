/*
 * Tests the main menu's character flow: the first pick that unlocks and pays for a starter
 * character, browsing, selecting, and buying a locked character. BuildMenu assembles the menu's
 * character screens from bare objects under an inactive root, then activates it and runs two
 * frames. BuildLaterMenu first writes saves for a returning player and then calls BuildMenu.
 * Clicks and taps are sent with SendMessage to the objects the scene's buttons target. Results are
 * read back through Saved, the account, ChallengeManager and which objects are active.
 */
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using Xunit;
using M = SOLRALIOUpgradeStoreCharacterMask;

public class CharacterTests : GameTest
{
    /// <summary>
    /// Names and Masks are in the same order. Index i is character id i + 1, as the starters and
    /// the saved selection show: Raph, at index 1, saves as 2.
    /// </summary>
    static readonly string[] Names = { "Leonardo", "Raphael", "Donatello", "Michaelangelo", "Dogpound", "April", "Casey" };
    static readonly M[] Masks = { M.Leo, M.Raph, M.Don, M.Mike, M.DogPound, M.April, M.Casey };

    TurtleChange manager;
    CharacterSelectUI ui;
    CharacterSelectButton select;
    ChangeCharacterButton next;
    FirstTimeCharacterSelect firstTime;
    readonly List<CharacterFirstSelectButton> starters = new List<CharacterFirstSelectButton>();
    readonly List<SOLRALIOCharacterInfo> infos = new List<SOLRALIOCharacterInfo>();

    /// <summary>
    /// The default of -1 tells a key that was never set apart from a saved 0.
    /// </summary>
    static int Saved(string key) => SaveDataManager.Instance.GetSavedInt(key, -1);

    public override void Dispose()
    {
        base.Dispose();
        // CharacterSelectScript.Character is static, so it is set back to 0 here so that a
        // selection does not carry into later tests.
        CharacterSelectScript.Character = 0;
        GameDataManager.Instance().Load(null);
    }

    static T Add<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    /// <summary>A button whose click sends functionName to target, as the scene's buttons do.</summary>
    static GameObject Button(GameObject parent, string name, GameObject target, string functionName)
    {
        UIButtonMessage button = Add<UIButtonMessage>(parent, name);
        button.target = target; button.functionName = functionName;
        return button.gameObject;
    }

    static SOLRALIOCharacterInfo Info(GameObject go, M mask)
    {
        SOLRALIOCharacterInfo info = go.AddComponent<SOLRALIOCharacterInfo>();
        info.characterMask = mask;
        info.initiallyLocked = true;
        // Empty skin, weapon and inventory settings mean no materials or nodes have to exist.
        // Every character starts locked unless a save says otherwise.
        info.defaultInventoryItemIDs = info.skinNodeNames = new string[0];
        info.skinMaterials = info.weaponMaterials = new Material[0];
        info.baseSkinNodeName = info.weaponNodeName = "";
        return info;
    }

    /// <summary>The main menu's character screens, built inactive so fields are set before Awake.</summary>
    void BuildMenu()
    {
        GameObject scene = new GameObject("MenuScene");
        scene.SetActive(false);
        VOBundle bundle = Add<VOBundle>(scene, "Menu_VO_Manager");
        // The clip that plays takes its name from the last part of clipPaths, not from clipNames.
        // The April test expects vo_april_character_selected_01 rather than april_pick.
        bundle.entries.Add(new VOBundle.Entry { key = "vo_raph_character_selected", clipNames = { "raph_pick" }, clipPaths = { "vo/raph_pick" } });
        bundle.entries.Add(new VOBundle.Entry { key = "vo_april_character_selected", clipNames = { "april_pick" }, clipPaths = { "VO/vo_april_character_selected_01" } });
        bundle.gameObject.AddComponent<Menu_VO_Manager>();
        Add<Camera>(scene, "Main Camera");

        ui = Add<CharacterSelectUI>(scene, "CharacterSelectUI");
        GameObject ug = ui.gameObject;
        ui.playButton = new GameObject("PlayButton");
        // The locked button sends UnlockClicked to the UI; this is how the buy tests reach the
        // purchase.
        ui.lockedButton = Button(ug, "LockedButton", ug, "UnlockClicked");
        ui.storeButton = Add<UIButton>(ug, "StoreButton");
        ui.storeButtonLabel = Add<UILabel>(ug, "StoreLabel");
        ui.playButtonLableAnim = ui.storeButtonLableAnim = ui.unlockButtonLabelAnim = Add<Animation>(ug, "LabelAnim");
        ui.playIconRootAnim = ui.unlockIconRootAnim = Add<Animation>(ug, "IconAnim");

        manager = Add<TurtleChange>(scene, "CharacterManager");
        manager.characterSelectScript = Add<CharacterSelectScript>(scene, "CharacterSelectScript");
        // The select script's own character info has mask None.
        Info(manager.characterSelectScript.gameObject, M.None);
        manager.characterSelectUI = ui; ui.CharacterManager = manager;
        manager.lockedIcon = Add<Animation>(scene, "LockedIcon");
        // Each of the seven characters gets a model with a TouchRotator and character info, a
        // level bar, and a play icon, an unlock icon and a weapon entry under its name.
        GameObject[] models = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            models[i] = Add<Animation>(scene, Names[i]).gameObject;
            models[i].AddComponent<TouchRotator>();
            infos.Add(Info(models[i], Masks[i]));
            CharacterBar bar = Add<CharacterBar>(scene, Names[i] + "Bar");
            bar.levelLabel = Add<UILabel>(bar.gameObject, "Level"); bar.xpBar = Add<UISprite>(bar.gameObject, "Xp");
            manager.characterBars.Add(new CharacterUIElement { name = Names[i], element = bar.gameObject });
            foreach (List<CharacterUIElement> icons in new[] { manager.characterPlayIcons, manager.characterUnlockIcons, manager.characterWeapons })
                icons.Add(new CharacterUIElement { name = Names[i] });
        }
        // An eighth weapon entry is added for CaseyHockeyStick.
        manager.characterWeapons.Add(new CharacterUIElement { name = "CaseyHockeyStick" });
        manager.Leonardo = models[0]; manager.Raphael = models[1]; manager.Donatello = models[2]; manager.Michaelangelo = models[3];
        manager.Dogpound = models[4]; manager.April = models[5]; manager.Casey = models[6];

        select = Add<CharacterSelectButton>(scene, "SelectButton");
        select.CharacterSelect = manager.characterSelectScript.gameObject; select.CharacterManager = manager;
        select.CameraScript = Add<CameraMovement>(scene, "CameraRig");
        // The camera rig is disabled so that its script does not run during the tests.
        select.CameraScript.enabled = false;
        select.LeoModel = models[0]; select.RaphModel = models[1]; select.DonModel = models[2]; select.MikeModel = models[3];
        select.DogpoundModel = models[4]; select.AprilModel = models[5]; select.CaseyModel = models[6];
        next = Add<ChangeCharacterButton>(scene, "NextButton");
        // A Delta of 1 moves one character forward per click. Browse relies on this to count
        // positions from the current character.
        next.ChangeCharacter = manager; next.Delta = 1;

        firstTime = Add<FirstTimeCharacterSelect>(scene, "FirstTimeSelect");
        firstTime.characterSelectUI = ui; ui.firstTimeCharacterSelect = firstTime;
        firstTime.unlockButtonGrey = new GameObject("UnlockGrey");
        firstTime.unlockButton = Button(firstTime.gameObject, "UnlockButton", firstTime.gameObject, "OnCharacterSelected");
        // The unlock button stays hidden until a starter has been chosen.
        firstTime.unlockButton.SetActive(false);
        // Only the first four characters get starter buttons, with ids 1 to 4.
        for (int id = 1; id <= 4; id++)
        {
            CharacterFirstSelectButton starter = Add<CharacterFirstSelectButton>(firstTime.gameObject, Names[id - 1] + "Starter");
            starter.gameObject.AddComponent<BoxCollider>();
            starter.firstTimeCharacterSelect = firstTime; starter.characterID = id;
            starter.panel = starter.gameObject.AddComponent<UIPanel>();
            starter.selected = new GameObject(Names[id - 1] + "Highlight");
            // The highlight's looping pulse clip is what the double-tap test checks with
            // isPlaying.
            starter.selected.AddComponent<Animation>().clip = new AnimationClip { name = "pulse", wrapMode = WrapMode.Loop };
            firstTime.characterSelectButtons.Add(starter); starters.Add(starter);
        }
        scene.SetActive(true);
        Engine.RunFrames(2);
    }

    [Fact]
    public void FirstRunPickOfRaphChargesUnlocksSelectsAndDrawsChallenges()
    {
        Assert.True(Program.Boot(600));
        AccountManager.Instance().Coins = 2000;
        GameDataManager.Instance().integerConstants["FIRST_CHARACTER_COST"] = 500;
        BuildMenu();
        // On a first run the first-time screen is shown and the main character UI is not.
        Assert.True(firstTime.gameObject.activeSelf && !ui.gameObject.activeSelf);

        // starters[1] is Raphael, character id 2.
        starters[1].gameObject.SendMessage("OnSelected");
        Assert.True(firstTime.unlockButton.activeSelf);
        firstTime.unlockButton.SendMessage("OnClick");

        // The pick costs FIRST_CHARACTER_COST: 2000 - 500 = 1500.
        Assert.Equal(1500, AccountManager.Instance().Coins);
        // Only the picked character is unlocked. Leo stays locked, and the selection is saved as
        // Raph's id, 2.
        Assert.Equal(0, Saved("SOLRALIOCharacterInfo_Raph_IsLocked"));
        Assert.Equal(1, Saved("SOLRALIOCharacterInfo_Leo_IsLocked"));
        Assert.Equal(2, Saved("SOLRALIOCharacterSelection"));
        Assert.Equal(1, Saved("SOLRALIOCharacterSelectedForFirstTime"));
        Assert.True(ui.gameObject.activeSelf && ui.playButton.activeSelf && !firstTime.gameObject.activeSelf);
        // Finishing the first pick draws a full set of challenges.
        Assert.Equal(GameDataManager.Instance().integerConstants["MAX_ACTIVE_CHALLENGES"], ChallengeManager.Instance().ActiveChallengeList.Count);
    }

    [Fact]
    public void TappingTheSameStarterTwiceIsIgnored()
    {
        Assert.True(Program.Boot(600));
        BuildMenu();
        starters[1].gameObject.SendMessage("OnSelected");
        Animation highlight = starters[1].selected.GetComponent<Animation>();
        Assert.True(highlight.isPlaying);
        // The animation is stopped by hand, so a second tap that restarted it would show as
        // playing again.
        highlight.Stop();
        starters[1].gameObject.SendMessage("OnSelected");
        Assert.False(highlight.isPlaying);
    }

    /// <summary>A later run: Leo and Raph unlocked, Leo last selected.</summary>
    void BuildLaterMenu(int coins)
    {
        Assert.True(Program.Boot(600));
        SaveDataManager save = SaveDataManager.Instance;
        save.SetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 1);
        foreach (M mask in Masks)
        {
            // The save keys use the mask's name, for example SOLRALIOCharacterInfo_Leo_IsLocked.
            // The version key is written as 0 for every character.
            save.SetSavedInt("TMNTCHARACTERINFO_SAVE_VERSION_" + mask, 0);
            save.SetSavedInt("SOLRALIOCharacterInfo_" + mask + "_IsLocked", mask == M.Leo || mask == M.Raph ? 0 : 1);
        }
        // A selection of 1 is Leo, as the assert on CharacterID below confirms.
        save.SetSavedInt("SOLRALIOCharacterSelection", 1);
        AccountManager.Instance().Coins = coins;
        BuildMenu();
        Assert.Equal(1, manager.CharacterID);
    }

    void Browse(int steps)
    {
        for (int i = 0; i < steps; i++) next.gameObject.SendMessage("OnClick");
    }

    [Fact]
    public void SelectingAnUnlockedCharacterSavesItAndMakesItTheChallenger()
    {
        // One step from Leo reaches Raph, who is unlocked, so the play button shows.
        BuildLaterMenu(0);
        Browse(1);
        Assert.True(ui.playButton.activeSelf);
        select.gameObject.SendMessage("OnClick");
        Assert.Equal(2, Saved("SOLRALIOCharacterSelection"));
        Assert.Equal(M.Raph, ChallengeManager.Instance().ChallengingCharacter);
        // Selecting plays a voice line through the VoiceOverManager, which has an AudioSource by
        // then.
        Assert.NotNull(VoiceOverManager.Instance.GetComponent<AudioSource>());
        Assert.True(select.Clicked);
    }

    [Fact]
    public void BrowsingToLockedAprilAndBuyingHerUnlocksHer()
    {
        BuildLaterMenu(6000);
        // Five steps from Leo, at index 0, reach index 5, which is April.
        Browse(5);
        Assert.Equal("April", manager.CharacterName);
        Assert.True(ui.lockedButton.activeSelf && !ui.playButton.activeSelf);
        ui.lockedButton.SendMessage("OnClick");
        // April costs 5000, so 6000 leaves 1000.
        Assert.Equal(6000 - 5000, AccountManager.Instance().Coins);
        Assert.Equal(0, Saved("SOLRALIOCharacterInfo_April_IsLocked"));
        Assert.True(ui.playButton.activeSelf && !ui.lockedButton.activeSelf);
        select.gameObject.SendMessage("OnClick");
        Assert.Equal("vo_april_character_selected_01", VoiceOverManager.Instance.GetComponent<AudioSource>().oneShotClip.name);
    }

    [Fact]
    public void LockedCharactersCanBeNeitherSelectedNorBoughtWithTooFewCoins()
    {
        // The balance of 4999 is one coin short of April's price of 5000.
        BuildLaterMenu(4999);
        // Two steps from Leo reach Don, who is locked, so selecting him keeps the saved selection
        // at 1 and leaves no challenger.
        Browse(2);
        select.gameObject.SendMessage("OnClick");
        Assert.Equal(1, Saved("SOLRALIOCharacterSelection"));
        Assert.Equal(M.None, ChallengeManager.Instance().ChallengingCharacter);

        // Three more steps, five in all, reach April. The buy attempt then changes neither the
        // coins nor her lock.
        Browse(3);
        ui.lockedButton.SendMessage("OnClick");
        Assert.Equal(4999, AccountManager.Instance().Coins);
        Assert.Equal(1, Saved("SOLRALIOCharacterInfo_April_IsLocked"));
        // infos[5] is April's character info. She is still locked, and the locked button stays on
        // screen.
        Assert.True(infos[5].IsLocked() && ui.lockedButton.activeSelf);
    }
}
