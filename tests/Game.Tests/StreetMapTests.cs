using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class StreetMapTests : GameTest
{
    LevelGenerator gen;
    GameObject van;
    LevelBranch branch;
    // Every row the street has shown so far, by map row: the ground objects of the three lanes,
    // then the air objects above them.
    readonly Dictionary<int, string[]> seen = new Dictionary<int, string[]>();

    public override void Dispose()
    {
        LevelGenerator.instance = null;
        VanController.Instance = null;
        GameDataManager.Instance().Load(null);
        base.Dispose();
    }

    static Transform Child(GameObject parent, string name, float x = 0, float z = 0)
    {
        Transform child = new GameObject(name).transform;
        child.parent = parent == null ? null : parent.transform;
        child.localPosition = new Vector3(x, 0, z);
        return child;
    }

    // A scene object whose fields are set before it wakes.
    static GameObject Asleep(string name, GameObject parent = null)
    {
        GameObject go = Child(parent, name).gameObject;
        go.SetActive(false);
        return go;
    }

    // A 200-unit street block with 20 row slots, waiting in the pool.
    LevelBlock Block(string name)
    {
        GameObject go = Asleep(name, gen.gameObject);
        LevelBlock block = go.AddComponent<LevelBlock>();
        block.startPoint = Child(go, "Start");
        block.endPoint = Child(go, "End", 0, 200);
        block.obstacleParent = Child(go, "Obstacles");
        block.obstaclesHigh = new List<Transform>();
        for (int i = 0; i < 20; i++)
            block.obstaclesHigh.Add(Child(block.obstacleParent.gameObject, "Row" + i, 0, 10 * i + 5));
        return block;
    }

    // The booted game with the driving scene's street objects: the van, the player, the scene
    // root, and the level generator with its block pool, one fork piece, the row mount prefab and
    // the preloaded map objects named after the object groups' prefabs. The constants given
    // replace the game data's.
    void BuildStreet(params (string name, int value)[] constants)
    {
        Assert.True(Program.Boot(600));
        foreach ((string name, int value) in constants)
            GameDataManager.Instance().integerConstants[name] = value;
        SaveDataManager.Instance.SetSavedInt("Driving_Tutorial_Complete", 0);
        Random.seed = 7;
        new GameObject("GameSceneRoot").AddComponent<GameSceneRoot>();
        new GameObject("Player").AddComponent<PlayerDataFunctions>();
        van = Asleep("Van");
        van.AddComponent<VanDriver>();
        VanController controller = van.AddComponent<VanController>();
        foreach (string sounds in new[] { "endOfLevelBrakingSounds", "hitObstacleSounds", "shotObstacleSounds", "latchOnSounds" })
            typeof(VanController).GetField(sounds, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, new string[0]);
        van.SetActive(true);

        // street_enemy's enemy rides on the car's Obstacle enemyMount, which is prefab content.
        GameDataManager.Instance().patternDataList.RemoveAll(p => p.name == "street_enemy");
        GameObject go = Asleep("LevelGenerator");
        gen = go.AddComponent<LevelGenerator>();
        gen.lastBridge = new Bridge();
        gen.preloadedObstacleParent = new GameObject("PreloadedObstacles").transform;
        foreach (List<object> group in GameDataManager.Instance().mapObjectGroups.Values)
            foreach (MapObjectData data in group)
                Child(gen.preloadedObstacleParent.gameObject, data.prefabName);
        gen.obstacleMountObj = new GameObject("RowObstacle");
        gen.obstacleMountObj.AddComponent<RowObstacle>().mountPoints = new List<Transform> {
            Child(gen.obstacleMountObj, "Lane0", -4.5f), Child(gen.obstacleMountObj, "Lane1"), Child(gen.obstacleMountObj, "Lane2", 4.5f) };
        gen.blockPool = new List<LevelBlock> { Block("Block0"), Block("Block1"), Block("Block2"), Block("Block3") };
        gen.transitionBlock = Block("TransitionBlock");
        gen.transitionObstacle = new GameObject("TransitionObstacle");
        branch = Asleep("Branch", go).AddComponent<LevelBranch>();
        branch.main = Child(branch.gameObject, "Main", 0, 30);
        gen.branchPool = new List<LevelBranch> { branch };
        gen.gatePool = new List<Gate>();
        gen.threeLaneBridgePool = gen.twoLaneBridgeLeftPool = gen.twoLaneBridgeRightPool = new List<LevelBlock>();
        go.SetActive(true);
        Engine.RunFrames(1);
    }

    void Record()
    {
        foreach (LevelBlock block in gen.currentBlocks)
            foreach (Transform slot in block.obstaclesHigh)
            {
                RowObstacle row = slot.GetComponentInChildren<RowObstacle>();
                string[] lanes = new string[6];
                for (int lane = 0; row != null && lane < 3; lane++)
                    foreach (Transform obj in row.mountPoints[lane])
                        lanes[obj.localPosition.y > 0 ? lane + 3 : lane] = obj.name.Replace("(Clone)", "");
                if (row != null) seen[row.rowID] = lanes;
            }
    }

    bool Empty(int row) => System.Array.TrueForAll(seen[row], name => name == null);

    [Fact]
    public void DrivingTheRunLaysOutPatternsBlankRowsAndAFork()
    {
        BuildStreet();
        Engine.Logs.Clear();
        gen.StartCoroutine(gen.StartGeneration());
        LevelBlock forkBlock = null;
        for (int frame = 0; frame < 4000 && !(forkBlock != null && seen.ContainsKey(forkBlock.rowPosition + 19)); frame++)
        {
            van.transform.position += new Vector3(0, 0, 5);
            Engine.RunFrames(1);
            Record();
            forkBlock = branch.main.GetComponentInChildren<LevelBlock>();
        }

        Assert.NotNull(forkBlock);
        Dictionary<string, int> constants = GameDataManager.Instance().integerConstants;
        for (int row = 0; row < constants["BLANK_START"]; row++)
            Assert.True(Empty(row));
        for (int row = forkBlock.rowPosition; row < forkBlock.rowPosition + constants["BLANK_AFTER_TURN"]; row++)
            Assert.True(Empty(row));
        int ramps = 0;
        foreach (KeyValuePair<int, string[]> row in seen)
        {
            string[] lanes = row.Value;
            // street_cars: cars in the outer lanes, and two rows later one in the middle lane.
            Assert.Equal(lanes[0] == "ParkedCar", lanes[2] == "ParkedCar");
            if (lanes[0] == "ParkedCar" && seen.ContainsKey(row.Key + 2))
                Assert.Equal("ParkedCar", seen[row.Key + 2][1]);
            // street_ramp: a ramp in the middle lane; its air pattern starts two rows on, above it.
            Assert.NotEqual("Ramp", lanes[0] ?? lanes[2]);
            if (lanes[1] != "Ramp" || !seen.ContainsKey(row.Key + 2)) continue;
            ramps++;
            Assert.Equal("Orb", seen[row.Key + 2][4]);
        }
        Assert.True(ramps > 0);
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
    }

    // The run's fork count is drawn up to its maximum, and a run asked for more bridges than
    // there are bridge types still lays out its street.
    [Fact]
    public void ForksAreDrawnUpToTheirMaximumAndEachBridgeTypeIsUsedOnce()
    {
        Assert.True(System.Threading.Tasks.Task.Run(() => BuildStreet(("MIN_BRANCHES_PER_STREET_RUN", 1), ("MAX_BRANCHES_PER_STREET_RUN", 3),
            ("MIN_BRIDGES_PER_STREET_RUN", 3), ("MAX_BRIDGES_PER_STREET_RUN", 3))).Wait(10000));
        FieldInfo forks = typeof(LevelGenerator).GetField("numTrans", BindingFlags.Instance | BindingFlags.NonPublic);
        FieldInfo bridges = typeof(LevelGenerator).GetField("bridges", BindingFlags.Instance | BindingFlags.NonPublic);
        SortedSet<int> counts = new SortedSet<int>();
        for (int i = 0; i < 20; i++)
        {
            gen.Awake();
            counts.Add((int)forks.GetValue(gen));
            Assert.InRange(((Dictionary<int, Bridge>)bridges.GetValue(gen)).Count, 1, 2);
        }
        Assert.Equal(new[] { 1, 2, 3 }, counts);
        Assert.DoesNotContain(Engine.Logs, l => l.StartsWith("[Exception]"));
    }

    // A fork's reordered patterns move on to the next block after an empty last slot, and a slot
    // destroyed while obstacles are placed ends the placing.
    [Fact]
    public void ObstacleSlotsLeftEmptyOrDestroyedKeepTheStreetGenerating()
    {
        BuildStreet();
        gen.StartCoroutine(gen.StartGeneration());
        Engine.RunFrames(60);
        LevelBlock first = gen.currentBlocks[0], second = gen.currentBlocks[1];
        int blank = GameDataManager.Instance().integerConstants["BLANK_AFTER_TURN"];
        RowObstacle moved = first.obstaclesHigh[blank].GetComponentInChildren<RowObstacle>();
        second.obstaclesHigh[0].GetComponentInChildren<RowObstacle>().transform.parent = null;
        gen.ScrambleObstaclePatterns(new List<LevelBlock> { first, second }, new List<int> { 1, 20 - blank });
        Assert.Same(second.obstaclesHigh[0], moved.transform.parent);

        Object.Destroy(second.obstaclesHigh[5].gameObject);
        while (gen.addingObstaclesToBlock)
            Engine.RunFrames(1);
        gen.StartCoroutine(gen.AddObstaclesToBlock(second));
        Engine.RunFrames(30);
        Assert.False(gen.addingObstaclesToBlock);
    }

    [Fact]
    public void WeightedPicksKeepToAreaSizeModeAndGroupAndAnUnknownGroupGivesNull()
    {
        GameDataManager.Instance().Load(null);
        LevelGenerator gen = Asleep("LevelGenerator").AddComponent<LevelGenerator>();
        SortedSet<string> patterns = new SortedSet<string>();
        int barrels = 0, crates = 0;
        for (int i = 0; i < 300; i++)
        {
            patterns.Add(gen.GetWeightedPattern(Level.SHOPPING, false, 3, false, null).name);
            string small = gen.GetWeightedObstacleFromGroup("small");
            barrels += small == "Barrel" ? 1 : 0;
            crates += small == "Crate" ? 1 : 0;
        }
        // street_small is 5 rows long and street_pit is not in the first area.
        Assert.Equal(new[] { "street_cars", "street_enemy", "street_orbs", "street_ramp" }, patterns);
        Assert.Null(gen.GetWeightedPattern(Level.SHOPPING, false, 2, false, null));
        Assert.Equal("tt_easy_orbs", gen.GetWeightedPattern(Level.SLUM, true, 20, false, "easy").name);
        Assert.Equal("bridge_two_lane", gen.GetWeightedPattern(Level.CHINA, false, 20, true, null).name);
        Assert.True(barrels + crates == 300 && barrels > crates && crates > 0);

        Assert.Null(gen.GetWeightedObstacleFromGroup("no_such_group"));
        Assert.Contains("[Error] Could not get object from group no_such_group", Engine.Logs);
    }
}
