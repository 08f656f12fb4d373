/*
 * Runs the player's van in a lane-based driving level. Each frame it reads swipes, keys and axes,
 * slides the van between the lane transforms, simulates jumps under constant gravity, and sends
 * collisions into damage, crash, fall and game-over states. Update dispatches on gameState. A lane
 * change sets timeRemainingForMovement and currentLateralVanSpeed, which updateVanSliding uses up,
 * and at most one further change can be queued meanwhile. Setup must run after Awake, and
 * setDrivingCharacter is what enables the component and starts driving. The mount point arrays let
 * enemies claim free slots on the van, and the enemies riding them get SendMessage notices of lane
 * changes, jumps and the end of driving.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The magic van controller.
/// Use this to have fun with your van!
/// </summary>
[RequireComponent(typeof(VanDriver))]
[Serializable]
public class VanController : MonoBehaviour {
	
	/// <summary>
	/// Singleton handle. Awake sets it and OnDestroy clears it, so static callers such as
	/// isDrivingWithInstanceCheck must allow for null.
	/// </summary>
	public static VanController Instance = null;

	[SerializeField] DrivingCharacterController drivingCharacter;  //e.g. Casey at the wheel of the van
	/// <summary>
	/// Receives every animation and attack call made here: lane moves, hits, jumps, landing, turns,
	/// shots and boss hooks.
	/// </summary>
	[SerializeField] ShellRaiserController vanController;
	[SerializeField] AudioSource engineSource;
	[SerializeField] Transform vanArt;
	/// <summary>
	/// Set by MissedTurn outside the tutorial. Together with missedTurnBranch it makes ResetDriving
	/// move the van back to that branch.
	/// </summary>
	[SerializeField] bool hasMissedTurn;
	
	[SerializeField] Transform vanTransform;  //the main object that controls the van
	/// <summary>
	/// Indexed by currentVanTarget. Slides always head for the localPosition.x of the entry at that
	/// index.
	/// </summary>
	[SerializeField] Transform[] vanPositions;  //the three lanes we drive in
	[SerializeField] int vanStartingTarget = 1;  //which lane we start in
	/// <summary>
	/// Overwritten in Setup by the LANE_CHANGE_TIME constant, so the inspector value only applies
	/// before Setup.
	/// </summary>
	[SerializeField] float timeForMovement = 5.0f;  //how long should it take us to go left or right
	
	[SerializeField] public Transform characterMountPoint;
	public Transform drivingCameraMountPoint;
	[SerializeField] public Transform groundLevel;
	[SerializeField] public Transform attackingCameraMountPoint;
	[SerializeField] BoxCollider mainVanCollider;
	[SerializeField] AudioClip[] vanDamagedVOs;
	
	[SerializeField] Transform[] leftSideMountPoints;  //Same convention as vanPositions, first is [0], middle is [1], etc.
	[SerializeField] Transform[] rightSideMountPoints;  //Same convention as vanPositions, first is [0], middle is [1], etc.
	[SerializeField] Transform[] topMountPoints;  //There are three, but they're not mapped to lanes like with the others.
	[SerializeField] Transform[] flyingMountPoints;  //Also three points. These are dynamic, and go away as they are taken. They're used by foot soldier bots.
	[SerializeField] Transform[] mouserLeftMountPoints;
	[SerializeField] Transform[] mouserRightMountPoints;
	[SerializeField] Transform[] mouserCenterMountPoints;
	[SerializeField] Transform[] hoverAttackTargetPoints;

	/// <summary>
	/// Sound names, not clips. playRandomSound turns a name into an asset path, and Awake splits
	/// the hit and shot names by material.
	/// </summary>
	[SerializeField] string[] goAroundCornerBrakesSound;
	[SerializeField] string[] endOfLevelBrakingSounds;
	[SerializeField] string[] hitObstacleSounds;
	[SerializeField] string[] shotObstacleSounds;
	[SerializeField] string[] latchOnSounds;

	/// <summary>
	/// Written together with gameState whenever the van crashes or runs out of energy.
	/// HandleEndGame reads it later to decide which end state to apply.
	/// </summary>
	public GameState transitionalGameState;
	
	/// <summary>
	/// Set from the isPit argument in VanHitBlockingObstacle, so a van falling into a pit keeps
	/// finishing its slide in GAME_OVER_VAN. ResetDriving clears it.
	/// </summary>
	bool shouldStillUpdateSliding = false;
    public AudioClip vanSwipeSound;

    public AudioClip vanEngineSound;
    public AudioClip vanEngineJumpSound;
    public AudioClip vanLandSound;

    /// <summary>
    /// Flags for the previous frame's axis directions. They let a held axis trigger only one lane
    /// change until it is released.
    /// </summary>
    bool leftPressed = false, rightPressed = false, upPressed = false, downPressed = false;

    LevelBranch missedTurnBranch; //if you fail at a turn, this gets remembered here
    [SerializeField] VanDriver vanDriver;
	
	/// <summary>
	/// Setup replaces this with vanStartingTarget before driving begins.
	/// </summary>
	int currentVanTarget = 2;  //what the first lane are we in? (Lane '2' means start in the right lane)
	/// <summary>
	/// Doubles as the "sliding" flag: a value above zero means a slide is running, and new
	/// non-immediate lane requests get queued.
	/// </summary>
	float timeRemainingForMovement = 0.0f;  //are we traveling between lanes right now? How much time is left?
	Direction queuedLaneChange = Direction.NO_DIRECTION;  //if a lane change gets requested while we're already moving, queue it up
	
	/// <summary>
	/// Lateral speed in units per second, always derived as the remaining distance to the target
	/// lane divided by the remaining time.
	/// </summary>
	float currentLateralVanSpeed = 0.0f;
	/// <summary>
	/// Integrated with the DRIVING_JUMP_GRAVITY constant, which the square root in
	/// computeInitialSpeedToGetJumpHeight requires to be negative.
	/// </summary>
	float currentVerticalVanSpeed = 0.0f;
	/// <summary>
	/// Total predicted airtime of the last jump. Half of it is used as the camera blend time, both
	/// on take-off and on landing.
	/// </summary>
	float lastJumpTime = 0.0f;
	/// <summary>
	/// Makes the landing camera blend start only once per jump. StartJump resets it.
	/// </summary>
	bool hasStartedReturningCameraToNormalSpot = false;
	
	float currentRotation = 0.0f;
	
	Collider sideSwiped;  //only one hit per race for a side swipe

	Transform myTransform;  //why not just say 'transform'? Because deep down, I'm a java programmer
	
	GameState gameState = GameState.GAME_PLAY;
    float turnSpeedMultiplier = 1;
	/// <summary>
	/// World position captured in Awake. Its y is treated as ground height for jump clamping and
	/// for ResetDriving.
	/// </summary>
	Vector3 startingPosition = Vector3.zero;

	
	/// <summary>
	/// Set at the start of handleTurtleTimePreScreen and cleared only by CompleteTurtleTime. Crash,
	/// energy and level-exit handling all branch on it.
	/// </summary>
	public bool isInTurtleTimeFlag = false;
	bool playerForwardMovementStopped = false;
	
	Vector3 preTurtleTimePosition = Vector3.zero;
	Quaternion preTurtleTimeRotation = Quaternion.identity;
	
	/// <summary>
	/// Set while the van is inside a branch area. While it is non-null and hasTurned is false, a
	/// swipe toward a side that has a path turns the van instead of changing lanes.
	/// </summary>
	LevelBranch turnArea;
	bool hasTurned = false;
	bool didHitLeftSide = false;
	bool didHitRightSide = false;
	float lastTimeVanDamaged = 0.0f;
	
	PlayerController player_controller;
	GameObject player_cam;  
	GameObject ui_camera;
	GameObject transition_cam;
	private Transition_Manager transition_manager;
	
	[SerializeField] GameObject april;
	[SerializeField] Transform bossHolder;

    public ParticleSystem[] coinParticles;
    public ParticleSystem[] orbParticles;
    public ParticleSystem mutagenParticle, pizzaParticle;

    public GameObject airEffect, ttEffect;

	/// <summary>
	/// Number of pending single-particle emits, capped at 3 by the play methods and counted down by
	/// the Handle coroutines, one every 0.25 s.
	/// </summary>
	int orbParCount = 0;
	int coinParCount = 0;
	
	bool isOrbing = false;
	bool isCoining = false;

    public ParticleSystem aprilCoinParticle;

	/// <summary>
	/// Coin count saved when turtle time or the driving boss starts. The turtle-time recap
	/// subtracts it to show the coins earned.
	/// </summary>
	int previousCoins = 0;
	
	/// <summary>
	/// Collider size and centre saved in Setup. StartJump enlarges the collider and landing
	/// restores these values.
	/// </summary>
	Vector3 vanColliderOriginalSize = Vector3.zero;
	Vector3 vanCollierOriginalPosition = Vector3.zero;
	
	bool pizzaEffectsOn = false;
	bool mutagenEffectsOn = false;
	
	/// <summary>
	/// When true, a lane swipe or an attack tap also clears the current tutorial step.
	/// </summary>
	public bool triggerTutorialClearOnSwipe = false;
	public bool triggerTutorialClearOnTap = false;
	
	/// <summary>
	/// Blocks left/right input only. Taps still attack. OnGameEnded sets it.
	/// </summary>
	public bool isSteeringLocked = false;
	
	/// <summary>
	/// Makes the jump voice line play on the first jump no matter what the random chance gives.
	/// </summary>
	bool hasJumped = false;
	
	/// <summary>
	/// Inclusive lane bounds. They stop moveVanLeft/Right and filter the free hover mount indices.
	/// The defaults allow lanes 0 to 2.
	/// </summary>
	int leftLimit = 0;
	int rightLimit = 2;
	
	/// <summary>
	/// Indexed by the current level cast to int in Setup. Only that skybox is activated.
	/// </summary>
	public GameObject[] skyBoxes;

    /// <summary>
    /// Only the WOOD and METAL keys are filled, in Awake. Each maps to the sound names chosen for
    /// that material.
    /// </summary>
    Dictionary<ObstacleData.ObstacleMaterial, List<string>> hitSoundsByType = new Dictionary<ObstacleData.ObstacleMaterial, List<string>>();
    Dictionary<ObstacleData.ObstacleMaterial, List<string>> shotSoundsByType = new Dictionary<ObstacleData.ObstacleMaterial, List<string>>();
	
	public Transform gadgetMount;
	public Transform shieldMount;
	public bool isShielded = false;
	
	public virtual Transform VanTransform {
		get { return vanTransform; }
	}
	
	/// <summary>
	/// Registers the singleton, caches the transform and its starting position, reads the turn
	/// speed, then sorts sound names by material. For example a name like "Crash_Wood_2" contains
	/// "wood" when lower-cased and goes to WOOD, and every name without it goes to METAL. Both
	/// lists are created first, so a lookup for either key always finds a list, which may be empty.
	/// </summary>
	public virtual void Awake () {
		Debug.Log("VanController.Awake called");
		Instance = this;
		
		myTransform = transform;
		startingPosition = myTransform.position;
		turnSpeedMultiplier = GameDataManager.Instance().floatConstants["TURN_SPEED_MULTIPLIER"];

        hitSoundsByType[ObstacleData.ObstacleMaterial.WOOD] = new List<string>();
        hitSoundsByType[ObstacleData.ObstacleMaterial.METAL] = new List<string>();
        for (int i = 0; i < hitObstacleSounds.Length; i++)
        {
            if (hitObstacleSounds[i].ToLower().Contains("wood"))
            {
                hitSoundsByType[ObstacleData.ObstacleMaterial.WOOD].Add(hitObstacleSounds[i]);
            }
            else
            {
                hitSoundsByType[ObstacleData.ObstacleMaterial.METAL].Add(hitObstacleSounds[i]);
            }
        }

        shotSoundsByType[ObstacleData.ObstacleMaterial.WOOD] = new List<string>();
        shotSoundsByType[ObstacleData.ObstacleMaterial.METAL] = new List<string>();
        for (int i = 0; i < shotObstacleSounds.Length; i++)
        {
            if (shotObstacleSounds[i].ToLower().Contains("wood"))
            {
                shotSoundsByType[ObstacleData.ObstacleMaterial.WOOD].Add(shotObstacleSounds[i]);
            }
            else
            {
                shotSoundsByType[ObstacleData.ObstacleMaterial.METAL].Add(shotObstacleSounds[i]);
            }
        }
    }
	
	/// <summary>
	/// Disables the component so Update does nothing until setDrivingCharacter enables it again.
	/// </summary>
	public virtual void Start () {
		this.enabled = false;
	}
	
	/// <summary>
	/// Finds the scene objects by name, activates the level's skybox, and puts the van straight
	/// onto its starting lane. Boss levels also get extra setup. The component is left disabled.
	/// Setup must run before any method that uses player_controller, transition_manager or
	/// vanDriver.
	/// </summary>
	public virtual void Setup() {
		player_controller = PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController)) as PlayerController;
		player_cam = ObjectRecycler.GOFind("Player_Camera");
		transition_cam= ObjectRecycler.GOFind("Transition_Camera");
		transition_manager = ObjectRecycler.GOFind("Transition_Manager").GetComponent(typeof(Transition_Manager)) as Transition_Manager;
		ui_camera = ObjectRecycler.GOFind("Game_UICamera (2D)");
		
		GameObject BaxterHolder = ObjectRecycler.GOFind("BaxterHolder");
		
		skyBoxes[(int)LevelGenerator.instance.currentLevel].SetActive(true);
		
		
		currentVanTarget = vanStartingTarget;
		// Snaps to the lane's world position instead of sliding, so no lane-change messages are
		// sent.
		vanTransform.position = vanPositions[currentVanTarget].position;
		vanDriver = (VanDriver)this.GetComponent(typeof(VanDriver));
		
		if(GameSceneRoot.instance.getLastLevelInfo().isBoss)
		{
			if(bossHolder != null && BaxterHolder != null)
				BaxterHolder.transform.parent = bossHolder;
				
			// Boss levels start with the speed meter at 100.
			SpeedMeter.GetInstance().SetSpeed(100.0f);
		}
		
		
		this.enabled = false;
		
		// Moves the last damage time one full minimum interval into the past.
		lastTimeVanDamaged = -GameDataManager.Instance().floatConstants["MIN_TIME_BETWEEN_VAN_DAMAGED_SOUNDS"];
		// Saved before any jump can change the collider, so landing can restore these exact
		// values.
		vanColliderOriginalSize = mainVanCollider.size;
		vanCollierOriginalPosition = mainVanCollider.center;

        timeForMovement = GameDataManager.Instance().floatConstants["LANE_CHANGE_TIME"];
    }
	
	public virtual void OnDestroy() {
		Instance = null;
	}
	
	/// <summary>
	/// Stops forward driving during a countdown and pauses boss attacks, but only while a boss is
	/// alive.
	/// </summary>
	public virtual void OnCountdown() {
		vanDriver.stopDriving();
		if (DrivingBoss.isRunning() && !DrivingBoss.instance.isBossDead())
		{
			DrivingBoss.instance.StopAttacks();		
		}
	}

	/// <summary>
	/// Freezes driving, engine sound, shooting and steering, and disables any driving boss along
	/// with all its coroutines.
	/// </summary>
	public virtual void OnGameEnded() {
		vanDriver.stopDriving();
		engineSource.Stop();
		ShellRaiserController.instance.SetShotsAllowed(false);
		isSteeringLocked = true;
		if (DrivingBoss.instance != null)
		{
			DrivingBoss.instance.StopAllCoroutines();
			DrivingBoss.instance.enabled = false;
		}
	}
	
	/// <summary>
	/// Assign the DrivingCharacterController (Casey) to this.
	/// </summary>
	public virtual void setDrivingCharacter(DrivingCharacterController newDrivingCharacter) {
		// Setting the character is the point where Update starts running and forward driving
		// begins.
		drivingCharacter = newDrivingCharacter;
		this.enabled = true;
		vanDriver.startDriving();
	}
	
	public virtual void turnCaseyOn() {
		player_controller.animationTarget.gameObject.SetActive(true);
	}

	public virtual void HandleCaseyComeback() {
		ShellRaiserController.instance.HandleCaseyComeback();
	}

	// Update is called once per frame
	public virtual void Update () {
		// Only GAME_PLAY and JUMPING read player input. The leaving states only finish slides and
		// jumps, and TURNING leaves all movement to updateVanTurning.
		switch (gameState) {
		case GameState.GAME_PLAY:
			updateFromControls();
			updateVanSliding();
			break;
		// Steering stays available in the air, so a lane change can run together with the jump
		// arc.
		case GameState.JUMPING:
			updateFromControls();
			updateVanSliding();
			updateVanJumping();
			break;
		case GameState.LEAVING_LEVEL: // Player stops controlling the van, slide into position, and go up
		case GameState.LEAVING_LEVEL_JUMPING:
			updateVanSliding();
			// Both leaving states share this case, but only the jumping variant keeps integrating
			// height until updateVanJumping lands it back into LEAVING_LEVEL.
			if (gameState == GameState.LEAVING_LEVEL_JUMPING) updateVanJumping();
			break;
		case GameState.TURNING:
			//no control inputs or centering
			break;
		case GameState.GAME_OVER_VAN:
			//This might seem backwards, that we stop the sliding when the game ends.
			//But that's because, when the game ends, we change the vanController.gameState before getting here.
			//But, if we still have a sliding key, we still want to slide, AWESOME!
			if (shouldStillUpdateSliding) {
				updateVanSliding();
			}
			break;
		case GameState.GAME_OVER_PLAYER:
		case GameState.GAME_OVER_ENERGY:
			break;
		// Each frame covers deltaTime times 5 of the remaining gap to the parent's origin. At 60
		// fps that is about 8% per frame, so the approach slows as the van nears the origin.
		case GameState.LEAVING_LEVEL_LERP_TO_ZERO:
			myTransform.localPosition = Vector3.Lerp(myTransform.localPosition, Vector3.zero, Time.deltaTime * 5.0f);
			break;
		}
		
		// Jump
		if (Input.GetKeyDown(KeyCode.J))
			StartJump();

        // Pizza Particles
        if (Input.GetKeyDown(KeyCode.P))
            playPizzaParticle();
    }
	
	/// <summary>
	/// Acts only in JUMPING once vertical speed is zero or negative. The van is then set down on
	/// the collider's height and the landing animation starts.
	/// </summary>
	public virtual void PushUpVan(Vector3 colliderPosition) {
		if (gameState == GameState.JUMPING && currentVerticalVanSpeed <= 0) {  //this stops the van on the way up
            Vector3 updatedPos = myTransform.position;
            updatedPos.y = colliderPosition.y;
			myTransform.position = updatedPos;
			currentVerticalVanSpeed = 0;
			StartCoroutine(vanController.land());
            airEffect.SetActive(false);
        }
	}
	
	/// <summary>
	/// Reset the van (and casey) to drive some more
	/// </summary>
	public virtual void ResetDriving() {
		vanDriver.startDriving();

		gameState = GameState.GAME_PLAY;
		// The same row count is used to clear the map and to work out how long the energy drain
		// stays frozen.
		int numRowsOfMapWeWantToRegen = 10;
		LevelGenerator.instance.clearNextRows(numRowsOfMapWeWantToRegen);
		// Outside a boss fight the energy drain resumes after a delay. During a boss fight the
		// boss AI loop resumes instead.
		if (DrivingBoss.isRunning() == false)
			resumeEnergyDrainAfterSecondsGivenRows(numRowsOfMapWeWantToRegen);
		else
			DrivingBoss.instance.ContinueMainAILoop();
		
		tellAttachedEnemeisJumpStarted();
		LevelGenerator.instance.setPauseStateOnCars(false);
		
		// After a missed turn the van is moved back onto the branch's main transform so it can
		// continue on a valid road.
		if(hasMissedTurn && missedTurnBranch != null)
		{
			gameObject.transform.position = missedTurnBranch.main.position;
			gameObject.transform.rotation = missedTurnBranch.main.rotation;
			hasMissedTurn = false;
			missedTurnBranch = null;
		}
		queuedLaneChange = Direction.NO_DIRECTION;
		
		drivingCharacter.instantlyGoToNormalCamera();

		centerVan();
		// Drops the van to ground height, then runs one gravity step. If that step lands below
		// ground, the landing branch restores the collider, the engine loop and the game state.
		myTransform.localPosition = new Vector3(myTransform.localPosition.x, startingPosition.y, myTransform.localPosition.z);
		updateVanJumping();
		
		// Reenable player
		player_controller.Resurrect(1);
		player_controller.ResetPlayerFlags();
		player_controller.SetState((int)PlayerController.States.RUN, false);
		player_controller.ui_camera.GetComponent<Camera>().cullingMask = 34603008;
		// The player controller stays off while the character is locked to the van, so only this
		// component handles input.
		player_controller.enabled = false;
		drivingCharacter.LockToVan(this);
		
		turnArea = null;
		hasTurned = false;
		didHitLeftSide = false;
		didHitRightSide = false;
		airEffect.SetActive(false);
        ttEffect.SetActive(false);

		// Clears any attack state left from before the reset.
		vanController.fullShotReset();
		shouldStillUpdateSliding = false;
	}
	
	/// <summary>
	/// The delay is 10 × rows ÷ current speed. For example, 10 rows at speed 50 freezes the drain
	/// for 2 seconds. A current speed of zero makes the division infinite, and the drain then never
	/// resumes from this timer.
	/// </summary>
	public virtual void resumeEnergyDrainAfterSecondsGivenRows(float numRowsCleared) {
		// resume sooner, the faster we'd still be moving
		float energyFreezingTime = 10.0f * numRowsCleared / vanDriver.getCurrentSpeed();
		resumeEnergyDrainAfterSeconds(energyFreezingTime);
	}
	
	/// <summary>
	/// Stopping by name before starting keeps a single pending timer. A new call replaces the old
	/// delay instead of adding a second one.
	/// </summary>
	public virtual void resumeEnergyDrainAfterSeconds(float seconds) {
		StopCoroutine("handleResumeEnergyDrainAfterSeconds");
		StartCoroutine("handleResumeEnergyDrainAfterSeconds", seconds);
	}
	
	private IEnumerator handleResumeEnergyDrainAfterSeconds(float seconds) {
		yield return new WaitForSeconds(seconds);
		// The drain is only turned back on outside the tutorial, where the step is negative.
		if(LevelGenerator.instance.currentTutorialStep < 0)
		{
			SpeedMeter.GetInstance().AllowDrain(true);
		}
	}

	/// <summary>
	/// Outside the tutorial, the branch is remembered so ResetDriving can put the van back on it.
	/// In turtle time a missed turn ends turtle time through the recap. Otherwise it counts as a
	/// normal crash, not a pit.
	/// </summary>
	public virtual void MissedTurn (Collider other, LevelBranch block) {
		if(LevelGenerator.instance.currentTutorialStep <= -1)
		{
			missedTurnBranch = block;
			hasMissedTurn = true;
		}
		
		if (isInTurtleTimeFlag) {
			vanController.startDeathHit();
            ttEffect.SetActive(false);
			SendMessage("stopDriving");
			finishTurtleTime(true);
		}	else {
			VanHitBlockingObstacle(other, false,false);
		}
    }
	
	/// <summary>
	/// Adds a pending emit, up to 3, and starts the emitter coroutine only when it is not flagged
	/// as running.
	/// </summary>
	public virtual void playRandomCoinParticle() {
		
		if (coinParCount < 3) coinParCount++;
		
		if (!isCoining) StartCoroutine("HandleCoinParticles");
	}
	
	/// <summary>
	/// If the effect is already playing, the running cycle is cut short and a detached copy is
	/// spawned, so the visible burst isn't clipped before the 1.6 s cycle restarts.
	/// </summary>
	public virtual void playPizzaParticle() {

        if (pizzaEffectsOn) {
            StopCoroutine("playPizzaParticleAndCleanup");
            dropParticle(pizzaParticle);
        }

        StartCoroutine("playPizzaParticleAndCleanup");
    }

    IEnumerator playPizzaParticleAndCleanup() {
        pizzaEffectsOn = true;
        pizzaParticle.Play();
        yield return new WaitForSeconds(1.6f);
        pizzaParticle.Stop();
        pizzaEffectsOn = false;
    }

    public virtual void playMutagenParticle() {

        if (mutagenEffectsOn) {
            StopCoroutine("playMutagenAndCleanup");
            dropParticle(mutagenParticle);
        }

        StartCoroutine("playMutagenAndCleanup");
    }

    public virtual IEnumerator playMutagenAndCleanup() {
        mutagenEffectsOn = true;
        mutagenParticle.Play();
        yield return new WaitForSeconds(1.6f);
        mutagenParticle.Stop();
        mutagenEffectsOn = false;
    }

    /// <summary>
    /// Clones the system at the same position, rotation and parent, plays the clone, and destroys
    /// it after 1 second, independent of the original.
    /// </summary>
    void dropParticle(ParticleSystem particleToDrop) {
        GameObject particleGO = Instantiate(particleToDrop.gameObject,
                particleToDrop.transform.position,
                particleToDrop.transform.rotation) as GameObject;

        particleGO.transform.parent = particleToDrop.transform.parent;
        ParticleSystem particleGOParticleSys = particleGO.GetComponent(typeof(ParticleSystem)) as ParticleSystem;

        particleGOParticleSys.Play();
        Destroy(particleGO, 1.0f);
    }
	
	public virtual void playRandomOrbParticle() {
		
		if (orbParCount < 3) orbParCount++;
		
		if (!isOrbing) StartCoroutine("HandleOrbParticles");
		
	}
	
	public virtual void HandleDrivingBossIntro()
	{
		vanController.HandleDrivingBossIntro();
	}
	
	public virtual void HandleDriveBossSuccessfulHit()
	{
		vanController.HandleDriveBossSuccessfulHit();
	}


	public virtual void HandleDrivingBossOutro()
	{
		vanController.HandleDrivingBossOutro();
	}
	
	

	/// <summary>
	/// Emits one particle from a randomly chosen system every 0.25 s until the count reaches zero.
	/// For example, a count of 3 gives three emits over about 0.75 s. Entries that are null are
	/// skipped, but the wait and the count-down still happen.
	/// </summary>
	public virtual IEnumerator HandleCoinParticles(){
		
		while (coinParCount > 0) {
			if (coinParticles != null) {
				int roll = UnityEngine.Random.Range(0, coinParticles.Length);
				if (coinParticles[roll] != null)
					coinParticles[roll].Emit(1);
			}
			yield return new WaitForSeconds(.25f);
			coinParCount--;
		}
	}
	
	public virtual IEnumerator HandleOrbParticles(){
		
		while (orbParCount > 0) {
			if (orbParticles != null) {
				int roll = UnityEngine.Random.Range(0, orbParticles.Length);
				if (orbParticles[roll] != null)
					orbParticles[roll].Emit(1);
			}
			yield return new WaitForSeconds(.25f);
			orbParCount--;
		}
	}
	
	/// <summary>
	/// A side hit recorded since the last frame takes priority. It pushes the van one lane away
	/// from the hit side at once, and no input is read that frame.
	/// </summary>
	void updateFromControls() {
        if(didHitLeftSide) {
			//van hit an obstacle on the left side, push it to the right
			moveVanRight(true);
			didHitLeftSide = false;
        }else if(didHitRightSide) {
			//van hit an obstacle on the right side, push it to the left
			moveVanLeft(true);
			didHitRightSide = false;

		}else {
            
            // Raw axes give -1, 0 or 1. Only the sign is used.
            Vector2 multiTouchDir = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            bool left = false, right = false, up = false, down = false;

            if(multiTouchDir.x > 0) {
                right = true;
            }
            else if(multiTouchDir.x < 0) {
                left = true;
            }

            if(multiTouchDir.y > 0) {
                up = true;
            }
            else if(multiTouchDir.y < 0) {
                down = true;
            }

            // Edge detection: a direction that is still held from the previous frame is dropped,
            // and a released one clears its flag. For example, holding right for three frames
            // gives one lane change, on the first frame.
            if(leftPressed && left) {
                left = false;
            }
            else if(leftPressed) {
                leftPressed = false;
            }

            if(rightPressed && right) {
                right = false;
            }
            else if(rightPressed) {
                rightPressed = false;
            }

            if(upPressed && up) {
                up = false;
            }
            else if(upPressed) {
                upPressed = false;
            }

            if(downPressed && down) {
                down = false;
            }
            else if(downPressed) {
                downPressed = false;
            }

            if(left == true) {
                leftPressed = true;
            }

            if(right == true) {
                rightPressed = true;
            }

            if(up == true) {
                upPressed = true;
            }

            if(down == true) {
                downPressed = true;
            }

			//control inputs
            if(!isSteeringLocked && (GestureManager.Instance.getCurrentTouchHorizontalDirection() == Direction.LEFT || Input.GetKeyDown(KeyCode.A) || left)) {    // left
                // Inside a turn area with an untaken left branch, the swipe takes the turn instead
                // of changing lanes.
                if (hasTurned || turnArea == null || (turnArea != null && turnArea.left == null)) //can't take a turn if we already have or can't
					moveVanLeft(false);
				else {
					turnVan(turnArea.left, turnArea.leftDestination, turnArea.centre);
					StartCoroutine(vanController.startTurn(true,turnSpeedMultiplier));
				}
				
				// Consuming both the swipe and the tap stops the same gesture from also firing the
				// attack check below.
				GestureManager.Instance.consumeHorizontalSwipe();
				GestureManager.Instance.consumeTap();
				
				if(triggerTutorialClearOnSwipe) {
					LevelGenerator.instance.ClearTutorialStep();
				}
			}
			
			if(!isSteeringLocked && (GestureManager.Instance.getCurrentTouchHorizontalDirection() == Direction.RIGHT || Input.GetKeyDown(KeyCode.D) || right)) {    // right
                if (hasTurned || turnArea == null || (turnArea != null && turnArea.right == null)) //can't take a turn if we already have or can't
					moveVanRight(false);
				else {
					turnVan(turnArea.right, turnArea.rightDestination, turnArea.centre);
					StartCoroutine(vanController.startTurn(false,turnSpeedMultiplier));
				}
				
				GestureManager.Instance.consumeHorizontalSwipe();
				GestureManager.Instance.consumeTap();
				
				if(triggerTutorialClearOnSwipe) {
					LevelGenerator.instance.ClearTutorialStep();
				}
			}
			
			// An attack comes from a tap, Space or joystick button 0. It is checked even while
			// steering is locked.
			if(GestureManager.Instance.didTap() || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton0))  // tap
			{
				vanController.tryAttack();
				
				GestureManager.Instance.consumeTap();
				
				if(triggerTutorialClearOnTap) {
					LevelGenerator.instance.ClearTutorialStep();
				}	
			}
			
		}
	}
	
	/// <summary>
	/// Advances height by one gravity step and lands the van when it drops below ground height.
	/// Landing returns to GAME_PLAY, or LEAVING_LEVEL if the van was leaving, restarts the looping
	/// engine sound, and restores the collider enlarged by StartJump.
	/// </summary>
	public virtual void updateVanJumping() {
		Vector3 v = myTransform.localPosition;
		v.y = computeNewHeightBasedOnGravity();
		
		if (v.y < startingPosition.y) { //FYI: if TOUCHING THE ground, you are 'below' y = 0, since y = 0 is the middle of 'ground'
			v.y = startingPosition.y;
			if (gameState == GameState.LEAVING_LEVEL_JUMPING) //gross kludge going on here.
				gameState = GameState.LEAVING_LEVEL;
			else {
				gameState = GameState.GAME_PLAY;
				
			}
			
			engineSource.Stop();
			engineSource.clip = vanEngineSound;
			engineSource.loop = true;
			engineSource.Play();
            engineSource.PlayOneShot(vanLandSound);
			
			mainVanCollider.size = vanColliderOriginalSize;
			mainVanCollider.center = vanCollierOriginalPosition;
			airEffect.SetActive(false);
			
			// The return camera blend takes half the jump's airtime and targets the turtle-time
			// camera while in turtle time.
			if (!hasStartedReturningCameraToNormalSpot) {
				hasStartedReturningCameraToNormalSpot = true;
				if(isInTurtleTime()) {
					drivingCharacter.setToTurtleTimeCamera(lastJumpTime/2.0f);
				} else {
					drivingCharacter.setToNormalDrivingCamera(lastJumpTime/2.0f);
				}
			}
		}
		myTransform.localPosition = v;
		// The camera mount follows the van's height scaled by a lag factor, so the camera rises
		// less than the van.
		if (drivingCameraMountPoint != null) {
			Vector3 camMountTranslate = drivingCameraMountPoint.localPosition;
			if(!isInTurtleTime())
			{
				camMountTranslate.y = myTransform.localPosition.y * GameDataManager.Instance().floatConstants["DRIVING_CAMERA_LAG_VERTICAL"];
			}
			else
			{
				camMountTranslate.y = myTransform.localPosition.y * GameDataManager.Instance().floatConstants["TURTLE_TIME_CAMERA_LAG_VERTICAL"];
			}
			drivingCameraMountPoint.localPosition = camMountTranslate;
		}
	}
	
	public virtual void OnEnterTurnArea(LevelBranch branch) {
		turnArea = branch;
		hasTurned = false;
	}
	
	public virtual void OnLeaveTurnArea() {
        if (LevelGenerator.instance.currentTutorialStep > -1 && turnArea != null) turnArea.OnEnable(); //this is a hack to fix the last hill, because we are hilll sidey by the wall
		turnArea = null;
		hasTurned = false;
	}
	
	/// <summary>
	/// Moves the van to the middle lane. It snaps there when less than 2 units away, otherwise it
	/// slides over the full lane-change time. The animation direction is RIGHT only when coming
	/// from lane 0 and LEFT otherwise. For example, starting at x = -4 with the middle at 0 and a
	/// time of 0.5 gives a speed of 8 per second. Attached enemies get no lane-change message.
	/// </summary>
	void centerVan() {
		Direction directionToMoveVan = Direction.LEFT;
		if (currentVanTarget < 1) {
			directionToMoveVan = Direction.RIGHT;
		}
		
		currentVanTarget = 1;
		
		if(Mathf.Abs(vanPositions[currentVanTarget].localPosition.x - vanTransform.localPosition.x) < 2.0f) {
			vanTransform.localPosition = vanPositions[currentVanTarget].localPosition;
			vanController.forcePlayIdle();
			return;
		}
			
		
		
		timeRemainingForMovement = timeForMovement;
		currentLateralVanSpeed = (vanPositions[currentVanTarget].localPosition.x - vanTransform.localPosition.x)/timeRemainingForMovement;
		
		if (directionToMoveVan == Direction.LEFT) {
			vanController.startMoveLeft(timeRemainingForMovement);
		} else {
			vanController.startMoveRight(timeRemainingForMovement);
		}
	}
	
	/// <summary>
	/// Takes a branch only once per turn area. It plays braking, starts the curved move, tells the
	/// level generator which path was chosen, and clears hover enemies.
	/// </summary>
	void turnVan(Transform path, Transform destination, Transform centre) {
		if (hasTurned) return;
        playRandomSound(goAroundCornerBrakesSound, false);
		hasTurned = true;
		StartCoroutine(updateVanTurning(destination, centre));
		LevelGenerator.instance.OnBranchTaken(turnArea, path);
        HoverEnemyManager.CleanupEnemies();
	}
	
	/// <summary>
	/// Moves along the curve built from the start, the centre offset and the destination while
	/// blending rotation toward the destination. t grows by deltaTime × turnSpeedMultiplier, so the
	/// turn takes 1 ÷ multiplier seconds; a multiplier of 2 gives 0.5 s. Height is kept from before
	/// each step, and forward driving is paused for the whole turn.
	/// </summary>
	IEnumerator updateVanTurning(Transform destination, Transform centre) {
		float t = 0;
		Vector3 startPos = myTransform.position;
		Quaternion startRot = myTransform.rotation;
		Bezier bezier = new Bezier(startPos, (centre.position - startPos), Vector3.zero, destination.position);
		vanDriver.stopDriving();
		float oldY = 0;
		
		while (t < 1) {
			myTransform.rotation = Quaternion.Lerp(startRot, destination.rotation, t);
			oldY = myTransform.position.y; //Y should not get overriden by turning
			myTransform.position = bezier.GetPointAtTime(t);
			Vector3 vector;
			vector = myTransform.position;
			vector.y = oldY;
			myTransform.position = vector;
			t += Time.deltaTime * turnSpeedMultiplier;
			yield return null;
		}
		// Snaps exactly onto the destination, keeping height, because the loop stops on the frame
		// t passes 1 and may not have reached it.
		myTransform.position = destination.position;
		Vector3 vector_2;
		vector_2 = myTransform.position;
		vector_2.y = oldY;
		myTransform.position = vector_2;
		myTransform.rotation = destination.rotation;
		vanDriver.startDriving();
		
		// Clearing turnArea lets later swipes change lanes again. hasTurned stays true until the
		// next area is entered.
		turnArea = null;
	}
	
    public virtual int getCurrentLane() {
        return currentVanTarget;
    }

    public virtual void SetLaneLimits(int left, int right) {
        leftLimit = left;
        rightLimit = right;
    }

    /// <summary>
    /// Lanes count as adjacent when they differ by at most 1. For example, 1 and 0 are adjacent,
    /// while 0 and 2 are not.
    /// </summary>
    static bool areLanesAdjacent(int laneA, int laneB) {
		int difference = laneA - laneB;
		return difference >= -1 && difference <= 1;
	}
	
    public virtual bool isBeside(int testLane) {
		return areLanesAdjacent(currentVanTarget, testLane);
	}
	public virtual bool isInSameLaneAs(int testLane) {
		return currentVanTarget == testLane || testLane == -1; //-1 for flying enemies!
	}

	/// <summary>
	/// Moves one lane left. A request at leftLimit is ignored. During a slide, a normal request is
	/// queued, replacing any earlier queued direction, while an immediate side-hit push retargets
	/// mid-slide and keeps the remaining time. Speed is recomputed from the current x. For example,
	/// going from x = 0 to a lane at x = -3 with 0.3 s left gives -10 per second. The move
	/// animation is skipped when jumping or pushed.
	/// </summary>
	void moveVanLeft(bool immediate) {

		if (currentVanTarget <= leftLimit) return;

		if (timeRemainingForMovement > 0 && !immediate) {
			queuedLaneChange = Direction.LEFT;
			return;
		}
		TSGame.GetInstance().PlayOneShot(vanSwipeSound);
		currentVanTarget--;
		if (timeRemainingForMovement <= 0) {
			timeRemainingForMovement = timeForMovement;
		}
		currentLateralVanSpeed = (vanPositions[currentVanTarget].localPosition.x - vanTransform.localPosition.x)/timeRemainingForMovement;
		
		if (gameState != GameState.JUMPING && !immediate) {
			vanController.startMoveLeft(timeRemainingForMovement);
		}
		tellAttachedEnemiesALaneChangeStarted(Direction.LEFT, timeRemainingForMovement);
	}
	/// <summary>
	/// Mirror of moveVanLeft for the right side. It is bounded by rightLimit and notifies the
	/// left-side mounts.
	/// </summary>
	void moveVanRight(bool immediate) {
        
		if (currentVanTarget >= rightLimit) return;
		
		if (timeRemainingForMovement > 0 && !immediate) {
			queuedLaneChange = Direction.RIGHT;
			return;
		}
		
		TSGame.GetInstance().PlayOneShot(vanSwipeSound);
		currentVanTarget++;
		if (timeRemainingForMovement <= 0) {
			timeRemainingForMovement = timeForMovement;
		}
		currentLateralVanSpeed = (vanPositions[currentVanTarget].localPosition.x - vanTransform.localPosition.x)/timeRemainingForMovement;
		
		if (gameState != GameState.JUMPING && !immediate) {
			vanController.startMoveRight(timeRemainingForMovement);
		}
		tellAttachedEnemiesALaneChangeStarted(Direction.RIGHT, timeRemainingForMovement);
	}

	/// <summary>
	/// Two passes allow a two-lane jump. For example, going from lane 0 to lane 2, the first pass
	/// starts a slide right, and the second pass sees the slide running and queues RIGHT, which
	/// updateVanSliding starts when the first slide ends.
	/// </summary>
	public virtual void MoveToLane(int laneTarget) {
		for (int i = 0; i < 2; i++) { //allows us to move from leftie to rightie in one go!
			if (laneTarget < currentVanTarget) {
				moveVanLeft(false);
			} else if (laneTarget > currentVanTarget) {
				moveVanRight(false);
			}
		}
	}
	
	/// <summary>
	/// While a slide is running, it moves the van by speed × deltaTime. On overshooting the target
	/// or running out of time, it snaps to the lane, notifies attached enemies, and starts any
	/// queued change, which can begin a new slide on the same frame.
	/// </summary>
	void updateVanSliding() {
		Vector3 prevPos;
		
		if (timeRemainingForMovement > 0) {
			timeRemainingForMovement -= Time.deltaTime;
			Vector3 pos = vanTransform.localPosition;
			prevPos = pos;
			pos.x += currentLateralVanSpeed * Time.deltaTime;
			
			if ((currentLateralVanSpeed < 0 && pos.x < vanPositions[currentVanTarget].localPosition.x)
			   || (currentLateralVanSpeed > 0 && pos.x > vanPositions[currentVanTarget].localPosition.x) ||
			   timeRemainingForMovement <= 0) {
				pos.x = vanPositions[currentVanTarget].localPosition.x;
				currentLateralVanSpeed = 0;
				timeRemainingForMovement = 0;
				
				tellAttachedEnemiesALaneChangeFinished();
				
				switch (queuedLaneChange) {
				case Direction.LEFT:
					moveVanLeft(false);
					break;
				case Direction.RIGHT:
					moveVanRight(false);
					break;
				}
				queuedLaneChange = Direction.NO_DIRECTION;
			}
			vanTransform.localPosition = pos;
			if (drivingCameraMountPoint != null) {
				Vector3 camMountTranslate = drivingCameraMountPoint.localPosition;
				if(!isInTurtleTime())
				{
					camMountTranslate.x = pos.x * GameDataManager.Instance().floatConstants["DRIVING_CAMERA_LAG_HORIZONTAL"];
				}
				else
				{
					camMountTranslate.x = pos.x * GameDataManager.Instance().floatConstants["TURTLE_TIME_CAMERA_LAG_HORIZONTAL"];
				}
				drivingCameraMountPoint.localPosition = camMountTranslate;
				// The camera's first child is moved by half of the negative step each frame. The
				// offset builds up over the slide rather than resetting.
				if(drivingCameraMountPoint.childCount > 0)
					drivingCameraMountPoint.GetChild(0).localPosition += 0.5f * (prevPos - pos);
			}
		} else {//have to check for null, because wtf unity
			// Once no slide is running, the side-swipe record is dropped, so
			// VanHitBlockingObstacle stops treating new crashes as part of that swipe.
			if(sideSwiped != null) {
				sideSwiped = null;
			}
		}
		
	}
	
	
	/**
	 * Called when a side of the van gets hit. 	
	 */
	void LeftSideSwipe(Collider other) {
		// Both side handlers share checkForSideSwipeDamage. Only the side flag differs.
		checkForSideSwipeDamage(other, true);
	}
	void RightSideSwipe(Collider other) {
		checkForSideSwipeDamage(other, false);
	}
	
	/// <summary>
	/// The finish notice goes to all six mount groups, including the side facing away from the
	/// move.
	/// </summary>
	void tellAttachedEnemiesALaneChangeFinished() {
		sendMessageToAllAttachedChildren(leftSideMountPoints, "laneChangeEnded", 0);
		sendMessageToAllAttachedChildren(rightSideMountPoints, "laneChangeEnded", 0);
		sendMessageToAllAttachedChildren(topMountPoints, "laneChangeEnded", 0);
		sendMessageToAllAttachedChildren(mouserLeftMountPoints, "laneChangeEnded", 0);
		sendMessageToAllAttachedChildren(mouserRightMountPoints, "laneChangeEnded", 0);
		sendMessageToAllAttachedChildren(mouserCenterMountPoints, "laneChangeEnded", 0);
	}
	/// <summary>
	/// Only the trailing side is told a move started. Moving right notifies the left-side and left
	/// mouser mounts, and moving left notifies the right ones. The centre mouser and top mounts are
	/// always told.
	/// </summary>
	void tellAttachedEnemiesALaneChangeStarted(Direction lastDirection, float laneChangeTime) {
		switch (lastDirection) {
		case Direction.RIGHT:
			sendMessageToAllAttachedChildren(leftSideMountPoints, "laneChangeStarted", laneChangeTime);
			sendMessageToAllAttachedChildren(mouserLeftMountPoints, "laneChangeStarted", laneChangeTime);
			break;
		case Direction.LEFT:
			sendMessageToAllAttachedChildren(rightSideMountPoints, "laneChangeStarted", laneChangeTime);
			sendMessageToAllAttachedChildren(mouserRightMountPoints, "laneChangeStarted", laneChangeTime);
			break;
		}
		sendMessageToAllAttachedChildren(mouserCenterMountPoints, "laneChangeStarted", laneChangeTime);
		sendMessageToAllAttachedChildren(topMountPoints, "laneChangeStarted", laneChangeTime);
	}
	/// <summary>
	/// Only the side and top riders are told. Mouser and flying mounts get no jump notice from
	/// here.
	/// </summary>
	public virtual void tellAttachedEnemeisJumpStarted() {
		sendMessageToAllAttachedChildren(leftSideMountPoints, "jumpStarted", 0);
		sendMessageToAllAttachedChildren(rightSideMountPoints, "jumpStarted", 0);
		sendMessageToAllAttachedChildren(topMountPoints, "jumpStarted", 0);
	}
	
	/// <summary>
	/// Sends the message to every child of every non-null mount. DontRequireReceiver makes children
	/// without a handler get skipped silently.
	/// </summary>
	void sendMessageToAllAttachedChildren(Transform[] a, String message, float time) {
		for (int i = 0; i < a.Length; i++) {
			if (a[i] != null) {
				for (int j = 0; j < a[i].childCount; j++) {
					if (a[i].GetChild(j) != null) {
						a[i].GetChild(j).SendMessage(message, time, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}

	public virtual bool isDriving() {
		return gameState == GameState.GAME_PLAY;
	}
	
	/// <summary>
	/// Ignored while the driver is disabled or the van is shielded. After applying damage, the
	/// animation depends on the result: death if speed hit zero, a medium hit above
	/// VAN_SMALL_HIT_THRESHOLD, and a small hit otherwise.
	/// </summary>
	public virtual void VanTookDamageWithAnim(float damageAmount) {
		if (!vanDriver.enabled || isShielded) return;
		
		VanTookDamage(damageAmount);
        if (SpeedMeter.GetInstance().GetSpeed() <= 0) {
			vanController.startDeathHit();
		} else if (damageAmount > GameDataManager.Instance().floatConstants["VAN_SMALL_HIT_THRESHOLD"]) {
			vanController.startMediumHit();
		} else {
			vanController.startSmallHit();
		}
		
	}

    /// <summary>
    /// Damage is scaled by the player's van_hit_modifier before it is taken off speed. For example,
    /// a modifier of 2 and damage of 1 remove 2. Speed at zero starts the death loop, and during a
    /// boss fight it also triggers the boss's win sequence.
    /// </summary>
    public virtual void VanTookDamage(float damageAmount)
    {
		Debug.Log("VanTookDamage called");
        SpeedMeter.GetInstance().SubSpeedWithDamageAmount(player_controller.van_hit_modifier*damageAmount);
        if (SpeedMeter.GetInstance().GetSpeed() <= 0) {
            vanController.DoDeathLoopAnim(); //Player is Dead, Game Over
        }
		if(DrivingBoss.isRunning() && SpeedMeter.GetInstance().GetSpeed() <= 0)
		{			
			DrivingBoss.instance.handleWinSequence();
		}
    }
	
	/// <summary>
	/// Tutorial crashes don't end the run. After 2 s the driver goes back to its snapshot and
	/// drives on.
	/// </summary>
	IEnumerator DelayedRestartBlock()
	{
		yield return new WaitForSeconds(2f);
		vanDriver.ResetToSnapshot();
		vanDriver.startDriving();
	}

    /// <summary>
    /// Plays a random name for that material. An empty list gives an empty array, which
    /// playRandomSound ignores.
    /// </summary>
    public virtual void VanHitObstacleType(ObstacleData.ObstacleMaterial obsType)
    {
        playRandomSound(hitSoundsByType[obsType].ToArray(), true);
    }

    public virtual void VanShotObstacleType(ObstacleData.ObstacleMaterial obsType)
    {
        playRandomSound(shotSoundsByType[obsType].ToArray(), true);
    }
	
	public virtual void VanGenericEnemyLatchedOn() {
		playRandomSound(latchOnSounds, true);
	}
	
	/// <summary>
	/// Central crash handler, also used for pits and missed turns. The pit flag is stored before
	/// the early return, so it takes effect even when the driver is off.
	/// </summary>
	public virtual void VanHitBlockingObstacle(Collider other, bool isPit, bool isBridge) {
		Debug.Log("VanHitBlockingObstacle!!! side swiped: "+ (sideSwiped != null));
		shouldStillUpdateSliding = isPit; 

		if (vanDriver.enabled == false)
			return;
		
		// In the tutorial the turn area is re-armed and any missed-turn record is dropped, and the
		// van restarts after a delay instead of ending the run.
		if (LevelGenerator.instance.currentTutorialStep > -1) {
			if (turnArea != null)
			{
				turnArea.OnEnable();
				turnArea = null;
				hasMissedTurn = false;
				missedTurnBranch = null;
			}
			
			StartCoroutine("DelayedRestartBlock");
			vanController.startMediumHit();
			vanDriver.stopDriving();
		} else {
			
			ScoutPodManager.Instance.StartGrabPlayer();
			
			Analytics a = Analytics.GetInstance();
			
			// Pits always play a fall animation, which uses the side-hit flags and the bridge
			// flag, and they disable the pause and gadget buttons.
			if (isPit) {
				vanController.fall(didHitLeftSide, didHitRightSide, isBridge);
				CombatHUD.Instance().DisablePauseButton();
				CombatHUD.Instance().DisableGadgetButton();
				if (a != null)
					Analytics.playerDiedByFalling = (int)vanDriver.getDistanceTraveled();
			}
			else {
				// A plain crash is ignored while a side hit is pending or a side swipe is still
				// recorded for the current slide.
				if (didHitRightSide || didHitLeftSide || sideSwiped != null) return; //don't double swipe!
				if (a != null)
					Analytics.playerDiedByCrashing = (int)vanDriver.getDistanceTraveled();
			}
			
			LevelGenerator.instance.setPauseStateOnCars(true);
			
			// In turtle time a crash ends turtle time through the recap screen rather than through
			// Reset.
			if (isInTurtleTimeFlag) {
				transitionalGameState = GameState.GAME_OVER_VAN;
				gameState = GameState.GAME_OVER_VAN;
				vanController.startDeathHit();
				ttEffect.SetActive(false);
				SendMessage("stopDriving");
				finishTurtleTime(true);
			} else {
				if (gameState != GameState.GAME_PLAY && gameState != GameState.TURNING && gameState != GameState.JUMPING) return;  //ugh. Since we don't get out of the update loop yet, make sure the game isn't over already before changing anything.
				
				transitionalGameState = GameState.GAME_OVER_VAN;
				gameState = GameState.GAME_OVER_VAN; 
				vanDriver.stopDriving();
				CombatHUD.Instance().DisableGadgetButton();
				CombatHUD.Instance().DisablePauseButton();
				
				vanController.startDeathHit();
				// Reset hands the failure to the driving character after 2 s, and the drain stops
				// now.
				StartCoroutine(Reset());

				SpeedMeter.GetInstance().AllowDrain(false);
			}
		}
	}
	
	void VanCollision_Temp() {
	}

	void VanCollision() {
	}
	
	/// <summary>
	/// Ignored while jumping. A hit on an obstacle that is both at zero health and not blocking is
	/// also ignored. Otherwise the collider is recorded and the hit side flagged, so the next
	/// updateFromControls pushes the van one lane the other way. One point of damage is applied.
	/// </summary>
	void checkForSideSwipeDamage(Collider other, bool fromLeftSide) {
		if (gameState == GameState.JUMPING) return;
		Obstacle obs = (Obstacle)other.GetComponent(typeof(Obstacle));
		if (obs == null) {
			Debug.LogError ("We hit something that isn't an obstacle, how rare");
		} else {
			if (obs.CurrentHealth <= 0 && !obs.isBlocking())
				return;
			sideSwiped = other;
				
			if (fromLeftSide) {
				didHitLeftSide = true;
				vanController.startLeftHit();
			} else {
				didHitRightSide = true;
				vanController.startRightHit();
			}
			// Calls VanTookDamage directly, so no shield or driver-enabled check applies here.
			VanTookDamage(1f); //without this, our speed doesn't get subtracted
		}
	}
	
	/// <summary>
	/// In turtle time, running out of energy ends the turtle-time animation, turns off collision
	/// damage, marks the van as game over, and returns before stopping the driver. Outside turtle
	/// time the van slows down and stops. Game over and Reset are only applied from the active
	/// states.
	/// </summary>
	void PlayerOutOfEnergy() {
		if (Instance.isInTurtleTime()) {
			vanController.EndOfTurtleTime();
			vanController.gameObject.GetComponent<CollisionReceiver>().enabled = false; //ignore damage locallys
			transitionalGameState = GameState.GAME_OVER_VAN;
			gameState = GameState.GAME_OVER_VAN; 
            ttEffect.SetActive(false);
			TerrorPod.Instance.stopTerrorizing(true);
		}
		else {
			vanController.startSlowDown();
		}
		LevelGenerator.instance.setPauseStateOnCars(true);
		
		if (isInTurtleTimeFlag) {
			return;
		}
		
		vanDriver.stopDriving();
		if (gameState != GameState.GAME_PLAY && gameState != GameState.JUMPING && gameState != GameState.TURNING) return;
		transitionalGameState = GameState.GAME_OVER_VAN;
		gameState = GameState.GAME_OVER_VAN; 
		
        Analytics a = Analytics.GetInstance();

        if (a != null)
            Analytics.playerDiedByOutOfEnergy = (int)vanDriver.getDistanceTraveled();
		
		StartCoroutine(Reset()); 
		
		
	}
	
	/// <summary>
	/// Does nothing unless in turtle time. It returns to GAME_PLAY, restarts driving and cars, and
	/// re-enables the collision receiver that PlayerOutOfEnergy disabled.
	/// </summary>
	public virtual void CompleteTurtleTime() {
		if (!isInTurtleTimeFlag) return;
		
		Debug.Log ("Oh, wait we are in turtle time so just end turtle time its ok");
		transitionalGameState = GameState.GAME_PLAY;
		gameState = GameState.GAME_PLAY; 
		isInTurtleTimeFlag = false;
		(VanDriver.Instance as VanDriver).startDriving();
		vanController.startDrive ();
		
		LevelGenerator.instance.setPauseStateOnCars(false);
		vanController.gameObject.GetComponent<CollisionReceiver>().enabled = true;
	}
	
	/// <summary>
	/// A van game over also schedules Reset. An energy game over only sets the state.
	/// </summary>
	public virtual void HandleEndGame() {
		if (transitionalGameState == GameState.GAME_OVER_VAN) {
			gameState = GameState.GAME_OVER_VAN;
			StartCoroutine(Reset());
		} else if (transitionalGameState == GameState.GAME_OVER_ENERGY) {
			gameState = GameState.GAME_OVER_ENERGY;
		}
	}
	
	void VanStopped() {
	}
	
	public virtual IEnumerator Reset() {
		yield return new WaitForSeconds(2f);
		drivingCharacter.SendMessage("HandleFailureFromDriving");
		LevelGenerator.instance.setPauseStateOnCars(true);
	}
	
	public virtual void cleanUpVan() {
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Ignored while already in turtle time. Otherwise any pre-screen still running is restarted.
	/// </summary>
	public virtual void turtleTimeStarted() {
		if(!isInTurtleTimeFlag)
		{
			StopCoroutine("handleTurtleTimePreScreen");
			StartCoroutine("handleTurtleTimePreScreen");
		}
	}
	
	/// <summary>
	/// Enters turtle time. It saves the coin count, sets the flag, stops driving and cars, shows
	/// the transition, and generates the special map. The screen then stays for at least 2 s from
	/// its start, counting map generation, before the effect, unpausing, a startTurtleTime
	/// broadcast to this object and its children, and the music switch.
	/// </summary>
	IEnumerator handleTurtleTimePreScreen() {

		previousCoins = ScoreManager.instance.coinCount;
		
		isInTurtleTimeFlag = true;
		SendMessage("stopDriving");
		LevelGenerator.instance.setPauseStateOnCars(true);
		
		Analytics analytics = Analytics.GetInstance();
		
		if (analytics != null)
			Analytics.enteredTTDuringStage = true;
		
		transition_manager.startTransitionCameraDisplayingTransition(false);
		StartCoroutine(transition_manager.StartTransitionBackdrop(EventTransitionType.TurtleTimeVan));
		
		TurtleTimeTransitionPanel.Instance.setToIntroScreenState();
		float ttScreenStartTime = Time.time;
		
		yield return StartCoroutine(LevelGenerator.instance.genNewMap(true, GameDataManager.Instance().integerConstants["BLANK_BEFORE_TT"]));
		
		while(Time.time - ttScreenStartTime < 2.0f) {
			yield return null;
		}
		
		SpeedMeter speedMeter = PlayerDataFunctions.instance.GetSpeedMeter();
		speedMeter.SetColour(Color.white);

        ttEffect.SetActive(true);
		transition_manager.endTransitionCameraDisplayingTransition();
		transition_manager.ExitTransitionBackdrop(EventTransitionType.TurtleTimeVan,0f);
		yield return new WaitForSeconds(.25f);
	
		LevelGenerator.instance.setPauseStateOnCars(false);
		
		BroadcastMessage("startTurtleTime");
		
        MusicManager music_mg = ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager)) as MusicManager;
        music_mg.PlayDriveTT_Music();
	}
	
	/// <summary>
	/// Returns the recap coroutine so callers can yield until it finishes.
	/// handleStartLevelTransitionFromStreetToRooftop does this.
	/// </summary>
	public virtual Coroutine finishTurtleTime(bool turnBackOnEnergy) {
		BroadcastMessage("endTurtleTime");
		StopCoroutine("handleTurtleTimeRecapScreen");
		return StartCoroutine("handleTurtleTimeRecapScreen", turnBackOnEnergy);
    }

    /// <summary>
    /// Leaves turtle time. Coins earned are the current count minus the saved one; for example 120
    /// − 80 = 40. The drain is stopped, a normal map is generated and rows cleared, the screen
    /// stays at least 2 s, then energy is set from a constant. ResetDriving runs before
    /// CompleteTurtleTime clears the flag.
    /// </summary>
    IEnumerator handleTurtleTimeRecapScreen(bool turnBackOnEnergy) {
		TerrorPod.Instance.stopTerrorizing(true);
		
		int coinsAmount = ScoreManager.instance.coinCount - previousCoins;
		float newEnergy = GameDataManager.Instance().floatConstants["POST_DRIVING_TURTLE_TIME_NEW_ENERGY"];
		
		SpeedMeter speedMeter = SpeedMeter.GetInstance();
		speedMeter.AllowDrain(false);
		
		transition_manager.startTransitionCameraDisplayingTransition(false);
		StartCoroutine(transition_manager.StartTransitionBackdrop(EventTransitionType.TurtleTimeVan_Recap));
		
		TurtleTimeTransitionPanel.Instance.setToOutScreenState(coinsAmount, TurtleTimeType.DRIVING, 0);
		
		yield return new WaitForSeconds(1f);

		Analytics analytics = Analytics.GetInstance();
		
		if (analytics != null)
			Analytics.coinsEarnedDuringTurtleTime = coinsAmount;
		
		TerrorPod.Instance.stopTerrorizing(true);
		
		TSGame.GetInstance().PlaySound(gameObject, TargetEventManager.GetInstance().turtle_time_recap_sting, true, false);
		
		drivingCharacter.instantlyGoToNormalCamera();
		float ttScreenStartTime = Time.time;

        vanController.forcePlayIdle();
        yield return StartCoroutine(LevelGenerator.instance.genNewMap(false, GameDataManager.Instance().integerConstants["BLANK_AFTER_TT"]));
        LevelGenerator.instance.clearNextRows(GameDataManager.Instance().integerConstants["ROWS_TO_CLEAR_POST_DRIVING_TURTLE_TIME"]);
		
		while(Time.time - ttScreenStartTime < 2.0f) {
			yield return null;
		}
		
		speedMeter.SetSpeed(newEnergy);
		speedMeter.ResetColour();
		speedMeter.ResetPod();

		ttEffect.SetActive(false);
		
		transition_manager.endTransitionCameraDisplayingTransition();
		transition_manager.ExitTransitionBackdrop(EventTransitionType.TurtleTimeVan_Recap,0f);
		
		CombatHUD.Instance().EnableGadgetButton();
		CombatHUD.Instance().EnablePauseButton();
		
		PlayerDataFunctions.instance.Play_VO(VO_Type.TTSlowmoFail);
		drivingCharacter.instantlyGoToNormalCamera();
		ResetDriving();
		
        MusicManager music_mg = ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager)) as MusicManager;
        music_mg.PlayDrive(true);

		// resumeEnergyDrainAfterSeconds stops the pending timer first, so this delay replaces the
		// one ResetDriving started.
		if (turnBackOnEnergy) resumeEnergyDrainAfterSecondsGivenRows(GameDataManager.Instance().integerConstants["ROWS_TO_CLEAR_POST_DRIVING_TURTLE_TIME"]);
		CompleteTurtleTime();
	}
	
	/// <summary>
	/// Saves the coin count before the boss sequence starts, in the same way turtle time does.
	/// </summary>
	public virtual void drivingBossSetup()
	{
		previousCoins = ScoreManager.instance.coinCount;
		DrivingBoss.instance.beginBossSequence();
	}
	
	IEnumerator handleDrivingBossSetup()
	{
		yield break;
	}
	
	public virtual void finishDrivingBossEvent() {
		StartCoroutine("handleDrivingBossRecapScreen");
	}
	
	/// <summary>
	/// Forces a transition obstacle and drops the shield, then ends at once.
	/// </summary>
	IEnumerator handleDrivingBossRecapScreen() {
		LevelGenerator.instance.forceInTransitionObstacle();
		VanController.Instance.isShielded = false;
		yield break;
	}

	/// <summary>
	/// The three game-over states. The leaving and turning states don't count as ended.
	/// </summary>
	public virtual bool isInEndState() {
		return gameState == GameState.GAME_OVER_VAN 
		 || gameState == GameState.GAME_OVER_PLAYER 
		 || gameState == GameState.GAME_OVER_ENERGY;
	}

	public virtual bool isInNormalDriving() {
		return gameState == GameState.GAME_PLAY;
	}

	public virtual bool isJumping() {
		return gameState == GameState.JUMPING;
	}

	public virtual bool isInTurtleTime() {
		return isInTurtleTimeFlag;
	}
	public static bool isDrivingWithInstanceCheck(){ 
		return Instance != null && !Instance.isInEndState();
	}
	
	/// <summary>
	/// From v² = −2·g·h with negative gravity. For example, a height of 4 with gravity −32 gives
	/// √256 = 16. If the van is already above the target, the current vertical speed is kept.
	/// </summary>
	float computeInitialSpeedToGetJumpHeight(float targetHeight) {
		float heightDifference = targetHeight - myTransform.localPosition.y;
		float speed;
		
		//GOAL: A=V (vf=0)+AS, V=SPEED, A=ACCEL S=Height
		if (heightDifference >= 0) {  
			speed = Mathf.Sqrt(-2 * heightDifference * GameDataManager.Instance().floatConstants["DRIVING_JUMP_GRAVITY"]);
		} else {
			speed = currentVerticalVanSpeed;
		}
		return speed;
	}
	
	/// <summary>
	/// One constant-acceleration step. With v = 16, g = −32 and dt = 0.1, dy = 1.6 − 0.16 = 1.44
	/// and v becomes 12.8.
	/// </summary>
	float computeNewHeightBasedOnGravity() {
		Vector3 v = myTransform.localPosition;
		float dy = currentVerticalVanSpeed * Time.deltaTime + GameDataManager.Instance().floatConstants["DRIVING_JUMP_GRAVITY"] * Time.deltaTime * Time.deltaTime / 2;
		v.y += dy;
		currentVerticalVanSpeed += GameDataManager.Instance().floatConstants["DRIVING_JUMP_GRAVITY"] * Time.deltaTime;
		return v.y;
	}
	
	/// <summary>
	/// Launches a jump. Airtime is −2v ÷ g; for example, 16 and −32 give 1.0 s, and half of it is
	/// the camera blend time. The voice line plays on the first jump or when a roll from 1 to 100
	/// is within JUMP_VO_CHANCE. The collider is raised to height 8 centred at 4 until landing.
	/// </summary>
	public virtual void StartJump() {
		gameState = GameState.JUMPING;
		currentVerticalVanSpeed = computeInitialSpeedToGetJumpHeight(GameDataManager.Instance().floatConstants["VAN_JUMP_HEIGHT"]);
		
		//Solves for time in air for that initial speed
		lastJumpTime = -2 * (currentVerticalVanSpeed / GameDataManager.Instance().floatConstants["DRIVING_JUMP_GRAVITY"]);
		vanController.startJump(lastJumpTime);
		drivingCharacter.setToJumpingCamera(lastJumpTime/2.0f);
		hasStartedReturningCameraToNormalSpot = false;
		
		//if we haven't said anything on our first jump or there's a % chance on the others.
		if (UnityEngine.Random.Range(1.0f, 100.0f) <= GameDataManager.Instance().floatConstants["JUMP_VO_CHANCE"] || !hasJumped) {
			hasJumped = true;
			PlayerDataFunctions.instance.Play_VO(VO_Type.LaunchOffJump);
			}

		mainVanCollider.size = new Vector3(vanColliderOriginalSize.x, 8.0f, vanColliderOriginalSize.z);
		mainVanCollider.center = new Vector3(mainVanCollider.center.x, 4.0f, mainVanCollider.center.z);
		tellAttachedEnemeisJumpStarted();
		
		engineSource.Stop();
		engineSource.clip = vanEngineJumpSound;
		engineSource.loop = false;
		engineSource.Play();
		airEffect.SetActive(true);
	}
	
	/// <summary>
	/// Riders on the side and top mounts are told driving has ended before the exit sequence
	/// starts.
	/// </summary>
	public virtual void startLevelTransitionFromStreetToRooftop() {
		Debug.Log ("startLevelTransitionFromStreetToRooftop called");
		sendMessageToAllAttachedChildren(leftSideMountPoints, "endOfDriving", 0);
		sendMessageToAllAttachedChildren(rightSideMountPoints, "endOfDriving", 0);
		sendMessageToAllAttachedChildren(topMountPoints, "endOfDriving", 0);
		StartCoroutine("handleStartLevelTransitionFromStreetToRooftop");
	}
	
	IEnumerator handleStartLevelTransitionFromStreetToRooftop() {
	
		// A van that is in the air keeps the jumping exit state, so Update still lands it.
		if (gameState == GameState.JUMPING || gameState == GameState.LEAVING_LEVEL_JUMPING) {
			gameState = GameState.LEAVING_LEVEL_JUMPING;
		} else {
			gameState = GameState.LEAVING_LEVEL;
		}
		
		if (isInTurtleTimeFlag) {
			SendMessage("stopDriving");
			// Waits for the whole recap, then sets the exit state again and stops the drain that
			// the recap had scheduled.
			yield return finishTurtleTime(false);
			// The recap returns the van to normal play, so the exit state and a stopped drain are set again.
			StopCoroutine("handleResumeEnergyDrainAfterSeconds");
			SpeedMeter.GetInstance().AllowDrain(false);
			gameState = GameState.LEAVING_LEVEL;
		} else {
			SpeedMeter.GetInstance().AllowDrain(false);
		}
		
		CombatHUD.Instance().DisableGadgetButton();
		TerrorPod.Instance.stopTerrorizing(false);		
		VanController.Instance.tellAttachedEnemeisJumpStarted();
		
		// Centring starts half a second after the exit begins.
		yield return new WaitForSeconds(0.5f);
		
		centerVan();
	}

	
	/// <summary>
	/// Saving the world position around the reparent leaves the van in place, so the LERP_TO_ZERO
	/// state in Update moves it smoothly to the new parent's origin.
	/// </summary>
	public virtual void parentUsToObjectAndStartLerpingToZero(Transform newParent) {
		gameState = GameState.LEAVING_LEVEL_LERP_TO_ZERO;
		playRandomSound (endOfLevelBrakingSounds, false);
		Vector3 temp = myTransform.position;
		myTransform.parent = newParent;
		myTransform.position = temp;
		vanDriver.stopDriving();
	}
	public virtual void startRotateBackToForward(float rotationTime) {
		StartCoroutine(handleRotateBackToForward(rotationTime));
	}
	/// <summary>
	/// Slerps from the current rotation to identity over rotationTime, then snaps to identity. A
	/// time of zero or less snaps at once.
	/// </summary>
	IEnumerator handleRotateBackToForward(float rotationTime) {
		Transform ourTransform = this.transform;
		float timeElapsed = 0;
		Quaternion initialRotation = ourTransform.rotation;

		while(timeElapsed < rotationTime) {
			ourTransform.rotation = ComplexGuiUtilities.SlerpBetween(initialRotation, Quaternion.identity, timeElapsed, rotationTime);

			yield return null;
			timeElapsed += Time.deltaTime;
		}

		ourTransform.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Picks the mount set from the type and from the enemy's lane compared with the van's. SIDE
	/// from the van's own lane finds no set, logs, and returns null. FLYING first takes the van's
	/// own-lane slot if it is empty. A random valid mount is returned, or null if none is valid.
	/// </summary>
	public virtual Transform getFreeMountPoint(MountPointType mountPointType, int enemyCurrentLane) {
		Transform[] mountPointsToUse = null;
		switch (mountPointType) {
		case MountPointType.TOP:
			mountPointsToUse = topMountPoints;
			break;
		case MountPointType.SIDE:
			if (enemyCurrentLane < currentVanTarget) {
				mountPointsToUse = leftSideMountPoints;
			} else if (enemyCurrentLane > currentVanTarget) {
				mountPointsToUse = rightSideMountPoints;
			}
			break;
		case MountPointType.MOUSER:
			if (enemyCurrentLane < currentVanTarget) {
				mountPointsToUse = mouserLeftMountPoints;
			} else if (enemyCurrentLane > currentVanTarget) {
				mountPointsToUse = mouserRightMountPoints;
			} else {
				mountPointsToUse = mouserCenterMountPoints;
			}
			break;
		case MountPointType.FLYING:
			if (flyingMountPoints.Length > currentVanTarget && flyingMountPoints[currentVanTarget] != null && flyingMountPoints[currentVanTarget].GetChildCount() <= 0) {
				//use this one if it's free, because it's in our lane and we'd ideally like to grab this one
				return flyingMountPoints[currentVanTarget];
			} else {
				mountPointsToUse = flyingMountPoints;
			}
			break;
		}
		if (mountPointsToUse == null) {
			Debug.LogError("No possible list for mountPointType = "+mountPointType+", enemyCurrentLane = "+enemyCurrentLane+", this.currentVanTarget = "+currentVanTarget);
			return null;
		}
			
		List<Transform> valid = new List<Transform>();
		
		for (int i = 0; i < mountPointsToUse.Length; i++) {
			// Top mounts count as valid even when occupied, and their current riders are sent
			// jumpStarted.
			if (mountPointType == MountPointType.TOP && mountPointsToUse[i] != null && mountPointsToUse[i].GetChildCount() >= 1) {
				for (int j = 0; j < mountPointsToUse[i].GetChildCount(); j++) {
					mountPointsToUse[i].GetChild(j).SendMessage("jumpStarted", 0.0f);
				}
				valid.Add(mountPointsToUse[i]);
			} else if (mountPointsToUse[i] != null && mountPointsToUse[i].GetChildCount() <= 0) {
				valid.Add(mountPointsToUse[i]);
			}
		}
		
		return (valid.Count > 0 ? valid[UnityEngine.Random.Range(0, valid.Count)] : null);
	}
	
	/// <summary>
	/// Returns the van's own-lane flying slot if it exists and is empty. Otherwise it returns a
	/// random empty slot inside leftLimit to rightLimit, or −1 if none is free.
	/// </summary>
	public virtual int getFreeHoverMountPointIndex(){
		Transform[] mountPointsToUse = flyingMountPoints;
		if (flyingMountPoints.Length > currentVanTarget && flyingMountPoints[currentVanTarget] != null && flyingMountPoints[currentVanTarget].GetChildCount() <= 0) {
			//use this one if it's free, because it's in our lane and we'd ideally like to grab this one
			return currentVanTarget;
		}
		else if (mountPointsToUse == null) {
			Debug.LogError("getFreeHoverMountPointIndex called, but this.flyingMountPoints is null.");
			return -1;
		}
		List<int> valid = new List<int>();
		for (int i = 0; i < mountPointsToUse.Length; i++) {
			if (mountPointsToUse[i] != null && mountPointsToUse[i].GetChildCount() <= 0 && i >= leftLimit && i <= rightLimit) {
				valid.Add(i);
			}
		}
		return (valid.Count > 0 ? valid[UnityEngine.Random.Range(0, valid.Count)] : -1);
	}
	
	/// <summary>
	/// Out-of-range indices, including the −1 from getFreeHoverMountPointIndex, return null.
	/// </summary>
	public virtual Transform getHoverMountPoint(int index) {
		if (index < 0 || index >= flyingMountPoints.Length) {
			return null;
		}
		return flyingMountPoints[index];
	}
	
	public virtual Transform getHoverTargetPoint(int index) {
		if (index < 0 || index >= hoverAttackTargetPoints.Length) {
			return null; 
		}
		return hoverAttackTargetPoints[index];
	}
	
	
	/// <summary>
	/// Picks a random name and builds an asset path from the resolution folder and the name. The
	/// second sound folder is used only when the challenging character matches that enum value and
	/// useShellRaiserSound is false. An empty list plays nothing.
	/// </summary>
	void playRandomSound(String[] listOfAudioClips, bool useShellRaiserSound) {
		if (listOfAudioClips.Length > 0) {
            string vanHurtSound = listOfAudioClips[UnityEngine.Random.Range (0, listOfAudioClips.Length)];
            string res = RezPicker.IsLowRez ? "_lowrez/" : "_hirez/";

			if (ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey && !useShellRaiserSound)
				StartCoroutine(TSGame.GetInstance().PlaySound(null, vanHurtSound, "Assets/" + res + "Sounds/BikeSounds/" + vanHurtSound + ".wav", true, false));
			else
				StartCoroutine(TSGame.GetInstance().PlaySound(null, vanHurtSound, "Assets/" + res + "Sounds/ShellRaiserSounds/" + vanHurtSound + ".wav", true, false));
		}
	}

	public virtual void SmokeBombUsed()
	{
		Debug.LogError("VanController.SmokeBombUsed called");
		StartCoroutine("handleSmokeBombUsed");
	}
	
	/// <summary>
	/// Exits the level through a smoke bomb. It shows the transition camera, flashes the screen,
	/// puts the smoke effect in front of the camera, plays the gadget and transition sounds, and
	/// freezes drain, driver and cars. After 2.75 s it asks the driving character to load the next
	/// level's rooftop stage.
	/// </summary>
	IEnumerator handleSmokeBombUsed()
	{
		transition_manager.startTransitionCameraDisplayingTransition(true);
		

		PlayerDataFunctions playerData = PlayerDataFunctions.instance;
		
		FlashScreen.Flash(true);

		GameObject smokeEffect = playerData.effectScript.DoEffect(6, transform.position);
		drivingCharacter.parentObjectInFrontOfCamera(smokeEffect.transform, new Vector3(-0.6354659f, -0.7373462f, 2.352252f));
		
		if(playerData.gadget_object)
			TSGame.GetInstance().PlaySound(this.gameObject, playerData.gadget_object.GetComponent<AudioSource>().clip, true, true);
		
		MusicManager musicManager = ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager)) as MusicManager;
		if (musicManager)
				musicManager.PlayLevelTransition();
		
		StopCoroutine ("handleResumeEnergyDrainAfterSeconds");
		SpeedMeter.GetInstance().AllowDrain(false);
		vanDriver.stopDriving();
		LevelGenerator.instance.setPauseStateOnCars(true);

		
	  	yield return new WaitForSeconds(2.75f);
		
		if (musicManager)
			musicManager.PlayRun();
		
		drivingCharacter.SendMessage("loadRooftopLevelInstantly", GameSceneRoot.instance.getNextLevelInfo());
		
	}

    public virtual void Main() {
		
	}
}
