/*
 * Runs a boss fight in which the boss cycles through mine, laser and smash attacks, chosen by a
 * Markov chain read from GameDataManager, while it tracks its own health. beginBossSequence sets
 * up health, the HUD and the boss meter, then starts an intro coroutine that hands off to
 * MainAILoop. MainAILoop runs one attack coroutine at a time, and each attack loops until it has
 * taken enough damage (damageTracker, reset per attack) or run enough rounds. Shared flags tie the
 * coroutines together: weWereHitByAttack holds waits made through
 * waitForTimeOrHitAnimationToFinish while a hit reaction plays, and isSpeechOn pairs
 * BossSpeechModeOn with BossSpeechModeOff around VO. Damage comes from wild shots tracked in
 * Update, from player shots at the hand reticules that tell smashes open, and from mouser
 * counter-attacks. When health runs out, bossTakeDamage stops every coroutine and starts the death
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrivingBoss : ShellRaiserTargetableObject {
    /// <summary>
    /// hitSphereLocator and hitSphereRadius define the sphere that Update tests tracked wild shots
    /// against; Start doubles the radius when the challenging character is April.
    /// </summary>
    [SerializeField] Transform hitSphereLocator;
    [SerializeField] float hitSphereRadius = 2.0F;

    /// <summary>
    /// damageReactor is optional; every use of it in this class is guarded by a null check.
    /// </summary>
    [SerializeField] SettlingDeviator damageReactor;
    /// <summary>
    /// animatedCharacter plays the body clips, while bobAnimation is driven separately through the
    /// playBob helpers, which return it to bobIdleAnimation after each clip.
    /// </summary>
    [SerializeField] Animation animatedCharacter;
    [SerializeField] Animation bobAnimation;

    [SerializeField] Transform spawnLocation;
    [SerializeField] Transform normalLocation;
    
    [SerializeField] AnimationClip baxterIntroAnimation;
    [SerializeField] AnimationClip baxterCloseIdleAnimation;
    [SerializeField] AnimationClip bobIdleAnimation;
    [SerializeField] AnimationClip baxterDeathAnimation;
    [SerializeField] AnimationClip moveForwardAnimation;
    [SerializeField] AnimationClip moveBackwardsAnimation;
    [SerializeField] AnimationClip spawnAnimation;
    [SerializeField] AnimationClip idleAnimation;

    [SerializeField] ParticleSystem hitParticleFX;
    [SerializeField] ParticleSystem bigHitParticleFX;

    [SerializeField] AnimationClip mineIntro;
    [SerializeField] AnimationClip mineLaunchLeftAnimation;
    [SerializeField] AnimationClip mineLanuchRightAnimation;
    [SerializeField] AnimationClip mineLaunchBothAnimation;
    [SerializeField] AnimationClip mouserLaunchAnimation;
    [SerializeField] AnimationClip mouserHitAnimation;
    [SerializeField] AnimationClip mineOuttro;

    [SerializeField] GameObject minePrefab;
    [SerializeField] GameObject mouserPrefab;
    [SerializeField] Transform mouserSpawnPoint;
    /// <summary>
    /// mineSpawnPoints is indexed by hand (0 or 1, chosen in spawnMineRow); mineTargetLocations is
    /// indexed by lane 0 to 2 and is the landing point for both mines and mousers.
    /// </summary>
    [SerializeField] Transform[] mineSpawnPoints;
    [SerializeField] Transform[] mineTargetLocations;

    [SerializeField] AnimationClip laserInAnimation;
    [SerializeField] AnimationClip laserIdleAnimation;
    [SerializeField] AnimationClip laserBobShiftRightAnimation;
    [SerializeField] AnimationClip laserBobShiftLeftAnimation;
    [SerializeField] AudioClip laserChargeUpSound;
    [SerializeField] AudioClip laserMissSound;
    [SerializeField] AudioClip laserHitSound;
    [SerializeField] AnimationClip laserFireAnimation;
    /// <summary>
    /// Indexed by 0-based lane; handleLaserShot glides the boss to the entry for the targeted lane
    /// before firing.
    /// </summary>
    [SerializeField] Transform[] laserShotPositions;
    [SerializeField] GameObject laserShotPrefab;
    [SerializeField] Transform laserShotMountPoint;
    [SerializeField] GameObject laserChargeUpEffectLeft;
    [SerializeField] GameObject laserfireEffectLeft;
    [SerializeField] GameObject laserChargeUpEffectRight;
    [SerializeField] GameObject laserfireEffectRight;

    [SerializeField] Transform smashPosition;
    /// <summary>
    /// handleSmash indexes these: the plain arrays need entries 0 to 5 (three single lanes, three
    /// lane pairs) and the tell arrays need entries 0 to 8, because pairs get a left and a right
    /// variant.
    /// </summary>
    [SerializeField] AnimationClip[] smashIntroAnimations;
    [SerializeField] AnimationClip[] smashSmashAnimations;
    [SerializeField] AnimationClip[] smashIntroWithTellAnimations;
    [SerializeField] AnimationClip[] smashSmashWithTellAnimations;

    [SerializeField] Transform nearLaserLeftMountPoint;
    [SerializeField] Transform nearLaserRightMountPoint;
    [SerializeField] GameObject nearLaserShotPrefab;

    [SerializeField] AnimationClip hitLeftAnimation;
    [SerializeField] AnimationClip hitRightAnimation;
    [SerializeField] AnimationClip bobHitAnimation;

    [SerializeField] AnimatedReticule leftTarget;
    [SerializeField] TargetColourChanger leftTargetColourChanger;
    [SerializeField] AnimatedReticule rightTarget;
    [SerializeField] TargetColourChanger rightTargetColourChanger;

    [SerializeField] AudioClip meleePullbackSound;
    [SerializeField] AudioClip meleeSwingSound;
    [SerializeField] AudioClip[] meleePunchHitSounds;
    [SerializeField] AudioClip launchMouserSound;
    [SerializeField] AudioClip meleePulseRay;
    [SerializeField] AudioClip explodeSound;

    [SerializeField] BaxterHandTargetScript baxterLeftHandEffectTarget;
    [SerializeField] BaxterHandTargetScript baxterRightHandEffectTarget;

    /// <summary>
    /// gameDataManager is assigned in handleBeginBossSequence, not in Start, so every path that
    /// reads constants depends on the boss sequence having begun, including the wild-shot check in
    /// Update.
    /// </summary>
    GameDataManager gameDataManager;
    Transform ourTransform;
    BossMeterScript bossMeter;
    VO_Manager vo_manager;

    int lastSmashPosition = 0;

    float totalHealth;
    /// <summary>
    /// handleBeginBossSequence sets both totalHealth and healthRemaining from BOSS_HEALTH; until
    /// then isBossDead reads this initial value.
    /// </summary>
    float healthRemaining = 100.0F;
    /// <summary>
    /// True while a hit-reaction coroutine runs; waitForTimeOrHitAnimationToFinish and MainAILoop
    /// both hold still until it clears, and becomeAttackable resets it.
    /// </summary>
    private bool weWereHitByAttack = false;
	/// <summary>
	/// Set by handleBossHitByPlayerAttack and cleared before each smash wind-up, so a hit during a
	/// tell smash's wind-up stops that smash's near lasers from firing.
	/// </summary>
	private bool weWereJustHitByShellraiser = false;
	private bool playedBossDamagedVO = false;
    private TargetableSide lastHitSide = TargetableSide.LEFT;
    /// <summary>
    /// Fraction of totalHealth lost since the current attack began; MainAILoop zeroes it before
    /// each attack, and the attack loops compare it with their PERCENT_DAMAGE_SWITCH constants.
    /// </summary>
    float damageTracker = 0;
    /// <summary>
    /// Only one wild shot is tracked at a time: a newer NotifyOfWildShot replaces the older one,
    /// and NotifyOfTargetedShot drops it.
    /// </summary>
    Transform shotTracker = null;
	private Transform shadowTransform; // shadow needs to go away when boss dies

    private float characterVOExclusion = 0; // mutex for the character's VOs, plays only every 8 seconds
    /// <summary>
    /// Used as a flag rather than a timer: mutexBossHitSound sets it to 1 while the damaged VO
    /// plays and back to 0 afterwards, and Update does not count it down.
    /// </summary>
    private float bossVOExclusion = 0;

    /// <summary>
    /// Each turns true once its attack's intro VO has played, so the first mine, laser and smash
    /// attacks always speak, and later ones speak on a 30 percent roll.
    /// </summary>
    bool didSmash = false;
    bool didLaser = false;
    bool didMines = false;
    /// <summary>
    /// Records whether BossSpeechModeOn is in effect, so the attack handlers call it at most once
    /// when they need it and call BossSpeechModeOff once before attacking; the intro leaves it on
    /// for the first attack to turn off.
    /// </summary>
    bool isSpeechOn = false;

    public enum BossState
    {
        NONE,
        INTRO,
        DROPPING_MINES,
        SHOOTING_LASERS,
        SMASHING,
        WAITING,
        DYING
    }

    public enum TargetableSide
    {
        LEFT,
        RIGHT
    }

    BossState currentState = BossState.INTRO;
    /// <summary>
    /// Current Markov state string. The text before its first comma selects the BossState, and the
    /// whole string is passed back to GetNextMarkovState for the next step.
    /// </summary>
    string curStringState = string.Empty;


    [NonSerialized]
    public static DrivingBoss instance;

    float timeBossStarted;

    /// <summary>
    /// Mines and mousers are added here so StopAttacks can destroy the ones still alive; Update
    /// prunes destroyed entries each frame.
    /// </summary>
    List<GameObject> stuffToCleanOnReset = new List<GameObject>();

    /// <summary>
    /// MINE and LASER are the type keys that getRandomBossSequenceForTypeAndLevel looks up in
    /// gameDataManager.bossAttacks.
    /// </summary>
    [NonSerialized]
    public static string MINE = "MINE";
    [NonSerialized]
    public static string LASER = "LASER";
    [NonSerialized]
    public static string SMASH = "SMASH";
    [NonSerialized]
    public static string WAIT = "WAIT";
    [NonSerialized]
    public static string BOSS_STATES = "BOSS_STATES";

    /// <summary>
    /// Seconds left before spawned mousers count as cleared. Each mouser drop resets it to
    /// MOUSER_CLEARANCE_TIME, Update counts it down, and the mine and laser attacks wait out
    /// whatever remains before ending.
    /// </summary>
    float mouserLock = 0;
	
	/// <summary>
	/// Registers the static instance used by isRunning and other callers, and finds the blob shadow
	/// as a child named Shadow_Blob of the parent so the death sequence can animate it away.
	/// </summary>
	public override void Awake() {
		instance = this;
		shadowTransform = transform.parent.Find("Shadow_Blob");
	}

    /// <summary>
    /// Clears the static instance so isRunning reports false once the boss is destroyed.
    /// </summary>
    public void OnDestroy() {
        instance = null;
    }

    public override void Start() {

        ourTransform = transform;
        ourTransform.position = spawnLocation.position;

        // On non-boss levels the boss and its shadow are deactivated, and nothing else in Start
        // runs.
        if (!GameSceneRoot.instance.getLastLevelInfo().isBoss) {
            gameObject.SetActive(false);
			if(shadowTransform != null) shadowTransform.gameObject.SetActive(false);
            return;
        }

        if (ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.April) {
            hitSphereRadius *= 2.0F;
        }


        // Loads the low- or high-resolution skybox material from Resources and applies it to both
        // RenderSettings and the side camera's Skybox component.
        string materialString = "Materials/" + (RezPicker.IsLowRez ? "_lowrez/low_" : "_hirez/") + "ENV_Skybox";
        Material newSkybox = (Material)Resources.Load(materialString);
        Skybox cameraSkybox = (Skybox)SideCam.GetInstance().gameObject.GetComponent(typeof(Skybox));
        RenderSettings.skybox = newSkybox;
        cameraSkybox.material = newSkybox;

        // timeBossStarted feeds the fight duration that analytics records on a win or a loss.
        timeBossStarted = Time.time;

        vo_manager = FindObjectOfType(typeof(VO_Manager)) as VO_Manager;
    }

    /// <summary>
    /// Rebuilds the list, keeping only entries that are not null; Unity's equality treats destroyed
    /// objects as null, so mines and mousers removed by their timed Destroy drop out here.
    /// </summary>
    void CleanResettingList() {
        List<GameObject> resettingList = new List<GameObject>();
        foreach (GameObject g in stuffToCleanOnReset) {
            if (g != null) {
                resettingList.Add(g);
            }
        }
        stuffToCleanOnReset.Clear();
        stuffToCleanOnReset.AddRange(resettingList);
    }

    public override void Update() {
        // Both timers fall by the frame time and are clamped at zero, so a value greater than zero
        // means the lock is still running.
        mouserLock = Mathf.Max(0, mouserLock - Time.deltaTime);
        characterVOExclusion = Mathf.Max(0, characterVOExclusion - Time.deltaTime);

        CleanResettingList();

        // Compares squared distances to avoid a square root: with radius 2 a shot counts once it
        // is within 4 squared units, or within 16 when the April challenge doubles the radius to
        // 4. The hit deals NORMAL_GUN_DAMAGE_TO_BAXTER.
        if (shotTracker != null) {
            float distSqr = (hitSphereLocator.position - shotTracker.position).sqrMagnitude;
            if (distSqr < hitSphereRadius * hitSphereRadius) {
				if(damageReactor != null) damageReactor.ApplyDeviation(8.0F);
                hitParticleFX.Play();
				bossTakeDamage(gameDataManager.floatConstants["NORMAL_GUN_DAMAGE_TO_BAXTER"]);
			    Analytics analytics = Analytics.GetInstance();
			    if (analytics != null) Analytics.NewBossHitByPlayer("ShellRaiserCannonShot", (int)gameDataManager.floatConstants["NORMAL_GUN_DAMAGE_TO_BAXTER"]);
                // Tells the shot to play its own hit effect, then stops tracking it so the same
                // shot cannot deal damage twice.
                shotTracker.gameObject.SendMessage("doBossHitFX");
                shotTracker = null;
            }
        }
    }

    public void NotifyOfWildShot(Transform toTrack) {
        shotTracker = toTrack;
    }

    public void NotifyOfTargetedShot() {
        shotTracker = null;
    }

    public void beginBossSequence() {
        StartCoroutine(handleBeginBossSequence());
    }

    /// <summary>
    /// Contains no yield, so it is an ordinary method: its whole body runs when beginBossSequence
    /// calls it, and StartCoroutine then receives an empty enumerator that finishes at once. The
    /// intro and AI loop run in the coroutine started at its end.
    /// </summary>
    public IEnumerator handleBeginBossSequence() {
        gameDataManager = GameDataManager.Instance();

        totalHealth = gameDataManager.floatConstants["BOSS_HEALTH"];
        healthRemaining = totalHealth;

        // Hides both reticules and turns off every laser effect so a new fight starts with no
        // leftover visuals.
        endRedicule();

        laserChargeUpEffectLeft.SetActive(false);
        laserfireEffectLeft.SetActive(false);
        laserChargeUpEffectRight.SetActive(false);
        laserfireEffectRight.SetActive(false);

        CombatHUD.Instance().GoToBossMode(false);

        // The meter is found by object name; bossTakeDamage writes health into it on each hit, and
        // the death sequence hides it.
        bossMeter = (BossMeterScript)ObjectRecycler.GOFind("boss_health_bar_fill").GetComponent(typeof(BossMeterScript));
        bossMeter.setMeterMax(totalHealth);
        bossMeter.Reset();
        bossMeter.Display(true);
        

        StartCoroutine(IntroToMainAILoop());
        return new object[0].GetEnumerator();
    }

    /// <summary>
    /// Picks one sequence of the given type by weight. The level argument is overwritten with 1, so
    /// only level-1 sequences are considered. A missing type or level key logs an error and returns
    /// null, and callers then end the attack early.
    /// </summary>
    BossSequence getRandomBossSequenceForTypeAndLevel(string type, int level) {
        level = 1;
        Dictionary<string, Dictionary<int, List<BossSequence>>> dictOfBosses = gameDataManager.bossAttacks;

        if (!dictOfBosses.ContainsKey(type)) {
            Debug.LogError("We were looking for a boss sequence of type: " + type + ", but there aren't any of that type");
            return null;
        }

        Dictionary<int, List<BossSequence>> dictOfLevelsToSequences = dictOfBosses[type];

        if (!dictOfLevelsToSequences.ContainsKey(level)) {
            Debug.LogError("We were looking for a boss sequence of type: " + type + " and level: " + level + " but there aren't any of that type and level.");
            return null;
        }

        List<BossSequence> listOfSequences = dictOfLevelsToSequences[level];

        // Builds parallel lists of weights and candidates for GetWeightedSelection; the as cast
        // yields null if the chosen object is not a BossSequence.
        List<float> weights = new List<float>(listOfSequences.Count); 
        List<object> weightedSelection = new List<object>(listOfSequences.Count);

        for (int i = 0; i < listOfSequences.Count; i++) {
            weights.Add(((BossSequence)listOfSequences[i]).weight);
            weightedSelection.Add(listOfSequences[i]);
        }

        BossSequence returnBossSequence = ComplexGuiUtilities.GetWeightedSelection(weights, weightedSelection) as BossSequence;

        return returnBossSequence;
    }

    /// <summary>
    /// Maps a state string such as "Smash,1" to a BossState using the text before the first comma:
    /// Smash, Mines and Blast give smashing, dropping mines and shooting lasers. Any other text
    /// logs an error and returns SMASHING, the value the result starts with.
    /// </summary>
    BossState StringStateToBossState(string inputString) {
        string actualString = inputString.Split(new char[1] { ',' })[0];

        BossState returnState = BossState.SMASHING;

        switch (actualString) {
            case "Smash":
                returnState = BossState.SMASHING;
                break;
            case "Mines":
                returnState = BossState.DROPPING_MINES;
                break;
            case "Blast":
                returnState = BossState.SHOOTING_LASERS;
                break;
            default:
                Debug.LogError("Invalid BossState: " + actualString + " Defaulting to Mines");
                break;
        }

        return returnState;
    }

    /// <summary>
    /// Speech mode blocks player shots, puts the HUD in cut-scene mode and moves to the gate camera
    /// over 1.5 seconds; BossSpeechModeOff undoes each of these.
    /// </summary>
    void BossSpeechModeOn() {
        ShellRaiserController.instance.SetShotsAllowed(false);
        CombatHUD.Instance().OnCutSceneStart();
        DrivingCharacterController.Instance.setToGateCamera(1.5F);
    }

    void BossSpeechModeOff() {
        ShellRaiserController.instance.SetShotsAllowed(true);
        CombatHUD.Instance().OnCutSceneEnd();
        DrivingCharacterController.Instance.setToNormalDrivingCamera(1.5F);
    }

    /// <summary>
    /// Warms up the Markov chain from "Smash,1" before choosing the first attack.
    /// </summary>
    IEnumerator IntroToMainAILoop() {
        curStringState = "Smash,1";
        // The bound is rolled again on every check, so the loop stops at the first i not below a
        // fresh roll in 20 to 29; it therefore takes between 20 and 29 steps.
        for (int i=0; i <UnityEngine.Random.Range(20,30); i++){
            curStringState = GameDataManager.Instance().GetNextMarkovState("BaxterAttackType", curStringState); 
        }

        currentState = StringStateToBossState(curStringState);

		// If the first attack is not a smash, the intro ends by moving back to normalLocation.
		yield return StartCoroutine(handleIntroSequence(currentState != BossState.SMASHING));


        // MainAILoop is told the previous state was SMASHING, so the first mine or laser attack
        // runs its move-back step and the first smash does not move forward.
        StartCoroutine(MainAILoop(BossState.SMASHING));
    }

    /// <summary>
    /// Runs one attack per pass and ends only when its coroutine is stopped, as StopAttacks and the
    /// death path in bossTakeDamage do.
    /// </summary>
    IEnumerator MainAILoop(BossState prevState) {
            BossState lastState = prevState;
            while (true) {
                Debug.Log(string.Format("{0} -> {1}", lastState, currentState));
                damageTracker = 0;

                // Mines and lasers are thrown from normalLocation and smashes from smashPosition.
                // The flag passed to each handler asks it to move only when the previous attack
                // left the boss at the other position. WAITING just idles for
                // EMPTY_BOSS_STATE_TIME_OUT.
                switch (currentState) {
                    case BossState.DROPPING_MINES:
                        yield return StartCoroutine(handleMineDropBehavior(lastState == BossState.SMASHING));
                        break;
                    case BossState.SHOOTING_LASERS:
                        yield return StartCoroutine(handleShootingLasers(lastState == BossState.SMASHING));
                        break;
                    case BossState.SMASHING:
                        yield return StartCoroutine(handleSmashingBahavoir(lastState != BossState.SMASHING));
                        break;
                    case BossState.WAITING:
                        yield return StartCoroutine(handleWaitingBehavoir());
                        break;
                }

                // The next state is drawn only after the attack finishes; the loop then holds
                // until any hit reaction ends before starting that attack.
                lastState = currentState;
                curStringState = GameDataManager.Instance().GetNextMarkovState("BaxterAttackType", curStringState); 
                currentState = StringStateToBossState(curStringState);


                while (weWereHitByAttack == true) {
                    yield return null;
                }
            }
    }

    /// <summary>
    /// Starts a new MainAILoop with currentState as the previous state. It does not stop a loop
    /// that is already running, so the old one must have been ended first, as StopAttacks does.
    /// </summary>
    public void ContinueMainAILoop() {
        StartCoroutine(MainAILoop(currentState));
    }

    /// <summary>
    /// Stops every coroutine on this object, including the AI loop, any hit reaction and the
    /// pending bob-idle restart, then destroys the mines and mousers still alive.
    /// </summary>
    public void StopAttacks() {
        StopAllCoroutines();

        foreach (GameObject g in stuffToCleanOnReset) {
            if (g != null) {
                Destroy(g);
            }
        }

        // While smashing the boss settles at smashPosition; in any other state it returns to
        // normalLocation, over 1.5 seconds with the idle clip.
        StartCoroutine(handleMoveTo(currentState != BossState.SMASHING ? normalLocation : smashPosition, 1.5F, idleAnimation));
    }

    /// <summary>
    /// Plays the boss-wins VO and records in analytics how many seconds the fight lasted before the
    /// player lost.
    /// </summary>
    public void handleWinSequence() {
        StartCoroutine(playVORandomSound(vo_manager.vo_baxter_wins));

		// save in analytics
		Analytics analytics = Analytics.GetInstance();
		if (analytics != null) Analytics.bossFightLostSeconds = (int) (Time.time - timeBossStarted);
    }

    /// <summary>
    /// Runs alongside the intro: after one second it plays the player's fight-start VO and the
    /// van's intro reaction, then waits 2.5 seconds more.
    /// </summary>
    IEnumerator handleIntroCharacterVO() {
        yield return new WaitForSeconds(1.0F);

        PlayerDataFunctions.instance.Play_VO( VO_Type.BaxterFightStart  );
        VanController.Instance.HandleDrivingBossIntro();
        yield return new WaitForSeconds(2.5F);
    }

	/// <summary>
	/// Plays the spawn and intro clips, glides to normalLocation and then to smashPosition, and
	/// plays the near VO. Speech mode is switched on here and left on; the first attack handler
	/// switches it off.
	/// </summary>
	IEnumerator handleIntroSequence(bool returnToBackPositionAtFirst) {
        BossSpeechModeOn();
        isSpeechOn = true;

        ourTransform.position = spawnLocation.position;

        playAnimationAtSequenceSpeed(spawnAnimation, null);
        ourTransform.position = spawnLocation.position;
        yield return new WaitForSeconds(2.0F);

        // Started without yield so the character VO plays over the intro movement.
        StartCoroutine(handleIntroCharacterVO());

        playAnimationAtSequenceSpeed(baxterIntroAnimation, null);

        yield return StartCoroutine(handleMoveTo(normalLocation, gameDataManager.floatConstants["BOSS_INTRO_TIME"], idleAnimation));
        yield return StartCoroutine(handleMoveTo(smashPosition, gameDataManager.floatConstants["BOSS_MOVE_TO_NEAR_POSITION_TIME"], moveForwardAnimation));

        playAnimationAtSequenceSpeed(baxterCloseIdleAnimation, null);
        yield return StartCoroutine(playVORandomSound(vo_manager.vo_baxter_near));

		if(returnToBackPositionAtFirst) yield return StartCoroutine(handleMoveTo(normalLocation, gameDataManager.floatConstants["BOSS_MOVE_TO_FAR_POSITION_TIME"], moveBackwardsAnimation));
    }
    
    /// <summary>
    /// Moves back from the smash position if asked, plays the mine intro VO on the first mine
    /// attack or on a 30 percent roll, and leaves speech mode. It then throws rows until enough
    /// damage has been taken or COUNT_MINE_ROWS_SWITCH_FROM_MINES rows have gone.
    /// </summary>
    IEnumerator handleMineDropBehavior(bool needsToMoveBack) {

        if (needsToMoveBack) {
            if (!isSpeechOn) BossSpeechModeOn();
            isSpeechOn = true;

            yield return StartCoroutine(handleMoveTo(normalLocation, gameDataManager.floatConstants["BOSS_MOVE_TO_FAR_POSITION_TIME"], moveBackwardsAnimation));
        }

        if (!didMines || UnityEngine.Random.Range(0,1.0F) < 0.3F) {
            if (!isSpeechOn) BossSpeechModeOn();
            isSpeechOn = true;
            didMines = true;

            yield return StartCoroutine(playVORandomSound(vo_manager.vo_baxter_mine_intro));
        }

        if (isSpeechOn) {
            BossSpeechModeOff();
            isSpeechOn = false;
        }

        playAnimationAtSequenceSpeed(mineIntro, null);
        yield return new WaitForSeconds(mineIntro.length);

        BossSequence selectedSequence = getRandomBossSequenceForTypeAndLevel(MINE, GameSceneRoot.instance.gameDifficultyLevel);

        // A missing sequence ends the attack after one frame, before any row is thrown and without
        // the outro clip.
        if (selectedSequence == null) {
            yield return null;
            yield break;
        }

        // The upper bound gets 1 added because integer Random.Range excludes its maximum: with min
        // 2 and max 4 the roll is Range(2, 5), giving 2, 3 or 4.
        int minStepsBeforeMouserDrop = gameDataManager.integerConstants["MINE_MIN_ROWS_BETWEEN_MOUSER_DROP"];
        int maxStepsBeforeMouserDrop = gameDataManager.integerConstants["MINE_MAX_ROWS_BETWEEN_MOUSER_DROP"] + 1;

        int stepsBeforeMouserDrop = UnityEngine.Random.Range(minStepsBeforeMouserDrop, maxStepsBeforeMouserDrop);

        int mineRowCounter = 0;

        while (damageTracker < gameDataManager.floatConstants["PERCENT_DAMAGE_SWITCH_FROM_MINES"] && mineRowCounter < gameDataManager.integerConstants["COUNT_MINE_ROWS_SWITCH_FROM_MINES"]) {
            // The counter is lowered before the check, so a roll of 2 drops mousers with the
            // second row after it. Each drop rolls a new gap and restarts the mouser clearance
            // lock.
            stepsBeforeMouserDrop--;
            bool doMouserDrop = stepsBeforeMouserDrop <= 0;
            if (doMouserDrop) {
                stepsBeforeMouserDrop = UnityEngine.Random.Range(minStepsBeforeMouserDrop, maxStepsBeforeMouserDrop);
                mouserLock = gameDataManager.floatConstants["MOUSER_CLEARANCE_TIME"];
            }

            mineRowCounter++;
            yield return StartCoroutine(spawnMineRow(doMouserDrop, selectedSequence));
        }

        playAnimationAtSequenceSpeed(mineOuttro, null);
        yield return new WaitForSeconds(mineOuttro.length);

        // Holds until the mousers from the last drop have had their clearance time, as counted
        // down in Update.
        yield return new WaitForSeconds(mouserLock);
    }

    /// <summary>
    /// Throws one row: one or two mines, optionally one or two mousers, and the matching launch
    /// clips. It then waits so the row lasts TIME_BETWEEN_MINE_DROPS, scaled by the sequence speed.
    /// </summary>
    IEnumerator spawnMineRow(bool alsoSpawnMousers, BossSequence currentBossSequence) {

        // A roll at or above the one-item chance gives two. mineKeyLane means opposite things by
        // count: with one mine it is the only lane hit, and with two it is the lane left empty.
        // mouserKeyLane works the same way.
        int numMinesToSpawn = UnityEngine.Random.value >= GameDataManager.Instance().floatConstants["CHANCE_TO_SPAWN_ONE_MINE_INSTEAD_OF_TWO"] ? 2 : 1;
        int numMousersToSpawn = UnityEngine.Random.value >= GameDataManager.Instance().floatConstants["CHANCE_TO_SPAWN_ONE_MOUSER_INSTEAD_OF_TWO"] ? 2 : 1;
        int mineKeyLane = UnityEngine.Random.Range(0, 3);
        int mouserKeyLane = UnityEngine.Random.Range(0, 3);

        float timeBeforeMineDrops = adjustWaitTimeForSpeed(gameDataManager.floatConstants["TIME_BEFORE_MINE_DROP"], currentBossSequence);
        yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(timeBeforeMineDrops));

        int oneHandLaunchPickedHand = -1;
        int numMinesFiredSoFarCount = 0;

        int lane = 0;
        for (lane=0; lane<3; lane++) {
            // if it's false, we want to skip it
            if ((numMinesToSpawn == 1 && mineKeyLane != lane) || (numMinesToSpawn == 2 && mineKeyLane == lane)) {
                continue;
            }

            // Hands 0 and 1 index mineSpawnPoints and pick the left or right launch clip. A single
            // mine in lane 0 comes from hand 1, in lane 2 from hand 0, and in lane 1 from either.
            // With two mines, the first lane fired uses hand 0 and the second hand 1: key lane 1
            // fires lane 0 from hand 0 and lane 2 from hand 1.
            if (numMinesToSpawn == 1) {
                switch (lane) {
                case 0:
                    oneHandLaunchPickedHand = 1;
                    break;
                case 1:
                    oneHandLaunchPickedHand = UnityEngine.Random.Range(0, 2);
                    break;
                case 2:
                    oneHandLaunchPickedHand = 0;
                    break;
                }
            } else {
                if (numMinesFiredSoFarCount <= 0) {
                    oneHandLaunchPickedHand = 0;
                } else {
                    oneHandLaunchPickedHand = 1;
                }
            }
            dropMineInLane(lane, oneHandLaunchPickedHand);
            ++numMinesFiredSoFarCount;
        }

        
        if (alsoSpawnMousers) {
            for (lane=0; lane<3; lane++) {
                // if it's false, we want to skip it
                if ((numMousersToSpawn == 1 && mouserKeyLane != lane) || (numMousersToSpawn == 2 && mouserKeyLane == lane)) {
                    continue;
                }

                dropMouserInLane(lane);
            }
        }


        // Two mines play the both-hands clip; one mine plays the clip for the hand picked above.
        AnimationClip mineLaunchAnimationToPlay = null;
        if (numMinesToSpawn >= 2) {
            mineLaunchAnimationToPlay = mineLaunchBothAnimation;
        } else {
            switch (oneHandLaunchPickedHand) {
                case 0:
                    mineLaunchAnimationToPlay = mineLaunchLeftAnimation;
                    break;
                case 1:
                    mineLaunchAnimationToPlay = mineLanuchRightAnimation;
                    break;
            }
        }

        // The mouser launch sound plays in both branches; only the bob launch clip depends on
        // whether mousers were thrown.
        if (alsoSpawnMousers) {
            playBobAnimationAtSequenceSpeed(mouserLaunchAnimation, currentBossSequence);
            TSGame.GetInstance().PlayOneShot(launchMouserSound, 1, 1);
        } else {
            TSGame.GetInstance().PlayOneShot(launchMouserSound, 1, 1);
        }
        

        if (mineLaunchAnimationToPlay != null) playAnimationAtSequenceSpeed(mineLaunchAnimationToPlay, currentBossSequence);


        // The second wait subtracts the first so the row lasts the full interval. With
        // TIME_BEFORE_MINE_DROP 0.5, TIME_BETWEEN_MINE_DROPS 2.0 and speed 2, the waits are 0.25
        // and 0.75 seconds, 1.0 in all. Either wait stretches while a hit reaction plays.
        float timeBetweeenMineDrops = adjustWaitTimeForSpeed(gameDataManager.floatConstants["TIME_BETWEEN_MINE_DROPS"], currentBossSequence);
        yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(timeBetweeenMineDrops - timeBeforeMineDrops));

    }

    /// <summary>
    /// Spawns one mouser at mouserSpawnPoint, aimed at the lane's target location, adds it to the
    /// reset list, and destroys it after 15 seconds if nothing else has.
    /// </summary>
    void dropMouserInLane(int laneIndex) {
        GameObject newMouser = (GameObject)Instantiate(mouserPrefab) as GameObject;

        BaxterMouserController baxterMouserController = (BaxterMouserController) newMouser.GetComponent(typeof(BaxterMouserController));
        baxterMouserController.SetLane(laneIndex);
        baxterMouserController.setFlyEndLocation(mineTargetLocations[laneIndex]);

        newMouser.transform.position = mouserSpawnPoint.position;

        stuffToCleanOnReset.Add(newMouser);
        Destroy(newMouser, 15.0F);
    }

    /// <summary>
    /// Spawns a mine at the chosen hand's spawn point, aimed at the lane's target location; it is
    /// tracked for StopAttacks and destroyed after 5 seconds.
    /// </summary>
    void dropMineInLane(int laneIndex, int handToFireFrom) {
        GameObject newMine = (GameObject)Instantiate(minePrefab) as GameObject;

        BaxterMineController baxterMineController = (BaxterMineController) newMine.GetComponent(typeof(BaxterMineController));
        baxterMineController.setFlyEndLocation(mineTargetLocations[laneIndex]);

        Transform mineSpawnLocation = mineSpawnPoints[handToFireFrom];

        newMine.transform.position = mineSpawnLocation.position;

        stuffToCleanOnReset.Add(newMine);
        Destroy(newMine, 5.0F);
    }

    /// <summary>
    /// Opens the same way as the mine attack, then fires one laser shot per pass until enough
    /// damage is taken or SHOT_COUNT_SWITCH_FROM_LASER shots have gone.
    /// </summary>
    IEnumerator handleShootingLasers(bool needsToMoveBack) {

        if (needsToMoveBack) {
            if (!isSpeechOn) BossSpeechModeOn();
            isSpeechOn = true;
            yield return StartCoroutine(handleMoveTo(normalLocation, gameDataManager.floatConstants["BOSS_MOVE_TO_FAR_POSITION_TIME"], moveBackwardsAnimation));
        }

        if (!didLaser || UnityEngine.Random.Range(0,1.0F) < 0.3F) {
            if (!isSpeechOn) BossSpeechModeOn();
            isSpeechOn = true;
            didLaser = true;

            yield return StartCoroutine(playVORandomSound(vo_manager.vo_baxter_laser_intro));
        }

        if (isSpeechOn) {
            BossSpeechModeOff();
            isSpeechOn = false;
        }

        // A zero-time wait returns at once unless a hit reaction is playing, in which case it
        // holds until the reaction ends.
        yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(0));

        playAnimationAtSequenceSpeed(laserInAnimation, null);
        yield return new WaitForSeconds(laserInAnimation.length);

        yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(0));
        
        BossSequence selectedSequence = getRandomBossSequenceForTypeAndLevel(LASER, GameSceneRoot.instance.gameDifficultyLevel);

        if (selectedSequence == null) {
            yield return null;
            yield break;
        }

        int minStepsBeforeMouserDrop = gameDataManager.integerConstants["LASER_MIN_STEPS_BEFORE_MOUSER_DROP"];
        int maxStepsBeforeMouserDrop = gameDataManager.integerConstants["LASER_MAX_STEPS_BEFORE_MOUSER_DROP"] + 1;

        int stepsBeforeMouserDrop = UnityEngine.Random.Range(minStepsBeforeMouserDrop, maxStepsBeforeMouserDrop);

        int attackCounter = 0;
        // The first shot measures its lane change from lane "1".
        string lastShotString = "1";
        while (damageTracker < gameDataManager.floatConstants["PERCENT_DAMAGE_SWITCH_FROM_LASER"] && attackCounter < gameDataManager.integerConstants["SHOT_COUNT_SWITCH_FROM_LASER"]) {
            stepsBeforeMouserDrop--;
            bool doMouserDrop = stepsBeforeMouserDrop <= 0;
            if (doMouserDrop) {
                stepsBeforeMouserDrop = UnityEngine.Random.Range(minStepsBeforeMouserDrop, maxStepsBeforeMouserDrop);
                mouserLock = gameDataManager.floatConstants["MOUSER_CLEARANCE_TIME"];
            }

            attackCounter++;
            // Shots use LaneStatePicker with a single target, so each shot string is one digit
            // from 1 to 3 that handleLaserShot can parse.
            bool isTargetingCurrentLane = UnityEngine.Random.Range(0, 1.0F) < gameDataManager.floatConstants["BAXTER_LASER_TARGET_VAN_CHANCE"];
            string currentShotString = LaneStatePicker(VanController.Instance.getCurrentLane(), isTargetingCurrentLane, false);

            yield return StartCoroutine(handleLaserShot(currentShotString, lastShotString, doMouserDrop));

            lastShotString = currentShotString;
        }

        // Each shot moved the boss to a lane position, so it returns to normalLocation over
        // LASER_SHOT_CONCLUSION_TIME.
        yield return StartCoroutine(handleMoveTo(normalLocation, gameDataManager.floatConstants["LASER_SHOT_CONCLUSION_TIME"], idleAnimation));
        yield return new WaitForSeconds(mouserLock);

    }

    /// <summary>
    /// One laser shot: glide to the lane position, charge, fire, optionally throw two mousers, then
    /// damage the van if it is still in that lane.
    /// </summary>
    IEnumerator handleLaserShot(string currentShotString, string lastShotString, bool shouldDropTwoMousers) {
        float laserSpeed = gameDataManager.floatConstants["BAXTER_LASER_SPEED"];

        laserChargeUpEffectRight.SetActive(true);
        // Shot strings are 1-based lane digits; subtracting 1 gives indexes into
        // laserShotPositions that match getCurrentLane.
        int lastShotInt = Int32.Parse(lastShotString) - 1;
        int currentShotInt = Int32.Parse(currentShotString) - 1;

        crossFadeAnimationAtSpeed(laserIdleAnimation, laserSpeed);

        // A move across two lanes, such as from "1" to "3" (difference 2), multiplies the travel
        // time by the two-lane modifier. One-lane moves and repeats use the base time divided by
        // laserSpeed.
        float shotTime = gameDataManager.floatConstants["TIME_TO_SPAWN_SHOT_FROM_SHOT_START"] / laserSpeed;
        int numberOfLaneChanges = currentShotInt - lastShotInt;
        if (numberOfLaneChanges >= 2 || numberOfLaneChanges <= -2) {
            shotTime *= gameDataManager.floatConstants["TIME_MODIFIER_FOR_LASER_SHOT_WHEN_MOVING_2_LANES"];
        }

        TSGame.GetInstance().PlayOneShot(laserChargeUpSound, 1, 1);

        // No move clip is passed, so the crossfaded laser idle keeps playing during the glide.
        yield return StartCoroutine(handleMoveTo(laserShotPositions[currentShotInt], shotTime,null));

        yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(gameDataManager.floatConstants["TIME_AFTER_ARRIVE_BEFORE_SHOT"]));

		// reset reactor to prevent getting stuck in a loop of flashing and never getting a hit
		if(damageReactor != null) damageReactor.Reset();
		
        laserChargeUpEffectRight.SetActive(false);
        GameObject newLaserShot = (GameObject)Instantiate(laserShotPrefab, laserShotMountPoint.position, laserShotMountPoint.rotation) as GameObject;

        Destroy(newLaserShot, 0.9F);
        laserfireEffectRight.SetActive(true);
        playAnimationAtSpeed(laserFireAnimation, laserSpeed);  

        // For two mousers, one lane is skipped at random and each of the other two gets a mouser.
        if (shouldDropTwoMousers) {
            int laneToSkip = UnityEngine.Random.Range(0, 3);

            for (int lane = 0; lane < 3; lane++) {
                if (lane != laneToSkip) {
                    dropMouserInLane(lane);
                }
            }
            playBobAnimationAtSpeed(mouserLaunchAnimation, laserSpeed);
            TSGame.GetInstance().PlayOneShot(launchMouserSound, 1, 1);
        }

        // The lane check comes only after this short delay and any hit reaction, so the van can
        // still dodge after the shot spawns.
        yield return new WaitForSeconds(0.2F / laserSpeed);

        yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(0));

		Analytics analytics = Analytics.GetInstance();

        if (VanController.Instance.getCurrentLane() == currentShotInt) {
            VanController.Instance.VanTookDamageWithAnim(gameDataManager.floatConstants["LASER_SHOT_DAMAGE"]);
            TSGame.GetInstance().PlayOneShot(laserHitSound, 1, 1);
			if (analytics != null) Analytics.NewBossHitPlayer("RangedLaserShot_Lane_" + currentShotInt, (int)gameDataManager.floatConstants["LASER_SHOT_DAMAGE"]);
        } else {
            TSGame.GetInstance().PlayOneShot(laserMissSound, 1, 1);
			if (analytics != null) Analytics.NewBossMissedPlayer("RangedLaserShot_Lane_" + currentShotInt, (int)gameDataManager.floatConstants["LASER_SHOT_DAMAGE"]);
        }
        yield return new WaitForSeconds(0.3F / laserSpeed);

        laserfireEffectRight.SetActive(false);
    }
    
    /// <summary>
    /// Moves forward to smashPosition if asked, plays the smash intro VO on the first smash attack
    /// or on a 30 percent roll, and leaves speech mode. It then repeats handleSmash until enough
    /// damage is taken or SMASH_COUNT_SWITCH_FROM_SMASH smashes have gone.
    /// </summary>
    IEnumerator handleSmashingBahavoir(bool needsToMoveForward) {

        if (needsToMoveForward) {
            if (!isSpeechOn) BossSpeechModeOn();
            isSpeechOn = true;

            yield return StartCoroutine(handleMoveTo(smashPosition, gameDataManager.floatConstants["BOSS_MOVE_TO_NEAR_POSITION_TIME"], moveForwardAnimation));
        }

        if (!didSmash || UnityEngine.Random.Range(0,1.0F) < 0.3F) {
            if (!isSpeechOn) BossSpeechModeOn();
            isSpeechOn = true;
            didSmash = true;

			// In an April challenge playVOSound is used; it draws from the same clips but skips
			// the one named Baxter_019.
			if((int)ChallengeManager.Instance().ChallengingCharacter == (int)SOLRALIOUpgradeStoreCharacterMask.April) {
				yield return StartCoroutine(playVOSound(vo_manager.vo_baxter_smash_intro));
			} else {
				yield return StartCoroutine(playVORandomSound(vo_manager.vo_baxter_smash_intro));
			}
			
        }

        if (isSpeechOn) {
            BossSpeechModeOff();
            isSpeechOn = false;
        }

        int attackCounter = 0;

        float damSwitchMarker = gameDataManager.floatConstants["PERCENT_DAMAGE_SWITCH_FROM_SMASH"];
        int      attSwitchMarker = gameDataManager.integerConstants["SMASH_COUNT_SWITCH_FROM_SMASH"];
		Debug.Log("smash values -- (damTracker,"+damageTracker+","+damSwitchMarker+") (attCounter,"+attackCounter+","+attSwitchMarker+")");
		
		while (damageTracker < damSwitchMarker && attackCounter < attSwitchMarker) {	
			attackCounter++;
			yield return StartCoroutine(handleSmash());
        }
    }

    /// <summary>
    /// One smash, either a plain arm smash or a tell smash that exposes hand reticules and fires
    /// near lasers. timeBeforeSmash is when the attack lands and afterSmashTime is the rest of the
    /// interval. With TIME_FROM_SMASH_START_TO_ATTACK_LAND 1.2, TIME_BETWEEN_SMASHES 2.0 and speed
    /// 2, the smash lands after 0.6 seconds and the follow-through lasts 0.4.
    /// </summary>
    IEnumerator handleSmash() {

        bool isTellSmash = UnityEngine.Random.Range(0, 1.0F) < gameDataManager.floatConstants["BAXTER_CHANCE_FOR_TELL_SMASH"];

        float timeBeforeSmash = 0;
        float timeBetweenSmashes = 0;

        float smashSpeed = gameDataManager.floatConstants["BAXTER_SMASH_SPEED"];

        if (isTellSmash) {
            timeBeforeSmash = gameDataManager.floatConstants["TIME_FROM_SMASH_START_TO_ATTACK_LAND_WITH_TELL"] / smashSpeed;
            timeBetweenSmashes = gameDataManager.floatConstants["TIME_BETWEEN_SMASHES_WITH_TELL"] / smashSpeed;
        } else {
            timeBeforeSmash = gameDataManager.floatConstants["TIME_FROM_SMASH_START_TO_ATTACK_LAND"] / smashSpeed;
            timeBetweenSmashes = gameDataManager.floatConstants["TIME_BETWEEN_SMASHES"] / smashSpeed;
        }

        float afterSmashTime = timeBetweenSmashes - timeBeforeSmash;

        int vanCurrentLane = VanController.Instance.getCurrentLane();

        bool isTargetingCurrentLane = UnityEngine.Random.Range(0, 1.0F) < gameDataManager.floatConstants["BAXTER_SMASH_TARGET_VAN_CHANCE"];
        bool isUsingTwoAtATime = UnityEngine.Random.Range(0, 1.0F) < gameDataManager.floatConstants["BAXTER_SMASH_TWO_ARM_CHANCE"];

        // LaneStatePicker returns sorted 1-based digits, so the string is one of 1, 2, 3, 12, 13
        // or 23.
        string currentStateString = LaneStatePicker(vanCurrentLane, isTargetingCurrentLane, isUsingTwoAtATime);

        int animationIndex = 0;

        TargetableSide animationSide = TargetableSide.LEFT;

        // Maps the lane string to a clip index. Single lanes use 0 to 2, with lanes 1 and 2 on the
        // left side and lane 3 on the right. In plain smashes, pairs 12, 23 and 13 use 3, 4 and 5.
        // In tell smashes, a side is picked at random and the pairs use 3/4, 5/6 or 7/8 for
        // left/right.
        if (currentStateString == "1") {
            animationIndex = 0;
            animationSide = TargetableSide.LEFT;
        } else if (currentStateString == "2") {
            animationIndex = 1;
            animationSide = TargetableSide.LEFT;
        } else if (currentStateString == "3") {
            animationIndex = 2;
            animationSide = TargetableSide.RIGHT;
        } else if (currentStateString == "12") {

            if (isTellSmash) {
                animationSide = pickRandomSide();

                switch (animationSide) {
                    case TargetableSide.LEFT:
                        animationIndex = 3;
                        break;
                    case TargetableSide.RIGHT:
                        animationIndex = 4;
                        break;
                }
            } else {
                animationIndex = 3;
            }
        } else if (currentStateString == "23") {

            if (isTellSmash) {
                animationSide = pickRandomSide();
                switch (animationSide) {
                    case TargetableSide.LEFT:
                        animationIndex = 5;
                        break;
                    case TargetableSide.RIGHT:
                        animationIndex = 6;
                        break;
                }
            } else {
                animationIndex = 4;
            }
        } else if (currentStateString == "13") {

            if (isTellSmash) {
                animationSide = pickRandomSide();
                switch (animationSide) {
                    case TargetableSide.LEFT:
                        animationIndex = 7;
                        break;
                    case TargetableSide.RIGHT:
                        animationIndex = 8;
                        break;
                }
            } else {
                animationIndex = 5;
            }
        } else {
            // Any other lane string plays idle for the whole interval instead of smashing.
            playAnimationAtSpeed(idleAnimation, smashSpeed);
            yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(timeBetweenSmashes));
            yield break;
        }

        AnimationClip smashIntroToPlay = null;
        AnimationClip smashSmashToPlay = null;

        if (isTellSmash) {
            smashIntroToPlay = smashIntroWithTellAnimations[animationIndex];
            smashSmashToPlay = smashSmashWithTellAnimations[animationIndex];

            int positionIndexInt = 0;
            // Clears earlier reticules first. A single-lane tell exposes the hand on animationSide
            // at that lane; a two-lane tell exposes the left hand at the first lane and the right
            // hand at the second. For "23" that is the left hand in lane 1 and the right in lane
            // 2, 0-based.
            becomeUnattackable();

            if (currentStateString.Length == 1) {
                positionIndexInt = Int32.Parse(currentStateString[0].ToString()) - 1;

                becomeAttackable(animationSide, positionIndexInt);
            }

            if (currentStateString.Length >= 2) {
                positionIndexInt = Int32.Parse(currentStateString[0].ToString()) - 1;

                becomeAttackable(TargetableSide.LEFT, positionIndexInt);

                positionIndexInt = Int32.Parse(currentStateString[1].ToString()) - 1;

                becomeAttackable(TargetableSide.RIGHT, positionIndexInt);
            }

            // Pair tells charge both hands; a single-lane tell charges only the hand on its side.
            if (currentStateString.Length >= 2 || animationSide == TargetableSide.LEFT) {
                laserChargeUpEffectLeft.SetActive(true);
            }

            if (currentStateString.Length >= 2 || animationSide == TargetableSide.RIGHT) {
                laserChargeUpEffectRight.SetActive(true);
            }

        } else {
            smashIntroToPlay  = smashIntroAnimations[animationIndex];
            smashSmashToPlay  = smashSmashAnimations[animationIndex];
        }


        // Cleared here so that only a hit during this smash's wind-up cancels its near lasers.
        weWereJustHitByShellraiser = false;


        // A plain smash stretches its intro clip to end exactly when the smash lands. A tell plays
        // its intro at normal speed and then waits out the rest of timeBeforeSmash below, less 0.1
        // seconds kept for the laser flash.
        if (!isTellSmash) {
            scaleAnimationToLastForTime(smashIntroToPlay, timeBeforeSmash);
            TSGame.GetInstance().PlayOneShot(meleePullbackSound, 1, 1);

            yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(timeBeforeSmash));
        } else {
            playAnimationAtSequenceSpeed(smashIntroToPlay, null);
            TSGame.GetInstance().PlayOneShot(laserChargeUpSound, 1, 1);
            yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(smashIntroToPlay.length));

        }

        if (isTellSmash) {
            // Example: a timeBeforeSmash of 1.5 with a 1.0-second intro leaves a 0.4-second wait,
            // and the 0.1-second wait after firing brings the total back to 1.5. If this value is
            // zero or negative, the wait returns at once unless a hit reaction is playing.
            yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(timeBeforeSmash - smashIntroToPlay.length - 0.1F));

            // The near lasers fire only if the player did not hit the boss during the wind-up;
            // otherwise the charge effects stay lit until the cleanup at the end.
            if (!weWereJustHitByShellraiser) {
				if(damageReactor != null) damageReactor.Reset();

                GameObject newLaser = null;
                if (currentStateString.Length >= 2 || animationSide == TargetableSide.LEFT) {
                    newLaser = (GameObject)Instantiate(nearLaserShotPrefab,
                                                        nearLaserLeftMountPoint.position,
                                                        Quaternion.identity);
                    Destroy(newLaser, 0.5F);
                    laserChargeUpEffectLeft.SetActive(false);
                    laserfireEffectLeft.SetActive(true);
                }

                if (currentStateString.Length >= 2 || animationSide == TargetableSide.RIGHT) {
                    newLaser = (GameObject)Instantiate(nearLaserShotPrefab,
                                                        nearLaserRightMountPoint.position,
                                                        Quaternion.identity);
                    Destroy(newLaser, 0.5F);
                    laserChargeUpEffectRight.SetActive(false);
                    laserfireEffectRight.SetActive(true);
                }


                yield return StartCoroutine(waitForTimeOrHitAnimationToFinish(0.1F));
            }
        }

		if(damageReactor != null) damageReactor.Reset();

		// scaleAnimationToLastForTime refuses a target of zero or less, so afterSmashTime must be
		// positive for the smash clip to play.
		scaleAnimationToLastForTime(smashSmashToPlay, afterSmashTime);
        
		Analytics analytics = Analytics.GetInstance();

        if (isTellSmash) TSGame.GetInstance().PlayOneShot(meleePulseRay, 1, 1);

        // The van's lane is compared with every digit of the lane string, so a two-lane smash hits
        // if either lane matches. Plain and tell smashes both deal SMASH_DAMAGE.
        if (checkForHitsInAttackState(currentStateString)) {
            if (!isTellSmash) playRandomSound(meleePunchHitSounds);
            VanController.Instance.VanTookDamageWithAnim(gameDataManager.floatConstants["SMASH_DAMAGE"]);
            if (analytics != null) {
                if (isTellSmash) Analytics.NewBossHitPlayer("CloseLaser_Lanes_" + currentStateString, (int) gameDataManager.floatConstants["SMASH_DAMAGE"]);
                else Analytics.NewBossHitPlayer("Smash_Lanes_" + currentStateString, (int) gameDataManager.floatConstants["SMASH_DAMAGE"]);
            }

        } else {
            if (!isTellSmash) TSGame.GetInstance().PlayOneShot(meleeSwingSound, 1, 1);

            if (analytics != null) {
                if (isTellSmash) Analytics.NewBossMissedPlayer("CloseLaser_Lanes_" + currentStateString, (int) gameDataManager.floatConstants["SMASH_DAMAGE"]);
                else Analytics.NewBossMissedPlayer("Smash_Lanes_" + currentStateString, (int) gameDataManager.floatConstants["SMASH_DAMAGE"]);
            }
        }
        
        // Reticules and laser effects are cleared only after the follow-through, so a tell smash's
        // hands stay targetable until it ends.
        if (afterSmashTime > 0) yield return new WaitForSeconds(afterSmashTime);
        
        becomeUnattackable();

        laserChargeUpEffectLeft.SetActive(false);
        laserChargeUpEffectRight.SetActive(false);
        laserfireEffectLeft.SetActive(false);
        laserfireEffectRight.SetActive(false);

    }

    /// <summary>
    /// Builds the lane string for an attack from the van's 0-based lane. The three values are the
    /// van's lane and the two lanes after it, wrapping at 3. Targeting the van always includes its
    /// lane and, for two-lane attacks, adds one of the others at random; not targeting it uses both
    /// other lanes, or one at random. Example: van in lane 2, targeted with two lanes, gives {2, 0}
    /// or {2, 1}, which become "13" or "23".
    /// </summary>
    String LaneStatePicker(int vanCurrentLane, bool isTargetingVan, bool isUsing2) {
        int leftTargetVal = vanCurrentLane;
        int middleTargetVal = (vanCurrentLane + 1) % 3;
        int rightTargetVal = (vanCurrentLane + 2) % 3;

        List<int> integerTargetList = new List<int>();
        if (isTargetingVan) {
            integerTargetList.Add(leftTargetVal);

            if (isUsing2) {
                if (UnityEngine.Random.Range(0, 1.0F) < 0.5F) {
                    integerTargetList.Add(middleTargetVal);
                } else {
                    integerTargetList.Add(rightTargetVal);
                }
            }
        } else {
            if (isUsing2) {
                integerTargetList.Add(middleTargetVal);
                integerTargetList.Add(rightTargetVal);
            } else {
                if (UnityEngine.Random.Range(0, 1.0F) < 0.5F) {
                    integerTargetList.Add(middleTargetVal);
                } else {
                    integerTargetList.Add(rightTargetVal);
                }
            }
        }

        // Sorting gives each pair a single spelling, which the string comparisons in handleSmash
        // rely on.
        integerTargetList.Sort();

        List<String> stringList = new List<String>();
        foreach (int val in integerTargetList) {
            stringList.Add((val + 1).ToString());
        }

        string returnState = String.Join(string.Empty, stringList.ToArray());

        Debug.Log(string.Format("VanLane:{0} (targeted,{1}) (res,{2})", vanCurrentLane + 1, (isTargetingVan ? "t" : "f"), returnState));

        return returnState; 
        
    }

    /// <summary>
    /// Integer Random.Range(0, 2) gives 0 or 1, mapped to RIGHT and LEFT; the final return only
    /// satisfies the compiler.
    /// </summary>
    TargetableSide pickRandomSide() {
        switch ((int)UnityEngine.Random.Range(0, 2)) {
            case 0:
                return TargetableSide.RIGHT;
            case 1:
                return TargetableSide.LEFT;
        }
        return TargetableSide.LEFT;
    }

    /// <summary>
    /// Waits at least timeToWait and keeps waiting while weWereHitByAttack is set. Time spent in a
    /// hit reaction counts toward timeToWait: a 1-second wait with a 1.5-second hit starting at 0.2
    /// seconds ends at 1.7 seconds. With zero or negative time and no hit, it ends without waiting
    /// a frame.
    /// </summary>
    IEnumerator waitForTimeOrHitAnimationToFinish(float timeToWait) {
        float elapsedTime = 0;

        while (elapsedTime < timeToWait || weWereHitByAttack == true) {
            yield return null;
            elapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Plays a random clip and waits for its length, but never less than MIN_BOSS_SPEAKING_TIME; an
    /// empty array only logs an error.
    /// </summary>
    IEnumerator handlePlaySound(AudioClip[] listOfAudioClips) {
        if (listOfAudioClips.Length <= 0) {
            Debug.LogError("No Audio Clips Set Up!");
        } else {
            float selectedVOTime = playRandomSound(listOfAudioClips);
            yield return new WaitForSeconds(selectedVOTime <= gameDataManager.floatConstants["MIN_BOSS_SPEAKING_TIME"] ? gameDataManager.floatConstants["MIN_BOSS_SPEAKING_TIME"] : selectedVOTime);
        }
    }

    /// <summary>
    /// Returns after one frame when the dictionary has no entries. Otherwise it starts a random VO
    /// and polls each frame, for up to about 2 seconds, until audioInfo.clip is filled in, then
    /// waits for that clip's length. If the clip is never filled in, it gives up without waiting
    /// further.
    /// </summary>
    IEnumerator playVORandomSound(Dictionary<string, List<string>> clips) {
        if (clips.Values.Count <= 0) {
            yield return null;
            yield break;
        }

        AudioInfo audioInfo = new AudioInfo();
        AudioSource source = TSGame.PlayRandomVOSound(Camera.main.gameObject, clips, audioInfo, false);

        float timeOut = 2.0f;
        while( audioInfo.clip == null ) {
            timeOut -= Time.deltaTime;
            if(timeOut <= 0) {
                yield return null;
                yield break;
            }
            yield return null; // wait until audio source gets set.
        }

        yield return new WaitForSeconds(audioInfo.clip.length);
    }

    /// <summary>
    /// Draws from the clipNames list, with the clipPaths entry at the same index, and rerolls until
    /// it picks a name other than Baxter_019; if that is the only name, nothing plays. It then
    /// waits for the clip the same way playVORandomSound does.
    /// </summary>
    IEnumerator playVOSound(Dictionary<string, List<string>> clips) {
        if (clips["clipNames"].Count == 1 && clips["clipNames"][0] == "Baxter_019") {
            yield return null;
            yield break;
        }

        int randomSound = UnityEngine.Random.Range(0, clips["clipNames"].Count);
        while (clips["clipNames"][randomSound] == "Baxter_019") {
            int rr = UnityEngine.Random.Range(0, clips["clipNames"].Count);
            randomSound = rr;
        }

        AudioInfo audioInfo = new AudioInfo();
        AudioSource source = TSGame.GetInstance().PlayVOSound(Camera.main.gameObject, clips["clipNames"][randomSound], clips["clipPaths"][randomSound], true, false, false, audioInfo);

        float timeOut = 2.0f;
        while( audioInfo.clip == null ) {
            timeOut -= Time.deltaTime;
            if(timeOut <= 0) {
                yield return null;
                yield break;
            }
            yield return null; // wait until audio source gets set.
        }

        yield return new WaitForSeconds(audioInfo.clip.length);
    }

    /// <summary>
    /// Returns the chosen clip's length so callers can wait for it; an empty array plays nothing
    /// and returns 0.
    /// </summary>
    float playRandomSound(AudioClip[] listOfAudioClips) {
        if (listOfAudioClips.Length <= 0) {
            return 0;
        } else {
            AudioClip selectedClip = listOfAudioClips[UnityEngine.Random.Range(0, listOfAudioClips.Length)] as AudioClip;
            TSGame.GetInstance().PlayOneShot(selectedClip, 1.0F, 1.0F);
            return selectedClip.length;
        }
    }

    public void PlayRandomVOSound(Dictionary<string, List<string>> clip) {
        TSGame.PlayRandomVOSound(Camera.main.gameObject, clip);
    }

    /// <summary>
    /// Each character of state is a 1-based lane digit; the result is true when any digit minus one
    /// equals the van's 0-based lane.
    /// </summary>
    bool checkForHitsInAttackState(string state) {
        for (int i = 0; i < state.Length; i++) {
            if (VanController.Instance.getCurrentLane() == Int32.Parse(state[i].ToString()) - 1) {
                return true;
            }
        }
        return false;
    }

    IEnumerator handleWaitingBehavoir() {
        yield return new WaitForSeconds(gameDataManager.floatConstants["EMPTY_BOSS_STATE_TIME_OUT"]);
    }
         
    /// <summary>
    /// Interpolates localPosition from the start to the target's localPosition over moveTime, then
    /// snaps the world position to the target so the last frame lands exactly. The move clip, if
    /// given, is stretched to last moveTime. A moveTime of zero or less skips the loop and jumps at
    /// once, and the clip scaler then logs an error.
    /// </summary>
    IEnumerator handleMoveTo(Transform toTarget, float moveTime, AnimationClip moveAnimation) {
		if(moveAnimation != null) scaleAnimationToLastForTime(moveAnimation, moveTime);

        Vector3 initialPosition = ourTransform.localPosition;
        float timeElapsed = 0;
        while (timeElapsed < moveTime) {
            ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(initialPosition, toTarget.localPosition, timeElapsed, moveTime);
            yield return null;
            timeElapsed += Time.deltaTime;
        }
        ourTransform.position = toTarget.position;
    }


    /// <summary>
    /// A mouser counter-attack: it plays bigHitParticleFX if set, otherwise the normal hit effect,
    /// applies the damage and a strong reactor kick of 30, and while the boss lives plays a hit
    /// clip and the hit VO pair.
    /// </summary>
    void bossHitByBaxterMouser(float damageDealt) {
        if (bigHitParticleFX != null) bigHitParticleFX.Play();
        else hitParticleFX.Play();
        
		bool isBossDead = bossTakeDamage( damageDealt );
		if(damageReactor != null) damageReactor.ApplyDeviation(30.0F);
		if(!isBossDead) {
			StartCoroutine( handleBossHitByMouserAnimations() );
			StartCoroutine( mutexBossHitSound() );
			StartCoroutine( mutexCharacterVO() );
		}

		Analytics analytics = Analytics.GetInstance();
		if (analytics != null) Analytics.NewBossHitByPlayer("MouserCounterAttack", (int)damageDealt);
    }

	/// <summary>
	/// Holds weWereHitByAttack for the length of the mouser-hit clip, pausing attack waits and
	/// MainAILoop's next attack.
	/// </summary>
	IEnumerator handleBossHitByMouserAnimations() {
        weWereHitByAttack = true;

        playAnimationAtSequenceSpeed(mouserHitAnimation, null);

        yield return new WaitForSeconds(mouserHitAnimation.length);
        weWereHitByAttack = false;
    }

    /// <summary>
    /// Returns true if the boss is dead, whether it was already dead or this hit killed it. Damage
    /// is scaled by the player's boss_dmg_modifier, and by 5 in super easy mode, then added to
    /// damageTracker as a fraction of total health: 50 damage against 1000 total adds 0.05.
    /// </summary>
    bool bossTakeDamage(float damage) {
        if (healthRemaining <= 0) return true;

        float finalDamage = damage * PlayerController.Instance.boss_dmg_modifier;

        // Super Easy Mode still doesn't kill Baxter in one hit
        finalDamage *= ( CheatMenuScript.Instance.superEasyBossActive() ) ? 5.0f : 1.0f;

        damageTracker += finalDamage / totalHealth;

        healthRemaining -= finalDamage;

        bossMeter.meterLevel = healthRemaining;

        // Death stops every coroutine, including the attack loop, starts the death sequence and
        // raises the game difficulty; the early return at the top keeps this from running twice.
        if (healthRemaining <= 0) {
			// save in analytics
			Analytics analytics = Analytics.GetInstance();
			if (analytics != null) Analytics.bossFightWonSeconds = (int) (Time.time - timeBossStarted);

            StopAllCoroutines();
            StartCoroutine(handleDeathSequence());
			GameSceneRoot.instance.incGameDifficulty();

            return true;
        }
        return false;
        
    }

    /// <summary>
    /// Skips if a damaged VO is already playing; otherwise it holds bossVOExclusion while it waits
    /// 0.3 seconds and plays one.
    /// </summary>
    IEnumerator mutexBossHitSound() {
        if(bossVOExclusion > 0) {
            yield return null;
            yield break;
        }
        
        bossVOExclusion = 1;
        yield return new WaitForSeconds(0.3F);
        yield return StartCoroutine(playVORandomSound(vo_manager.vo_baxter_damaged));
        bossVOExclusion = 0;
    }
    /// <summary>
    /// Waits for the boss's damaged VO to finish, then plays the player's hit VO unless one played
    /// within the last 8 seconds. The lock is set before the 1-second delay so a second hit cannot
    /// queue another VO, and set again after playing so the 8 seconds count from when the VO
    /// starts.
    /// </summary>
    IEnumerator mutexCharacterVO() {
       while( bossVOExclusion > 0 ) {
           yield return null;
       }
       if(characterVOExclusion > 0) {
           yield return null;
           yield break;
       }
       characterVOExclusion = 8.0f;

        yield return new WaitForSeconds(1.0F);
        PlayerDataFunctions.instance.Play_VO( VO_Type.BaxterBattleSuccessfulHit );
        VanController.Instance.HandleDriveBossSuccessfulHit();
       characterVOExclusion = 8.0f;
    }

	public void playMouserVO() {
        Debug.Log("Playing Mouser Sound on Baxter");
		StartCoroutine(playVORandomSound(vo_manager.vo_baxter_mouser));
	}
    
	/// <summary>
	/// Plays the death clip, starts the shadow's disappear clip after 2 seconds, then waits out the
	/// rest of the death clip.
	/// </summary>
	IEnumerator handleBlobShadowBaxterDeath() {
		playAnimationAtSequenceSpeed(baxterDeathAnimation, null);
        yield return new WaitForSeconds(2.0F); 
		((Animation)((GameObject)shadowTransform.gameObject).GetComponent(typeof(Animation))).Play("BaxterShadowDisappear");
        yield return new WaitForSeconds(baxterDeathAnimation.length-2.0F);
	}

    /// <summary>
    /// Shields the van and holds speech mode through the explosion, death clip, dead VO and the
    /// player's outro. It then reports the kill to challenges, score and achievements, restores the
    /// normal HUD, hides the boss meter and ends the driving boss event.
    /// </summary>
    IEnumerator handleDeathSequence() {
        VanController.Instance.isShielded = true;
        BossSpeechModeOn();

        Debug.Log("BOSS DEFEATED! Loading up next level after a second");
        laserChargeUpEffectLeft.SetActive(false);
        laserChargeUpEffectRight.SetActive(false);
        laserfireEffectLeft.SetActive(false);
        laserfireEffectRight.SetActive(false);

        TSGame.GetInstance().PlayOneShot(explodeSound, 1, 1);

        // Started without yield so the death clip plays under the dead VO.
        StartCoroutine(handleBlobShadowBaxterDeath());
        yield return StartCoroutine(playVORandomSound(vo_manager.vo_baxter_dead));
        yield return new WaitForSeconds(1.0F);

        PlayerDataFunctions.instance.Play_VO( VO_Type.BaxterBattleCompleted  );
        VanController.Instance.HandleDrivingBossOutro();
        yield return new WaitForSeconds(2.0F);

        BossSpeechModeOff();

		ChallengeManager.Instance().Notify("baxter");
		ScoreManager.instance.IncrementBaxterKills();
        AchievementManager.Instance().Notify(AchievementTypes.Defeat, "baxter");

		// also notify if they're fighting as April, with a separate achievement
		if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.April) {
			Debug.Log("WE KILLED A BOSS AS APRIL");
			AchievementManager.Instance().Notify(AchievementTypes.Defeat, "bossApril");
		}

        CombatHUD.Instance().GoToNormalMode();

        bossMeter.Display(false);
        VanController.Instance.finishDrivingBossEvent();
    }

    /// <summary>
    /// A null sequence means speed 1, which is how the intro and hit clips, passed with null, play
    /// unscaled.
    /// </summary>
    float getCurrentSpeed(BossSequence currentBossSequence) {
        return (currentBossSequence == null ? 1.0F : currentBossSequence.attackSequenceSpeed);
    }

    /// <summary>
    /// Divides by the sequence speed: a 2.0-second wait at speed 1.5 becomes about 1.33 seconds.
    /// </summary>
    float adjustWaitTimeForSpeed(float originalWaitTime, BossSequence currentBossSequence) {
        return originalWaitTime / getCurrentSpeed(currentBossSequence);
    }


    void playAnimationAtSequenceSpeed(AnimationClip clip, BossSequence currentBossSequence) {
        playAnimationAtSpeed(clip, getCurrentSpeed(currentBossSequence));
    }

    /// <summary>
    /// The Animation indexer returns null for a clip name with no state, so a clip must be added to
    /// animatedCharacter under its name before it can play.
    /// </summary>
    void playAnimationAtSpeed(AnimationClip clip, float speed) {
        if (clip == null) {
            Debug.LogError("Hey, the animation you tried to pass in is null!");
        } else if (animatedCharacter[clip.name] == null) {
            Debug.LogError("Hey, the animation: " + clip.name + " isn't attached to the animatedCharacter");
        } else {
            animatedCharacter[clip.name].speed = speed;
            animatedCharacter.Play(clip.name);
        }
    }

    //we need to crossfade against the idle animations, or they look flat
    void crossFadeAnimationAtSequenceSpeed(AnimationClip clip, BossSequence currentBossSequence) {
        crossFadeAnimationAtSpeed(clip, getCurrentSpeed(currentBossSequence));
    }

    /// <summary>
    /// CrossFade blends from the clip already playing instead of cutting to the new one.
    /// </summary>
    void crossFadeAnimationAtSpeed(AnimationClip clip, float speed) {
        if (clip == null) {
            Debug.LogError("Hey, the animation you tried to pass in is null!");
        } else if (animatedCharacter[clip.name] == null) {
            Debug.LogError("Hey, the animation: " + clip.name + " isn't attached to the animatedCharacter");
        } else {
            animatedCharacter[clip.name].speed = speed;
            animatedCharacter.CrossFade(clip.name);
        }
    }

    void layerAnimationAtSequenceSpeed(AnimationClip clip, BossSequence currentBossSequence) {
        if (clip == null) {
            Debug.LogError("Hey, the animation you tried to pass in is null!");
        } else if (animatedCharacter[clip.name] == null) {
            Debug.LogError("Hey, the animation: " + clip.name + " isn't attached to the animatedCharacter");
        } else {
            animatedCharacter[clip.name].speed = getCurrentSpeed(currentBossSequence);
            animatedCharacter.Play(clip.name);
        }
    }

    /// <summary>
    /// Sets speed to the clip length divided by the target time: a 2-second clip with a 0.5-second
    /// target plays at speed 4. A target of zero or less is rejected to avoid dividing by zero.
    /// </summary>
    void scaleAnimationToLastForTime(AnimationClip clip, float targetTime) {
        if (clip == null) {
            Debug.LogError("Hey, the animation you tried to pass in is null!");
        } else if (targetTime <= 0) {
            Debug.LogError("Hey, you are trying to scale the animation: " + clip.name + " to take: " + targetTime + " seconds. We will end up crashing if we do that.");
        } else if (animatedCharacter[clip.name] == null) {
            Debug.LogError("Hey, the animation: " + clip.name + " isn't attached to the animatedCharacter");
        } else {
            animatedCharacter[clip.name].speed = clip.length / targetTime;
            animatedCharacter.Play(clip.name);
        }
    }

    void playBobAnimationAtSequenceSpeed(AnimationClip clip, BossSequence currentBossSequence) {
        playBobAnimationAtSpeed(clip, getCurrentSpeed(currentBossSequence));
    }

    /// <summary>
    /// Once the bob clip ends at its scaled length, bobAnimation returns to bobIdleAnimation.
    /// </summary>
    void playBobAnimationAtSpeed(AnimationClip clip, float speed) {
        if (clip == null) {
            Debug.LogError("Hey, the animation you tried to pass in is null!");
        } else if (bobAnimation[clip.name] == null) {
            Debug.LogError("Hey, the animation: " + clip.name + " isn't attached to the bobAnimation");
        } else {
            bobAnimation[clip.name].speed = speed;
            bobAnimation.Play(clip.name);

            waitAndThenRestartBobIdleAnimation(clip.length / speed);
        }
    }

    void scaleBobAnimationToLastForTime(AnimationClip clip, float targetTime) {
        if (clip == null) {
            Debug.LogError("Hey, the animation you tried to pass in is null!");
        } else if (targetTime <= 0) {
            Debug.LogError("Hey, you are trying to scale the animation: " + clip.name + " to take: " + targetTime + " seconds. We will end up crashing if we do that.");
        } else if (bobAnimation[clip.name] == null) {
            Debug.LogError("Hey, the animation: " + clip.name + " isn't attached to the bobAnimation");
        } else {
            bobAnimation[clip.name].speed = clip.length / targetTime;
            bobAnimation.Play(clip.name);

            waitAndThenRestartBobIdleAnimation(targetTime);
        }
    }

    /// <summary>
    /// Uses the string forms of StopCoroutine and StartCoroutine, which lets a pending restart be
    /// cancelled by name, so only the latest request fires.
    /// </summary>
    void waitAndThenRestartBobIdleAnimation(float timeToWait) {
        StopCoroutine("handleWaitAndThenRestartBobIdleAnimation");
        StartCoroutine("handleWaitAndThenRestartBobIdleAnimation", timeToWait);
    }

    IEnumerator handleWaitAndThenRestartBobIdleAnimation(float timeToWait) {
        yield return new WaitForSeconds(timeToWait);
        bobAnimation.Play(bobIdleAnimation.name);
    }

    /// <summary>
    /// Registers a hand as a target with ShellRaiserController, worth 20 times the cannon damage,
    /// in the given lane. It aims at the side's reticule, or at the boss transform if that reticule
    /// is unset, then shows the reticule. It also clears the hit flag and records the side so the
    /// next hit plays the matching hit clip.
    /// </summary>
    void becomeAttackable(TargetableSide side, int lane) {
		Debug.Log("Becomming attackable on: side = " + side + ", lane = " + lane);
        weWereHitByAttack = false;
        lastHitSide = side;

        if (side == TargetableSide.LEFT) {
            if (leftTarget != null)
                ShellRaiserController.instance.newAttackableEnemy(baxterLeftHandEffectTarget.transform, ShellRaiserController.instance.getCannonDamage() * 20, lane, true, leftTarget.transform, true, TargetableTypes.ENEMY);
            else
                ShellRaiserController.instance.newAttackableEnemy(baxterLeftHandEffectTarget.transform, ShellRaiserController.instance.getCannonDamage() * 20, lane, true, ourTransform, true, TargetableTypes.ENEMY);
        } else {
            if (rightTarget != null)
                ShellRaiserController.instance.newAttackableEnemy(baxterRightHandEffectTarget.transform, ShellRaiserController.instance.getCannonDamage() * 20, lane, true, rightTarget.transform, true, TargetableTypes.ENEMY);
            else
                ShellRaiserController.instance.newAttackableEnemy(baxterRightHandEffectTarget.transform, ShellRaiserController.instance.getCannonDamage() * 20, lane, true, ourTransform, true, TargetableTypes.ENEMY);
        }
        startRedicule(side, lane);
    }

    /// <summary>
    /// Removes the boss body and both hands as targets and hides both reticules.
    /// </summary>
    void becomeUnattackable() {
        Debug.Log("Baxter Ditches his Reticles");
        ShellRaiserController.instance.removeAttackableEnemy(ourTransform);
        ShellRaiserController.instance.removeAttackableEnemy(baxterLeftHandEffectTarget.transform);
        ShellRaiserController.instance.removeAttackableEnemy(baxterRightHandEffectTarget.transform);
        endRedicule();
    }

	/// <summary>
	/// Shows the side's reticule and passes the lane to its colour changer; an unset reticule is
	/// skipped.
	/// </summary>
	protected void startRedicule(TargetableSide side, int lane)
	{
		if (side == TargetableSide.LEFT)
		{
			if (leftTarget == null)
				return;
			leftTarget.gameObject.active = true;
			leftTargetColourChanger.setOurLane(lane);
		}
		else
		{
			if (rightTarget == null)
				return;
			rightTarget.gameObject.active = true;
			rightTargetColourChanger.setOurLane(lane);
		}
	}

	protected override void endRedicule()
	{
		if (leftTarget != null)
		{
			leftTarget.gameObject.active = false; 	
			leftTarget.Reset();
		}
		if (rightTarget != null)
		{
			rightTarget.gameObject.active = false;
			rightTarget.Reset();
		}
	}

    /// <summary>
    /// Plays the normal hit effect, then applies the shared hit handling.
    /// </summary>
    public override void HitByPlayerShot(float damageDealt) 
    {
        hitParticleFX.Play();
        HitByPlayerShotParticlesHandled(damageDealt);
    }

    /// <summary>
    /// Health loss uses the VULNERABLE_GUN_DAMAGE_TO_BAXTER constant; damageDealt only feeds the
    /// analytics event. On death the reticules are removed at once. Otherwise a hit reaction plays,
    /// and the VO pair starts only when the player's hit-VO lock has nearly run out.
    /// </summary>
    public void HitByPlayerShotParticlesHandled(float damageDealt) 
    {
	    if (damageReactor != null) damageReactor.ApplyDeviation(30.0F);
	    
	    Analytics analytics = Analytics.GetInstance();
	    if (analytics != null) Analytics.NewBossHitByPlayer("ShellRaiserCannonShot", (int)damageDealt);

		bool isBossDead = bossTakeDamage( gameDataManager.floatConstants["VULNERABLE_GUN_DAMAGE_TO_BAXTER"] );
		if(isBossDead) {
			becomeUnattackable();
		} else {
			StartCoroutine( handleBossHitByPlayerAttack() );
			if (characterVOExclusion < 0.1f) {
				StartCoroutine( mutexBossHitSound() );
				StartCoroutine( mutexCharacterVO() );
			}
		}

    }

    /// <summary>
    /// A second hit during a reaction stops the body clip and restarts the hit clip from the start;
    /// a first hit crossfades into it. weWereHitByAttack stays set for the hit clip's length.
    /// </summary>
    IEnumerator handleBossHitByPlayerAttack() {
        bool wereAlreadyBeingHit = weWereHitByAttack;
        weWereHitByAttack = true;
        weWereJustHitByShellraiser = true;

        AnimationClip hitAnimation = (lastHitSide == TargetableSide.LEFT ? hitLeftAnimation : hitRightAnimation);
        if (wereAlreadyBeingHit) {
            animatedCharacter.Stop();
            playAnimationAtSequenceSpeed(hitAnimation, null);
        } else {
            crossFadeAnimationAtSequenceSpeed(hitAnimation, null);
        }
        playBobAnimationAtSequenceSpeed(bobHitAnimation, null);

        yield return new WaitForSeconds(hitAnimation.length);
        weWereHitByAttack = false;
    }

	/// <summary>
	/// True only while the static instance exists, is enabled and is active in the hierarchy.
	/// </summary>
	public static bool isRunning()
    {
        return instance != null && instance.enabled && instance.gameObject.activeInHierarchy;
    }

	/// <summary>
	/// The boss counts as dead once health is at or below zero; before handleBeginBossSequence
	/// runs, this reads the initial value of 100.
	/// </summary>
	public bool isBossDead(){
		return (healthRemaining <= 0);
	}
}
