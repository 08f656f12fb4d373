/*
 * Builds the game's definition tables from JSON text shipped under Resources, one text per public
 * string field of DefinitionResponse, for the rest of the game to query. Load fills a
 * DefinitionResponse by reflection, and ParseDefinitions hands each set to its own parser. Every
 * parser except ParseObjectGroups swaps its table for a new empty one before filling it, so a
 * reload never mixes old and new entries. The Get readers at the bottom turn missing or null
 * fields into null, 0, false or the enum default. GetNextMarkovState and
 * GetLinearInterpolationForConstant read the parsed tables, so they need a finished Load first,
 * and everything is reached through the shared Instance().
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;
using UnityEngine;

/// <summary>
/// Holds the game's definition data. Load reads one TextAsset per field of DefinitionResponse from
/// Resources/Definitions/&lt;SetName&gt; (the text a server would send for that set), parses each
/// set into the tables below, then calls its callback and sends OnGameDataLoaded to every
/// completion subscriber.
/// </summary>
[Serializable]
public class GameDataManager
{
    /// <summary>
    /// Resources.Load resolves this relative to a Resources folder, and the set name is appended
    /// directly, so the trailing slash must stay.
    /// </summary>
    private const string DEFINITIONS_PATH = "Definitions/";

    /// <summary>
    /// Created on the first Instance() call; that one object holds every table for the rest of the
    /// run.
    /// </summary>
    private static GameDataManager instance;

    /// <summary>
    /// loadStarted is set when Load begins and is never cleared here; loaded goes false at the
    /// start of each Load and true only after every table is rebuilt.
    /// </summary>
    private bool loadStarted = false;
    private bool loaded = false;

    /// <summary>Objects told OnGameDataLoaded when a load finishes; the list is emptied then.</summary>
    public List<GameObject> completionSubscribers = new List<GameObject>();

    /// <summary>
    /// Filled from the Constants set's "floats", "integers" and "strings" objects, each a flat map
    /// from key to value.
    /// </summary>
    public Dictionary<string, float> floatConstants = new Dictionary<string, float>();
    public Dictionary<string, int> integerConstants = new Dictionary<string, int>();
    public Dictionary<string, string> stringConstants = new Dictionary<string, string>();
    /// <summary>Interpolation points per key: difficulty level to value, ascending.</summary>
    private Dictionary<string, SortedDictionary<int, float>> interpolationConstants = new Dictionary<string, SortedDictionary<int, float>>();
    /// <summary>Per chain, per state: the next states with their weights.</summary>
    private Dictionary<string, Dictionary<string, Dictionary<string, float>>> markovChains = new Dictionary<string, Dictionary<string, Dictionary<string, float>>>();

    /// <summary>
    /// Keyed by item id; when two entries share an id, the later one in the array replaces the
    /// earlier.
    /// </summary>
    public Dictionary<string, UpgradeStoreItemData> storeData = new Dictionary<string, UpgradeStoreItemData>();
    /// <summary>Keyed by referenceID followed by the level, e.g. "leoClimb2".</summary>
    public Dictionary<string, EnhancementData> enhancementData = new Dictionary<string, EnhancementData>();
    /// <summary>
    /// Group name to its weighted items, in the order the set lists them.
    /// </summary>
    public Dictionary<string, List<LootGroup>> lootGroups = new Dictionary<string, List<LootGroup>>();
    /// <summary>Keyed "level_01", "level_02", …</summary>
    public Dictionary<string, LevelData> levelsData = new Dictionary<string, LevelData>();
    /// <summary>
    /// Keyed by sheet id; each EnemyData holds its values per integer level.
    /// </summary>
    public Dictionary<string, EnemyData> enemiesData = new Dictionary<string, EnemyData>();
    public Dictionary<string, ObstacleData> obstaclesData = new Dictionary<string, ObstacleData>();
    public Dictionary<string, ChallengeData> challengesData = new Dictionary<string, ChallengeData>();
    public Dictionary<string, AchievementData> achievementsData = new Dictionary<string, AchievementData>();
    /// <summary>Keyed by difficulty level.</summary>
    public Dictionary<int, List<HoverEnemyFrequency>> hoverEnemyFrequencies = new Dictionary<int, List<HoverEnemyFrequency>>();
    /// <summary>Attack type ("MINE", "LASER", "SMASH"), then level, then the weighted variants.</summary>
    public Dictionary<string, Dictionary<int, List<BossSequence>>> bossAttacks = new Dictionary<string, Dictionary<int, List<BossSequence>>>();
    /// <summary>
    /// ParsePatterns sends each pattern to one of these three lists by its "kind".
    /// </summary>
    public List<PatternData> patternDataList = new List<PatternData>();
    public List<PatternData> airPatternList = new List<PatternData>();
    public List<PatternData> tutorialPatternList = new List<PatternData>();
    /// <summary>
    /// Tutorial steps in the order of the Tutorials array.
    /// </summary>
    public List<TutorialData> tutorialDataList = new List<TutorialData>();
    /// <summary>Group name to its MapObjectData choices; mapObjectWeights holds their weights in the same order.</summary>
    public Dictionary<string, List<object>> mapObjectGroups = new Dictionary<string, List<object>>();
    /// <summary>
    /// Index i here is the weight of mapObjectGroups[group][i]; ParseObjectGroups adds to both
    /// lists together so they stay aligned.
    /// </summary>
    public Dictionary<string, List<float>> mapObjectWeights = new Dictionary<string, List<float>>();

    /// <summary>
    /// Set only inside the BundleDownloader callbacks, so these stay null until a callback has run.
    /// </summary>
    public AssetBundle loadedSoundBundle;
    public string loadedSoundBundleName;
    public AssetBundle loadedVOSoundBundle;
    public string loadedVOSoundBundleName;

    /// <summary>
    /// Lazy singleton: the first call creates the manager and later calls return the same object.
    /// </summary>
    public static GameDataManager Instance()
    {
        if (instance == null)
            instance = new GameDataManager();
        return instance;
    }

    public virtual bool IsLoaded()
    {
        return loaded;
    }

    public virtual bool IsLoadStarted()
    {
        return loadStarted;
    }

    /// <summary>
    /// Reads every definition set and rebuilds all tables from them. A set whose file is missing
    /// is logged and leaves its tables empty.
    /// </summary>
    public virtual void Load(Action callback)
    {
        loadStarted = true;
        loaded = false;

        DefinitionResponse definitions = new DefinitionResponse();
        // Field names double as resource names, so a field Boosts loads "Definitions/Boosts";
        // renaming a DefinitionResponse field changes which file is read.
        foreach (FieldInfo field in typeof(DefinitionResponse).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only string fields carry set text; fields of any other type are left alone.
            if (field.FieldType != typeof(string))
                continue;
            // The as cast yields null both when nothing exists at that path and when the resource
            // is not a TextAsset, and the two cases are logged the same way.
            TextAsset asset = Resources.Load(DEFINITIONS_PATH + field.Name) as TextAsset;
            if (asset == null)
            {
                Debug.LogError("GameDataManager: no definition set " + DEFINITIONS_PATH + field.Name);
                // The field keeps whatever value DefinitionResponse gave it; if that is null or
                // empty, Parse returns null and this set's tables come out empty.
                continue;
            }
            field.SetValue(definitions, asset.text);
        }

        // No exception is caught, so malformed JSON or a bad number or enum name ends Load here:
        // loaded stays false, and neither the callback nor the subscribers are told.
        ParseDefinitions(definitions);

        loaded = true;
        Debug.Log("GameDataManager: game data loaded");

        // The callback runs before any subscriber gets OnGameDataLoaded.
        if (callback != null)
            callback();

        // The list is copied and cleared before any message goes out. A subscriber that registers
        // again inside OnGameDataLoaded therefore waits for the next load and does not change the
        // list being walked.
        List<GameObject> subscribers = new List<GameObject>(completionSubscribers);
        completionSubscribers.Clear();
        foreach (GameObject subscriber in subscribers)
        {
            // A destroyed GameObject compares equal to null and is skipped. With default options,
            // SendMessage logs an error when no component on the object has OnGameDataLoaded.
            if (subscriber != null)
                subscriber.SendMessage("OnGameDataLoaded");
        }
    }

    /// <summary>Fills every table from the sets of a DefinitionResponse, replacing what was there.</summary>
    private void ParseDefinitions(DefinitionResponse response)
    {
        // Each set is parsed on its own, except that patterns need both Patterns and
        // PatternDetails and the two group sets share one pair of tables.
        ParseConstants(Parse(response.Constants));
        ParseInterpolationConstants(Parse(response.InterpolationConstants));
        ParseMarkovChains(Parse(response.MarkovChains));
        ParseStoreData(Parse(response.StoreData));
        ParseBoosts(Parse(response.Boosts));
        ParseLootGroups(Parse(response.LootGroups));
        ParseLeveling(Parse(response.Leveling));
        ParseEnemies(Parse(response.Enemies));
        ParseObstacles(Parse(response.Obstacles));
        ParseChallenges(Parse(response.Challenges));
        ParseAchievements(Parse(response.Achievements));
        ParseHoverEnemyFrequency(Parse(response.HoverEnemyFrequency));
        ParseBossSequences(Parse(response.BossSequences));
        ParsePatterns(Parse(response.Patterns), Parse(response.PatternDetails));
        ParseTutorials(Parse(response.Tutorials));
        // ObjectGroups and EnemyGroups both add to these tables, so they are reset once here
        // rather than inside ParseObjectGroups. If a group name appears in both sets, the
        // EnemyGroups version wins because it is parsed second.
        mapObjectGroups = new Dictionary<string, List<object>>();
        mapObjectWeights = new Dictionary<string, List<float>>();
        ParseObjectGroups(Parse(response.ObjectGroups));
        ParseObjectGroups(Parse(response.EnemyGroups));
    }

    /// <summary>
    /// Steps a Markov chain: draws the state that follows <paramref name="currentState"/> by the
    /// weights the MarkovChains set gives it.
    /// </summary>
    public virtual string GetNextMarkovState(string chainName, string currentState)
    {
        // An unknown chain name or state throws KeyNotFoundException from the dictionary lookup.
        Dictionary<string, float> transitions = markovChains[chainName][currentState];
        List<float> weights = new List<float>(transitions.Count);
        List<object> states = new List<object>(transitions.Count);
        foreach (KeyValuePair<string, float> transition in transitions)
        {
            states.Add(transition.Key);
            weights.Add(transition.Value);
        }
        // The states and weights lists were filled in the same loop, so index i of one matches
        // index i of the other.
        return ComplexGuiUtilities.GetWeightedSelection(weights, states) as string;
    }

    /// <summary>
    /// The value of an interpolation constant at a difficulty level: linear between the two
    /// nearest points of the InterpolationConstants set, and the end value outside them.
    /// </summary>
    public virtual float GetLinearInterpolationForConstant(string key, int level)
    {
        // Worked example with points {1: 10, 5: 30}. Level 3 passes 1, then meets 5 with a lower
        // point, so t = (3-1)/(5-1) = 0.5 and the result is 10 + 20*0.5 = 20. Level 0 returns 10
        // and level 7 returns 30. An unknown key throws KeyNotFoundException.
        SortedDictionary<int, float> points = interpolationConstants[key];
        bool hasLower = false;
        int lowerLevel = 0;
        float lowerValue = 0;
        // SortedDictionary walks the keys in ascending numeric order, which the lower-then-upper
        // logic below depends on.
        foreach (KeyValuePair<int, float> point in points)
        {
            if (point.Key == level)
                return point.Value;
            if (point.Key > level)
            {
                // The level is below the first point, so the lowest point's value is used.
                if (!hasLower)
                    return point.Value;
                // Both sides are cast to float before the division; integer division would make t
                // zero for every level strictly between two points.
                float t = (float)(level - lowerLevel) / (float)(point.Key - lowerLevel);
                return lowerValue + (point.Value - lowerValue) * t;
            }
            hasLower = true;
            lowerLevel = point.Key;
            lowerValue = point.Value;
        }
        // The level is above every point, so the last point's value is used; an empty point set
        // returns the initial 0.
        return lowerValue;
    }

    /// <summary>Loads the shared sound bundle TSGame plays its sounds and music from.</summary>
    public virtual void InitSoundBundle()
    {
        // The downloader's callback stores both the bundle and the name it reports.
        BundleDownloader.LoadBundle(Glb.soundBundle, delegate(string bundleName, AssetBundle bundle)
        {
            loadedSoundBundle = bundle;
            loadedSoundBundleName = bundleName;
        }, true);
    }

    /// <summary>Loads the bundle TSGame plays voice-over from.</summary>
    public virtual void InitVOSoundBundle()
    {
        BundleDownloader.LoadBundle(Glb.soundBundle, delegate(string bundleName, AssetBundle bundle)
        {
            loadedVOSoundBundle = bundle;
            loadedVOSoundBundleName = bundleName;
        }, true);
    }

    // ---------------------------------------------------------------------------------------
    // Parsing of the sets
    // ---------------------------------------------------------------------------------------

    private static JsonData Parse(string text)
    {
        // Null and empty text both give null, which every parser reads as "no data", leaving its
        // new table empty.
        return string.IsNullOrEmpty(text) ? null : JsonMapper.ToObject(text);
    }

    private void ParseConstants(JsonData data)
    {
        // New dictionaries are created instead of clearing the old ones, so code still holding a
        // reference to an old table keeps the old contents.
        floatConstants = new Dictionary<string, float>();
        integerConstants = new Dictionary<string, int>();
        stringConstants = new Dictionary<string, string>();
        if (data == null)
            return;
        if (data.ContainsKey("floats"))
            foreach (string key in data["floats"].Keys)
                floatConstants[key] = ToFloat(data["floats"][key]);
        if (data.ContainsKey("integers"))
            foreach (string key in data["integers"].Keys)
                integerConstants[key] = ToInt(data["integers"][key]);
        // The explicit string cast expects each value under "strings" to be a JSON string.
        if (data.ContainsKey("strings"))
            foreach (string key in data["strings"].Keys)
                stringConstants[key] = (string)data["strings"][key];
    }

    private void ParseInterpolationConstants(JsonData data)
    {
        interpolationConstants = new Dictionary<string, SortedDictionary<int, float>>();
        if (data == null)
            return;
        // Example: {"speed": {"1": 2.5, "10": 6}} gives speed the points 1→2.5 and 10→6. Level
        // keys are JSON object keys, so they are parsed from text. The SortedDictionary then
        // orders them numerically, placing 10 after 2, where text order would put "10" before "2".
        foreach (string key in data.Keys)
        {
            SortedDictionary<int, float> points = new SortedDictionary<int, float>();
            foreach (string level in data[key].Keys)
                points[ToInt(level)] = ToFloat(data[key][level]);
            interpolationConstants[key] = points;
        }
    }

    /// <summary>
    /// Expected shape: {chain: {state: {nextState: weight}}}; each inner object becomes one state's
    /// transition table.
    /// </summary>
    private void ParseMarkovChains(JsonData data)
    {
        markovChains = new Dictionary<string, Dictionary<string, Dictionary<string, float>>>();
        if (data == null)
            return;
        foreach (string chainName in data.Keys)
        {
            Dictionary<string, Dictionary<string, float>> chain = new Dictionary<string, Dictionary<string, float>>();
            foreach (string state in data[chainName].Keys)
            {
                Dictionary<string, float> transitions = new Dictionary<string, float>();
                foreach (string next in data[chainName][state].Keys)
                    transitions[next] = ToFloat(data[chainName][state][next]);
                chain[state] = transitions;
            }
            markovChains[chainName] = chain;
        }
    }

    private void ParseStoreData(JsonData data)
    {
        storeData = new Dictionary<string, UpgradeStoreItemData>();
        if (data == null)
            return;
        // StoreData is a JSON array of item objects.
        for (int i = 0; i < data.Count; i++)
        {
            JsonData entry = data[i];
            UpgradeStoreItemData item = new UpgradeStoreItemData();
            item.id = GetString(entry, "id");
            item.itemName = GetString(entry, "itemName");
            item.description = GetString(entry, "description");
            item.itemType = GetEnum<SOLRALIOUpgradeStoreItemType>(entry, "itemType");
            item.characters = GetEnum<SOLRALIOUpgradeStoreCharacterMask>(entry, "characters");
            item.buyPrice = GetString(entry, "buyPrice");
            item.amount = GetInt(entry, "amount");
            item.referenceID = GetString(entry, "referenceID");
            item.prerequisiteItemID = GetString(entry, "prerequisiteItemID");
            item.iconResourceName = GetString(entry, "iconResourceName");
            item.maxLevel = GetInt(entry, "maxLevel");
            item.maxStack = GetInt(entry, "maxStack");
            item.startingLevel = GetInt(entry, "startingLevel");
            item.requiredLevel = GetInt(entry, "requiredLevel");
            item.equippable = GetBool(entry, "equippable");
            item.shopVisible = GetBool(entry, "shopVisible");
            item.purchaseDate = GetString(entry, "purchaseDate");
            // Every entry needs an id, because a missing one gives a null key and the dictionary
            // indexer throws on null.
            storeData[item.id] = item;
        }
    }

    private void ParseBoosts(JsonData data)
    {
        enhancementData = new Dictionary<string, EnhancementData>();
        if (data == null)
            return;
        for (int i = 0; i < data.Count; i++)
        {
            JsonData entry = data[i];
            EnhancementData enhancement = new EnhancementData();
            enhancement.referenceID = GetString(entry, "referenceID");
            enhancement.level = GetInt(entry, "level");
            enhancement.title = GetString(entry, "title");
            enhancement.description = GetString(entry, "description");
            enhancement.boostType = GetEnum<BoostType>(entry, "boostType");
            enhancement.effectValue = GetFloat(entry, "effectValue");
            enhancement.lvlReq = GetInt(entry, "lvlReq");
            enhancement.costCoins = GetString(entry, "costCoins");
            // The int is appended as text, e.g. "leoClimb" + 2 gives "leoClimb2"; an entry with no
            // level reads as 0 and lands under "leoClimb0".
            enhancementData[enhancement.referenceID + enhancement.level] = enhancement;
        }
    }

    private void ParseLootGroups(JsonData data)
    {
        lootGroups = new Dictionary<string, List<LootGroup>>();
        if (data == null)
            return;
        foreach (string groupName in data.Keys)
        {
            List<LootGroup> group = new List<LootGroup>();
            JsonData entries = data[groupName];
            // Each group is a JSON array of {item, weight} objects, kept in file order.
            for (int i = 0; i < entries.Count; i++)
            {
                LootGroup loot = new LootGroup();
                loot.item = GetString(entries[i], "item");
                loot.weight = GetFloat(entries[i], "weight");
                group.Add(loot);
            }
            lootGroups[groupName] = group;
        }
    }

    private void ParseLeveling(JsonData data)
    {
        levelsData = new Dictionary<string, LevelData>();
        if (data == null)
            return;
        foreach (string key in data.Keys)
        {
            LevelData level = new LevelData();
            level.xpRequired = GetInt(data[key], "xpRequired");
            level.characterLevel = GetInt(data[key], "characterLevel");
            levelsData[key] = level;
        }
    }

    private void ParseEnemies(JsonData data)
    {
        enemiesData = new Dictionary<string, EnemyData>();
        if (data == null)
            return;
        foreach (string sheetId in data.Keys)
        {
            EnemyData enemy = new EnemyData();
            // Each sheet object maps level text to that level's values.
            JsonData levels = data[sheetId];
            foreach (string level in levels.Keys)
            {
                JsonData entry = levels[level];
                EnemyData.LevelValues values = new EnemyData.LevelValues();
                values.health = GetFloat(entry, "health");
                values.damage = GetFloat(entry, "damage");
                values.lootGroupID = GetString(entry, "lootGroupID");
                values.numberOfAttacks = GetInt(entry, "numberOfAttacks");
                values.timeBetweenAttacks = GetFloat(entry, "timeBetweenAttacks");
                values.attackFlyTime = GetFloat(entry, "attackFlyTime");
                values.targetRange = GetFloat(entry, "targetRange");
                values.losingGripTime = GetFloat(entry, "losingGripTime");
                // A level key that is not integer text makes int.Parse throw FormatException.
                enemy.levels[ToInt(level)] = values;
            }
            enemiesData[sheetId] = enemy;
        }
    }

    private void ParseObstacles(JsonData data)
    {
        obstaclesData = new Dictionary<string, ObstacleData>();
        if (data == null)
            return;
        foreach (string sheetId in data.Keys)
        {
            JsonData entry = data[sheetId];
            ObstacleData obstacle = new ObstacleData();
            obstacle.blocking = GetBool(entry, "blocking");
            obstacle.isPit = GetBool(entry, "isPit");
            obstacle.damage = GetFloat(entry, "damage");
            obstacle.hitPoints = GetFloat(entry, "hitPoints");
            obstacle.isInvulnerable = GetBool(entry, "isInvulnerable");
            obstacle.targetable = GetBool(entry, "targetable");
            obstacle.showsTarget = GetBool(entry, "showsTarget");
            obstacle.targetRange = GetFloat(entry, "targetRange");
            // Missing fields come out as false, 0 or the enum's default, through the readers
            // below.
            obstacle.material = GetEnum<ObstacleData.ObstacleMaterial>(entry, "material");
            obstaclesData[sheetId] = obstacle;
        }
    }

    private void ParseChallenges(JsonData data)
    {
        challengesData = new Dictionary<string, ChallengeData>();
        if (data == null)
            return;
        for (int i = 0; i < data.Count; i++)
        {
            JsonData entry = data[i];
            ChallengeData challenge = new ChallengeData();
            challenge.id = GetString(entry, "id");
            challenge.title = GetString(entry, "title");
            challenge.description = GetString(entry, "description");
            challenge.challengeType = GetEnum<ChallengeTypes>(entry, "challengeType");
            challenge.keyValue = GetString(entry, "keyValue");
            challenge.minCount = GetFloat(entry, "minCount");
            challenge.maxCount = GetFloat(entry, "maxCount");
            challenge.roundFactor = GetFloat(entry, "roundFactor");
            challenge.minCombinedLevel = GetInt(entry, "minCombinedLevel");
            challenge.weight = GetFloat(entry, "weight");
            challenge.requiredCharacter = GetEnum<SOLRALIOUpgradeStoreCharacterMask>(entry, "requiredCharacter");
            challenge.isRandomCharacter = GetBool(entry, "isRandomCharacter");
            challenge.singleRun = GetBool(entry, "singleRun");
            challenge.oneTimeChallenge = GetBool(entry, "oneTimeChallenge");
            challenge.coinReward = GetInt(entry, "coinReward");
            challenge.oozeReward = GetInt(entry, "oozeReward");
            challenge.xpReward = GetInt(entry, "xpReward");
            challengesData[challenge.id] = challenge;
        }
    }

    private void ParseAchievements(JsonData data)
    {
        achievementsData = new Dictionary<string, AchievementData>();
        if (data == null)
            return;
        for (int i = 0; i < data.Count; i++)
        {
            JsonData entry = data[i];
            AchievementData achievement = new AchievementData();
            achievement.id = GetString(entry, "id");
            achievement.title = GetString(entry, "title");
            achievement.description = GetString(entry, "description");
            achievement.achievementType = GetEnum<AchievementTypes>(entry, "achievementType");
            achievement.keyValue = GetString(entry, "keyValue");
            achievement.countNeeded = GetInt(entry, "countNeeded");
            achievement.singleRun = GetBool(entry, "singleRun");
            achievement.groupID = GetString(entry, "groupID");
            achievement.tier = GetInt(entry, "tier");
            achievement.coinReward = GetInt(entry, "coinReward");
            achievement.oozeReward = GetInt(entry, "oozeReward");
            achievementsData[achievement.id] = achievement;
        }
    }

    private void ParseHoverEnemyFrequency(JsonData data)
    {
        hoverEnemyFrequencies = new Dictionary<int, List<HoverEnemyFrequency>>();
        if (data == null)
            return;
        foreach (string level in data.Keys)
        {
            List<HoverEnemyFrequency> entries = new List<HoverEnemyFrequency>();
            for (int i = 0; i < data[level].Count; i++)
            {
                HoverEnemyFrequency frequency = new HoverEnemyFrequency();
                // The JSON key numberOfEnemies fills the field numberOfEnemeis; the key in the
                // data must keep the spelling used here.
                frequency.numberOfEnemeis = GetInt(data[level][i], "numberOfEnemies");
                frequency.weight = GetFloat(data[level][i], "weight");
                entries.Add(frequency);
            }
            hoverEnemyFrequencies[ToInt(level)] = entries;
        }
    }

    private void ParseBossSequences(JsonData data)
    {
        bossAttacks = new Dictionary<string, Dictionary<int, List<BossSequence>>>();
        if (data == null)
            return;
        foreach (string attackType in data.Keys)
        {
            Dictionary<int, List<BossSequence>> byLevel = new Dictionary<int, List<BossSequence>>();
            foreach (string level in data[attackType].Keys)
            {
                // Each level holds an array of weighted attack variants.
                JsonData entries = data[attackType][level];
                List<BossSequence> sequences = new List<BossSequence>();
                for (int i = 0; i < entries.Count; i++)
                {
                    BossSequence sequence = new BossSequence();
                    sequence.weight = GetFloat(entries[i], "weight");
                    sequence.attackSequenceSpeed = GetFloat(entries[i], "attackSequenceSpeed");
                    sequences.Add(sequence);
                }
                byLevel[ToInt(level)] = sequences;
            }
            bossAttacks[attackType] = byLevel;
        }
    }

    /// <summary>
    /// Patterns lists each pattern with its "kind" (normal, air or tutorial, which picks the list
    /// it goes to); PatternDetails gives its rows by name, each row an array of lane cells.
    /// </summary>
    private void ParsePatterns(JsonData patterns, JsonData details)
    {
        patternDataList = new List<PatternData>();
        airPatternList = new List<PatternData>();
        tutorialPatternList = new List<PatternData>();
        if (patterns == null)
            return;
        for (int i = 0; i < patterns.Count; i++)
        {
            JsonData entry = patterns[i];
            PatternData pattern = new PatternData();
            pattern.name = GetString(entry, "name");
            pattern.groupName = GetString(entry, "groupName");
            pattern.area1 = GetBool(entry, "area1");
            pattern.area2 = GetBool(entry, "area2");
            pattern.area3 = GetBool(entry, "area3");
            pattern.isTwoLanePattern = GetBool(entry, "isTwoLanePattern");
            pattern.normalMode = GetBool(entry, "normalMode");
            pattern.ttMode = GetBool(entry, "ttMode");
            pattern.weight = GetFloat(entry, "weight");
            // A pattern with no entry in PatternDetails gets no rows and so has length 0.
            if (details != null && details.ContainsKey(pattern.name))
            {
                JsonData rows = details[pattern.name];
                for (int r = 0; r < rows.Count; r++)
                {
                    PatternRowData row = new PatternRowData();
                    // The cell array is sized by the JSON row, and a null cell leaves a null slot.
                    // Later cells therefore keep their lane index: the row [null, {...}] gives
                    // cells[0] null and cells[1] filled.
                    row.cells = new CellData[rows[r].Count];
                    for (int c = 0; c < rows[r].Count; c++)
                    {
                        JsonData cell = rows[r][c];
                        if (cell == null)
                            continue;
                        CellData cellData = new CellData();
                        cellData.objectName = GetString(cell, "objectName");
                        cellData.enemyId = GetString(cell, "enemyId");
                        cellData.moveMark = GetString(cell, "moveMark");
                        row.cells[c] = cellData;
                    }
                    pattern.rows.Add(row);
                }
            }
            // length is always the number of rows read.
            pattern.length = pattern.rows.Count;
            // Any kind other than "air" or "tutorial", including a missing kind (read as null,
            // which a C# switch on a string sends to default), goes to the normal list.
            switch (GetString(entry, "kind"))
            {
                case "air":
                    airPatternList.Add(pattern);
                    break;
                case "tutorial":
                    tutorialPatternList.Add(pattern);
                    break;
                default:
                    patternDataList.Add(pattern);
                    break;
            }
        }
    }

    private void ParseTutorials(JsonData data)
    {
        tutorialDataList = new List<TutorialData>();
        if (data == null)
            return;
        for (int i = 0; i < data.Count; i++)
        {
            TutorialData step = new TutorialData();
            step.pointerType = GetEnum<TutorialType>(data[i], "pointerType");
            step.forceLane = GetInt(data[i], "forceLane");
            step.lockControlsTime = GetFloat(data[i], "lockControlsTime");
            step.pauseToPreventFailure = GetBool(data[i], "pauseToPreventFailure");
            tutorialDataList.Add(step);
        }
    }

    /// <summary>Adds the groups of an ObjectGroups or EnemyGroups set to mapObjectGroups/Weights.</summary>
    private void ParseObjectGroups(JsonData data)
    {
        // Nothing is reset here; see ParseDefinitions.
        if (data == null)
            return;
        foreach (string groupName in data.Keys)
        {
            List<object> options = new List<object>();
            List<float> weights = new List<float>();
            JsonData entries = data[groupName];
            for (int i = 0; i < entries.Count; i++)
            {
                MapObjectData mapObject = new MapObjectData();
                mapObject.prefabName = GetString(entries[i], "prefabName");
                mapObject.weight = GetFloat(entries[i], "weight");
                options.Add(mapObject);
                weights.Add(mapObject.weight);
            }
            // A group name repeated within the same set replaces the earlier group in both tables
            // at once.
            mapObjectGroups[groupName] = options;
            mapObjectWeights[groupName] = weights;
        }
    }

    // Field readers: a missing or null field reads as null, 0 or false.

    private static bool Has(JsonData entry, string key)
    {
        // A key whose value is JSON null counts as missing.
        return entry.ContainsKey(key) && entry[key] != null;
    }

    private static string GetString(JsonData entry, string key)
    {
        // Numbers and booleans come back as their text form, e.g. 5 reads as "5".
        return Has(entry, key) ? entry[key].ToString() : null;
    }

    private static int GetInt(JsonData entry, string key)
    {
        return Has(entry, key) ? ToInt(entry[key]) : 0;
    }

    private static float GetFloat(JsonData entry, string key)
    {
        return Has(entry, key) ? ToFloat(entry[key]) : 0f;
    }

    private static bool GetBool(JsonData entry, string key)
    {
        // A value that is present but is not a JSON boolean makes the cast fail instead of reading
        // as false.
        return Has(entry, key) && (bool)entry[key];
    }

    /// <summary>Enum values are stored as member names; several flags are joined with ", ".</summary>
    private static T GetEnum<T>(JsonData entry, string key) where T : struct
    {
        // Enum.Parse matches member names case-sensitively and throws ArgumentException on an
        // unknown name. A missing field gives default(T), the member with value 0 if there is one.
        return Has(entry, key) ? (T)Enum.Parse(typeof(T), entry[key].ToString()) : default(T);
    }

    private static float ToFloat(JsonData value)
    {
        // LitJson stores whole numbers as int or long and fractions as double, so each case
        // converts directly. A JSON string falls through to parsing with the invariant culture, so
        // "2.5" reads the same on every device locale.
        if (value.IsInt)
            return (int)value;
        if (value.IsLong)
            return (long)value;
        if (value.IsDouble)
            return (float)(double)value;
        return float.Parse(value.ToString(), CultureInfo.InvariantCulture);
    }

    private static int ToInt(JsonData value)
    {
        if (value.IsInt)
            return (int)value;
        if (value.IsLong)
            return (int)(long)value;
        // The double cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        if (value.IsDouble)
            return (int)(double)value;
        return int.Parse(value.ToString(), CultureInfo.InvariantCulture);
    }

    private static int ToInt(string text)
    {
        // Used for JSON object keys, which are always text; invariant culture keeps digit parsing
        // the same on every locale, and non-integer text throws FormatException.
        return int.Parse(text, CultureInfo.InvariantCulture);
    }
}
