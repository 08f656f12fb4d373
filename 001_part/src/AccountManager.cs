/*
 * Holds the player's account in one scene object: the coin and ooze counters, per-character
 * experience kept as a JSON string in SaveDataManager, character unlock flags, and in-run loot
 * awards. Awake stores the component in a static field that Instance() returns. Init must run
 * before the experience getters, because it parses the saved experience map and counts the
 * "level_NN" entries in GameDataManager's levelsData to set maxLevel. Setting Coins or Ooze
 * refreshes every registered CurrencyDisplay and writes the value into SaveDataManager, but only
 * SaveToDisk (called from Init and on application pause) asks SaveDataManager to Save.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class AccountManager : UnityEngine.MonoBehaviour {
    [NonSerialized]
    private static AccountManager instance;

    public static AccountManager Instance() {
        return instance;
    }

    private int _coins;
    /// <summary>
    /// A decrease reports the amount spent to the "spendCoins" achievement (500 set to 350 sends
    /// 150), while an increase reports nothing; every set then refreshes the displays and writes
    /// "Coins".
    /// </summary>
    public virtual int Coins {
        get { return _coins; }
        set {
           // The local shadows the static field and refers to this component, so displays and save
           // data of this object are updated even if the static handle points elsewhere.
           AccountManager instance = this;
           var oldCoins = _coins;
           if(oldCoins > value) {
                 AchievementManager.Instance().Notify(AchievementTypes.Collection, "spendCoins", oldCoins - value);
           }
           UnityEngine.Debug.Log("setting coins to: " +  value);
           _coins = value;
           instance.UpdateCurrencyDisplays();
           instance.Save(TYPE_TO_SAVE.COINS);
        }
    }
    /// <summary>
    /// gadgetInventory is the map GiveAllGadgets walks when it writes the numbered gadget save
    /// keys.
    /// </summary>
    public Dictionary<string, InventoryItemInfo> gadgetInventory = new Dictionary<string, InventoryItemInfo>();
    public Dictionary<string, InventoryItemInfo> shellraiserInventory = new Dictionary<string, InventoryItemInfo>();
    public Dictionary<string, InventoryItemInfo> caseyBikeInventory = new Dictionary<string, InventoryItemInfo>();

    private int _ooze;
    /// <summary>
    /// Unlike Coins, no achievement is notified on a decrease; any set refreshes the displays and
    /// writes "Ooze".
    /// </summary>
    public virtual int Ooze {
        get { return _ooze; }
        set {
            AccountManager instance = this;
            _ooze = value;
            instance.UpdateCurrencyDisplays();
            instance.Save(TYPE_TO_SAVE.OOZE);
        }
    }
    
    /// <summary>
    /// Maps a character mask name to its XP; it is null until Init or GetCharacterLevel parses it.
    /// GetCharacterLevel replaces it with a fresh parse of save data, so changes made through
    /// CharacterExperience must be written with SaveExperience before any level query.
    /// </summary>
    private Dictionary<string, int> characterExperience;
    public virtual Dictionary<string, int> CharacterExperience {
        get { return characterExperience; }
    }

    /// <summary>
    /// Looks up the challenging character by its enum name and yields 0 when that character has no
    /// entry yet.
    /// </summary>
    public virtual int CurrentCharacterExperience {
        get {
            int experience = 0;
            if(characterExperience.ContainsKey(ChallengeManager.Instance().ChallengingCharacter.ToString()))
                experience = characterExperience[ChallengeManager.Instance().ChallengingCharacter.ToString()];
            return experience;            
        }
    }
    /// <summary>
    /// Characters with no saved XP still count as level 1, and each GetCharacterLevel call
    /// re-parses the saved JSON.
    /// </summary>
    public virtual int CombinedLevel {
        get {
            int combined = 0;
            // None and All are not real characters and would add a level of 1 each through
            // GetCharacterLevel.
            foreach(SOLRALIOUpgradeStoreCharacterMask item in Enum.GetValues(typeof(SOLRALIOUpgradeStoreCharacterMask))) {
                if(item == SOLRALIOUpgradeStoreCharacterMask.None || item == SOLRALIOUpgradeStoreCharacterMask.All)
                    continue;
                combined += GetCharacterLevel(item);
            }
            return combined;
        }
    }
    /// <summary>
    /// Each IsLocked flag defaults to 1 when unsaved, so the sum is the number still locked among
    /// these seven; with two unlocked it is 5 and "unlockCharacters" receives 7 - 5 = 2.
    /// </summary>
    public virtual void UpdateCharacterUnlocks() {
        int lockedCharacters = 0;
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Don + "_IsLocked", 1);
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Leo + "_IsLocked", 1);
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Mike + "_IsLocked", 1);
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Raph + "_IsLocked", 1);
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.DogPound + "_IsLocked", 1);
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.April + "_IsLocked", 1);
        lockedCharacters += SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Casey + "_IsLocked", 1);
        // April's flag is read a second time here so "unlockApril" is sent whenever she is
        // unlocked, on every call.
        if(SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.April + "_IsLocked", 1) == 0)
            AchievementManager.Instance().Notify(AchievementTypes.Collection, "unlockApril");
        AchievementManager.Instance().Notify(AchievementTypes.Collection, "unlockCharacters", 7 - lockedCharacters, true);
        
    }
    public virtual void UnlockCharacter(SOLRALIOUpgradeStoreCharacterMask mask)
    {
        // The key is built from the enum name in the same format read in UpdateCharacterUnlocks,
        // which then re-sends the unlock counts.
        SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_" + mask + "_IsLocked", 0);
        UpdateCharacterUnlocks();

    }

    /// <summary>
    /// Stays 1 until Init finds the highest consecutive level key.
    /// </summary>
    private int maxLevel = 1;
    public virtual int MaxLevel { get { return maxLevel; } }

    /// <summary>
    /// Instance() returns null for any caller that runs before this.
    /// </summary>
    public virtual void Awake() {
        instance = this;
    }
    public virtual void Init() {
        int curLevel = 1;
        string formattedStringLevel = "01";

        // The "{}" default makes a first run parse to an empty map instead of failing.
        string unformattedCharacterExperience = SaveDataManager.Instance.GetSavedString("CharacterExperience", "{}");
        UnityEngine.Debug.Log("OUR CHARACTER EXPERIANCE " + unformattedCharacterExperience);
        characterExperience = LitJson.JsonMapper.ToObject<Dictionary<string, int>>(unformattedCharacterExperience);


        // Probes "level_01", "level_02", and so on until a key is missing; with level_01 to
        // level_12 present, "level_13" fails and maxLevel is 12. A gap ends the count early, and
        // if level_01 is absent maxLevel stays 1.
        while (GameDataManager.Instance().levelsData.ContainsKey("level_" + formattedStringLevel)) {
            maxLevel = curLevel;
            curLevel++;
            formattedStringLevel = curLevel >= 10 ? curLevel.ToString() : "0" + curLevel.ToString();
        }

        // While this flag is still 0, starting coins and ooze come from integerConstants and are
        // flushed to disk; the flag is only read in this file.
        if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0) {
            SaveDataManager.Instance.SetSavedInt("Coins", GameDataManager.Instance().integerConstants["STARTING_COINS"]);
            UnityEngine.Debug.Log("SETTING COINGS? TO " + SaveDataManager.Instance.GetSavedInt("Coins") + " SHOULD HAVE BEEN " + GameDataManager.Instance().integerConstants["STARTING_COINS"]);
            _coins = GameDataManager.Instance().integerConstants["STARTING_COINS"];

            SaveDataManager.Instance.SetSavedInt("Ooze", GameDataManager.Instance().integerConstants["STARTING_OOZE"]);
            _ooze = GameDataManager.Instance().integerConstants["STARTING_OOZE"];

            SaveToDisk();
        }
        // The backing fields are loaded directly, so no spendCoins notification, display refresh
        // or save happens during load; this also overwrites the values seeded above with what save
        // data returns.
        _coins = SaveDataManager.Instance.GetSavedInt("Coins");
        _ooze = SaveDataManager.Instance.GetSavedInt("Ooze");
        UpdateCharacterUnlocks();

        UpdatePendingRewards();
    }
    public virtual void UpdatePendingRewards() {
       
    }
    /// <summary>
    /// Registering the same display twice makes it receive two updates, and each UnRegister removes
    /// one occurrence.
    /// </summary>
    List<CurrencyDisplay> currencyDisplays = new List<CurrencyDisplay>();

    public virtual void RegisterCurrencyDisplay(CurrencyDisplay currencyDisplay) {
        currencyDisplays.Add(currencyDisplay);
    }
    public virtual void UnRegisterCurrencyDisplay(CurrencyDisplay currencyDisplay) {
        currencyDisplays.Remove(currencyDisplay);
    }

    /// <summary>
    /// Runs on every Coins or Ooze set, before the new value is written to save data.
    /// </summary>
    void UpdateCurrencyDisplays() {
        foreach (CurrencyDisplay display in currencyDisplays) {
            display.OnCurrencyUpdate();
        }
    }

    /// <summary>
    /// Chooses which value Save writes; XP is reached only through SaveExperience.
    /// </summary>
    [Serializable]
    enum TYPE_TO_SAVE { COINS, OOZE, XP }
    /// <summary>
    /// Every active PickUpItem challenge keyed "pizza" advances by count, but "collectPizza" is
    /// notified once per call whatever the count.
    /// </summary>
    public virtual void AddPizza(int count) {
        foreach (Challenge challenge in ChallengeManager.Instance().ActiveChallengeList) {
            if (challenge.ChallengeType == ChallengeTypes.PickUpItem && challenge.KeyValue == "pizza") {
                ChallengeManager.Instance().Progress(challenge.id, count);
            }
        }

        AchievementManager.Instance().Notify(AchievementTypes.Collection, "collectPizza");

        // The particle is skipped when no van exists, so this also works outside a run.
        if(VanController.Instance != null)
            VanController.Instance.playPizzaParticle();
        
        // Adds to the saved running pizza total rather than to a field of this class.
        SaveDataManager.Instance.SetSavedInt("Pizza", SaveDataManager.Instance.GetSavedInt("Pizza") + count);

    }

    /// <summary>
    /// Writes only into SaveDataManager; nothing reaches disk until SaveToDisk.
    /// </summary>
    void Save(TYPE_TO_SAVE typeToSave) {
        switch (typeToSave) {
            case TYPE_TO_SAVE.COINS:
                SaveDataManager.Instance.SetSavedInt("Coins", _coins);
                break;
            case TYPE_TO_SAVE.OOZE:
                SaveDataManager.Instance.SetSavedInt("Ooze", _ooze);
                break;

            case TYPE_TO_SAVE.XP:
                // Serialized as JSON in the same format Init and GetCharacterLevel parse.
                SaveDataManager.Instance.SetSavedString("CharacterExperience", LitJson.JsonMapper.ToJson(characterExperience));
                UnityEngine.Debug.Log("IS CHAR EX NULL ? " + LitJson.JsonMapper.ToJson(characterExperience));
                break;
        }
    }

    public virtual void SaveExperience() {
        AccountManager instance = this;
        instance.Save(TYPE_TO_SAVE.XP);
    }
    /// <summary>
    /// Example with level_01 {xp 0, level 1}, level_02 {100, 2}, level_03 {250, 3}: XP 180 passes
    /// levels 1 and 2, stops at level_03 because 180 &lt; 250, and returns 3 - 1 = 2; XP of exactly
    /// 100 returns 2 through the equality branch. The walk requires keys level_01 up to level_Count
    /// to all exist.
    /// </summary>
    public virtual int GetCharacterLevel(SOLRALIOUpgradeStoreCharacterMask characterMask)
    {
        int characterLevel = 1;
        // Re-reads the saved JSON on every call, replacing the in-memory map.
        characterExperience = LitJson.JsonMapper.ToObject<Dictionary<string, int>>(SaveDataManager.Instance.GetSavedString("CharacterExperience", "{}"));
        if (characterExperience.ContainsKey(characterMask.ToString()))
        {
            int currentXP = characterExperience[characterMask.ToString()];
            string formattedStringMaxLevel = maxLevel >= 10 ? maxLevel.ToString() : "0" + maxLevel.ToString();
            // Clamping to the top level's requirement means XP beyond it matches that entry
            // exactly and returns the top characterLevel.
            currentXP = (int)UnityEngine.Mathf.Clamp(currentXP, 0, GameDataManager.Instance().levelsData["level_" + formattedStringMaxLevel].xpRequired);
            for (int i = 0; i < GameDataManager.Instance().levelsData.Values.Count; i++)
            {
                string formattedStringLevel = i + 1 >= 10 ? (i + 1).ToString() : "0" + (i + 1).ToString();
                int nextLevelXP = GameDataManager.Instance().levelsData["level_" + formattedStringLevel].xpRequired;
                if (currentXP < nextLevelXP)
                {
                    characterLevel = GameDataManager.Instance().levelsData["level_" + formattedStringLevel].characterLevel - 1;
                    // Keeps the result at least 1 when XP falls below the first entry's
                    // requirement.
                    characterLevel = (int)UnityEngine.Mathf.Max(1, characterLevel);
                    break;
                }
                else if (currentXP == nextLevelXP)
                {
                    characterLevel = GameDataManager.Instance().levelsData["level_" + formattedStringLevel].characterLevel;
                    break;
                }

            }

        }
        return characterLevel;
    }

    /// <summary>
    /// Uses the level as the key number, so a request past maxLevel returns the top level's
    /// requirement.
    /// </summary>
    public virtual int GetXpForLevel(int level) {
        level = (int)UnityEngine.Mathf.Clamp(level, 0, maxLevel);
        string formattedStringLevel = level >= 10 ? level.ToString() : "0" + level.ToString();
        return GameDataManager.Instance().levelsData["level_" + formattedStringLevel].xpRequired;
    }
    /// <summary>
    /// GetCharacterLevel runs first and refreshes characterExperience, so the XP read below matches
    /// the level used. With the example table and XP 180: level 2, current 100, span 250 - 100 =
    /// 150, delta 80, progress about 0.53.
    /// </summary>
    public virtual float GetCharacterLevelProgress(SOLRALIOUpgradeStoreCharacterMask characterMask) {
        int level = GetCharacterLevel(characterMask);
        float xpForCurrentLevel = GetXpForLevel(level);
        // At maxLevel, level + 1 clamps back to maxLevel, so the span falls to the floor of 1.
        float xpForNextLevel = UnityEngine.Mathf.Max(1f, GetXpForLevel(level + 1) - xpForCurrentLevel);
        int characterXP = characterExperience.ContainsKey(characterMask.ToString()) ? characterExperience[characterMask.ToString()] : 0;
        float xpForCurrentLevelWithDelta = UnityEngine.Mathf.Max(1f, characterXP - xpForCurrentLevel);

        // When the delta equals the whole span below maxLevel, 0 is returned instead of 1.
        float progress = (xpForCurrentLevelWithDelta == xpForNextLevel && level < maxLevel) ? 0 : xpForCurrentLevelWithDelta / xpForNextLevel;
        
        return progress;

    }
    public virtual void StoreDelayedPlayHavenRewards(string rewardName) {
    }
    /// <summary>
    /// Adds the four Shellraiser enhancement IDs and calls Serialize only when asked, so a caller
    /// granting several groups can serialize once.
    /// </summary>
    public virtual void GiveAllShellRaiserEnhancements(SOLRALIOCharacterInfo charInfo, bool serialize)
    {
        charInfo.AddItemToInventory("ENHANCEMENT_SHELLRAISER1", false);
        charInfo.AddItemToInventory("ENHANCEMENT_SHELLRAISER2", false);
        charInfo.AddItemToInventory("ENHANCEMENT_SHELLRAISER3", false);
        charInfo.AddItemToInventory("ENHANCEMENT_SHELLRAISER4", false);
        if (serialize)
            charInfo.Serialize();
    }

    /// <summary>
    /// Same pattern as the Shellraiser grant, for the four Casey bike enhancement IDs.
    /// </summary>
    public virtual void GiveAllCaseyBikeEnhancements(SOLRALIOCharacterInfo charInfo, bool serialize)
    {
        charInfo.AddItemToInventory("ENHANCEMENT_CASEYBIKE1", false);
        charInfo.AddItemToInventory("ENHANCEMENT_CASEYBIKE2", false);
        charInfo.AddItemToInventory("ENHANCEMENT_CASEYBIKE3", false);
        charInfo.AddItemToInventory("ENHANCEMENT_CASEYBIKE4", false);
        if (serialize)
            charInfo.Serialize();
    }

    /// <summary>
    /// Adds all five gadgets with a stack count of 0, then writes this component's gadgetInventory,
    /// not charInfo's, to numbered save keys; Serialize is not called here.
    /// </summary>
    public virtual void GiveAllGadgets(SOLRALIOCharacterInfo charInfo)
    {
        UnityEngine.Debug.Log("GIVING ALL GADGETS " + charInfo);
        charInfo.AddItemToInventory("GADGET_LASER", false);
        charInfo.SetStackCount("GADGET_LASER", 0, false);
        charInfo.AddItemToInventory("GADGET_SHIELD", false);
        charInfo.SetStackCount("GADGET_SHIELD", 0, false);
        charInfo.AddItemToInventory("GADGET_PIZZACATCHER", false);
        charInfo.SetStackCount("GADGET_PIZZACATCHER", 0, false);
        charInfo.AddItemToInventory("GADGET_COINMULTIPLIER", false);
        charInfo.SetStackCount("GADGET_COINMULTIPLIER", 0, false);
        charInfo.AddItemToInventory("GADGET_SMOKEBOMB", false);
        charInfo.SetStackCount("GADGET_SMOKEBOMB", 0, false);

        int itemCount = 0;
        // The index advances only for non-null items, so the saved keys stay contiguous from 0 to
        // count - 1.
        foreach (InventoryItemInfo item in gadgetInventory.Values)
        {
            if (item != null)
            {
                SaveDataManager.Instance.SetSavedString("SOLRALIOCharacterInfo_" + "gadget" + "_itemid" + itemCount, item.itemID);
                SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_" + "gadget" + "_equipped" + itemCount, (item.equipped) ? 1 : 0);
                SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_" + "gadget" + "_stackCount" + itemCount, item.stackCount);
                SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_" + "gadget" + "_level" + itemCount, item.level);
                itemCount++;
            }
        }

        // The count is written last, after every numbered entry it describes.
        SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterInfo_" + "gadget" + "_itemcount", itemCount);

    }
    /// <summary>
    /// Casey receives five enhancements and the other listed characters four; a mask not listed
    /// adds nothing but still serializes when asked.
    /// </summary>
    public virtual void GiveAllEnhancements(SOLRALIOCharacterInfo charInfo, bool serialize)
    {
        switch (charInfo.characterMask)
        {
            case SOLRALIOUpgradeStoreCharacterMask.Don:
                charInfo.AddItemToInventory("ENHANCEMENT_DON1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_DON2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_DON3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_DON4", false);
                break;
            case SOLRALIOUpgradeStoreCharacterMask.Mike:
                charInfo.AddItemToInventory("ENHANCEMENT_MIKE1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_MIKE2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_MIKE3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_MIKE4", false);
                break;
            case SOLRALIOUpgradeStoreCharacterMask.Raph:
                charInfo.AddItemToInventory("ENHANCEMENT_RAPH1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_RAPH2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_RAPH3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_RAPH4", false);
                break;
            case SOLRALIOUpgradeStoreCharacterMask.Leo:
                charInfo.AddItemToInventory("ENHANCEMENT_LEO1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_LEO2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_LEO3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_LEO4", false);
                break;
            case SOLRALIOUpgradeStoreCharacterMask.April:
                charInfo.AddItemToInventory("ENHANCEMENT_APRIL1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_APRIL2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_APRIL3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_APRIL4", false);
                break;
            case SOLRALIOUpgradeStoreCharacterMask.DogPound:
                charInfo.AddItemToInventory("ENHANCEMENT_DOGPOUND1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_DOGPOUND2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_DOGPOUND3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_DOGPOUND4", false);
                break;
            case SOLRALIOUpgradeStoreCharacterMask.Casey:
                charInfo.AddItemToInventory("ENHANCEMENT_CASEY1", false);
                charInfo.AddItemToInventory("ENHANCEMENT_CASEY2", false);
                charInfo.AddItemToInventory("ENHANCEMENT_CASEY3", false);
                charInfo.AddItemToInventory("ENHANCEMENT_CASEY4", false);
                charInfo.AddItemToInventory("ENHANCEMENT_CASEY5", false);
                break;
        }

        if(serialize)
            charInfo.Serialize();
    }
    public virtual void SaveToDisk() {
        SaveDataManager.Instance.Save();
    }
    /// <summary>
    /// Unity calls this on pause, so pending save data is flushed when the app is backgrounded.
    /// </summary>
    public virtual void OnApplicationPause() {
        SaveToDisk();
    }
    /// <summary>
    /// With a loot group, one item is picked by weight and its amount is read from integerConstants
    /// using the item string itself; without one, the fixed fallback below applies.
    /// </summary>
    public virtual void GiveLootGroupBasedAward(string ourLootGroup) {
       
        Analytics analytics = Analytics.GetInstance();

        if(ourLootGroup != null) { //get weights for lootgroup check
            List<float> weights = new List<float>();
            List<object> items = new List<object>();
            // Weights and items are added in the same order, so index i of each list refers to the
            // same entry.
            foreach(LootGroup lootGroup in GameDataManager.Instance().lootGroups[ourLootGroup]) {
                weights.Add(lootGroup.weight);
                items.Add(lootGroup.item);
            }
            string lootGroupItem = ComplexGuiUtilities.GetWeightedSelection(weights, items) as string;

            if (lootGroupItem != null && lootGroupItem != string.Empty) {
                // The substring checks run in order COIN, MUTAGEN, PIZZA, so an item containing
                // more than one is treated as the first matched.
                if (lootGroupItem.IndexOf("COIN") >= 0) {
                    // The integer Range gives 0 to 99 and the test is <=, so a chance constant of
                    // 10 succeeds on 11 of the 100 outcomes.
                    int randomCoinChance = UnityEngine.Random.Range(0, 100);
                    int coinMultiAmount;
                    coinMultiAmount = GameDataManager.Instance().integerConstants[lootGroupItem];

                    if (PlayerDataFunctions.GetPlayerObject().GetComponent<PlayerDataFunctions>().animationTarget.gameObject.transform.name == "April" && randomCoinChance <= GameDataManager.Instance().integerConstants["APRIL_BONUS_COIN_CHANCE"]) {
                        //add extra coins if its april character
                        coinMultiAmount = (int)(coinMultiAmount * (1 + GameDataManager.Instance().floatConstants["APRIL_BONUS_COIN_AMOUNT"]));
                        PlayerDataFunctions.instance.playAprilCoinParticle();

                    }

                    if(PlayerController.Instance != null)
                        coinMultiAmount = coinMultiAmount * PlayerController.Instance.enemy_coins_modifier;
                    
                    PlayerDataFunctions.instance.StartCoinMultiBonus(coinMultiAmount);

                    analytics = Analytics.GetInstance();
                    if(analytics != null) {
                        Analytics.CoinsEarnedEnemies += coinMultiAmount;
                        Analytics.stageCoins += coinMultiAmount;
                    }
                } else if (lootGroupItem.IndexOf("MUTAGEN") >= 0) {
                    PlayerDataFunctions.instance.StartOozeMultiBonus(GameDataManager.Instance().integerConstants[lootGroupItem]);
                    if(analytics != null) {
                        Analytics.mutagenPickedUp += GameDataManager.Instance().integerConstants[lootGroupItem];
                    }
                } else if (lootGroupItem.IndexOf("PIZZA") >= 0) {
                    // The pizza is counted twice on purpose of scope: in the run's ScoreManager
                    // food count and, through AddPizza on the static instance, in the saved total
                    // and challenges.
                    PlayerDataFunctions.GetPlayerObject().GetComponent<ScoreManager>().foodCount = PlayerDataFunctions.GetPlayerObject().GetComponent<ScoreManager>().foodCount + GameDataManager.Instance().integerConstants[lootGroupItem];
                    instance.AddPizza(GameDataManager.Instance().integerConstants[lootGroupItem]);

                    analytics = Analytics.GetInstance();
                    if(analytics != null) {
                        Analytics.PizzaEarnedDuringRun += GameDataManager.Instance().integerConstants[lootGroupItem];
                        Analytics.pizzaPickedUp += GameDataManager.Instance().integerConstants[lootGroupItem];
                    }
                }
            }

        } else {
            // The float Range includes 1, and values up to 0.2 give one ooze; anything higher
            // gives four coins.
            float randomChance = UnityEngine.Random.Range(0f, 1f);
            if(randomChance <= 0.2f) {
                PlayerDataFunctions.instance.StartOozeMultiBonus(1);

            } else {
                int coinCount = 4;
                PlayerDataFunctions.instance.StartCoinMultiBonus(coinCount);
                analytics = Analytics.GetInstance();
                if(analytics != null) Analytics.CoinsEarnedEnemies += coinCount;

            }
        }

    }



}
