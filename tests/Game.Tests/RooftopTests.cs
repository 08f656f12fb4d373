/*
 * Tests the rooftop run one system at a time: distance, the energy meter, pickups, building
 * spawning, enemy combat, turtle-time targets and the tutorial pointer. Each test first calls
 * BootRooftop, which boots the game and builds the player and the scene's run objects by hand. The
 * test then steps frames with Engine.RunFrames and asserts on the results. It usually also checks
 * that Errors is empty. Dispose resets the static singletons and run state the tests touch, so the
 * next test starts from a fresh boot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RooftopTests : GameTest
{
    /// <summary>
    /// The player root that BootRooftop builds; tests move it and pass its collider to trigger
    /// handlers.
    /// </summary>
    GameObject player;
    /// <summary>
    /// The energy meter that BootRooftop configures; the energy and pickup tests read and change
    /// its value.
    /// </summary>
    SpeedMeter meter;

    // Static run state the tests change, and the game data two tests change in memory.
    public override void Dispose()
    {
        // The four singletons are nulled together so the next BootRooftop assigns new ones instead
        // of finding this test's destroyed objects.
        base.Dispose();
        (PlayerController.Instance, BossEventManager.instance, TALROLORObjectRecycler.Instance, DistanceTraveledScript.instance) = (null, null, null, null);
        // Distance is static and survives the test; the spawning test sets it to 600.
        DistanceTraveledScript.Distance = 0f;
        SpawnBuildings.UnloadLevels();
        // The enemy test sets this static flag to true; leaving it set would make later collisions
        // count as player attacks.
        PlayerDataFunctions.attackFlag = false;
        // Reloading undoes the RUN_DISTANCE_SCALING_ROOFTOPS override and the trimmed enemy_strong
        // loot group.
        GameDataManager.Instance().Load(null);
    }

    /// <summary>
    /// Each call creates a new root object with just this component. Chained AddComponent calls on
    /// its gameObject put sibling components on the same object.
    /// </summary>
    static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
    /// <summary>
    /// Joins every logged line starting with "[Exception]" or "[Error]". Tests compare the result
    /// with "", so a failure shows all the errors at once and an empty log yields "".
    /// </summary>
    static string Errors() { return string.Join("\n", Engine.Logs.FindAll(l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"))); }

    // The booted game and the rooftop scene's run objects, joined as PlayerController.InitGame joins
    // them (ScoreManager.Init, PlayerDataFunctions.Init). The PlayerController stays disabled: its
    // Start needs the whole scene.
    void BootRooftop()
    {
        // The boot must report success before anything is built on top of it.
        Assert.True(Program.Boot(600));
        // Boot output is dropped so Errors only sees what the test itself causes.
        Engine.Logs.Clear();
        // The Player tag, rigidbody and box collider make this the collider the tests pass to
        // OnTriggerEnter.
        player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody>().gameObject.AddComponent<BoxCollider>();
        player.AddComponent<ScoreManager>().Init();
        PlayerDataFunctions data = player.AddComponent<PlayerDataFunctions>();
        // The character model child. The energy test renames it "Raph" to get that character's
        // damage rule.
        data.animationTarget = Make<Animation>("Don");
        data.animationTarget.transform.parent = player.transform;
        PlayerController.Instance = player.AddComponent<PlayerController>();
        (PlayerController.Instance.enabled, PlayerController.Instance.playerObject) = (false, player);
        Make<CombatHUD>("CombatHUD").gameObject.AddComponent<GameSceneRoot>();
        Make<Skybox>("SideCam").gameObject.AddComponent<SideCam>();
        // Both components share one object, and Dispose clears both of their instances.
        Make<BossEventManager>("BossEventManager").gameObject.AddComponent<TALROLORObjectRecycler>();
        ScoutPodManager pod = Make<AudioSource>("ScoutPod2").gameObject.AddComponent<ScoutPodManager>();
        (pod.animationTarget, pod.death_sequence_anim) = (pod.gameObject.AddComponent<Animation>(), new AnimationClip { name = "death" });
        Make<EffectManager>("EffectManager").particle_effects = new[] { new GameObject("HitEffect") };
        Make<SkylineManager>("SkylineManager");
        Make<DistanceTraveledScript>("Distance").Label = Make<UILabel>("DistanceLabel");
        meter = Make<SpeedMeter>("SpeedMeter");
        (meter.TimePie1, meter.TimePie2, meter.mutagen) = (new GameObject("TimePie1"), new GameObject("TimePie2"), new GameObject("Mutagen"));
        (meter.timeBadEffect, meter.bar_bg_object, meter.glow) = (new GameObject("TimeBad"), new GameObject("BarBackground"), new GameObject("Glow"));
        (meter.barSprite, meter.healthBarSprite) = (Make<UISprite>("Bar"), Make<UISprite>("HealthBar"));
        meter.shellAnim = meter.gameObject.AddComponent<Animation>();
        // Each pulse clip is registered under its own name, so the meter can play it by that name.
        foreach (string pulse in new[] { "turtle_shell_pulse", "turtle_shell_pulse_white", "turtle_shell_pulse_white2" })
            meter.shellAnim.AddClip(new AnimationClip { name = pulse }, pulse);
        (meter.level_energy_depletion_modifier, meter.level_energy_collection_modifier) = (new[] { 1f, 1f, 1f }, new[] { 0.5f, 1f, 1f });
        (meter.meter_start_value, meter.combat_energy_penalty_modfier) = (70f, 2f);
        // One frame lets the new components start up before PlayerDataFunctions.Init runs against
        // them.
        Engine.RunFrames(1);
        data.Init();
    }

    [Fact]
    public void DistanceCountsScaledMovementAndDropsAJump()
    {
        BootRooftop();
        // Halves rooftop distance; this change to game data is undone by Dispose.
        GameDataManager.Instance().floatConstants["RUN_DISTANCE_SCALING_ROOFTOPS"] = 0.5f;
        DistanceTraveledScript.GetInstance().Init();
        // Thirty 10-unit steps and then one 25-unit jump, each followed by a frame. The steps
        // total 300, which scales to 150. The jump adds nothing, so the distance stays at 150.
        foreach (float step in Enumerable.Repeat(10f, 30).Append(25f))
        {
            player.transform.position += new Vector3(0, 0, step);
            Engine.RunFrames(1);
        }
        // Compared to 3 decimal places, because the distance is summed from floats.
        Assert.Equal(150f, DistanceTraveledScript.Distance, 3);
        // The label shows the rounded distance with " M", and the ACH_RUN_1000 progress must read
        // 140.
        Assert.Equal(("150 M", 140, ""), (DistanceTraveledScript.GetInstance().Label.text, AchievementManager.Instance().ActiveAchievements["ACH_RUN_1000"].CurrentProgress, Errors()));
    }

    [Fact]
    public void EnergyDrainsRefillsTakesDamageAndTurnsRedInDanger()
    {
        BootRooftop();
        meter.alert_icon = Make<MeshRenderer>("AlertIcon");
        // With draining on, 120 frames take the meter from its start of 70 to 68.
        meter.AllowDrain(true);
        Engine.RunFrames(120);
        Assert.Equal(68f, meter.GetSpeed(), 1);
        // An orb adds 5: 68 becomes 73.
        meter.AddSpeed();
        Assert.Equal(73f, meter.GetSpeed(), 1);
        // A type 0 hit removes 10: 73 becomes 63, which is still outside the danger zone.
        meter.SubSpeed(0);
        Assert.Equal(63f, meter.GetSpeed(), 1);
        // The test lets one frame pass before reading the danger flag, the bar colour and the
        // alert icon.
        Engine.RunFrames(1);
        Assert.Equal((false, Color.white, false), (meter.isInDangerZone, meter.barSprite.color, meter.alert_icon.enabled));

        // A type 1 hit removes 20: 63 becomes 43, and the next frame marks the meter as in danger.
        meter.SubSpeed(1);
        Assert.Equal(43f, meter.GetSpeed(), 1);
        Engine.RunFrames(1);
        Assert.Equal((true, Color.red, ""), (meter.isInDangerZone, meter.barSprite.color, Errors()));
        // The bar fill follows the value: 43 fills 0.43.
        Assert.Equal(0.43f, meter.barSprite.fillAmount, 2);

        // Raph's combat hit is cut once, by the amount the meter predicts.
        PlayerDataFunctions.instance.animationTarget.name = "Raph";
        // The prediction is read before the hit, so the assertion uses the meter's own figure of
        // 15 rather than a hard-coded one.
        float predicted = meter.getSubSpeedDamageAmountForType(1), speed = meter.GetSpeed();
        meter.SubSpeed(1);
        Assert.Equal((15f, speed - predicted), (predicted, meter.GetSpeed()));
        Engine.RunFrames(1);
        // After Raph's hit the value is 28, and the next frame turns the alert icon on.
        Assert.True(meter.alert_icon.enabled);

        // Super orbs toggled on the kept cheat menu still count after a scene brings a second copy.
        CheatMenuScript cheats = Make<CheatMenuScript>("CheatMenu");
        // The first cheat menu gets a frame to start before its toggle is used.
        Engine.RunFrames(1);
        cheats.SuperEnergyOrbs();
        Make<CheatMenuScript>("CheatMenu");
        Engine.RunFrames(1);
        speed = meter.GetSpeed();
        meter.AddSpeed();
        // With super orbs on, AddSpeed adds 25 instead of 5.
        Assert.Equal(speed + 25f, meter.GetSpeed(), 1);
    }

    [Fact]
    public void PickupsOnThePlayerAddPizzaOozeAndEnergyAndSave()
    {
        BootRooftop();
        // The HUD pizza icon and its marker. The count label below is expected to read "X 1" after
        // one pizza.
        Make<UISprite>("PizzaIcon").gameObject.AddComponent<AlphaFadeScript>().gameObject.AddComponent<PizzaIconMarker>();
        UILabel count = Make<UILabel>("PizzaCount");
        count.gameObject.AddComponent<AlphaFadeTextScript>().gameObject.AddComponent<PizzaDisplayMarker>();
        PizzaManager pizza = Make<PizzaManager>("Pizza");
        pizza.hud_effect = new GameObject("PizzaHudEffect");
        // Pizza, ooze and energy orb pickups, in that order; the assertions below index this
        // array.
        GameObject[] pickups = { pizza.gameObject, Make<OozeManager>("Ooze").gameObject, Make<TimeEnergyManager>("Orb").gameObject };
        Engine.RunFrames(1);
        int oozeBefore = AccountManager.Instance().Ooze;
        float energyBefore = meter.GetSpeed();
        // A collider that is not the player's must change nothing: no saved pizza, saved ooze
        // equal to the account value, and unchanged energy.
        foreach (GameObject pickup in pickups)
            pickup.SendMessage("OnTriggerEnter", Make<BoxCollider>("Crate"));
        Assert.Equal((0, oozeBefore, energyBefore), (SaveDataManager.Instance.GetSavedInt("Pizza"), SaveDataManager.Instance.GetSavedInt("Ooze"), meter.GetSpeed()));

        // Only the player's collider triggers each pickup.
        foreach (GameObject pickup in pickups)
            pickup.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Engine.RunFrames(2);
        ScoreManager score = player.GetComponent<ScoreManager>();
        // The pizza counts as food, is saved and is shown on the HUD label.
        Assert.Equal((1, 1, "X 1"), (score.foodCount, SaveDataManager.Instance.GetSavedInt("Pizza"), count.text));
        // Ooze is raised by one in the score, in the save and on the account.
        Assert.Equal((1, oozeBefore + 1, oozeBefore + 1), (score.oozeCount, SaveDataManager.Instance.GetSavedInt("Ooze"), AccountManager.Instance().Ooze));
        // The ooze pickup deactivates itself. The orb counts one time pickup and adds 5 energy.
        Assert.Equal((false, 1, energyBefore + 5f, ""), (pickups[1].activeSelf, score.GetTimeCount(), meter.GetSpeed(), Errors()));
    }

    // A pooled area of the district as the scene holds it: inactive, with its spawn trigger.
    static GameObject Area(string name)
    {
        // A single pooled area: inactive, an empty item list, a reset distance of 1000, and a
        // trigger child that spawns at 40.
        GameObject area = new GameObject(name);
        area.SetActive(false);
        BuildingManager manager = area.AddComponent<BuildingManager>();
        (manager.trigger, manager.ItemList, manager.reset_distance) = (Make<BoxCollider>(name + "Trigger").gameObject, new GameObject[0], 1000f);
        manager.trigger.transform.parent = area.transform;
        manager.trigger.AddComponent<BuildingSpawnTrigger>().spawnDistance = 40f;
        return area;
    }

    [Fact]
    public void SpawningPicksGadgetEasyParkourThenTransitionAndATriggerSpawnsOnce()
    {
        BootRooftop();
        // The saved run count is set before the spawner is built and initialised.
        SaveDataManager.Instance.SetSavedInt("Run Count", 1);
        SpawnBuildings spawner = Make<SpawnBuildings>("Spawner");
        (spawner.level_list, spawner.GadgetAreas, spawner.TransitionArea) = (new[] { "SOLRALIO_Level1" }, new[] { Area("Gadget") }, Area("Transition"));
        (spawner.EasyAreas, spawner.ParkourAreas) = (new[] { Area("Easy1") }, new[] { Area("Parkour1"), Area("Parkour2") });
        // Empty tutorial and combo pools leave only the gadget, easy, parkour and transition areas
        // to choose from.
        spawner.TutorialAreas = spawner.ComboAreas = new GameObject[0];
        Engine.RunFrames(1);
        spawner.Init();

        // The first spawn, at z 20, returns the gadget area and activates it.
        GameObject gadget = spawner.SpawnBuilding(new Vector3(0, 0, 20), false, false, false);
        Assert.True(gadget == spawner.GadgetAreas[0] && gadget.activeSelf);
        Engine.RunFrames(1);
        GameObject trigger = gadget.GetComponent<BuildingManager>().trigger;
        // A non-player collider entering the gadget's trigger must spawn nothing.
        trigger.SendMessage("OnTriggerEnter", Make<BoxCollider>("Crate"));
        Assert.DoesNotContain(spawner.EasyAreas, a => a.activeSelf);
        // A district with one easy area: the spawn that wraps its index round must end.
        Assert.True(System.Threading.Tasks.Task.Run(() => trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>())).Wait(10000));
        // A second entry by the player on the same trigger must not spawn again: exactly one easy
        // area is active, at z 62.
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(62f, Assert.Single(spawner.EasyAreas, a => a.activeSelf).transform.position.z);

        // At 600 distance the next spawn comes from the parkour pool; a spawn requested at z 100
        // is placed at 102.
        DistanceTraveledScript.Distance = 600f;
        GameObject parkour = spawner.SpawnBuilding(new Vector3(0, 0, 100), false, false, false);
        Assert.Contains(parkour, spawner.ParkourAreas);
        Assert.Equal(102f, parkour.transform.position.z);
        // With the player at z 301, the spawn at 140 returns the transition area and the spawn
        // after it returns null.
        player.transform.position = new Vector3(0, 0, 301);
        Assert.Same(spawner.TransitionArea, spawner.SpawnBuilding(new Vector3(0, 0, 140), false, false, false));
        Assert.Null(spawner.SpawnBuilding(new Vector3(0, 0, 180), false, false, false));
        Assert.Equal("", Errors());
    }

    [Fact]
    public void EnemyIsHitThenKilledCountedAndPaysItsLevelsLootGroup()
    {
        BootRooftop();
        // Only COIN_25 is left in enemy_strong, so the test's expectation of 25 coins at
        // difficulty 5 holds whatever that group's draw picks.
        GameSceneRoot.instance.gameDifficultyLevel = 5;
        GameDataManager.Instance().lootGroups["enemy_strong"].RemoveAll(l => l.item != "COIN_25");
        // The player needs a hit sound for the collision handler to play.
        player.GetComponent<PlayerDataFunctions>().hit_sounds = new[] { new AudioClip() };
        Animation anim = Make<Animation>("FootSoldier");
        anim.gameObject.AddComponent<Rigidbody>().gameObject.AddComponent<BoxCollider>();
        foreach (string clip in new[] { "idle", "hit", "dead", "attack" })
            anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        EnemyManager enemy = anim.gameObject.AddComponent<EnemyManager>();
        (enemy.enemySheetId, enemy.enemyType, enemy.hitpoints, enemy.animationTarget) = ("Foot_Range", EnemyType.FootSoldier, 1, anim);
        (enemy.entry_anims, enemy.hit_anims, enemy.dead_anims) = (new[] { anim.GetClip("idle") }, new[] { anim.GetClip("hit") }, new[] { anim.GetClip("dead") });
        (enemy.attack_anim, enemy.deathSounds, enemy.hitPlayer) = (anim.GetClip("attack"), new[] { new AudioClip() }, new[] { new AudioClip() });
        Engine.RunFrames(1);
        ScoreManager score = player.GetComponent<ScoreManager>();
        // Marks the player as attacking, so collisions damage the enemy; Dispose clears it.
        PlayerDataFunctions.attackFlag = true;
        enemy.DoCollisionLogic(player);
        Assert.True(anim.IsPlaying("hit"));
        // After the first hit, hitFlag is still false and no kill is counted.
        Assert.Equal((false, 0), (enemy.hitFlag, score.GetFootSoldierKills()));

        enemy.DoCollisionLogic(player);
        Assert.True(anim.IsPlaying("dead"));
        // The kill sets hitFlag, counts one foot soldier, starts a streak of one and pays the
        // 25-coin loot.
        Assert.Equal((true, 1, 1, 25), (enemy.hitFlag, score.GetFootSoldierKills(), score.killStreak, score.coinCount));
        Assert.Equal("", Errors());
    }

    [Fact]
    public void TurtleTimeTapsScoreByHowEarlyTheyCameAndAMissedTargetFails()
    {
        BootRooftop();
        Make<UILabel>("ComboLabel").gameObject.AddComponent<ComboLabelMarker>();
        Make<UILabel>("PerformanceLabel").gameObject.AddComponent<PerformanceLabelMarker>();
        Make<UILabel>("TotalCoins").gameObject.AddComponent<ParticleSystem>().gameObject.AddComponent<TotalCoinsMarker>();
        Make<ParticleSystem>("GlowStarFX");
        TargetEventManager manager = Make<TargetEventManager>("TargetEventManager");
        // Five inactive targets. All seven texture fields of each target share one UITexture.
        manager.target_list = new GameObject[5];
        TurtleTimeTargetScript[] targets = new TurtleTimeTargetScript[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject target = manager.target_list[i] = new GameObject("Target" + i);
            target.SetActive(false);
            TurtleTimeTargetScript script = targets[i] = target.AddComponent<TurtleTimeTargetScript>();
            (script.TargetEventManager, script.MyCollider) = (manager, target.AddComponent<BoxCollider>());
            (script.BigSpikes, script.SmallSpikes, script.FailSprite) = (new GameObject("BigSpikes"), new GameObject("SmallSpikes"), new GameObject("FailSprite"));
            script.BigSpike1 = script.BigSpike2 = script.BigSpike3 = script.SmallSpike1 = script.SmallSpike2 = script.SmallSpike3 = script.Ring = target.AddComponent<UITexture>();
        }
        (manager.Target1Script, manager.Target2Script, manager.Target3Script, manager.Target4Script, manager.Target5Script) = (targets[0], targets[1], targets[2], targets[3], targets[4]);
        Engine.RunFrames(1);
        // Difficulty 1, then all five targets are shown at once.
        manager.SetLevelDifficulty(1);
        manager.DisplayTargets(5);

        int[] gains = new int[4];
        // The first four targets are tapped 60, 126, 192 and 258 frames in. Each later tap scores
        // one less: 4, 3, 2, then 1.
        for (int i = 0; i < 4; i++)
        {
            Engine.RunFrames(i == 0 ? 60 : 66);
            int before = manager.Performance;
            manager.target_list[i].SendMessage("OnClick");
            gains[i] = manager.Performance - before;
        }
        Assert.Equal(new[] { 4, 3, 2, 1 }, gains);
        // Errors is checked here, before the fifth target's fail logs an error.
        Assert.Equal((4, ""), (manager.TargetsTapped, Errors()));
        Assert.False(targets[4].FailSprite.activeSelf);

        // Left untapped, the fifth target fails within 70 more frames. It shows its fail sprite,
        // moves to the origin and logs "[Error] DoFail called".
        Engine.RunFrames(70);
        Assert.True(targets[4].FailSprite.activeSelf);
        Assert.Equal(Vector3.zero, targets[4].transform.position);
        Assert.Contains("[Error] DoFail called", Engine.Logs);
        // Placed again, the target takes its fail marker back to the origin a second later.
        Assert.NotEqual(Vector3.zero, targets[4].FailSprite.transform.position);
        targets[4].transform.position = Vector3.right;
        Engine.RunFrames(61);
        Assert.Equal(Vector3.zero, targets[4].FailSprite.transform.position);
        // DoFail then hands the miss to PlayerController.RestoreBulletAnimTime, whose turtle-time
        // state needs the whole scene.
        Assert.All(Engine.Logs.FindAll(l => l.StartsWith("[Exception]")), l => Assert.Contains("PlayerController.RestoreBulletAnimTime", l));
    }

    [Fact]
    public void TutorialPointerShowsThePointerAndTextForItsType()
    {
        BootRooftop();
        UILabel text = Make<UILabel>("Tutorial_Text");
        UISprite sprite = Make<UISprite>("TutorialPointer");
        // The pointer is registered on CombatHUD, which drives it through DisplayTutorial.
        TutorialPointerScript pointer = CombatHUD.Instance().tutorialPointer = sprite.gameObject.AddComponent<TutorialPointerScript>();
        pointer.swipeAnimation = sprite.gameObject.AddComponent<Animation>();
        pointer.swipeAnimation.clip = new AnimationClip { name = "swipe", length = 1f };
        Engine.RunFrames(1);

        CombatHUD.Instance().DisplayTutorial(TutorialType.Hold);
        Engine.RunFrames(1);
        Assert.Equal(("FreeSpin", "Touch and Hold!"), (sprite.spriteName, text.text));
        // A hold tutorial places the pointer at its action_pos.
        Assert.Equal(pointer.action_pos, sprite.transform.localPosition);
        CombatHUD.Instance().DisplayTutorial(TutorialType.TapDeflect);
        Engine.RunFrames(1);
        Assert.Equal(("Gadget", "Tap To Block!"), (sprite.spriteName, text.text));
        // After 90 frames the tap tutorial's text is cleared and the pointer has partly faded out.
        Engine.RunFrames(90);
        Assert.Equal("", text.text);
        Assert.True(sprite.color.a < 1f);

        CombatHUD.Instance().DisplayTutorial(TutorialType.SWIPE);
        Engine.RunFrames(1);
        // Swipe keeps the "Gadget" sprite, restores full alpha and plays the swipe animation.
        Assert.Equal(("Gadget", "Swipe to change lanes!", 1f), (sprite.spriteName, text.text, sprite.color.a));
        Assert.True(pointer.swipeAnimation.isPlaying);
        Assert.Equal("", Errors());
    }
}
