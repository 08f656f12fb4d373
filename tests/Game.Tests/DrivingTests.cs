using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
    // A rider on the van or a target for its cannon: notes what it is told.
    public class Probe : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        void laneChangeStarted(float time) { heard.Add("started"); }
        void laneChangeEnded(float time) { heard.Add("ended"); }
        void HitByPlayerShot(float damage) { heard.Add("hit " + damage); }
    }

    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
    VanController van;
    SpeedMeter meter;
    ShellRaiserController raiser;
    Transform[] lanes, rightMounts, flyMounts, hoverTargets;

    // Serialized fields as the scene saved them (name, value, name, value…), private ones too.
    static void Set(object target, params object[] pairs)
    {
        for (int i = 0; i < pairs.Length; i += 2)
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField((string)pairs[i], Fields) is FieldInfo f) { f.SetValue(target, pairs[i + 1]); break; }
    }

    // What the engine's serializer gives a component: empty arrays and lists, never null ones.
    static T Serialized<T>(T c) where T : Component
    {
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Fields))
                if (f.GetValue(c) == null && f.FieldType.IsArray)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.GetValue(c) == null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
        return c;
    }

    static AnimationClip Clip(Animation anim, string name, float length = 0.5f)
    {
        AnimationClip clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }

    static T Add<T>(string name, bool enabled = true) where T : Component
    {
        T c = new GameObject(name).AddComponent<T>();
        if (c is Behaviour b) b.enabled = enabled;
        return c;
    }

    static Transform Child(Transform parent, string name, float x = 0)
    {
        Transform t = new GameObject(name).transform;
        t.parent = parent;
        t.localPosition = new Vector3(x, 0, 0);
        return t;
    }

    static Transform[] Three(Transform parent, string name) => new[] { Child(parent, name + 0, -4.5f), Child(parent, name + 1), Child(parent, name + 2, 4.5f) };

    // A prefab: an asset outside the scene (Resources gives a blank one: the project holds none).
    static GameObject Prefab<T>(string name) where T : Component
    {
        GameObject prefab = (GameObject)Resources.Load("Prefabs/" + name);
        Serialized(prefab.AddComponent<T>());
        return prefab;
    }

    static string Errors() => string.Join("\n", Engine.Logs.FindAll(l => l.StartsWith("[Exception]") || l.StartsWith("[Error]")));

    public override void Dispose()
    {
        LevelGenerator.instance = null;
        PlayerController.Instance = null;
        typeof(HoverEnemyManager).GetField("currentHoverEnemies", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        base.Dispose();
    }

    // A returning player (active challenge jumpRamp:shotObstacle) booted, some time in the menus,
    // then what the street level holds around the van: the scene root, the player (controller
    // off while driving), the energy meter (the van's health), an idle street generator (the map
    // is not part of these jobs), the swipe reader and the van prefab: driver, controller, the
    // ShellRaiser with its gun and one pooled shot, three lanes, mount points. DrivingSetup sets
    // it up and the rider boards it, as CharacterTransitionToDriving does.
    void BuildVan()
    {
        PlayerPrefs.SetInt("SOLRALIOCharacterSelectedForFirstTime", 1);
        PlayerPrefs.SetString("ACTIVE_CHALLENGES", "[\"CHALLENGE_RAMPS\"]");
        PlayerPrefs.Save();
        Assert.True(Program.Boot(600));
        ChallengeManager.Instance().ChallengingCharacter = SOLRALIOUpgradeStoreCharacterMask.Leo;
        Engine.RunFrames(60);
        Engine.Logs.Clear();
        new GameObject("GameSceneRoot").AddComponent<GameSceneRoot>();
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<ScoreManager>().Init();
        player.AddComponent<PlayerDataFunctions>().animationTarget = Add<Animation>("Don");
        PlayerController.Instance = player.AddComponent<PlayerController>();
        PlayerController.Instance.enabled = false;
        Add<ScoutPodManager>("ScoutPod2");
        meter = Add<SpeedMeter>("SpeedMeter", false);
        Set(meter, "bar_bg_object", new GameObject("BarBg"), "barSprite", Add<UISprite>("Bar"), "timeBadEffect", new GameObject("TimeBad"), "meter_start_value", 70f);
        meter.Init();
        Add<Transition_Manager>("Transition_Manager", false);
        GameObject street = new GameObject("LevelGenerator");
        street.SetActive(false);
        LevelGenerator.instance = street.AddComponent<LevelGenerator>();
        new GameObject("GestureManager").AddComponent<GestureManager>();   // its own swipe distances, at 320 dpi

        GameObject root = new GameObject("VanSystem");
        root.SetActive(false);
        VanDriver driver = root.AddComponent<VanDriver>();
        van = Serialized(root.AddComponent<VanController>());
        lanes = Three(root.transform, "Lane");
        Transform body = Child(root.transform, "ShellRaiser"), gun = Child(body, "Gun");
        body.gameObject.tag = "Player";
        Animation anim = body.gameObject.AddComponent<Animation>();
        raiser = Serialized(body.gameObject.AddComponent<ShellRaiserController>());
        ShellrasierGunController gunner = Serialized(gun.gameObject.AddComponent<ShellrasierGunController>());
        Set(gunner, "animatedCharacter", anim, "shootAnimation", Clip(anim, "Shoot", 0.2f), "gunTransform", gun);
        Set(raiser, "animatedVehicle", anim, "drivingAnimation", Clip(anim, "Bike_Drive"), "movingLeftAnimation", Clip(anim, "Bike_Left"),
            "movingRightAnimation", Clip(anim, "Bike_Right"), "smallHitAnimations", new List<AnimationClip> { Clip(anim, "Bike_Hit") },
            "mediumHitAnimations", new List<AnimationClip> { Clip(anim, "Bike_Hit") }, "gunTransform", gun, "shellraiserGunController", gunner,
            "bullet", Serialized(Child(gun, "Shot").gameObject.AddComponent<ShellRaiserShot>()));
        rightMounts = Three(body, "RightMount");
        flyMounts = Three(root.transform, "FlyMount");
        hoverTargets = Three(body, "HoverTarget");
        Set(van, "vanDriver", driver, "vanController", raiser, "vanTransform", body, "vanPositions", lanes, "rightSideMountPoints", rightMounts,
            "leftSideMountPoints", Three(body, "LeftMount"), "flyingMountPoints", flyMounts, "hoverAttackTargetPoints", hoverTargets,
            "engineSource", root.AddComponent<AudioSource>(), "mainVanCollider", body.gameObject.AddComponent<BoxCollider>());
        Set(van, "skyBoxes", new[] { new GameObject("Sky"), new GameObject("Sky"), new GameObject("Sky") }, "pizzaParticle", Add<ParticleSystem>("Pizza"),
            "airEffect", new GameObject("AirEffect"), "ttEffect", new GameObject("TTEffect"), "characterMountPoint", Child(body, "Seat"));
        root.SetActive(true);
        Engine.RunFrames(1);
        van.Setup();

        DrivingCharacterController rider = Add<BoxCollider>("Casey").gameObject.AddComponent<DrivingCharacterController>();
        rider.gameObject.AddComponent<Rigidbody>();
        Set(rider, "regularDrivingCameraMount", new GameObject("CamMount").transform, "lerpingCameraControlPoint", new GameObject("CamPoint").transform);
        rider.MoveToVanRiding(van);
        Engine.RunFrames(30);
    }

    static void Finger(TouchPhase phase, float x)
    {
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, 300) });
        Engine.RunFrames(1);
    }

    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.RunFrames(1);
        Input.SetKey(key, false);
    }

    [Fact]
    public void SwipesAndKeysMoveTheVanOneLaneWithinTheRoadAndTellItsRiders()
    {
        BuildVan();
        Probe rider = Child(rightMounts[1], "Foot").gameObject.AddComponent<Probe>();
        float startZ = van.transform.position.z;

        // Left from the middle lane, one lane however far the finger goes, in LANE_CHANGE_TIME (0.25 s).
        Finger(TouchPhase.Began, 600);
        Finger(TouchPhase.Moved, 300);
        Finger(TouchPhase.Moved, 0);
        Finger(TouchPhase.Ended, 0);
        Engine.RunFrames(300);
        Assert.Equal(0, van.getCurrentLane());
        Assert.Equal(-4.5f, van.VanTransform.localPosition.x, 3);
        Assert.Equal(new List<string> { "started", "ended" }, rider.heard);

        // The road's edge holds it in lane 0; D brings it back.
        Press(KeyCode.A);
        Press(KeyCode.D);
        Engine.RunFrames(300);
        Assert.Equal(1, van.getCurrentLane());
        Assert.Equal(0f, van.VanTransform.localPosition.x, 3);
        Assert.Equal(606 / 3f, van.transform.position.z - startZ, 2);   // driven at 20 units a second
        Assert.Equal("", Errors());
    }

    [Fact]
    public void ATapFiresAtTheNearestTargetAndATapTooSoonWaitsItsTurn()
    {
        BuildVan();
        Probe far = null, near = null;
        foreach (float ahead in new[] { 45f, 30f })
        {
            GameObject go = new GameObject("Target");
            go.transform.position = van.VanTransform.position + new Vector3(0, 0, ahead);
            raiser.newAttackableEnemy(go.transform, 20, 1, false, go.transform, false, TargetableTypes.ENEMY);
            far = near;
            near = go.AddComponent<Probe>();
        }
        Press(KeyCode.Space);
        Engine.RunFrames(5);
        Press(KeyCode.Space);       // within MIN_TIME_BETWEEN_SHOTS: it waits
        Engine.RunFrames(60);
        Assert.Equal(new List<string> { "hit 10", "hit 10" }, near.heard);   // SHELLRAISER_CANNON_DAMAGE
        Press(KeyCode.Space);       // the near one's 20 is spent: the far one now
        Engine.RunFrames(60);
        Assert.Equal(new List<string> { "hit 10" }, far.heard);
        Assert.Equal("", Errors());
    }

    // A street row's obstacle in the van's lane, as RowObstacle places it.
    Obstacle Place(string sheetId, float ahead)
    {
        GameObject go = new GameObject(sheetId);
        go.SetActive(false);
        go.transform.position = van.VanTransform.position + new Vector3(0, 0, ahead);
        Obstacle obstacle = Serialized(go.AddComponent<Obstacle>());
        Set(obstacle, "obstacleSheetId", sheetId);
        go.SetActive(true);
        obstacle.SetLane(1);
        return obstacle;
    }

    [Fact]
    public void AnObstacleInRangeIsShotDownForTheChallengeAndOneRunIntoHurtsTheVan()
    {
        BuildVan();
        Obstacle barrel = Place("Barrel", 60), crate = Place("Crate", 90);
        Press(KeyCode.Space);       // 60 ahead, beyond its targetRange (40): the shot goes wild
        Engine.RunFrames(60);
        Assert.Equal(10f, barrel.CurrentHealth);
        Press(KeyCode.Space);       // now 40 ahead
        Engine.RunFrames(30);
        Assert.True(barrel.isDead());
        Assert.Equal(1, ChallengeManager.Instance().ActiveChallenges["CHALLENGE_RAMPS"].CurrentProgress);

        crate.SendMessage("OnTriggerEnter", van.VanTransform.GetComponent<Collider>());   // the engine: the van ran into it
        Assert.True(crate.isDead());
        Assert.Equal(70f - 10f, meter.GetSpeed());
        Assert.Equal("", Errors());
    }

    // A street row's driving enemy, with its reticule, in a lane ahead of the van.
    T Enemy<T>(string sheetId, int lane, float ahead, DrivingEnemyController.AttackingTargetingType targeting) where T : DrivingEnemyController
    {
        GameObject go = new GameObject(sheetId + lane);
        go.SetActive(false);
        go.transform.position = new Vector3(lanes[lane].position.x, 0, van.VanTransform.position.z + ahead);
        Transform reticule = Child(go.transform, "Target");
        reticule.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        T enemy = go.AddComponent<T>();
        enemy.enemySheetId = sheetId;
        enemy.ourTargetingType = targeting;
        enemy.target = reticule.gameObject.AddComponent<AnimatedReticule>();
        enemy.animatedCharacter = go.AddComponent<Animation>();
        enemy.attackAnimation = Clip(enemy.animatedCharacter, "Attack", 0.6f);
        Set(enemy, "loopingAttackAnimation", Clip(enemy.animatedCharacter, "AttackLoop"), "fallingOffAnimation", Clip(enemy.animatedCharacter, "FallOff"));
        go.SetActive(true);
        enemy.SetLane(lane);
        return enemy;
    }

    [Fact]
    public void DrivingEnemiesAreShotForTheirLootOrJumpOnOrShootAtTheVan()
    {
        BuildVan();
        GameDataManager.Instance().lootGroups["enemy_basic"] = new List<LootGroup> { new LootGroup { item = "PIZZA_1", weight = 1 } };
        var ahead = Enemy<JumpOnDrivingEnemyController>("Foot_Melee", 1, 25, DrivingEnemyController.AttackingTargetingType.SAME_LANE_ONLY);
        var jumper = Enemy<JumpOnDrivingEnemyController>("Foot_Melee", 2, 40, DrivingEnemyController.AttackingTargetingType.ADJACENT_LANE_ONLY);
        Enemy<AttackingDrivingEnemyController>("Foot_Range", 0, 40, DrivingEnemyController.AttackingTargetingType.ADJACENT_LANE_ONLY)
            .rangedAttackPrefab = Prefab<DrivingEnemyRangedAttack>("FootShot");

        // The one in the van's lane is a target in range; one shot (10) takes its 10 health: it
        // pays enemy_basic (here one pizza) and flies off.
        Engine.RunFrames(2);
        Assert.True(ahead.target.gameObject.activeSelf);
        Press(KeyCode.Space);
        Engine.RunFrames(30);
        Assert.Equal(1, SaveDataManager.Instance.GetSavedInt("Pizza"));
        Engine.RunFrames(30);
        Assert.True(ahead == null);

        // The side ones come within SHELLRAISER_MIN_RANGE: one jumps onto the van's right side and
        // hurts it (5 a second, each 0.7 s), the other's shot hits it after 1 s (5).
        Engine.RunFrames(60);
        Assert.Same(rightMounts[0].parent, jumper.transform.parent.parent);
        Assert.Single(GameObject.FindObjectsOfType<DrivingEnemyRangedAttack>());
        float before = meter.GetSpeed();
        Engine.RunFrames(120);
        Assert.True(meter.GetSpeed() < before - 5f - 3.5f);
        Assert.Empty(GameObject.FindObjectsOfType<DrivingEnemyRangedAttack>());

        // Two quick lane changes, within its losingGripTime (3 s), shake the rider off.
        Press(KeyCode.A);
        Engine.RunFrames(30);
        Press(KeyCode.D);
        Engine.RunFrames(60);
        Assert.True(jumper == null);
        Assert.Equal("", Errors());
    }

    [Fact]
    public void HoverEnemiesComeByTheDifficultysFrequencyDescendFireAndLeave()
    {
        BuildVan();
        GameSceneRoot.instance.gameDifficultyLevel = 3;
        GameDataManager.Instance().hoverEnemyFrequencies[3] = new List<HoverEnemyFrequency> { new HoverEnemyFrequency { numberOfEnemeis = 1, weight = 1 } };
        LevelGenerator.instance.runLength = 3;       // a short street: the one enemy comes at once
        GameObject hover = Prefab<HoverEnemy>("FootHover");
        Animation anim = hover.AddComponent<Animation>();
        Set(hover.GetComponent<HoverEnemy>(), "enemySheetId", "Foot_Hover", "animatedCharacter", anim, "shotPrefab", Prefab<HoveringEnemyRangedAttack>("HoverShot"),
            "shotStartPosition", hover.transform, "descendingAnimation", Clip(anim, "Descend"), "idleAnimation", Clip(anim, "Idle"),
            "attackAnimation", Clip(anim, "Attack"), "flyAwayAnimation", Clip(anim, "FlyAway"));
        GameObject manager = new GameObject("HoverEnemyManager");
        manager.SetActive(false);
        Set(manager.AddComponent<HoverEnemyManager>(), "possibleEnemies", new[] { hover });
        manager.SetActive(true);

        HoverEnemy enemy = null;
        for (int i = 0; i < 120 && enemy == null; i++, Engine.RunFrames(1))
            enemy = GameObject.FindObjectOfType<HoverEnemy>();
        Engine.RunFrames(31);       // over the van's lane, dropped in (0.5 s)
        Assert.Same(flyMounts[1], enemy.transform.parent);
        Assert.Equal(Vector3.zero, enemy.transform.localPosition);

        // Foot_Hover at level 1: two shots 2 s apart, 6 damage each where the engine reports the
        // shot touching the van; then it flies off.
        float before = meter.GetSpeed();
        for (int i = 0; i < 300; i++, Engine.RunFrames(1))
            foreach (HoveringEnemyRangedAttack shot in GameObject.FindObjectsOfType<HoveringEnemyRangedAttack>())
                if (shot.enabled && (shot.transform.position - hoverTargets[1].position).magnitude < 1f)
                    shot.SendMessage("OnTriggerEnter", van.VanTransform.GetComponent<Collider>());
        Assert.Equal(before - 12f, meter.GetSpeed());
        Assert.True(enemy == null);
        Assert.Equal("", Errors());
    }

    [Fact]
    public void TheBossTakesShotsReelsAndStepsTheDifficultyWhenBeatenAndPicksAttacksByWeight()
    {
        BuildVan();
        GameSceneRoot.instance.setLastLevelInfo(new LevelInfo { levelName = "Boss", isBoss = true });
        Add<CombatHUD>("CombatHUD");
        Add<CheatMenuScript>("CheatMenu", false);
        Add<Skybox>("SideCam").gameObject.AddComponent<SideCam>().enabled = false;
        // The voice bundles are not in the project: Baxter has no lines.
        Add<VO_Manager>("VO_Manager", false).vo_baxter_dead = new Dictionary<string, List<string>>();
        BossMeterScript bar = Add<BossMeterScript>("boss_health_bar_fill", false);
        Set(bar, "boss_bar_bg", Add<UISprite>("BossBarBg"), "boss_bar_meter", Add<UISprite>("BossBar"), "glow", new GameObject("Glow"), "boss_bar_object", new GameObject("Cover"));

        GameObject baxter = new GameObject("Baxter");
        baxter.SetActive(false);
        baxter.transform.parent = new GameObject("BaxterHolder").transform;
        DrivingBoss boss = Serialized(baxter.AddComponent<DrivingBoss>());
        Animation anim = baxter.AddComponent<Animation>(), bob = baxter.AddComponent<Animation>();
        Set(boss, "animatedCharacter", anim, "bobAnimation", bob, "bobHitAnimation", Clip(bob, "BobHit"), "hitParticleFX", baxter.AddComponent<ParticleSystem>());
        foreach (string clip in new[] { "spawn", "idle", "hitLeft", "hitRight", "baxterDeath" })
            Set(boss, clip + "Animation", Clip(anim, clip));
        foreach (string part in new[] { "spawnLocation", "normalLocation", "smashPosition" })
            Set(boss, part, new GameObject(part).transform);
        foreach (string part in new[] { "laserChargeUpEffectLeft", "laserfireEffectLeft", "laserChargeUpEffectRight", "laserfireEffectRight" })
            Set(boss, part, new GameObject(part));
        BaxterHandTargetScript hand = null;
        foreach (string side in new[] { "Right", "Left" })
        {
            hand = Child(baxter.transform, side + "Hand").gameObject.AddComponent<BaxterHandTargetScript>();
            hand.boss = boss;
            Set(boss, "baxter" + side + "HandEffectTarget", hand);
        }
        // Casey's bike taunts him: at the intro, on each hit and, once he is beaten, in victory.
        ChallengeManager.Instance().ChallengingCharacter = SOLRALIOUpgradeStoreCharacterMask.Casey;
        Animation casey = Add<Animation>("CaseyBike");
        foreach (string taunt in new[] { "Taunt", "Taunt_Hit", "Taunt_Victory" })
            Clip(casey, "Casey_Bike_" + taunt, 5f);
        Set(raiser, "animatedCasey", casey, "animatedPuckShooter", Add<Animation>("PuckShooter"));
        baxter.SetActive(true);
        Engine.RunFrames(1);
        van.drivingBossSetup();     // the boss level's start: BOSS_HEALTH 1000 on the bar, the intro
        Engine.RunFrames(1);

        // A shot on his hand takes VULNERABLE_GUN_DAMAGE_TO_BAXTER (50) whatever it carries, and
        // he reels; the twentieth beats him and the game gets harder.
        hand.SendMessage("HitByPlayerShot", 10f);
        Assert.Equal(950f, bar.meterLevel);
        Assert.True(anim.IsPlaying("hitLeft"));
        for (int i = 0; i < 19; i++) hand.SendMessage("HitByPlayerShot", 10f);
        Assert.True(boss.isBossDead());
        Assert.Equal(2, GameSceneRoot.instance.gameDifficultyLevel);
        hand.SendMessage("HitByPlayerShot", 10f);   // a shot landing after his death
        Assert.Equal(2, GameSceneRoot.instance.gameDifficultyLevel);
        Engine.RunFrames(90);
        Assert.True(casey.IsPlaying("Casey_Bike_Taunt_Victory"));

        // His next attack follows the chain's weights from the current one ("Smash,1": Mines,1
        // 0.4, Blast,1 0.4, Smash,2 0.2); an attack's sequence (speed) is drawn by weight (2 : 1).
        UnityEngine.Random.InitState(7);
        Dictionary<string, int> next = new Dictionary<string, int>();
        for (int i = 0; i < 1000; i++)
        {
            string state = GameDataManager.Instance().GetNextMarkovState("BaxterAttackType", "Smash,1");
            next[state] = next.TryGetValue(state, out int n) ? n + 1 : 1;
        }
        Assert.Equal(new[] { "Blast,1", "Mines,1", "Smash,2" }, new SortedSet<string>(next.Keys));
        Assert.InRange(next["Smash,2"], 150, 250);
        MethodInfo pick = typeof(DrivingBoss).GetMethod("getRandomBossSequenceForTypeAndLevel", BindingFlags.Instance | BindingFlags.NonPublic);
        int fast = 0;
        for (int i = 0; i < 900; i++)
            if (((BossSequence)pick.Invoke(boss, new object[] { DrivingBoss.MINE, 1 })).attackSequenceSpeed > 1f) fast++;
        Assert.InRange(fast, 250, 350);
        Assert.Equal("", Errors());
    }
}
