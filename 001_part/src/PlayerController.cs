/*
 * Drives the player character of a side-view runner as a state machine. Each Update refreshes the
 * probe rays, turns touch, mouse and joystick input into one-frame flags, casts the rays and calls
 * the handler in state_list at current_state, while FixedUpdate turns lock_motion, jumpFlag and
 * the playing clip into Rigidbody velocity. SetState changes current_state and plays the clip at
 * the same index in player_states, so handlers switch states by number. Collision callbacks record
 * contact data and dispatch bomb, enemy and bullet hits. Transition flags share transition_timer
 * and finish after fixed delays, moving the run between levels, turtle time, head starts, smoke
 * bombs, boss fights and the continue screen.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CompilerGenerated;

using Boo.Lang.Runtime;
using UnityScript.Lang;

/// <summary>
/// Start stores this component in the static Instance, so other code reaches the current run
/// through Instance together with the static isPaused and pauseMenuContainer.
/// </summary>
[Serializable]
public class PlayerController : MonoBehaviour
{
	/// <summary>
	/// The state numbers, one per entry of state_list and in its order (RUN is 0, BOSS_RECAP 39).
	/// </summary>
	public enum States
	{
		RUN,
		RUN_MED,
		RUN_STUMBLE,
		JUMP_DOUBLE,
		JUMP,
		JUMP_IDLE,
		LAND_TUMBLE,
		LEDGE_GRAB_FAST,
		SLOPE_SLIDE,
		WALL_RUN,
		WALL_SLIDE,
		CLIMB_HEAD_HIGH,
		CLIMB_MED,
		CLIMB_SCRAMBLE,
		FLYING_STUMBLE,
		/// <summary>
		/// RUN_15 to RUN_17 are bound to Do_Run in state_list, so these three states run the same
		/// per-frame logic as RUN and differ only in the clip they play.
		/// </summary>
		RUN_15,
		RUN_16,
		RUN_17,
		SUCK_IN,
		AIR_ATTACK,
		COMBO_A1,
		COMBO_A2,
		COMBO_A3,
		COMBO_B1,
		COMBO_B2,
		COMBO_B3,
		BULLET_PHASE_1,
		BULLET_PHASE_2,
		BULLET_PHASE_3,
		BULLET_PHASE_4,
		BULLET_PHASE_5,
		BULLET_FINISHER,
		CAUGHT_GROUND,
		/// <summary>
		/// SetDeadState(33) parks the controller here: Do_Dead_State only holds the body still and,
		/// after a turtle-time recap, returns to the run.
		/// </summary>
		DEAD_STATE,
		TT_TRANSITION,
		HS_TRANSITION,
		TT_RECAP,
		INTRO,
		BOSS_TRANSITION,
		BOSS_RECAP,
		SMOKE_BOMB,
		SMOKE_BOMB_END,
	}

	/// <summary>
	/// Its world y is stored in startingYPos by Start, and RealInPod animates its local position.
	/// </summary>
	public GameObject podDangerMount;
	public GameObject podGameoverMount;
	public GameObject pauseMenu;
	public Animation animationTarget;
	public Transform puppet;
	public GameObject puppetObject;
	public GameObject playerObject;
	/// <summary>
	/// Set every physics step by OnCollisionStay and cleared by OnCollisionExit and SetState(0);
	/// jump and land handlers treat a non-null value as touching something.
	/// </summary>
	public GameObject currentCollisionObject;
	/// <summary>
	/// Holds the last trigger entered on layer 15; rail-slide tests in the jump states run only
	/// while it is set.
	/// </summary>
	private GameObject currentTriggerObject;
	/// <summary>
	/// Contact point of the latest collision in this object's local space; positive z means ahead,
	/// positive y above, which the jump states use to choose between climbing and landing.
	/// </summary>
	private Vector3 currentContactPoint;
	private float comfortZoneVerticalSwipe;
	private float comfortZoneHorizontalSwipe;
	private float minSwipeDistance;
	private bool swipeLeft;
	private bool swipeRight;
	private bool swipeUp;
	private bool swipeDown;
	private bool holdOneFinger;
	private bool holdTwoFinger;
	private bool holdOneFingerRelease;
	private bool holdTwoFingerRelease;
	private bool oneFingerTap;
	private bool twoFingerTap;
	private bool altTrigger;
	private bool swipeAction;
	private bool jumpFlag;
	private float startTime;
	private Vector2 startPos;
	private bool moving;
	private float comfortZone;
	private float maxSwipeTime;
	private float minHoldTime;
	private string lastAnimation;
	private string lastTransAnimation;
	private string lastEndAnimation;
	private int lastTargetTime;
	private int lastTransTime;
	/// <summary>
	/// True while a TransitionAnim coroutine is between its start and its final clip.
	/// </summary>
	private bool animTransitionFlag;
	private RaycastHit playerRayHit;
	private Ray playerRay;
	private RaycastHit playerHeadRayHit;
	private Ray playerHeadRay;
	private RaycastHit playerLSideRayHit;
	private Ray playerLSideRay;
	private RaycastHit playerGravityRayHit;
	private Ray playerGravityRay;
	private RaycastHit playerCameraRayHit;
	private Ray playerCameraRay;
	/// <summary>
	/// Index into both state_list (per-frame handler) and player_states (clip name). SetDeadState
	/// changes it without playing a clip, and values past the end of state_list play a clip but run
	/// no handler.
	/// </summary>
	private int current_state;
	private BoxCollider boxCollider;
	private TargetEventManager target_event_manager;
	private WeaponTrail player_trail_script;
	private int player_index;
	/// <summary>
	/// Keeps the van end-of-energy coroutine from starting more than once per run.
	/// </summary>
	private bool handleEndOfEnergyRun = false;
	public SkinnedMeshRenderer player_skin;
	public AudioSource stepSound;
	public AudioSource grabSound;
	public AudioClip landSound;
	public AudioClip rollSound;
	public AudioClip jumpSound;
	public AudioClip slideSound;
	public AudioClip landSoftSound;
	public AudioClip climbSound;
	public AudioClip wallRunSound;
	/// <summary>
	/// Lets DoWallRunPhysics grant the time bonus once per wall-run sequence; DoRunLogic clears it
	/// when the player is back on the ground.
	/// </summary>
	private bool wallRunFlag;
	public MusicManager music_manager;
	/// <summary>
	/// Ground reference for landings and recovery: LeavingGround records it, CheckForLand compares
	/// heights against it, and DoFallRecovery teleports here when no spawn point is found.
	/// </summary>
	private Vector3 lastPosition;
	private bool landingRoll;
	/// <summary>
	/// FixedUpdate pins the body's x to this value every step unless a time wave object is pulling
	/// the player.
	/// </summary>
	private float safe_x;
	private Vector3 collision_box_center;
	private Vector3 collision_box_size;
	/// <summary>
	/// Set after a mid-air jump so only one is allowed; landing states, mid_air_jump_reset and
	/// recoveries clear it.
	/// </summary>
	private bool doubleJumpFlag;
	public GameObject SwordHands;
	public GameObject SwordHilts;
	public GameObject SwordTrailLeft;
	public GameObject SwordTrailRight;
	public AudioClip[] strikeSounds;
	public float[] attack_force;
	public float air_attack_range_y;
	public float air_attack_range_z;
	public GameObject playerTrail;
	private Vector3 airAttackTarget;
	/// <summary>
	/// Time.time of the last attack impulse; CheckAttackTimer measures combo duration from it.
	/// </summary>
	private float attackTimer;
	/// <summary>
	/// Results of the three probe rays cast each Update before HandleStates: a chest ray and a head
	/// ray facing forward, and a ray to the left.
	/// </summary>
	private bool hitTest;
	private bool headTest;
	private bool leftTest;
	private SideCam camScript;
	public GameObject ui_camera;
	private LinkToObjectScript linkScript;
	private GameObject camObject;
	private StatusManager statusScript;
	private ScoreManager scoreScript;
	private BossEventManager bEventScript;
	private bool TTLoadLevel;
	private bool HSLoadLevel;
	private bool BossLoadLevel;
	/// <summary>
	/// Set at the end of InitGame; OnApplicationPause does nothing until it is true.
	/// </summary>
	private bool init_flag;
	private bool dead_flag;
	/// <summary>
	/// Once set by HandleWheelOfPizza, HandleTurtleSaver returns straight away.
	/// </summary>
	private bool wheelOpen;
	private SpawnBuildings buildingScript;
	public Vector3 buildingPos;
	[NonSerialized]
	public static Vector3 WHEEL_OF_PIZZA_SCALE = new Vector3(0.8258579f, 0.8258579f, 0.8258579f);
	private GameObject player_cam;
	private GameObject transition_cam;
	public PlayerDataFunctions playerData;
	public GameObject bt_trigger;
	public GameObject[] spawn_points;
	public float safe_reset_y;
	private float nav_recovery_timer;
	public float impact_recovery_timer;
	public float air_impact_recovery_timer;
	private float nav_timer;
	public bool test_bullet_time;
	/// <summary>
	/// Layer masks for probe rays; grav_mask is built in the constructor as the bitwise OR of the
	/// other two, so downward probes hit either set of layers.
	/// </summary>
	private int col_mask;
	private int slide_mask;
	private int grav_mask;
	/// <summary>
	/// While true Do_Jump_Idle returns at once; LockJumpIdle sets it and an Invoke clears it after
	/// the given delay.
	/// </summary>
	private bool jump_idle_lock;
	public float climb_speed_modifier;
	public int enemy_coins_modifier;
	public float impact_recovery_modifier;
	public float fall_recovery_modifier;
	public int hit_modifier;
	public float boss_dmg_modifier;
	public float van_hit_modifier;
	public float van_range_modifier;
	public float van_fireRate_modifier;
	public float tt_modifier;
	public float comeback_health;
	public float combo_attack_interrupt_delay;
	public float combo_attack_active_delay;
	public float combo_attack_duration;
	public float combo_hit_speed_reduction;
	public float land_tumble_delay;
	private GameObject wheelOfPizza;
	private UpgradeManager upgrade_manager;
	private GameObject continue_menu;
	private BulletManager bullet_manager;
	public bool handle_end_run_active;
	public bool use_enemy_physics_hit;
	public float startingYPos;
	/// <summary>
	/// Blink timing: blink_timer marks when blinking began, blink_toggle_timer when the skin last
	/// flipped.
	/// </summary>
	private float blink_timer;
	public float blink_duration;
	private float blink_toggle_timer;
	private bool blink_flag;
	private float headstart_distance;
	/// <summary>
	/// One timer shared by every transition flag; setting any transition restarts the delay for all
	/// of them that are still pending.
	/// </summary>
	private float transition_timer;
	private bool transition_tt_pause_flag;
	private bool transition_boss_pause_flag;
	private bool transition_exit_flag;
	private bool tt_transition_flag;
	private bool hs_transition_flag;
	private bool sb_transition_flag;
	private bool force_transition_flag;
	private bool boss_transition_flag;
	private bool event_transition_flag;
	private bool intro_transition_flag;
	private bool cleanup_transition_flag;
	private bool tt_recap_transition_flag;
	private bool boss_recap_transition_flag;
	private bool cam_transition_flag;
	private bool toStreets_transition_flag;
	private Transition_Manager transition_manager;
	private bool fall_transition_flag;
	public AudioClip fall_death_sound;
	/// <summary>
	/// Time.time when the turtle-time recap clip ended; Do_Dead_State waits two seconds after it
	/// before returning to the run.
	/// </summary>
	private float TT_Recap_Start_Time = -1;
	private SOLRALIOCharacterInfo charinfo;
	public Color[] weapon_equipped_color;
	public bool one_hit_kill;
	public float mid_air_jump_reset;
	public GameObject shadow;

	[HideInInspector]
	public string bundleName;

	private bool gameStarted = false;

	/// <summary>
	/// Set in Start before InitGame so code called during initialisation can already reach this
	/// controller.
	/// </summary>
	[NonSerialized]
	public static PlayerController Instance;

	public UnityScript.Lang.Array function_list;

	/// <summary>
	/// Static, so it is looked up only while still null and then kept for every later InitGame.
	/// </summary>
	[NonSerialized]
	public static GameObject pauseMenuContainer;

	/// <summary>
	/// When true, FixedUpdate no longer overwrites the Rigidbody velocity with run speed, leaving
	/// motion to impulses and gravity.
	/// </summary>
	private bool lock_motion;
	/// <summary>
	/// When true both Update and FixedUpdate return at once.
	/// </summary>
	private bool tempDisableUpdate;
	/// <summary>
	/// Clip names in the Animation component's enumeration order, filled by SetupAnimations; state
	/// numbers index it directly, so clip order must match the state order.
	/// </summary>
	public string[] player_states;
	/// <summary>
	/// Static and shared, read by HandleSwipes and the sound helpers to skip input and footsteps
	/// while paused.
	/// </summary>
	[NonSerialized]
	public static bool isPaused;
	/// <summary>
	/// Remembers whether the main AudioSource was playing when pausing, so unpausing resumes only
	/// what had been playing.
	/// </summary>
	private bool audio_playing_at_pause;
	/// <summary>
	/// Cleared when a bullet phase starts slowing; DoBulletFail spawns its recovery building only
	/// while it is still false.
	/// </summary>
	private bool bullet_fail_called;
	/// <summary>
	/// Per-frame state handlers in the order of States; HandleStates calls the entry at
	/// current_state.
	/// </summary>
	public UnityScript.Lang.Array state_list;
	private bool use_smoke_bomb;
	/// <summary>
	/// Picks which smoke-bomb finish ProcessScreenTransitions runs: the boss variant when true, the
	/// normal return when false.
	/// </summary>
	private bool sb_to_boss_flag;

	/// <summary>
	/// Sets the tuning defaults and builds the handler table; the state_list order must stay in
	/// step with States and the clip order in player_states.
	/// </summary>
	public PlayerController()
	{
		currentContactPoint = new Vector3(0f, 0f, 0f);
		comfortZoneVerticalSwipe = 50;
		comfortZoneHorizontalSwipe = 50;
		// Swipe distances and times are in pixels and seconds as read from touch positions and
		// Time.time.
		minSwipeDistance = 50;
		maxSwipeTime = 100;
		minHoldTime = 0.3f;
		lastAnimation = "TR_back";
		lastTransAnimation = "TR_back";
		lastEndAnimation = "TR_back";
		lastPosition = new Vector3(0f, 0f, 0f);
		collision_box_center = new Vector3(0f, 0f, 0f);
		collision_box_size = new Vector3(0f, 0f, 0f);
		air_attack_range_y = 1.5f;
		air_attack_range_z = 0.2f;
		// Fall threshold base: TestForFallReset fires below safe_reset_y minus 5 times
		// fall_recovery_modifier, so -10 with the defaults.
		safe_reset_y = -5f;
		nav_recovery_timer = 0.5f;
		impact_recovery_timer = 1f;
		air_impact_recovery_timer = 1f;
		col_mask = 2048;
		slide_mask = 32768;
		// With both masks ORed, the gravity ray stops on either collision or slide geometry.
		grav_mask = col_mask | slide_mask;
		climb_speed_modifier = 1f;
		enemy_coins_modifier = 1;
		impact_recovery_modifier = 1f;
		fall_recovery_modifier = 1f;
		boss_dmg_modifier = 1f;
		van_hit_modifier = 1f;
		van_range_modifier = 1f;
		van_fireRate_modifier = 1f;
		tt_modifier = 1f;
		combo_attack_interrupt_delay = 0.2f;
		combo_attack_active_delay = 0.01f;
		combo_attack_duration = 0.6f;
		// Multiplier applied to player velocity on each non-lethal enemy combo hit; with 0.8 a
		// speed of 10 drops to 8.
		combo_hit_speed_reduction = 0.8f;
		land_tumble_delay = 0.2f;
		use_enemy_physics_hit = true;
		blink_duration = 3f;
		mid_air_jump_reset = 1f;
		// Holds SetupAnimations as a callable entry.
		function_list = new UnityScript.Lang.Array(new object[] { new sa(this.@SetupAnimations) });
		// Each entry's position is its state number; entries 15 to 17 reuse Do_Run.
		state_list = new UnityScript.Lang.Array(new object[]
											{
												new sa(this.@Do_Run),
												new sa(this.@Do_Run_Med),
												new sa(this.@Do_Run_Stumble),
												new sa(this.@Do_Jump_Double),
												new sa(this.@Do_Jump),
												new sa(this.@Do_Jump_Idle),
												new sa(this.@Do_Land_Tumble),
												new sa(this.@Do_Ledge_Grab_Fast),
												new sa(this.@Do_Slope_Slide),
												new sa(this.@Do_Wall_Run),
												new sa(this.@Do_Wall_Slide),
												new sa(this.@Do_Climb_Head_High),
												new sa(this.@Do_Climb_Med),
												new sa(this.@Do_Climb_Scramble),
												new sa(this.@Do_Flying_Stumble),
												new sa(this.@Do_Run),
												new sa(this.@Do_Run),
												new sa(this.@Do_Run),
												new sa(this.@Do_Suck_In),
												new sa(this.@Do_Air_Attack),
												new sa(this.@Do_Combo_A1),
												new sa(this.@Do_Combo_A2),
												new sa(this.@Do_Combo_A3),
												new sa(this.@Do_Combo_B1),
												new sa(this.@Do_Combo_B2),
												new sa(this.@Do_Combo_B3),
												new sa(this.@Do_Bullet_Phase_1),
												new sa(this.@Do_Bullet_Phase_2),
												new sa(this.@Do_Bullet_Phase_3),
												new sa(this.@Do_Bullet_Phase_4),
												new sa(this.@Do_Bullet_Phase_5),
												new sa(this.@Do_Bullet_Finisher),
												new sa(this.@Do_Caught_Ground),
												new sa(this.@Do_Dead_State),
												new sa(this.@Do_TT_Transition),
												new sa(this.@Do_HS_Transition),
												new sa(this.@Do_TT_Recap),
												new sa(this.@Do_Intro),
												new sa(this.@Do_Boss_Transition),
												new sa(this.@Do_Boss_Recap),
												new sa(this.@Do_Smoke_Bomb),
												new sa(this.@Do_Smoke_Bomb_End)
											});
	}

	/// <summary>
	/// Plain accessors for components gathered in InitGame; they return null until InitGame has
	/// run.
	/// </summary>
	public virtual SideCam GetCamScript()
	{
		return camScript;
	}

	public virtual WeaponTrail GetPlayerTrail()
	{
		return player_trail_script;
	}

	public virtual StatusManager GetStatusManager()
	{
		return statusScript;
	}

	public virtual UpgradeManager GetUpgradeManager()
	{
		return upgrade_manager;
	}

	/// <summary>
	/// True from a fall below the reset height until the speed meter reaches zero and the run is
	/// ended.
	/// </summary>
	public virtual bool isFallingDeath()
	{
		return fall_transition_flag;
	}

	public virtual float GetHeight()
	{
		return playerObject.transform.position.y;
	}

	public virtual void SetDeadFlag(bool flag)
	{
		dead_flag = flag;
	}

	public virtual bool GetDeadFlag()
	{
		return dead_flag;
	}

	/// <summary>
	/// Instance is set first so InitGame and anything it triggers can already use it; startingYPos
	/// is read after InitGame.
	/// </summary>
	public virtual void Start()
	{
		Instance = this;
		InitGame();
		startingYPos = podDangerMount.transform.position.y;
	}

	/// <summary>
	/// Mirrors this component's enabled state onto the skyline manager, when one exists.
	/// </summary>
	public virtual void OnEnable()
	{
		if (SkylineManager.GetInstance() != null)
				((Behaviour)SkylineManager.GetInstance()).enabled = true;
	}

	public virtual void OnDisable()
	{
		if (SkylineManager.GetInstance() != null)
				((Behaviour)SkylineManager.GetInstance()).enabled = false;
	}

	/// <summary>
	/// Wires the scene for a new run. The order matters: SetupAnimations fills player_states before
	/// SetState(5) indexes it, the collider shape is captured before anything resizes it, and
	/// StartLaunch, which puts the player in the intro state, runs after every manager has been
	/// initialised.
	/// </summary>
	public virtual void InitGame()
	{
		// Frees assets no longer referenced from an earlier scene before the new run loads its
		// objects.
		Resources.UnloadUnusedAssets();
		SideCam instance = SideCam.GetInstance();
		camObject = ((Component)instance).gameObject;
		instance.Init();
		ui_camera = ObjectRecycler.GOFind("Game_UICamera (2D)");
		music_manager = (MusicManager)ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
		music_manager.Init();
		stepSound = (AudioSource)ObjectRecycler.GOFind("StepSoundObject").GetComponent(typeof(AudioSource));
		grabSound = (AudioSource)ObjectRecycler.GOFind("GrabSoundObject").GetComponent(typeof(AudioSource));
		safe_x = 0f;
		SetupAnimations();
		// Starts the landing reference five units above the player so the first contact does not
		// count as a fall.
		lastPosition.y = playerObject.transform.position.y + 5;
		SetState(5, false);
		swipeLeft = false;
		swipeRight = false;
		swipeUp = false;
		swipeDown = false;
		holdOneFinger = false;
		holdTwoFinger = false;
		holdOneFingerRelease = false;
		holdTwoFingerRelease = false;
		oneFingerTap = false;
		twoFingerTap = false;
		altTrigger = false;
		swipeAction = false;
		nav_timer = 0f;
		// The probe rays are offset upward by different amounts: chest ray +0.2, head ray +0.5,
		// side ray +0.3 and pointing left; Update repeats this setup every frame.
		playerRay.origin = playerObject.transform.position;
		Vector3 rayOrigin = playerRay.origin;
		rayOrigin.y = playerRay.origin.y + 0.2f;
		playerRay.origin = rayOrigin;
		playerRay.direction = playerObject.transform.forward;
		playerHeadRay.origin = playerObject.transform.position;
		Vector3 headOrigin = playerHeadRay.origin;
		headOrigin.y = playerHeadRay.origin.y + 0.5f;
		playerHeadRay.origin = headOrigin;
		playerHeadRay.direction = playerObject.transform.forward;
		playerLSideRay.origin = playerObject.transform.position;
		Vector3 sideOrigin = playerLSideRay.origin;
		sideOrigin.y = playerLSideRay.origin.y + 0.3f;
		playerLSideRay.origin = sideOrigin;
		playerLSideRay.direction = playerObject.transform.right * -1f;
		playerGravityRay.origin = playerObject.transform.position;
		playerGravityRay.direction = new Vector3(0f, -1f, 0f);
		playerCameraRay.origin = playerObject.transform.position;
		playerCameraRay.direction = playerObject.transform.forward;
		// The collider on the player's Rigidbody is cast to BoxCollider; its starting centre and
		// size become the reference shape for ResetBoxCollider and SetBoxColliderSize.
		boxCollider = playerObject.GetComponent<Rigidbody>().GetComponent<Collider>() as BoxCollider;
		collision_box_center = boxCollider.center;
		collision_box_size = boxCollider.size;
		bEventScript = BossEventManager.GetInstance();
		bEventScript.Init();
		camScript = camObject.GetComponent(typeof(SideCam)) as SideCam;
		linkScript = camObject.GetComponent(typeof(LinkToObjectScript)) as LinkToObjectScript;
		statusScript = gameObject.GetComponent(typeof(StatusManager)) as StatusManager;
		// Fixed start position; Do_Intro keeps forcing the same point every frame until the intro
		// clip ends.
		playerObject.transform.position = new Vector3(0f, -3.83f, 120);
		scoreScript = (ScoreManager)gameObject.GetComponent(typeof(ScoreManager));
		scoreScript.Init();
		target_event_manager = TargetEventManager.GetInstance();
		target_event_manager.Init();
		player_trail_script = (WeaponTrail)playerTrail.GetComponent(typeof(WeaponTrail));
		buildingScript = SpawnBuildings.GetInstance();
		buildingScript.Init();
		upgrade_manager = (UpgradeManager)ObjectRecycler.GOFind("UpgradeManager").GetComponent(typeof(UpgradeManager));
		upgrade_manager.Init();
		CombatHUD.Instance().continueUI.Init();
		// Every OffscreenAlertTracker in the scene is initialised for the new run.
		OffscreenAlertTracker[] array = UnityEngine.Object.FindObjectsOfType(typeof(OffscreenAlertTracker)) as OffscreenAlertTracker[];
		for (int i = 0; i < array.Length; i++)
		{
			array[i].Init();
		}
		bullet_manager = BulletManager.GetInstance();
		player_index = upgrade_manager.player_index;
		player_cam = ObjectRecycler.GOFind("Player_Camera");
		transition_cam = ObjectRecycler.GOFind("Transition_Camera");
		transition_manager = (Transition_Manager)ObjectRecycler.GOFind("Transition_Manager").GetComponent(typeof(Transition_Manager));
		if (pauseMenuContainer == null)
					{
						pauseMenuContainer = ObjectRecycler.GOFind("PauseMenu");
						Debug.Log("PauseMenu Container = " + pauseMenuContainer);
					}
		continue_menu = ObjectRecycler.GOFind("Panel - Continue");
		Debug.LogWarning("TURTULE SAVER IS " + continue_menu);
		// The continue and pause panels start hidden and are shown later by HandleTurtleSaver and
		// PauseGame.
		if ((bool)continue_menu)
					{
						continue_menu.SetActive(false);
					}
		if ((bool)pauseMenuContainer)
				{
					pauseMenuContainer.SetActive(false);
				}
		ObjectRecycler.GOFind("UI_Panel");
		handle_end_run_active = false;
		// Character info is taken from the selection screen object when it is still present;
		// otherwise charinfo stays null and the per-character achievement step in
		// FinishBulletEvent is skipped.
		CharacterSelectScript characterSelectScript = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectScript)) as CharacterSelectScript;
		if (characterSelectScript != null)
				{
					charinfo = characterSelectScript.GetSelectedCharacterInfo();
					CombatHUD.Instance().Init();
				}
		BulletManager.GetInstance().Init();
		playerData = gameObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
		playerData.Init();
		SetupWeaponTrail();
		DeactivateSwords();
		DeactivateBodyTrail();
		// Enters the intro state, which overrides the jump-idle state set earlier in this method.
		StartLaunch();
		// From here on OnApplicationPause may pause the game.
		init_flag = true;
		DistanceTraveledScript.instance.StartTrackingDistanceChallenges();
		// CanPause refuses until Do_Intro finishes and sets this to true.
		gameStarted = false;
		CombatInventoryUI.Instance.Init();
	}

	/// <summary>
	/// Coroutine that pulls the danger mount one unit back along local z and then eases it toward
	/// its starting local position. Each frame it moves the fraction Time.deltaTime of the
	/// remaining gap, about a sixtieth at 60 fps, for as long as the speed meter stays in the
	/// danger zone and the terror pod is active.
	/// </summary>
	public virtual IEnumerator RealInPod()
	{
		bool inZone = true;

		Vector3 startingPos = podDangerMount.transform.localPosition;
		podDangerMount.transform.localPosition = new Vector3(podDangerMount.transform.localPosition.x, podDangerMount.transform.localPosition.y, podDangerMount.transform.localPosition.z - 1);

		while (SpeedMeter.instance.isInDangerZone == inZone && TerrorPod.Instance.isTerrorizing)
		{
			podDangerMount.transform.localPosition = Vector3.Lerp(podDangerMount.transform.localPosition, startingPos, Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Unity passes true when the application is being paused. The game is paused and saved only
	/// after initialisation, outside the end-of-run flow, and while the HUD allows pausing.
	/// </summary>
	public virtual void OnApplicationPause(bool focus)
	{
		if (focus && init_flag && !handle_end_run_active && CombatHUD.Instance() != null && CombatHUD.Instance().IsPauseButtonEnabled())
		{
			PauseGame(true);
			SaveDataManager.Instance.Save();			
		}
	}

 	/// <summary>
 	/// The per-frame order matters. Blinking and the fall death are handled first, then screen
 	/// transitions. Pending level loads can hold the frame, and after that the rays are rebuilt,
 	/// input is read, the three probes are cast, the state handler runs and the camera is adjusted
 	/// last.
 	/// </summary>
 	public virtual void Update()
	{
		if (tempDisableUpdate) return;
		ProcessBlink();
		// After a fall the controller waits for the speed meter to reach zero before playing the
		// fall line and ending the run; nothing else runs in these frames.
		if (fall_transition_flag)
		{
			if (playerData.GetSpeedMeter().GetSpeed() == 0)
				{
					fall_transition_flag = false;
					playerData.Play_VO(VO_Type.FallIntoGap);
					Analytics instance = Analytics.GetInstance();
					if ((UnityEngine.Object)instance != (UnityEngine.Object)null)
					    Analytics.DeathCause = "death_by_falling";
					HandleEndRun();
				}
		}
		else
		{
			ProcessScreenTransitions();
			playerData.UpdateTrail();
			if (TTLoadLevel)
				{
					// While a turtle-time load is pending, every frame returns here until the
					// building spawner reports it can load, or its timer has run out on the last
					// level.
					if (buildingScript.CheckLoadLevel() || (buildingScript.CheckTimer() && buildingScript.CheckLastLevel()))
					{
						TTLoadLevel = false;
						TransitionToLevelPause(EventTransitionType.LevelChange);
					}
					else
					{
						return;
					}
				}
			if (HSLoadLevel)
			{
				// A head-start or smoke-bomb load waits the same way, then starts the smoke-bomb
				// timer that ProcessScreenTransitions finishes half a second later.
				if (!(buildingScript.CheckLoadLevel() || (buildingScript.CheckTimer() && buildingScript.CheckLastLevel())))
				{
					return;
				}
				HSLoadLevel = false;
				force_transition_flag = false;
				sb_transition_flag = true;
				transition_timer = Time.time;
				DoSmokeBombPrep();
			}
			// A boss load is consumed in a single frame, and that frame skips input and state
			// handling.
			if (BossLoadLevel)
			{
				BossLoadLevel = false;
				TransitionToLevelPause(EventTransitionType.Boss);
			}
			else
			{
				// The animated object is moved onto the physics root before the rays are rebuilt,
				// so clips play where the body actually is.
				SynchAnimationObjectToRoot();
				playerRay.origin = playerObject.transform.position;
				Vector3 rayOrigin = playerRay.origin;
				rayOrigin.y = playerRay.origin.y + 0.2f;
				playerRay.origin = rayOrigin;
				playerRay.direction = playerObject.transform.forward;
				playerHeadRay.origin = playerObject.transform.position;
				Vector3 headOrigin = playerHeadRay.origin;
				headOrigin.y = playerHeadRay.origin.y + 0.5f;
				playerHeadRay.origin = headOrigin;
				playerHeadRay.direction = playerObject.transform.forward;
				playerLSideRay.origin = playerObject.transform.position;
				Vector3 sideOrigin = playerLSideRay.origin;
				sideOrigin.y = playerLSideRay.origin.y + 0.3f;
				playerLSideRay.origin = sideOrigin;
				playerLSideRay.direction = playerObject.transform.right * -1f;
				playerGravityRay.origin = playerObject.transform.position;
				playerCameraRay.origin = playerObject.transform.position;
				Vector3 cameraOrigin = playerCameraRay.origin;
				cameraOrigin.y = playerCameraRay.origin.y + 0.1f;
				playerCameraRay.origin = cameraOrigin;
				// Input is ignored while the street transition runs, so stale flags from before it
				// stay cleared.
				if (!toStreets_transition_flag)
				{
					HandleSwipes();
				}
				// These three casts feed the state handlers this frame: hitTest is a chest-height
				// wall within 0.22, headTest a wall at head height within 0.22, and leftTest a
				// surface within 0.5 to the left.
				hitTest = Physics.Raycast(playerRay, out playerRayHit, 0.22f, col_mask);
				headTest = Physics.Raycast(playerHeadRay, out playerHeadRayHit, 0.22f, col_mask);
				leftTest = Physics.Raycast(playerLSideRay, out playerLSideRayHit, 0.5f, col_mask);
				HandleStates();
				// Releasing the tap ends the held jump, which stops FixedUpdate from adding upward
				// force.
				if (jumpFlag && CheckOneRelease())
				{
					jumpFlag = false;
				}
				// Recomputed every frame from all transition flags; InTransitionEvent exposes it,
				// and it stops the camera code below from fighting a scripted camera.
				event_transition_flag = tt_transition_flag || hs_transition_flag || boss_transition_flag || sb_transition_flag || force_transition_flag || transition_exit_flag || transition_tt_pause_flag || transition_boss_pause_flag || TTLoadLevel || BossLoadLevel || intro_transition_flag || tt_recap_transition_flag || boss_recap_transition_flag || cam_transition_flag;
				int cameraMask = 2048;
				// A wall within 1.5 in front of the camera ray pulls the camera in to one unit
				// short of it, e.g. a hit at 1.2 gives a forward distance of 0.2. Otherwise the
				// camera is reset only when no attack or bullet-time sequence owns it.
				if (Physics.Raycast(playerCameraRay, out playerCameraRayHit, 1.5f, cameraMask) && !event_transition_flag)
				{
					camScript.distance_forward = playerCameraRayHit.distance - 1f;
					camScript.target_forward = playerCameraRayHit.distance - 1f;
				}
				else if (!PlayerDataFunctions.attackFlag && !playerData.bullet_flag && !event_transition_flag)
				{
					camScript.ResetSettings(false, false, true, true, false);
				}
			}
		}
	}

	/// <summary>
	/// Physics step: keeps the body on its lane, sets run velocity from the playing clip unless
	/// motion is locked, adds held-jump force, pulls the body toward a time wave object, and caps
	/// the fall speed.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (tempDisableUpdate) return;
		// Keeps the body on the single x lane unless a time wave object is moving it.
		if (!playerData.time_wave_object)
		{
			Vector3 position = playerObject.transform.position;
			position.x = safe_x;
			playerObject.transform.position = position;
		}
		if (!lock_motion)
		{
			// Speed depends on the clip now playing, checked in order so later matches win: the
			// stumble clip runs at 1, the tumble clip at normal speed, and the slope-slide and
			// wall-run clips at normal speed plus 3.
			float speed = playerData.playerSpeed;
			if (animationTarget.IsPlaying(player_states[2]))
			{
				speed = 1f;
			}
			if (animationTarget.IsPlaying(player_states[6]))
			{
				speed = playerData.playerSpeed;
			}
			if (animationTarget.IsPlaying(player_states[8]))
			{
				speed = playerData.playerSpeed + 3f;
			}
			if (animationTarget.IsPlaying(player_states[9]))
			{
				speed = playerData.playerSpeed + 3f;
			}
			// On a slope slide the ray is cast down from 0.2 ahead of the body, and the body is
			// driven toward the hit point, so it follows the slope's angle instead of flying off.
			if (animationTarget.IsPlaying(player_states[8]))
			{
				playerGravityRay.origin = playerObject.transform.position + playerObject.transform.forward * 0.2f;
				if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 5f, grav_mask))
				{
					Vector3 slideDirection = playerGravityRayHit.point - playerObject.transform.position;
					slideDirection.Normalize();
					playerObject.GetComponent<Rigidbody>().velocity = slideDirection * speed;
				}
			}
			else if (animationTarget.IsPlaying(player_states[9]))
			{
				// A wall run keeps forward speed but forces vertical velocity to 1, so the player
				// drifts slowly upward along the wall.
				playerObject.GetComponent<Rigidbody>().velocity = playerObject.transform.forward * speed;
				Vector3 velocity = playerObject.GetComponent<Rigidbody>().velocity;
				velocity.y = 1f;
				playerObject.GetComponent<Rigidbody>().velocity = velocity;
			}
			else
			{
				playerObject.GetComponent<Rigidbody>().velocity = playerObject.transform.forward * speed;
			}
		}
		if (jumpFlag)
		{
			// Force is applied every physics step for as long as the tap is held, so holding
			// longer jumps higher on top of the initial impulse.
			playerObject.GetComponent<Rigidbody>().AddForce(transform.up * playerData.jump_power, ForceMode.Force);
		}
		if ((bool)playerData.time_wave_object)
		{
			Vector3 direction = Vector3.zero;
			Vector3 wavePosition = playerData.time_wave_object.transform.position;
			float distance = Vector3.Distance(transform.position, wavePosition);
			// The pull stops within 0.1 of the wave object; the step is 2 units per second, scaled
			// by Time.deltaTime.
			if (!(distance <= 0.1f))
			{
				direction = wavePosition - transform.position;
				direction.Normalize();
				transform.position = transform.position + direction * 2f * Time.deltaTime;
			}
			// Once the clip at index 15 is no longer playing, the body is stopped and put into the
			// suck-in state.
			if (!animationTarget.IsPlaying(player_states[15]))
			{
				playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				SetState(18, false);
			}
		}
		// Caps downward speed at 7 units per second; for example a vertical velocity of -9 becomes
		// -7 and the other axes are kept.
		if (!(playerObject.GetComponent<Rigidbody>().velocity.y >= -7f))
		{
			Vector3 clampedVelocity = playerObject.GetComponent<Rigidbody>().velocity;
			clampedVelocity.y = -7f;
			playerObject.GetComponent<Rigidbody>().velocity = clampedVelocity;
		}
	}

	public virtual void OnGUI()
	{
	}

	/// <summary>
	/// Each transition flag finishes after its own delay measured from the shared transition_timer:
	/// 3 s for turtle time, boss entry and backdrop exit, 2 s for the boss pause, 1 s for the head
	/// start, turtle pause, backdrop cleanup and camera damping, and 0.5 s for smoke bombs. Each
	/// flag is cleared before its finishing call, so that call runs once.
	/// </summary>
	public virtual void ProcessScreenTransitions()
	{
		if (tt_transition_flag && !(Time.time - transition_timer <= 3f))
		{
			tt_transition_flag = false;
			Finish_TT_Transition();
		}
		if (hs_transition_flag && !(Time.time - transition_timer <= 1f))
		{
			hs_transition_flag = false;
			StartCoroutine_Auto(Finish_HS_Transition(1));
		}
		// The two smoke-bomb checks differ only in sb_to_boss_flag: the normal one finishes as
		// type 4, the boss one as type 5.
		if (sb_transition_flag && !(Time.time - transition_timer <= 0.5f) && !sb_to_boss_flag)
		{
			sb_transition_flag = false;
			StartCoroutine_Auto(Finish_HS_Transition(4));
		}
		if (sb_transition_flag && !(Time.time - transition_timer <= 0.5f) && sb_to_boss_flag)
		{
			sb_transition_flag = false;
			sb_to_boss_flag = false;
			force_transition_flag = false;
			StartCoroutine_Auto(Finish_HS_Transition(5));
		}
		// During a head start the distance counter rises by a third of headstart_distance per
		// second and the label shows it with thousands separators and an " M" suffix.
		if (hs_transition_flag)
		{
			DistanceTraveledScript.Distance += headstart_distance / 3 * Time.deltaTime;
			transition_manager.hs_distance_label.text = RuntimeServices.op_Addition(DistanceTraveledScript.Distance.ToString("#,###,###"), " M");
		}
		if (boss_transition_flag && !(Time.time - transition_timer <= 3f))
		{
			boss_transition_flag = false;
			Finish_Boss_Transition();
		}
		if (transition_exit_flag && !(Time.time - transition_timer <= 3f))
		{
			transition_exit_flag = false;
			HideTransitionBG();
		}
		if (transition_tt_pause_flag && !(Time.time - transition_timer <= 1f))
		{
			transition_tt_pause_flag = false;
			tt_recap_transition_flag = false;
			TTReturnToGame(EventTransitionType.TurtleTimeVan_Recap);
		}
		if (transition_boss_pause_flag && !(Time.time - transition_timer <= 2f))
		{
			transition_boss_pause_flag = false;
			boss_recap_transition_flag = false;
			TTReturnToGame(EventTransitionType.Boss_Recap);
		}
		if (cleanup_transition_flag && !(Time.time - transition_timer <= 1f))
		{
			cleanup_transition_flag = false;
			SetupTransitionCamera(false);
		}
		if (cam_transition_flag && !(Time.time - transition_timer <= 1f))
		{
			cam_transition_flag = false;
			camScript.ResetDamping();
		}
	}

	/// <summary>
	/// Fills player_states with the clip names in the Animation component's own enumeration order;
	/// SetState and the handlers depend on that order lining up with States.
	/// </summary>
	public virtual void SetupAnimations()
	{
		int index = 0;
		player_states = new string[animationTarget.GetClipCount()];
		AnimationState animationState;
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(animationTarget);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is AnimationState))
				current = RuntimeServices.Coerce(current, typeof(AnimationState));
			animationState = (AnimationState)current;
			player_states[index++] = animationState.name;
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, animationState);
		}
	}

	/// <summary>
	/// Returns the direction from pos1 to pos2 in degrees, counterclockwise from +x and in the
	/// range 0 to 360. The cross-product sign tells which side of +x the vector lies on: a delta of
	/// (0,1) gives 90, a delta of (0,-1) starts at 90 with a positive cross z and so returns 270.
	/// </summary>
	public virtual float GetSwipeAngle(Vector2 pos1, Vector2 pos2)
	{
		Vector2 delta = pos2 - pos1;
		Vector2 right = new Vector2(1, 0);
		float angle = Vector2.Angle(delta, right);
		if (!(Vector3.Cross((Vector3)delta, (Vector3)right).z <= 0))
		{
			angle = 360f - angle;
		}
		return angle;
	}

	/// <summary>
	/// Every flag is cleared first, so each input flag lasts a single frame, and the Check* methods
	/// only report what was read in the current Update.
	/// </summary>
	public virtual void HandleSwipes()
	{
		swipeLeft = false;
		swipeRight = false;
		swipeUp = false;
		swipeDown = false;
		holdOneFinger = false;
		holdTwoFinger = false;
		holdOneFingerRelease = false;
		holdTwoFingerRelease = false;
		oneFingerTap = false;
		twoFingerTap = false;
		altTrigger = false;
		swipeAction = false;
		Ray ray = default(Ray);
		RaycastHit hitResult = default(RaycastHit);
		// While UI buttons cannot be pressed, or the game is paused, no input is read; paused
		// frames also stop and mute the player's audio sources.
		if (!UIButtonMessage.CanPress)
		{
			return;
		}
		if (isPaused)
		{
			CheckForGameSounds(!isPaused);
			return;
		}
		if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
		{
			if (Input.touchCount > 0)
			{
				ray = ui_camera.GetComponent<Camera>().ScreenPointToRay(Input.touches[0].position);
			}
			else
			{
				ray = ui_camera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			}
			// A press that lands on a UI_Interact collider seen by the UI camera is consumed by
			// the UI, so the frame produces no tap.
			if (Physics.Raycast(ray, out hitResult, float.PositiveInfinity, 34603008) && ((Component)hitResult.collider).gameObject.CompareTag("UI_Interact"))
			{
				return;
			}
		}
		if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.JoystickButton0))
		{
			oneFingerTap = true;
		}
		if (Input.GetMouseButtonUp(0) || Input.GetKeyUp(KeyCode.JoystickButton0))
		{
			holdOneFingerRelease = true;
		}
		// For touch input only the first finger is read; a new touch records where and when it
		// started and counts as a tap.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			TouchPhase phase = touch.phase;
			if (phase == TouchPhase.Began)
			{
				startPos = touch.position;
				startTime = Time.time;
				if (Input.touchCount >= 1)
				{
					oneFingerTap = true;
				}
			}
			minHoldTime = 1;
		}
	}

	/// <summary>
	/// Untyped entry point: the names are coerced to strings and the times unboxed to float, then
	/// the blended coroutine is started.
	/// </summary>
	public virtual void TransitionAnim(object startAnim, object transAnim, object endAnim, object targetTime, object transTime)
	{
		object startAnimValue = startAnim;
		if (!(startAnim is string))
			startAnimValue = RuntimeServices.Coerce(startAnimValue, typeof(string));
		string startAnimName = (string)startAnimValue;
		object transAnimValue = transAnim;
		if (!(transAnim is string))
			transAnimValue = RuntimeServices.Coerce(transAnimValue, typeof(string));
		string transAnimName = (string)transAnimValue;
		object endAnimValue = endAnim;
		if (!(endAnim is string))
			endAnimValue = RuntimeServices.Coerce(endAnimValue, typeof(string));
		StartCoroutine_Auto(TransitionAnim(startAnimName, transAnimName, (string)endAnimValue, RuntimeServices.UnboxSingle(targetTime), RuntimeServices.UnboxSingle(transTime), true));
	}

	/// <summary>
	/// Coroutine. It waits until startAnim reaches targetTime in its loop, cross-fades to transAnim
	/// for transTime, then cross-fades to endAnim or plays it directly, and resets endAnim's speed
	/// to 1. Either wait is skipped when its time is zero or negative.
	/// </summary>
	public virtual IEnumerator TransitionAnim(string startAnim, string transAnim, string endAnim, float targetTime, float transTime, bool blendFlag)
	{
		animTransitionFlag = true;
		lastAnimation = startAnim;
		lastTransAnimation = transAnim;
		lastTargetTime = (int)targetTime;
		lastTransTime = (int)transTime;
		lastEndAnimation = endAnim;
		if (!(targetTime <= 0f))
		{
			float animSize = animationTarget[startAnim].length;
			float animTime = animationTarget[startAnim].time;
			if (!(animTime <= animSize))
			{
				// Clip time keeps growing on looping clips, so it is wrapped into one loop first;
				// e.g. time 1.3 on a 1.0 s clip becomes 0.3.
				animTime %= animSize;
			}
			float timeLeft = 0f;
			// When the target lies before the wrapped time it is reached in the next loop: length
			// 1.0, time 0.3 and target 0.2 give a wait of 1.0 - 0.3 + 0.2 = 0.9 s.
			if (!(targetTime >= animTime))
			{
				timeLeft = animSize - animTime + targetTime;
			}
			else
			{
				timeLeft = targetTime - animTime;
			}
			yield return new WaitForSeconds(timeLeft);
		}
		if (!(transTime <= 0f))
		{
			animationTarget.CrossFade(transAnim, 0.2f);
			yield return new WaitForSeconds(transTime);
		}
		if (blendFlag)
		{
			animationTarget.CrossFade(endAnim, 0.2f);
		}
		else
		{
			animationTarget.Play(endAnim);
		}
		animTransitionFlag = false;
		animationTarget[endAnim].speed = 1f;
	}

	/// <summary>
	/// Once the clip's time passes its length, the animated object is turned by degrees about y and
	/// the clip time is reset to 0, so the turn happens once per pass.
	/// </summary>
	public virtual void RotateOnEnd(object animTarget, object degrees)
	{
		object lengthName = animTarget;
		if (!(animTarget is string))
			lengthName = RuntimeServices.Coerce(lengthName, typeof(string));
		float length = animationTarget[(string)lengthName].length;
		object timeName = animTarget;
		if (!(animTarget is string))
			timeName = RuntimeServices.Coerce(timeName, typeof(string));
		float time = animationTarget[(string)timeName].time;
		if (!(time <= length))
		{
			((Component)animationTarget).transform.Rotate(0f, RuntimeServices.UnboxSingle(degrees), 0f);
			object resetName = animTarget;
			if (!(animTarget is string))
				resetName = RuntimeServices.Coerce(resetName, typeof(string));
			animationTarget[(string)resetName].time = 0f;
		}
	}

	/// <summary>
	/// Once the clip has played past its end, each axis flagged with 1 copies the puppet's world
	/// coordinate onto the animated object.
	/// </summary>
	public virtual void TranslateOnEnd(object animTarget, object x, object y, object z)
	{
		object lengthName = animTarget;
		if (!(animTarget is string))
			lengthName = RuntimeServices.Coerce(lengthName, typeof(string));
		float length = animationTarget[(string)lengthName].length;
		object timeName = animTarget;
		if (!(animTarget is string))
			timeName = RuntimeServices.Coerce(timeName, typeof(string));
		float time = animationTarget[(string)timeName].time;
		if (time <= length)
		{
			return;
		}
		if (RuntimeServices.EqualityOperator(x, 1))
		{
			Vector3 position = ((Component)animationTarget).transform.position;
			position.x = puppetObject.transform.position.x;
			((Component)animationTarget).transform.position = position;
		}
		if (RuntimeServices.EqualityOperator(y, 1))
		{
			Vector3 position = ((Component)animationTarget).transform.position;
			position.y = puppetObject.transform.position.y;
			((Component)animationTarget).transform.position = position;
		}
		if (RuntimeServices.EqualityOperator(z, 1))
		{
			Vector3 position = ((Component)animationTarget).transform.position;
			position.z = puppetObject.transform.position.z;
			((Component)animationTarget).transform.position = position;
		}
	}

	/// <summary>
	/// Gap between the physics root and the animated puppet.
	/// </summary>
	public virtual float DistanceBetweenRootAndBip()
	{
		return Vector3.Distance(playerObject.transform.position, puppetObject.transform.position);
	}
		
 	/// <summary>
 	/// For each axis flagged with 1, the root takes the puppet's coordinate and the puppet is then
 	/// set back to the root's. Either way both end on the puppet's former value, whether or not
 	/// moving the root carried the puppet along. Climb and intro handlers call it when a clip ends
 	/// so the body continues from where the animation left it.
 	/// </summary>
 	public virtual void ForceTranslateRootToBip(object x, object y, object z)
	{
		if (RuntimeServices.EqualityOperator(x, 1))
		{
			Vector3 rootPosition = playerObject.transform.position;
			rootPosition.x = puppetObject.transform.position.x;
			playerObject.transform.position = rootPosition;
			Vector3 bipPosition = puppetObject.transform.position;
			bipPosition.x = playerObject.transform.position.x;
			puppetObject.transform.position = bipPosition;
		}
		if (RuntimeServices.EqualityOperator(y, 1))
		{
			Vector3 rootPosition = playerObject.transform.position;
			rootPosition.y = puppetObject.transform.position.y;
			playerObject.transform.position = rootPosition;
			Vector3 bipPosition = puppetObject.transform.position;
			bipPosition.y = playerObject.transform.position.y;
			puppetObject.transform.position = bipPosition;
		}
		if (RuntimeServices.EqualityOperator(z, 1))
		{
			Vector3 rootPosition = playerObject.transform.position;
			rootPosition.z = puppetObject.transform.position.z;
			playerObject.transform.position = rootPosition;
			Vector3 bipPosition = puppetObject.transform.position;
			bipPosition.z = playerObject.transform.position.z;
			puppetObject.transform.position = bipPosition;
		}
	}

	public virtual void SynchAnimationObjectToRoot()
	{
		((Component)animationTarget).gameObject.transform.position = playerObject.transform.position;
	}

	/// <summary>
	/// For each flagged axis the animated object moves by the negative of the puppet's offset from
	/// it: with the object at x 1 and the puppet at x 3, the object goes to 2*1 - 3 = -1.
	/// </summary>
	public virtual void ResetBipToOrigin(object x, object y, object z)
	{
		if (RuntimeServices.EqualityOperator(x, 1))
		{
			float newX = 2 * ((Component)animationTarget).transform.position.x - puppetObject.transform.position.x;
			Vector3 position = ((Component)animationTarget).transform.position;
			position.x = newX;
			((Component)animationTarget).transform.position = position;
		}
		if (RuntimeServices.EqualityOperator(y, 1))
		{
			float newY = 2 * ((Component)animationTarget).transform.position.y - puppetObject.transform.position.y;
			Vector3 position = ((Component)animationTarget).transform.position;
			position.y = newY;
			((Component)animationTarget).transform.position = position;
		}
		if (RuntimeServices.EqualityOperator(z, 1))
		{
			float newZ = 2 * ((Component)animationTarget).transform.position.z - puppetObject.transform.position.z;
			Vector3 position = ((Component)animationTarget).transform.position;
			position.z = newZ;
			((Component)animationTarget).transform.position = position;
		}
	}

	/// <summary>
	/// True once the clip's time is strictly past its length; because time keeps growing after the
	/// end, it stays true on later frames too.
	/// </summary>
	public virtual bool OnAnimationEnd(object animTarget)
	{
		object lengthName = animTarget;
		if (!(animTarget is string))
			lengthName = RuntimeServices.Coerce(lengthName, typeof(string));
		float length = animationTarget[(string)lengthName].length;
		object timeName = animTarget;
		if (!(animTarget is string))
			timeName = RuntimeServices.Coerce(timeName, typeof(string));
		float time = animationTarget[(string)timeName].time;
		return !(time <= length);
	}

	/// <summary>
	/// Strict test: true only when the clip time is greater than timeTarget, so a target of 0 is
	/// false on the frame a clip starts.
	/// </summary>
	public virtual bool OnAnimationTime(object animTarget, float timeTarget)
	{
		object timeName = animTarget;
		if (!(animTarget is string))
			timeName = RuntimeServices.Coerce(timeName, typeof(string));
		float time = animationTarget[(string)timeName].time;
		return !(time <= timeTarget);
	}

	public virtual void TriggerSoundOnAnimationLoop(object animTarget, float timeTrigger, AudioSource soundSource)
	{
		TriggerSoundOnAnimationLoop(animTarget, timeTrigger, soundSource, false);
	}

	/// <summary>
	/// Plays a looping sound near a point in the clip's loop. The time is wrapped, rounded to
	/// hundredths and compared with a window of plus or minus 0.1 around timeTrigger. For trigger
	/// 0.15 and time 2.21 on a 1.0 s clip, 0.21 lies inside (0.05, 0.25), so it plays. The
	/// isPlaying check keeps it from restarting while the window is still open.
	/// </summary>
	public virtual void TriggerSoundOnAnimationLoop(object animTarget, float timeTrigger, AudioSource soundSource, bool randomFlag)
	{
		if (isPaused)
		{
			return;
		}
		object lengthName = animTarget;
		if (!(animTarget is string))
			lengthName = RuntimeServices.Coerce(lengthName, typeof(string));
		float length = animationTarget[(string)lengthName].length;
		object timeName = animTarget;
		if (!(animTarget is string))
			timeName = RuntimeServices.Coerce(timeName, typeof(string));
		float time = animationTarget[(string)timeName].time;
		if (!(time <= length))
		{
			time %= length;
		}
		float roundedTime = Mathf.Round(time * 100) / 100;
		if (!(roundedTime <= timeTrigger - 0.1f) && !(roundedTime >= timeTrigger + 0.1f) && !soundSource.isPlaying)
		{
			if (randomFlag)
			{
				// Footsteps get a random pitch between 0.85 and 1.0 so repeated steps do not sound
				// identical.
				soundSource.pitch = UnityEngine.Random.Range(0.85f, 1f);
			}
			TSGame.GetInstance().PlaySound(soundSource, soundSource.clip, false, false);
		}
	}

	/// <summary>
	/// Coroutine that waits for a clip point using the same wrap-around wait as TransitionAnim,
	/// then plays the source once.
	/// </summary>
	public virtual IEnumerator TriggerSoundOnAnimation(object animTarget, float timeTrigger, AudioSource soundSource)
	{
		object lengthName = animTarget;
		if (!(lengthName is string))
			lengthName = RuntimeServices.Coerce(lengthName, typeof(string));
		float animSize = animationTarget[(string)lengthName].length;
		object timeName = animTarget;
		if (!(timeName is string))
			timeName = RuntimeServices.Coerce(timeName, typeof(string));
		float animTime = animationTarget[(string)timeName].time;
		if (!(animTime <= animSize))
		{
			animTime %= animSize;
		}
		float timeLeft = 0f;
		if (!(timeTrigger >= animTime))
		{
			timeLeft = animSize - animTime + timeTrigger;
		}
		else
		{
			timeLeft = timeTrigger - animTime;
		}
		yield return new WaitForSeconds(timeLeft);
		soundSource.Play();
	}

	/// <summary>
	/// These accessors return flags set by HandleSwipes during the current frame only.
	/// </summary>
	public virtual bool CheckRight()
	{
		return swipeRight;
	}

	public virtual bool CheckLeft()
	{
		return swipeLeft;
	}

	public virtual bool CheckUp()
	{
		return swipeUp;
	}

	public virtual bool CheckDown()
	{
		return swipeDown;
	}

	public virtual bool CheckOneHold()
	{
		return holdOneFinger;
	}

	public virtual bool CheckTwoHold()
	{
		return holdTwoFinger;
	}

	public virtual bool CheckAltTrigger()
	{
		return altTrigger;
	}

	public virtual bool CheckOneRelease()
	{
		return holdOneFingerRelease;
	}

	public virtual bool CheckTwoRelease()
	{
		return holdTwoFingerRelease;
	}

	public virtual bool CheckOneTap()
	{
		return oneFingerTap;
	}

	public virtual bool CheckTwoTap()
	{
		return twoFingerTap;
	}

	/// <summary>
	/// True when any of the four direction flags is set this frame.
	/// </summary>
	public virtual bool CheckAnyInput()
	{
		return CheckUp() || CheckDown() || CheckLeft() || CheckRight();
	}

	public virtual bool CheckSwipeAction()
	{
		return swipeAction;
	}

	/// <summary>
	/// Returns true for any argument.
	/// </summary>
	public virtual bool ObstacleCheck(GameObject gameObject)
	{
		bool result = true;
		return result;
	}

	/// <summary>
	/// Records a point 1.1 units behind the body as the reference for the coming landing and for
	/// fall recovery.
	/// </summary>
	public virtual void LeavingGround()
	{
		lastPosition = playerObject.transform.position + playerObject.transform.forward * -1.1f;
		landingRoll = false;
	}

	/// <summary>
	/// Starts a jump: forward and upward impulses of 4, gravity on, and lock_motion set so
	/// FixedUpdate stops overwriting velocity. jumpFlag adds held-jump force until the tap is
	/// released. The double-jump allowance is restored here; the jump states consume it.
	/// </summary>
	public virtual void DoJumpPhysics(bool fromGround)
	{
		DeactivateSwords();
		ActivateBodyTrail();
		jumpFlag = true;
		if (fromGround)
		{
			LeavingGround();
		}
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * 4f, ForceMode.Impulse);
		playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 4f, ForceMode.Impulse);
		playerData.PlaySound(jumpSound, false);
		doubleJumpFlag = false;
	}

	/// <summary>
	/// A weaker relaunch (forward impulse 2 instead of 4) with no held-jump force; it also costs
	/// speed-meter energy of type 0 and resets the kill streak.
	/// </summary>
	public virtual void DoJumpReset()
	{
		jumpFlag = false;
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * 2f, ForceMode.Impulse);
		playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 4f, ForceMode.Impulse);
		playerData.PlaySound(jumpSound, false);
		doubleJumpFlag = false;
		playerData.GetSpeedMeter().SubSpeed(0);
		scoreScript.ResetKillStreak();
	}

	public virtual void ActivateBodyTrail()
	{
		playerTrail.SetActive(true);
	}

	/// <summary>
	/// The trail script is reset before the trail object is hidden, so reactivating it does not
	/// draw a streak from the old position.
	/// </summary>
	public virtual void DeactivateBodyTrail()
	{
		if ((bool)player_trail_script)
		{
			player_trail_script.Reset();
		}
		playerTrail.SetActive(false);
	}

	/// <summary>
	/// Type 0 keeps the trails' default colour; any other type indexes weapon_equipped_color, which
	/// must have an entry for that type.
	/// </summary>
	public virtual void SetupWeaponTrail()
	{
		WeaponTrail leftTrail = (WeaponTrail)SwordTrailLeft.GetComponent(typeof(WeaponTrail));
		WeaponTrail rightTrail = (WeaponTrail)SwordTrailRight.GetComponent(typeof(WeaponTrail));
		if (upgrade_manager.weapon_equipped_type != 0)
		{
			int weapon_equipped_type = upgrade_manager.weapon_equipped_type;
			leftTrail.color1 = weapon_equipped_color[weapon_equipped_type];
			rightTrail.color1 = weapon_equipped_color[weapon_equipped_type];
		}
	}

	public virtual void ActivateSwords()
	{
		SwordTrailLeft.SetActive(true);
		SwordTrailRight.SetActive(true);
	}

	public virtual void DeactivateSwords()
	{
		SwordTrailLeft.SetActive(false);
		SwordTrailRight.SetActive(false);
	}

	/// <summary>
	/// The three hit reactions differ only in impulse: air hit forward 2 and up 3, ground hit 1.5
	/// and 2.5, bomb 2 and 6. Each zeroes velocity first and locks motion so the impulse is not
	/// overwritten.
	/// </summary>
	public virtual void DoAirHitPhysics()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * 2f, ForceMode.Impulse);
		playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 3f, ForceMode.Impulse);
	}

	public virtual void DoGroundHitPhysics()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * 1.5f, ForceMode.Impulse);
		playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 2.5f, ForceMode.Impulse);
	}

	public virtual void DoBombPhysics()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * 2f, ForceMode.Impulse);
		playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 6f, ForceMode.Impulse);
	}

	/// <summary>
	/// Any attack slow-motion is cancelled before the bomb knocks the player into the flying
	/// stumble. The explosion runs, and analytics records the type-0 speed damage as a hit and its
	/// negative as a miss, split by high or low bomb.
	/// </summary>
	public virtual void DoBombLogic(GameObject bomb)
	{
		lock_motion = true;
		PlayerDataFunctions.attackFlag = false;
		Time.timeScale = 1f;
		DoBombPhysics();
		SetState(14, false);
		BombManager bombManager = (BombManager)bomb.GetComponent(typeof(BombManager));
		if ((bool)bombManager)
		{
			bombManager.DoExplosion();
			playerData.PlayRandomSound(bombManager.deathSounds);
		}
		ExplosionManager explosionManager = (ExplosionManager)bomb.GetComponent(typeof(ExplosionManager));
		Analytics instance = Analytics.GetInstance();
		if (instance != null && explosionManager != null)
		{
			float subSpeedDamageAmountForType = SpeedMeter.instance.getSubSpeedDamageAmountForType(0);
			if (explosionManager.wasHighBomb)
			{
				Analytics.NewBossMissedPlayer("HighBomb", (int)(-subSpeedDamageAmountForType));
                Analytics.NewBossHitPlayer("HighBomb", (int)subSpeedDamageAmountForType);
                }
			else
			{
				Analytics.NewBossMissedPlayer("LowBomb", (int)(-subSpeedDamageAmountForType));
                Analytics.NewBossHitPlayer("LowBomb", (int)subSpeedDamageAmountForType);
                }
		}
		playerData.GetSpeedMeter().SubSpeed(0);
	}

	/// <summary>
	/// Shared ground logic for both run states; the order of checks decides priority. Leaving the
	/// ground comes first, then rail slides, then the collider is restored. Bullet time blocks
	/// input, and after that a tap attacks a near enemy, a low wall starts a climb, and a tap
	/// otherwise wall-runs or jumps.
	/// </summary>
	public virtual void DoRunLogic(bool hitTest, bool headTest, bool leftTest)
	{
		DeactivateSwords();
		ActivateBodyTrail();
		lock_motion = false;
		wallRunFlag = false;
		PlayerDataFunctions.attackFlag = false;
		PlayerDataFunctions.airAttackFlag = false;
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		// With no contact and no ground under the feet, the player drops into jump idle before any
		// tap is handled, so falling off an edge cannot start a ground jump.
		if (!currentCollisionObject && TestForInAirFrom(player_states[0], true, true))
		{
			return;
		}
		if (TestForRailSlide())
		{
			return;
		}
		ResetBoxCollider(boxCollider);
		if (playerData.bullet_flag)
		{
			return;
		}
		if (CheckOneTap() && EnemyCheck())
		{
			// Ground attacks are skipped when the enemy is more than 0.6 above the player, or
			// while a drone gadget is active.
			if (!(playerData.enemyObject.transform.position.y > transform.position.y + 0.6f) && !playerData.CheckDroneGadget())
			{
				RandomAttack();
				return;
			}
		}
		if (CheckForLowClimb())
		{
			return;
		}
		if (CheckOneTap())
		{
			CheckForSideTriggers(leftTest);
		}
	}

	/// <summary>
	/// Range(1, 6) yields 1 to 5: 1 and 2 start combo A with attack_force[0], while 3 to 5 start
	/// combo B with attack_force[3], about a 40/60 split. The combo chain reads attack_force up to
	/// index 5, so the array needs six entries.
	/// </summary>
	public virtual void RandomAttack()
	{
		int roll = UnityEngine.Random.Range(1, 6);
		ActivateSwords();
		ActivateBodyTrail();
		if (roll < 3)
		{
			SetState(20, false);
			playerData.PlayRandomSound(strikeSounds);
			DoAttackPhysics(attack_force[0]);
		}
		else
		{
			SetState(23, false);
			playerData.PlayRandomSound(strikeSounds);
			DoAttackPhysics(attack_force[3]);
		}
	}

	/// <summary>
	/// An enemy counts only when it is ahead by more than 0 and less than 5 units on z; e.g. a gap
	/// of 5 fails. A failed check also clears the stored enemy.
	/// </summary>
	public virtual bool EnemyCheck()
	{
		if ((bool)playerData.enemyObject)
		{
			float distance = playerData.enemyObject.transform.position.z - transform.position.z;
			if (!(distance <= 0f) && !(distance >= 5f))
			{
				return true;
			}
		}
		playerData.enemyObject = null;
		return false;
	}

	/// <summary>
	/// Called only after CheckForAirAttack has confirmed enemyObject. Gravity is turned off and a
	/// velocity change of 20 toward the enemy's position launches the player straight at it.
	/// </summary>
	public virtual void DoAirAttack()
	{
		ActivateSwords();
		ActivateBodyTrail();
		lock_motion = true;
		SetState(19, false);
		airAttackTarget = playerData.enemyObject.transform.position;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		Vector3 direction = airAttackTarget - playerObject.transform.position;
		direction.Normalize();
		playerObject.GetComponent<Rigidbody>().AddForce(direction * 20f, ForceMode.VelocityChange);
		PlayerDataFunctions.airAttackFlag = true;
	}

	/// <summary>
	/// Does nothing until the clip passes combo_attack_active_delay. After that the combo ends when
	/// its time limit expires, when a rail slide starts or when the ground drops away; otherwise
	/// low walls are still checked.
	/// </summary>
	public virtual void DoAttackLogic(float limit, bool slowFlag)
	{
		if (!OnAnimationTime(player_states[current_state], combo_attack_active_delay))
			return;

		if (CheckAttackTimer(limit))
		{
			PlayerDataFunctions.attackFlag = false;
			Time.timeScale = 1f;
			return;
		}
		if (TestForRailSlide())
		{
			PlayerDataFunctions.attackFlag = false;
			Time.timeScale = 1f;
		}
		else if (TestForInAirFrom(player_states[5], true, true))
		{
			PlayerDataFunctions.attackFlag = false;
			Time.timeScale = 1f;
		}
		else
		{
			CheckForLowClimb();
		}
	}

	public virtual void DoAttackPhysics(float power)
	{
		PlayerDataFunctions.attackFlag = true;
		lock_motion = true;
		attackTimer = Time.time;
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * power, ForceMode.Impulse);
	}

	/// <summary>
	/// True once limit seconds have passed since the last attack impulse; the player is then
	/// blended back into the run.
	/// </summary>
	public virtual bool CheckAttackTimer(float limit)
	{
		if (!(Time.time - attackTimer <= limit))
		{
			SetState(0, true);
			return true;
		}
		return false;
	}

  	/// <summary>
  	/// Outside boss fights the enemy's collider is switched off. A lethal hit (zero hitpoints, or
  	/// one_hit_kill) either knocks the enemy away or freezes it in the air, and keeps the player
  	/// moving at speed 4 in the same direction. A surviving enemy is stopped and the player bounces
  	/// off with a double jump. The enemy's collision logic runs in every case.
  	/// </summary>
  	public virtual void DoEnemyAirAttackLogic(GameObject enemy)
	{
		if (!bEventScript.CheckBoss())
		{
			enemy.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
			if (((EnemyManager)enemy.GetComponent(typeof(EnemyManager))).hitpoints == 0 || one_hit_kill)
			{
				// Range(0, 11) yields 0 to 10, so values 5 to 10 (6 of 11) freeze the enemy in
				// place and 0 to 4 give it a physics knock-back.
				if (UnityEngine.Random.Range(0, 11) > 4)
				{
					use_enemy_physics_hit = false;
				}
				else
				{
					use_enemy_physics_hit = true;
				}
				if (use_enemy_physics_hit)
				{
					enemy.GetComponent<Rigidbody>().mass = 0.3f;
					enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
					enemy.GetComponent<Rigidbody>().AddForce(transform.forward * 2.5f, ForceMode.Impulse);
					enemy.GetComponent<Rigidbody>().AddForce(transform.up * 2f, ForceMode.Impulse);
					enemy.GetComponent<Rigidbody>().AddForce(transform.right * 1.5f, ForceMode.Impulse);
				}
				else
				{
					enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
					enemy.GetComponent<Rigidbody>().useGravity = false;
				}
				Vector3 velocity = playerObject.GetComponent<Rigidbody>().velocity;
				velocity.Normalize();
				playerObject.GetComponent<Rigidbody>().velocity = velocity * 4f;
			}
			else
			{
				enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
				PlayerDataFunctions.airAttackFlag = false;
				SetState(3, false);
				DoJumpPhysics(false);
			}
		}
		else
		{
			use_enemy_physics_hit = true;
		}
		((EnemyManager)enemy.GetComponent(typeof(EnemyManager))).DoCollisionLogic(gameObject);
	}

	/// <summary>
	/// Ground combo hit: when ApplyModifier returns a positive value and one_hit_kill is off, the
	/// enemy gets only a small push and the player slows to a crawl forward. Otherwise the hit
	/// counts as a kill for analytics and the enemy is launched or frozen with the same 6-in-11
	/// split as the air attack.
	/// </summary>
	public virtual void DoEnemyAttackLogic(GameObject enemy)
	{
		if (!bEventScript.CheckBoss())
		{
		    if (((EnemyManager)enemy.GetComponent(typeof(EnemyManager))).ApplyModifier(hit_modifier) > 0 && !one_hit_kill)
			{
				enemy.GetComponent<Rigidbody>().AddForce(transform.forward * 0.2f, ForceMode.Impulse);
				enemy.GetComponent<Rigidbody>().mass = 1f;
				playerObject.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 1f);
			}
			else
			{
				Analytics instance = Analytics.GetInstance();
				if (instance != null)
					Analytics.EnemiesKilled++;
				enemy.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
					if (UnityEngine.Random.Range(0, 11) > 4)
					{
						use_enemy_physics_hit = false;
					}
					else
					{
						use_enemy_physics_hit = true;
					}
				if (use_enemy_physics_hit)
					{
						enemy.GetComponent<Rigidbody>().mass = 0.3f;
						enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
						enemy.GetComponent<Rigidbody>().AddForce(transform.forward * 2.5f, ForceMode.Impulse);
						enemy.GetComponent<Rigidbody>().AddForce(transform.up * 2f, ForceMode.Impulse);
						enemy.GetComponent<Rigidbody>().AddForce(transform.right * 1.5f, ForceMode.Impulse);
					}
					else
					{
						enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
						enemy.GetComponent<Rigidbody>().useGravity = false;
					}
					playerObject.GetComponent<Rigidbody>().velocity = playerObject.GetComponent<Rigidbody>().velocity * combo_hit_speed_reduction;
			}
		}
		else
		{
			use_enemy_physics_hit = true;
		}
		((EnemyManager)enemy.GetComponent(typeof(EnemyManager))).DoCollisionLogic(gameObject);
	}

	/// <summary>
	/// Opens a bullet-time input window: the current clip and the bullet-time script are slowed to
	/// 0.01 speed (a hundred times slower) and count targets are shown.
	/// </summary>
	public virtual void BulletAnimTime(int count)
	{
		bullet_fail_called = false;
		animationTarget[player_states[current_state]].speed = 0.01f;
		playerData.bt_script.SetAnimSpeed(0.01f);
		GetComponent<AudioSource>().loop = false;
		TSGame.GetInstance().PlaySound(gameObject, bullet_manager.GetSound(0), false, false, false);
		target_event_manager.DisplayTargets(count);
	}

	/// <summary>
	/// Pausing records whether the player's main source was playing and pauses it, the step and
	/// grab sources, the gadget source and, in a boss fight, the boss sounds. Unpausing restarts
	/// the main source only if it had been playing.
	/// </summary>
	public virtual void HandlePauseSound(bool pause)
	{
		if (pause)
		{
			audio_playing_at_pause = false;
			if (stepSound.isPlaying)
			{
				stepSound.Pause();
			}
			if (grabSound.isPlaying)
			{
				grabSound.Pause();
			}
			if (GetComponent<AudioSource>().isPlaying)
			{
				audio_playing_at_pause = true;
				GetComponent<AudioSource>().Pause();
			}
			if ((bool)playerData && (bool)playerData.gadget_object && (bool)playerData.gadget_object.GetComponent<AudioSource>())
			{
				playerData.gadget_object.GetComponent<AudioSource>().Pause();
			}
			if (bEventScript.CheckBoss())
			{
				bEventScript.EnableSound(false);
			}
		}
		else
		{
			if (audio_playing_at_pause)
			{
				GetComponent<AudioSource>().Play();
			}
			if ((bool)playerData && (bool)playerData.gadget_object && (bool)playerData.gadget_object.GetComponent<AudioSource>())
			{
				playerData.gadget_object.GetComponent<AudioSource>().Play();
			}
			if (bEventScript.CheckBoss())
			{
				bEventScript.EnableSound(true);
			}
		}
	}

	/// <summary>
	/// Ignored in the caught and dead states, so the game cannot be paused during the end-of-run
	/// flow. Pausing stops time with timeScale 0, switches the UI camera to the pause layers and
	/// shows the menu; unpausing reverses each step.
	/// </summary>
	public virtual void PauseGame(bool pauseGame)
	{
		if (current_state == 32 || current_state == 33)
		{
			return;
		}
		isPaused = pauseGame;
		HandlePauseSound(pauseGame);
		if (pauseGame)
		{
			Time.timeScale = 0f;
			ui_camera.GetComponent<Camera>().cullingMask = 16777216;
			Debug.LogWarning("HANDLING PAUSE");
			music_manager.Pause();
			pauseMenuContainer.SetActive(true);
		}
		else
		{
			Time.timeScale = 1f;
			ui_camera.GetComponent<Camera>().cullingMask = 34603008;
			music_manager.UnPause();
			pauseMenuContainer.SetActive(false);
		}
		if (ShellRaiserController.instance != null)
		{
			ShellRaiserController.instance.SetPauseEngineSound(pauseGame);
		}
	}

	/// <summary>
	/// True restores full volume on the three player sources; false stops them and sets their
	/// volume to 0.
	/// </summary>
	public virtual void CheckForGameSounds(bool flag)
	{
		if (flag)
		{
			GetComponent<AudioSource>().volume = 1f;
			((Component)stepSound).GetComponent<AudioSource>().volume = 1f;
			((Component)grabSound).GetComponent<AudioSource>().volume = 1f;
			return;
		}
		GetComponent<AudioSource>().Stop();
		((Component)stepSound).GetComponent<AudioSource>().Stop();
		((Component)grabSound).GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().volume = 0f;
		((Component)stepSound).GetComponent<AudioSource>().volume = 0f;
		((Component)grabSound).GetComponent<AudioSource>().volume = 0f;
	}

	/// <summary>
	/// Ends a bullet-time window. Normal speed is restored, and for phases up to 5 a window whose
	/// targets were not all hit is treated as a failure.
	/// </summary>
	public virtual void RestoreBulletAnimTime()
	{
		animationTarget[player_states[current_state]].speed = 1f;
		playerData.bt_script.SetAnimSpeed(1f);
		bullet_manager.SetPostSlowCameraSegmentSettings(playerData.GetBulletPhase());
		if (playerData.GetBulletPhase() <= 5)
		{
			if (!target_event_manager.IsPhasePassed())
			{
				DoBulletFail();
			}
		}
	}

	/// <summary>
	/// Bullet-time failure: the body is snapped to the animated pose, a recovery building is
	/// spawned once per phase, and the player is thrown into the flying stumble. Camera, time
	/// scale, kill streak, turtle time, energy and UI mask are then restored to run values.
	/// </summary>
	public virtual void DoBulletFail()
	{
		music_manager.PlayRun(true);
		PlayerDataFunctions.instance.Play_VO(VO_Type.TTSlowmoFail);
		ForceTranslateRootToBip(1, 1, 1);
		if (!bullet_fail_called)
		{
			bullet_fail_called = true;
			buildingScript.SpawnBuilding(buildingPos, true, false, false);
		}
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerData.bullet_flag = false;
		PlayerDataFunctions.attackFlag = false;
		CombatHUD.Instance().EnableGadgetButton();
		DoBombPhysics();
		SetState(14, false);
		playerData.bt_script.DoEnemyFail();
		FlashScreen.Flash(0.1f);
		camScript.ResetSettings(true, true, true, true, false);
		camScript.ResetDamping();
		Time.timeScale = 1f;
		scoreScript.ResetKillStreak();
		playerData.SetTurtleTime(false);
		playerData.DrainEnergy();
		ui_camera.GetComponent<Camera>().cullingMask = 34603008;
	}

	/// <summary>
	/// Invoke counts scaled time, so with time 0.5 and duration 1 the restore comes after about 2
	/// real seconds.
	/// </summary>
	public virtual void SlowTime(float time, float duration)
	{
		Time.timeScale = time;
		Invoke("RestoreTime", duration);
	}

	public virtual void RestoreTime()
	{
		Time.timeScale = 1f;
	}

 	/// <summary>
 	/// A hit taken without attacking: the enemy is frozen and runs its collision logic, and the
 	/// player's reaction follows its player_react_type. 1 is a bomb-strength knock into the flying
 	/// stumble, 2 an air hit into the flying stumble, and anything else a ground hit into the run
 	/// stumble. Each case costs type-1 energy.
 	/// </summary>
 	public virtual void DoEnemyFailLogic(GameObject enemy)
	{
		EnemyManager enemyManager = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));
		enemy.GetComponent<Rigidbody>().useGravity = false;
		enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
		enemyManager.DoCollisionLogic(gameObject);
		if (enemyManager.player_react_type == 1)
		{
			DoBombPhysics();
			SetState(14, false);
		}
		else if (enemyManager.player_react_type == 2)
		{
			DoAirHitPhysics();
			SetState(14, false);
		}
		else
		{
			DoGroundHitPhysics();
			SetState(2, false);
		}
		playerData.GetSpeedMeter().SubSpeed(1);
	}

	/// <summary>
	/// Same as DoEnemyFailLogic but always uses the air-hit reaction, for hits taken while jumping.
	/// </summary>
	public virtual void DoEnemyAirFailLogic(GameObject enemy)
	{
		EnemyManager enemyManager = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));
		enemy.GetComponent<Rigidbody>().useGravity = false;
		enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
		enemyManager.DoCollisionLogic(gameObject);
		DoAirHitPhysics();
		SetState(14, false);
		playerData.GetSpeedMeter().SubSpeed(1);
	}

	/// <summary>
	/// Ends an air attack or flying stumble on contact. Ground within a short downward ray, or a
	/// contact object below the player, gives a tumble landing with a roll sound; anything else
	/// drops into jump idle, locked for 0.1 s. This method reads currentCollisionObject, so callers
	/// check it is non-null first.
	/// </summary>
	public virtual void CheckForAirAttackLand()
	{
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerGravityRay.origin.y + 0.5f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask) || !(currentCollisionObject.gameObject.transform.position.y >= playerObject.transform.position.y))
		{
			PlayerDataFunctions.airAttackFlag = false;
			playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			playerObject.GetComponent<Rigidbody>().useGravity = true;
			lock_motion = false;
			SetState(6, false);
			playerData.PlaySound(rollSound, false);
		}
		else
		{
			PlayerDataFunctions.airAttackFlag = false;
			LockJumpIdle(0.1f);
			SetState(5, false);
		}
	}

	/// <summary>
	/// Fallback ground test. A downward hit closer than half the collider height minus its centre
	/// offset counts as standing on it and is stored as currentCollisionObject. For example, with
	/// size y 2 and centre y 0.5 the hit must be under 0.5 from the body origin.
	/// </summary>
	public virtual bool CheckGravityFailsafe()
	{
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerGravityRay.origin.y + 0.5f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask))
		{
			float distance = Vector3.Distance(playerObject.transform.position, playerGravityRayHit.point);
			float threshold = boxCollider.size.y / 2f - boxCollider.center.y;
			if (!(distance >= threshold))
			{
				currentCollisionObject = ((Component)playerGravityRayHit.collider).gameObject;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Chooses the landing style. With ground below, a drop of more than one unit since
	/// LeavingGround (and no roll already under way) gives a tumble with a roll sound; a smaller
	/// drop gives a soft run landing. Without ground below, the player lands softly too, and the
	/// contact object is cleared unless it sits below the player.
	/// </summary>
	public virtual void CheckForLand()
	{
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerGravityRay.origin.y + 0.5f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask))
		{
			if (!(lastPosition.y <= playerObject.transform.position.y + 1f) && !landingRoll)
			{
				playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				lock_motion = false;
				SetState(6, false);
				playerData.PlaySound(rollSound, false);
			}
			else
			{
				SetState(0, false);
				playerData.PlaySound(landSoftSound, false);
			}
		}
		else if (!(currentCollisionObject.gameObject.transform.position.y >= playerObject.transform.position.y))
		{
			SetState(0, false);
			playerData.PlaySound(landSoftSound, false);
		}
		else
		{
			SetState(0, false);
			playerData.PlaySound(landSoftSound, false);
			currentCollisionObject = null;
		}
	}

	/// <summary>
	/// The body is stopped and placed 0.3 short of the wall the chest ray hit, then slides down it.
	/// </summary>
	public virtual void DoWallSlide()
	{
		DeactivateSwords();
		ActivateBodyTrail();
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Vector3 position = playerObject.transform.position;
		position.z = playerRayHit.point.z - playerObject.transform.forward.z * 0.3f;
		playerObject.transform.position = position;
		SetState(10, false);
	}

	/// <summary>
	/// Places the body 0.28 short of the wall before scrambling up it, with gravity off and motion
	/// locked. Type 0 uses the chest ray's world hit point; any other type offsets the current z by
	/// the collision's local contact z.
	/// </summary>
	public virtual void DoClimbScramble(int collision_type)
	{
		DeactivateSwords();
		ActivateBodyTrail();
		jumpFlag = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		if (collision_type != 0)
		{
			float newZ = playerObject.transform.position.z + (currentContactPoint.z - playerObject.transform.forward.z * 0.28f);
			Vector3 position = playerObject.transform.position;
			position.z = newZ;
			playerObject.transform.position = position;
		}
		else
		{
			float newZ = playerRayHit.point.z - playerObject.transform.forward.z * 0.28f;
			Vector3 position = playerObject.transform.position;
			position.z = newZ;
			playerObject.transform.position = position;
		}
		lock_motion = true;
		SetState(13, false);
	}

	/// <summary>
	/// A second ray 1.5 above the feet decides: if the wall continues that high the player slides
	/// down it, otherwise the player scrambles over it.
	/// </summary>
	public virtual void CheckForClimbScramble(int collision_type)
	{
		playerRay.origin = playerObject.transform.position;
		Vector3 origin = playerRay.origin;
		origin.y = playerRay.origin.y + 1.5f;
		playerRay.origin = origin;
		if (Physics.Raycast(playerRay, out playerRayHit, 0.3f, col_mask))
		{
			DoWallSlide();
		}
		else
		{
			DoClimbScramble(collision_type);
		}
	}

	/// <summary>
	/// Wall run start: upward impulse of 6, motion unlocked so FixedUpdate applies the wall-run
	/// velocity, and a time bonus granted once until the player runs on the ground again.
	/// </summary>
	public virtual void DoWallRunPhysics()
	{
		DeactivateSwords();
		ActivateBodyTrail();
		lock_motion = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 6f, ForceMode.Impulse);
		SetState(9, false);
		if (!wallRunFlag)
		{
			playerData.StartTimeMultiBonus(1);
			wallRunFlag = true;
		}
	}

	/// <summary>
	/// A chest hit with a clear head ray is a low wall: the player snaps to its top and climbs it.
	/// A head hit is then retested 0.7 above the feet. If that is clear the head-high climb starts
	/// with the body 0.22 from the wall; if it is blocked the player jumps instead. Returns false
	/// when neither ray hit.
	/// </summary>
	public virtual bool CheckForLowClimb()
	{
		if (hitTest && !headTest)
		{
			SynchToLedgeAnim(12, 0.3f);
			return true;
		}
		if (headTest)
		{
			Vector3 origin = playerRay.origin;
			origin.y = playerObject.transform.position.y + 0.7f;
			playerRay.origin = origin;
			// This branch runs when the ray misses, so the earlier head-ray hit supplies the
			// wall z.
			if (!Physics.Raycast(playerRay, out playerRayHit, 0.22f, col_mask))
			{
				Vector3 position = playerObject.transform.position;
				position.z = playerHeadRayHit.point.z - playerObject.transform.forward.z * 0.22f;
				playerObject.transform.position = position;
				playerObject.GetComponent<Rigidbody>().useGravity = false;
				lock_motion = true;
				SetState(11, false);
			}
			else
			{
				playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				SetState(4, false);
				DoJumpPhysics(true);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Combo flags are cleared first. A wall named wall_backdrop on the left starts a wall run;
	/// anything else gives a plain ground jump.
	/// </summary>
	public virtual void CheckForSideTriggers(bool leftTest)
	{
		PlayerDataFunctions.attackFlag = false;
		PlayerDataFunctions.airAttackFlag = false;
		if (leftTest && ((Component)playerLSideRayHit.collider).gameObject.name == "wall_backdrop")
		{
			DoWallRunPhysics();
			return;
		}
		SetState(4, false);
		DoJumpPhysics(true);
	}

	/// <summary>
	/// Casts down from 0.5 ahead and 0.6 up to find the ledge top, then sets the body that far
	/// below it and plays the given clip. For example, a top at y 2.0 with distance 0.3 puts the
	/// body at 1.7. With no ledge found, the player drops into locked jump idle. The grab sound
	/// plays in both cases.
	/// </summary>
	public virtual void SynchToLedgeAnim(int animTarget, float distance)
	{
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		lock_motion = true;
		playerGravityRay.origin = playerObject.transform.position + playerObject.transform.forward * 0.5f;
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerGravityRay.origin.y + 0.6f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask))
		{
			Vector3 position = playerObject.transform.position;
			position.y = playerGravityRayHit.point.y - distance;
			playerObject.transform.position = position;
			SetState(animTarget, false);
		}
		else
		{
			LockJumpIdle(0.1f);
			SetState(5, false);
			currentCollisionObject = null;
		}
		TSGame.GetInstance().PlaySound(grabSound, grabSound.clip, false, false);
	}

	/// <summary>
	/// Places the body distance above the floor found within 1 unit below a point 0.5 above the
	/// feet; with no hit it does nothing.
	/// </summary>
	public virtual void SynchToFloor(float distance)
	{
		playerGravityRay.origin = playerObject.transform.position;
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerGravityRay.origin.y + 0.5f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask))
		{
			Vector3 position = playerObject.transform.position;
			position.y = playerGravityRayHit.point.y + distance;
			playerObject.transform.position = position;
		}
	}

	/// <summary>
	/// Only size is compared, but centre and size are both restored when it differs.
	/// </summary>
	public virtual void ResetBoxCollider(BoxCollider boxCollider)
	{
		if (boxCollider.size != collision_box_size)
		{
			boxCollider.size = collision_box_size;
			boxCollider.center = collision_box_center;
		}
	}

	/// <summary>
	/// Height changes scale the centre from the original: y_size 0.6 with an original centre y of
	/// 0.5 gives a centre y of 0.3. The jump states use 0.6 while airborne.
	/// </summary>
	public virtual void SetBoxColliderSize(BoxCollider boxCollider, float y_size)
	{
		Vector3 size = boxCollider.size;
		size.y = y_size;
		boxCollider.size = size;
		Vector3 center = boxCollider.center;
		center.y = y_size * collision_box_center.y;
		boxCollider.center = center;
	}

	/// <summary>
	/// Casts from the collider centre down to 0.1 below the body origin. With nothing hit, the
	/// player goes to jump idle (blended when blendFlag is true), motion is locked and the double
	/// jump is reset. When fromGround is true the take-off point is also recorded. Returns true
	/// when the player left the ground.
	/// </summary>
	public virtual bool TestForInAirFrom(string sourceAnim, bool blendFlag, bool fromGround)
	{
		playerGravityRay.origin = playerObject.transform.position;
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerObject.transform.position.y + boxCollider.center.y;
		playerGravityRay.origin = origin;
		if (!Physics.Raycast(playerGravityRay, out playerGravityRayHit, boxCollider.center.y + 0.1f, grav_mask))
		{
			doubleJumpFlag = false;
			lock_motion = true;
			if (!blendFlag)
			{
				SetState(5, false);
			}
			else
			{
				SetState(5, true);
			}
			if (fromGround)
			{
				LeavingGround();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// True when the chest ray hits an object named slide_trigger within 0.22.
	/// </summary>
	public virtual bool TestForSlide()
	{
		bool hit = Physics.Raycast(playerRay, out playerRayHit, 0.22f, col_mask);
		return hit && ((Component)playerRayHit.collider).gameObject.name == "slide_trigger";
	}

	/// <summary>
	/// Uses the gravity ray as it was last set up. An object named stair_slide within 0.5 below
	/// starts the slope slide with gravity off and velocity cleared, and grants a time bonus.
	/// </summary>
	public virtual bool TestForRailSlide()
	{
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 0.5f, grav_mask) && ((Component)playerGravityRayHit.collider).gameObject.name == "stair_slide")
		{
			playerObject.GetComponent<Rigidbody>().useGravity = false;
			playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			lock_motion = false;
			DeactivateSwords();
			ActivateBodyTrail();
			SetState(8, false);
			playerData.StartTimeMultiBonus(1);
			return true;
		}
		return false;
	}

	public virtual void DebugSphere(Vector3 location)
	{
		GameObject sphere = ObjectRecycler.GOFind("Sphere");
		sphere.transform.position = location;
	}

	/// <summary>
	/// Returns null with no spawn points or during a boss fight. Otherwise it picks the nearest
	/// point to this object; a strict comparison keeps the earlier point on ties.
	/// </summary>
	public virtual GameObject FindClosestSpawnPoint()
	{
		GameObject result;
		if (spawn_points.Length == 0 || bEventScript.CheckBoss())
		{
			result = null;
		}
		else if (spawn_points.Length == 1)
		{
			result = spawn_points[0];
		}
		else
		{
			float closestDistance = Vector3.Distance(gameObject.transform.position, spawn_points[0].transform.position);
			GameObject closest = spawn_points[0];
			for (int i = 0; i < spawn_points.Length; i++)
			{
				float distance = Vector3.Distance(gameObject.transform.position, spawn_points[i].transform.position);
				if (!(closestDistance <= distance))
				{
					closest = spawn_points[i];
					closestDistance = distance;
				}
			}
			result = closest;
		}
		return result;
	}

	/// <summary>
	/// Falling below safe_reset_y minus 5 times fall_recovery_modifier (-10 with defaults) freezes
	/// the body and hides the UI layers. The landing reference is clamped to at least safe_reset_y,
	/// and the speed meter drains at rate 100; Update ends the run once the meter is empty. Does
	/// nothing during the end-of-run flow.
	/// </summary>
	public virtual bool TestForFallReset()
	{
		if (handle_end_run_active)
		{
			return false;
		}
		if (playerObject.transform.position.y < safe_reset_y - 5f * fall_recovery_modifier)
		{
			ui_camera.GetComponent<Camera>().cullingMask = 1048576;
			playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			lock_motion = true;
			playerObject.GetComponent<Rigidbody>().useGravity = false;
			if (!(lastPosition.y >= safe_reset_y))
			{
				lastPosition.y = safe_reset_y;
			}
			GetComponent<AudioSource>().Stop();
			fall_transition_flag = true;
			playerData.GetSpeedMeter().SetDrain(100f);
			UpdateFallingAchievements();
			Analytics instance = Analytics.GetInstance();
			if (instance != null && SpawnBuildings.GetInstance() != null)
					Analytics.playerDiedByFalling = (int)SpawnBuildings.GetInstance().getDistanceInLevel();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every fall notifies the fall achievement; a fall at 100 m or less of distance also notifies
	/// the short-fall one. Distance comes from the live tracker when present, otherwise from the
	/// saved value.
	/// </summary>
	private void UpdateFallingAchievements()
	{
		AchievementManager.Instance().Notify(AchievementTypes.Action, "fall");
		float distance = default(float);
		DistanceTraveledScript distanceTraveledScript = UnityEngine.Object.FindObjectOfType(typeof(DistanceTraveledScript)) as DistanceTraveledScript;
		if (distanceTraveledScript != null)
		{
			distance = DistanceTraveledScript.Distance;
		}
		else
		{
			distance = SaveDataManager.Instance.GetSavedInt("Distance");
		}
		if (!(distance > 100f))
		{
			AchievementManager.Instance().Notify(AchievementTypes.Action, "fallWithin100m");
		}
	}

	/// <summary>
	/// Moves the player to the nearest spawn point, or back to the take-off point when none
	/// applies, then resets flags, costs energy, resets the kill streak and grants a blink period.
	/// </summary>
	public virtual void DoFallRecovery()
	{
		GameObject spawnPoint = FindClosestSpawnPoint();
		if (!spawnPoint)
		{
			playerObject.transform.position = lastPosition;
		}
		else
		{
			playerObject.transform.position = spawnPoint.transform.position;
		}
		playerData.effectScript.DoEffect(1, transform.position);
		ResetPlayerFlags();
		SetState(0, false);
		playerData.GetSpeedMeter().SubSpeed(0);
		scoreScript.ResetKillStreak();
		StartBlink();
	}

	/// <summary>
	/// Returns the body to a normal running setup: UI mask, full collider, gravity on, jump
	/// cleared, collider enabled, velocity zero, layer 8, skin visible and normal energy drain.
	/// Motion stays locked until a handler unlocks it.
	/// </summary>
	public virtual void ResetPlayerFlags()
	{
		ui_camera.GetComponent<Camera>().cullingMask = 34603008;
		ResetBoxCollider(boxCollider);
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		jumpFlag = false;
		((Collider)boxCollider).enabled = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		gameObject.layer = 8;
		player_skin.enabled = true;
		playerData.GetSpeedMeter().RestoreDrain();
	}

	/// <summary>
	/// End of a successful bullet-time sequence. Turtle time ends, energy is drained unless
	/// test_bullet_time is set, the recap state and backdrop start, and the bonus and score are
	/// shown. Achievements and analytics are updated, and performance is cleared last so the
	/// achievement and analytics values above still see it.
	/// </summary>
	public virtual void FinishBulletEvent()
	{
		Time.timeScale = 1f;
		playerData.SetTurtleTime(false);
		animationTarget.Play(player_states[34]);
		PlayerDataFunctions.attackFlag = false;
		scoreScript.ResetKillStreak();
		playerData.Play_VO(VO_Type.Boss);
		if (!test_bullet_time)
		{
			playerData.DrainEnergy();
		}
		tt_recap_transition_flag = true;
		SetState(36, false);
		StartTransitionBackdrop(EventTransitionType.TurtleTimeVan_Recap);
		if (!playerData.CheckTurtleTime() && !bEventScript.CheckBoss() && !GameSceneRoot.instance.getLastLevelInfo().isBoss)
		{
			CombatHUD.Instance().EnableGadgetButton();
		}
		target_event_manager.AddToTTBonus();
		target_event_manager.DisplayScore();
		SOLRALIOAchievements instance = SOLRALIOAchievements.GetInstance();
		if (instance != null)
		{
			instance.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETEALLSEQUENCESINTURTLETIME.ToString(), 1);
			int turtleTimePerformance = (int)target_event_manager.GetTurtleTimePerformance();
			instance.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIME.ToString(), turtleTimePerformance);
			if (charinfo != null)
			{
				int progress = instance.GetCurrentProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIMEALLCHARACTERS.ToString());
				// The selected character's mask bit is ORed into the stored progress, so each
				// character adds its own bit once.
				progress |= UnityBuiltins.parseInt((int)charinfo.characterMask);
				instance.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIMEALLCHARACTERS.ToString(), progress);
			}
		}
		Analytics analytics = Analytics.GetInstance();
		if (analytics != null)
		{
			Analytics.TurtleTimeComplete = true;
			Analytics.TurtleTimePerformance = (int)target_event_manager.GetTurtleTimePerformance();
			int savedInt = SaveDataManager.Instance.GetSavedInt("TurtleTimeCount");
			SaveDataManager.Instance.SetSavedInt("TurtleTimeCount", savedInt + 1);
		}
		target_event_manager.ClearPerformance();
	}

	/// <summary>
	/// Leaves a transition pause: the backdrop exits, the camera and body return to running, and a
	/// time bonus of type 4 is granted before the meter is set to drain faster.
	/// </summary>
	public virtual void TTReturnToGame(EventTransitionType type)
	{
		music_manager.PlayRun(true);
		ExitTransitionBackdrop(type, 0f);
		playerData.bullet_flag = false;
		camScript.ResetSettings(true, true, true, true, false);
		ResetPlayerFlags();
		SetState(0, false);
		playerData.StartTimeMultiBonus(4);
		playerData.GetSpeedMeter().DrainFaster();
	}

	public virtual int GetState()
	{
		return current_state;
	}

	/// <summary>
	/// Changes the state number without playing a clip.
	/// </summary>
	public virtual void SetDeadState(int state)
	{
		current_state = state;
	}

	/// <summary>
	/// Entering state 32 while the van is driving tells parent objects the player ran out of
	/// energy; in the van's turtle time the change is abandoned entirely. Negative states are
	/// stored but play nothing. Entering state 0 forgets the contact object, and blend picks
	/// CrossFade over Play.
	/// </summary>
	public virtual void SetState(int state, bool blend)
	{
		if (state == 32)
		{
			if(VanController.isDrivingWithInstanceCheck())
			{
				SendMessageUpwards("PlayerOutOfEnergy");
				if(VanController.Instance.isInTurtleTime())
					return;
				enabled = true;
			}
		}
		current_state = state;
		if (current_state < 0)
		{
			return;
		}
		if (state == 0)
		{
			currentCollisionObject = null;
		}
		if (blend)
		{
			animationTarget.CrossFade(player_states[state]);
		}
		else
		{
			animationTarget.Play(player_states[state]);
		}
	}

  	/// <summary>
  	/// Drives one bullet-time phase through bt_state. At slow_start, state 0 becomes 1 and the
  	/// window opens with target_count targets; at sound_start, 1 becomes 2 and the phase sound
  	/// plays. Each step fires once per phase. At the clip's end the body snaps to the pose and the
  	/// next phase starts, or the finisher once bt_phase reaches 4.
  	/// </summary>
  	public virtual void ProcessBulletState(int state, int sound_index, float slow_start, float sound_start, int target_count)
	{
		ActivateSwords();
		ActivateBodyTrail();
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		PlayerDataFunctions.attackFlag = true;
		if (OnAnimationTime(player_states[state], slow_start) && playerData.bt_script.bt_state == 0)
		{
			BulletAnimTime(target_count);
			playerData.bt_script.bt_state = 1;
		}
		if (OnAnimationTime(player_states[state], sound_start) && playerData.bt_script.bt_state == 1)
		{
			GetComponent<AudioSource>().loop = false;
			TSGame.GetInstance().PlaySound(gameObject, bullet_manager.GetSound(sound_index), false, false, false);
			playerData.bt_script.bt_state = 2;
		}
		if (OnAnimationEnd(player_states[state]))
		{
			ForceTranslateRootToBip(1, 1, 1);
			if (playerData.bt_script.bt_phase < 4)
			{
				playerData.NextBulletAnim();
			}
			else
			{
				playerData.DoBulletFinisher();
			}
		}
	}

	/// <summary>
	/// States outside state_list, such as the larger numbers some coroutines set, skip per-frame
	/// handling.
	/// </summary>
	public virtual void HandleStates()
	{
		if (current_state < 0 || current_state >= state_list.length)
		{
			return;
		}
		(state_list[current_state] as Boo.Lang.ICallable).Call(new object[0]);
	}

	/// <summary>
	/// True for every state before the dead state, that is states 0 to 32.
	/// </summary>
	public virtual bool IsntInIntroOrTransition()
	{
		return current_state < 33;
	}

	/// <summary>
	/// The five phases differ in clip, sound index, window timing and the number of targets shown:
	/// 2, 2, 3, 3 and 4.
	/// </summary>
	public virtual void Do_Bullet_Phase_1()
	{
		ProcessBulletState(26, 1, bullet_manager.GetWindowStart(0), bullet_manager.GetSoundStart(0), 2);
	}

	public virtual void Do_Bullet_Phase_2()
	{
		ProcessBulletState(27, 2, bullet_manager.GetWindowStart(1), bullet_manager.GetSoundStart(1), 2);
	}

	public virtual void Do_Bullet_Phase_3()
	{
		ProcessBulletState(28, 3, bullet_manager.GetWindowStart(2), bullet_manager.GetSoundStart(2), 3);
	}

	public virtual void Do_Bullet_Phase_4()
	{
		ProcessBulletState(29, 4, bullet_manager.GetWindowStart(3), bullet_manager.GetSoundStart(3), 3);
	}

	public virtual void Do_Bullet_Phase_5()
	{
		ProcessBulletState(30, 5, bullet_manager.GetWindowStart(4), bullet_manager.GetSoundStart(4), 4);
	}

	/// <summary>
	/// Finisher version of ProcessBulletState using window 5, sound 6 and five targets; at the
	/// clip's end it completes the whole event.
	/// </summary>
	public virtual void Do_Bullet_Finisher()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		PlayerDataFunctions.attackFlag = true;
		if (OnAnimationTime(player_states[current_state], bullet_manager.GetWindowStart(5)) && playerData.bt_script.bt_state == 0)
		{
			BulletAnimTime(5);
			playerData.bt_script.bt_state = 1;
		}
		if (OnAnimationTime(player_states[current_state], bullet_manager.GetSoundStart(5)) && playerData.bt_script.bt_state == 1)
		{
			GetComponent<AudioSource>().loop = false;
			TSGame.GetInstance().PlaySound(gameObject, bullet_manager.GetSound(6), false, false, false);
			playerData.bt_script.bt_state = 2;
		}
		if (OnAnimationEnd(player_states[current_state]))
		{
			ForceTranslateRootToBip(1, 1, 1);
			FinishBulletEvent();
		}
	}

	/// <summary>
	/// Fast run: switches to the medium run when the speed meter reports medium speed, otherwise
	/// plays footsteps at 0.15 and 0.4 of each loop and runs the shared ground logic.
	/// </summary>
	public virtual void Do_Run()
	{
		if (playerData.TestMedSpeed())
		{
			SetState(1, false);
			return;
		}
		if (!isPaused)
		{
			TriggerSoundOnAnimationLoop(player_states[current_state], 0.15f, stepSound, true);
			TriggerSoundOnAnimationLoop(player_states[current_state], 0.4f, stepSound, true);
		}
		DoRunLogic(hitTest, headTest, leftTest);
	}
		
 	/// <summary>
 	/// Medium run switches back to the fast run at max speed; otherwise footsteps and ground logic
 	/// as in Do_Run.
 	/// </summary>
 	public virtual void Do_Run_Med()
	{
		if (playerData.TestMaxSpeed())
		{
			SetState(0, false);
			return;
		}
		TriggerSoundOnAnimationLoop(player_states[current_state], 0.15f, stepSound, true);
		TriggerSoundOnAnimationLoop(player_states[current_state], 0.4f, stepSound, true);
		DoRunLogic(hitTest, headTest, leftTest);
	}

	/// <summary>
	/// Jump clip, with a shorter collider. At the clip's end it falls into jump idle. After 0.2 s a
	/// tap can air-attack, wall-run or double-jump once. On the first frame (time not yet past 0)
	/// active jump challenges advance once. Each frame then checks rail slides, walls ahead and
	/// contacts for climbing or landing.
	/// </summary>
	public virtual void Do_Jump()
	{
		SetBoxColliderSize(boxCollider, 0.6f);
		if (OnAnimationEnd(player_states[current_state]))
		{
			jumpFlag = false;
			SetState(5, false);
		}
		else if (OnAnimationTime(player_states[current_state], 0.2f))
		{
			if (CheckOneTap())
			{
				if (CheckForAirAttack())
				{
					if (!playerData.CheckDroneGadget())
					{
						DoAirAttack();
						return;
					}
				}
				else
				{
					if (leftTest && ((Component)playerLSideRayHit.collider).gameObject.name == "wall_backdrop")
					{
						DoWallRunPhysics();
						return;
					}
					if (!doubleJumpFlag)
					{
						SetState(3, false);
						DoJumpPhysics(false);
						doubleJumpFlag = true;
						return;
					}
				}
			}
		}
		else if (!OnAnimationTime(player_states[current_state], 0f))
		{
			IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(ChallengeManager.Instance().ActiveChallengeList);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Challenge))
					current = RuntimeServices.Coerce(current, typeof(Challenge));
				Challenge challenge = (Challenge)current;
				if (challenge.ChallengeType == ChallengeTypes.AnyOf && challenge.KeyValue == "jump")
				{
					ChallengeManager.Instance().Progress(challenge.id);
					UnityScript.Lang.UnityRuntimeServices.Update(enumerator, challenge);
				}
			}
		}
		if (currentTriggerObject != null && OnAnimationTime(player_states[current_state], 0.3f) && TestForRailSlide())
		{
			return;
		}
		if (Physics.Raycast(playerRay, out playerRayHit, 0.3f, col_mask))
		{
			CheckForClimbScramble(0);
			return;
		}
		if (currentCollisionObject != null && OnAnimationTime(player_states[current_state], 0.3f))
		{
			jumpFlag = false;
			// Contact above and ahead (positive local y and z) is a wall to scramble up; contact
			// below the body origin is a landing.
			if (!(currentContactPoint.z <= 0f) && !(currentContactPoint.y <= 0f))
			{
				CheckForClimbScramble(1);
				return;
			}
			if (!(currentContactPoint.y >= 0f))
			{
				CheckForLand();
				return;
			}
		}
		else if (CheckGravityFailsafe() && OnAnimationTime(player_states[current_state], 0.3f))
		{
			CheckForLand();
			return;
		}
	}

	/// <summary>
	/// Airborne idle, with a shorter collider and skipped while locked. After mid_air_jump_reset
	/// seconds the double jump is available again. A tap can air-attack, wall-run or double-jump
	/// unless bullet time is active. Falls, rail slides, walls and contact positions are then
	/// tested in turn to decide between climbing and landing.
	/// </summary>
	public virtual void Do_Jump_Idle()
	{
		SetBoxColliderSize(boxCollider, 0.6f);
		if (jump_idle_lock)
		{
			return;
		}
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		if (OnAnimationTime(player_states[current_state], mid_air_jump_reset))
		{
			doubleJumpFlag = false;
		}
		if (CheckOneTap())
		{
			if (CheckForAirAttack())
			{
				if (!playerData.CheckDroneGadget())
				{
					DoAirAttack();
					return;
				}
			}
			else
			{
				if (leftTest && ((Component)playerLSideRayHit.collider).gameObject.name == "wall_backdrop")
				{
					DoWallRunPhysics();
					return;
				}
				if (!doubleJumpFlag && !playerData.bullet_flag)
				{
					SetState(3, false);
					DoJumpPhysics(false);
					doubleJumpFlag = true;
					return;
				}
			}
		}
		if (TestForFallReset())
		{
			return;
		}
		if (currentTriggerObject != null && TestForRailSlide())
		{
			return;
		}
		if (Physics.Raycast(playerRay, out playerRayHit, 0.3f, col_mask))
		{
			CheckForClimbScramble(0);
			return;
		}
		if (currentCollisionObject != null)
		{
			if (!(currentContactPoint.z <= 0f) && !(currentContactPoint.y <= 0f))
			{
				CheckForClimbScramble(1);
				return;
			}
			if (!(currentContactPoint.y >= 0f))
			{
				CheckForLand();
				return;
			}
			// Contact behind and not above the origin, or not ahead and less than one unit up, is
			// treated as ground.
			if (!(currentContactPoint.z >= 0f) && !(currentContactPoint.y > 0f))
			{
				CheckForLand();
				return;
			}
			if (CheckGravityFailsafe())
			{
				CheckForLand();
				return;
			}
			if (!(currentContactPoint.z > 0f) && !(currentContactPoint.y >= 1f))
			{
				CheckForLand();
				return;
			}
			// A body that has stopped completely while touching something is treated as landed.
			if (playerObject.GetComponent<Rigidbody>().velocity == Vector3.zero)
			{
				SetState(0, false);
				playerData.PlaySound(landSoftSound, false);
				currentCollisionObject = null;
				return;
			}
		}
	}
		
 	/// <summary>
 	/// Double jump: a tap can still air-attack or wall-run. A rail slide, when one starts, ends the
 	/// frame's checks. Otherwise walls ahead, contacts and the ground failsafe are checked after
 	/// 0.3 s, and at the clip's end the player drops into jump idle.
 	/// </summary>
 	public virtual void Do_Jump_Double()
	{
		SetBoxColliderSize(boxCollider, 0.6f);
		if (CheckOneTap())
		{
			if (CheckForAirAttack())
			{
				if (!playerData.CheckDroneGadget())
				{
					DoAirAttack();
					return;
				}
			}
			else if (leftTest && ((Component)playerLSideRayHit.collider).gameObject.name == "wall_backdrop")
			{
				DoWallRunPhysics();
				return;
			}
		}
		if (currentTriggerObject != null && TestForRailSlide())
		{
		}
		else if (Physics.Raycast(playerRay, out playerRayHit, 0.3f, col_mask))
		{
			CheckForClimbScramble(0);
		}
		else
		{
			if (currentCollisionObject != null && OnAnimationTime(player_states[current_state], 0.3f))
			{
				jumpFlag = false;
				if (!(currentContactPoint.z <= 0f) && !(currentContactPoint.y <= 0f))
				{
					CheckForClimbScramble(1);
					return;
				}
				if (!(currentContactPoint.y >= 0f))
				{
					CheckForLand();
				}
			}
			else if (CheckGravityFailsafe() && OnAnimationTime(player_states[current_state], 0.3f))
			{
				CheckForLand();
			}
			if (OnAnimationEnd(player_states[current_state]))
			{
				jumpFlag = false;
				SetState(5, false);
			}
		}
	}

	/// <summary>
	/// Each combo step applies the shared attack logic. After combo_attack_interrupt_delay a tap
	/// continues the chain against an enemy in range, or jumps or wall-runs when none is there. A1
	/// leads to A2 with attack_force[1].
	/// </summary>
	public virtual void Do_Combo_A1()
	{
		DoAttackLogic(combo_attack_duration, false);
		if (OnAnimationTime(player_states[current_state], combo_attack_interrupt_delay) && CheckOneTap())
		{
			if (EnemyCheck())
			{
				SetState(21, false);
				playerData.PlayRandomSound(strikeSounds);
				DoAttackPhysics(attack_force[1]);
			}
			else
			{
				CheckForSideTriggers(leftTest);
			}
		}
	}

	/// <summary>
	/// A2 leads to A3 with attack_force[2].
	/// </summary>
	public virtual void Do_Combo_A2()
	{
		DoAttackLogic(combo_attack_duration, false);
		if (OnAnimationTime(player_states[current_state], combo_attack_interrupt_delay) && CheckOneTap())
		{
			if (EnemyCheck())
			{
				SetState(22, false);
				playerData.PlayRandomSound(strikeSounds);
				DoAttackPhysics(attack_force[2]);
			}
			else
			{
				CheckForSideTriggers(leftTest);
			}
		}
	}

	/// <summary>
	/// The last step of each chain restarts with a random first attack.
	/// </summary>
	public virtual void Do_Combo_A3()
	{
		DoAttackLogic(combo_attack_duration, false);
		if (OnAnimationTime(player_states[current_state], combo_attack_interrupt_delay) && CheckOneTap())
		{
			if (EnemyCheck())
			{
				RandomAttack();
			}
			else
			{
				CheckForSideTriggers(leftTest);
			}
		}
	}

	/// <summary>
	/// B1 leads to B2 with attack_force[4].
	/// </summary>
	public virtual void Do_Combo_B1()
	{
		DoAttackLogic(combo_attack_duration, false);
		if (OnAnimationTime(player_states[current_state], combo_attack_interrupt_delay) && CheckOneTap())
		{
			if (EnemyCheck())
			{
				SetState(24, false);
				playerData.PlayRandomSound(strikeSounds);
				DoAttackPhysics(attack_force[4]);
			}
			else
			{
				CheckForSideTriggers(leftTest);
			}
		}
	}

	/// <summary>
	/// B2 leads to B3 with attack_force[5].
	/// </summary>
	public virtual void Do_Combo_B2()
	{
		DoAttackLogic(combo_attack_duration, false);
		if (OnAnimationTime(player_states[current_state], combo_attack_interrupt_delay) && CheckOneTap())
		{
			if (EnemyCheck())
			{
				SetState(25, false);
				playerData.PlayRandomSound(strikeSounds);
				DoAttackPhysics(attack_force[5]);
			}
			else
			{
				CheckForSideTriggers(leftTest);
			}
		}
	}

	public virtual void Do_Combo_B3()
	{
		DoAttackLogic(combo_attack_duration, false);
		if (OnAnimationTime(player_states[current_state], combo_attack_interrupt_delay) && CheckOneTap())
		{
			if (EnemyCheck())
			{
				RandomAttack();
			}
			else
			{
				CheckForSideTriggers(leftTest);
			}
		}
	}

	/// <summary>
	/// After 0.16 s a launch faster than 10 is cut to a fifth, e.g. 20 becomes 4, so the player
	/// does not overshoot the target. At 0.5 s the attack ends in jump idle with gravity back on.
	/// Earlier contact after 0.05 s goes through the air-attack landing.
	/// </summary>
	public virtual void Do_Air_Attack()
	{
		if (OnAnimationTime(player_states[current_state], 0.16f))
		{
			if (!(playerObject.GetComponent<Rigidbody>().velocity.magnitude <= 10f))
			{
				playerObject.GetComponent<Rigidbody>().velocity = playerObject.GetComponent<Rigidbody>().velocity * 0.2f;
			}
		}
		if (OnAnimationTime(player_states[current_state], 0.5f))
		{
			playerObject.GetComponent<Rigidbody>().useGravity = true;
			PlayerDataFunctions.airAttackFlag = false;
			doubleJumpFlag = false;
			SetState(5, false);
		}
		else if (currentCollisionObject != null && OnAnimationTime(player_states[current_state], 0.05f))
		{
			jumpFlag = false;
			CheckForAirAttackLand();
		}
	}

	/// <summary>
	/// Combo flags are cleared, and the stumble ends at the clip's end or after
	/// impact_recovery_timer times impact_recovery_modifier seconds (1 s with defaults), blending
	/// back into the run.
	/// </summary>
	public virtual void Do_Run_Stumble()
	{
		DeactivateSwords();
		ActivateBodyTrail();
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		PlayerDataFunctions.attackFlag = false;
		PlayerDataFunctions.airAttackFlag = false;
		if (OnAnimationEnd(player_states[current_state]) || OnAnimationTime(player_states[current_state], impact_recovery_timer * impact_recovery_modifier))
		{
			playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			lock_motion = false;
			SetState(0, true);
			scoreScript.ResetKillStreak();
		}
	}

	/// <summary>
	/// After 0.2 s a fall reset or a landing can end the stumble. After air_impact_recovery_timer
	/// times impact_recovery_modifier seconds the player is put back into the air with a double
	/// jump available. EnemyCheck also clears an enemy that has gone out of range.
	/// </summary>
	public virtual void Do_Flying_Stumble()
	{
		DeactivateSwords();
		ActivateBodyTrail();
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		if (OnAnimationTime(player_states[current_state], 0.2f))
		{
			scoreScript.ResetKillStreak();
			if (TestForFallReset())
			{
				return;
			}
			if (currentCollisionObject != null)
			{
				jumpFlag = false;
				CheckForAirAttackLand();
			}
		}
		if (OnAnimationTime(player_states[current_state], air_impact_recovery_timer * impact_recovery_modifier))
		{
			doubleJumpFlag = false;
			SetState(3, false);
		}
		EnemyCheck();
	}

	/// <summary>
	/// attackFlag stays set during the tumble, so enemies touched while rolling are treated as
	/// attacked instead of hitting the player. A tap attacks an enemy in range, or after
	/// land_tumble_delay jumps or wall-runs. Leaving the ground, rail slides and low walls are
	/// checked every frame.
	/// </summary>
	public virtual void Do_Land_Tumble()
	{
		DeactivateSwords();
		ActivateBodyTrail();
		PlayerDataFunctions.attackFlag = true;
		if (OnAnimationEnd(player_states[current_state]))
		{
			SetState(0, true);
			PlayerDataFunctions.attackFlag = false;
		}
		else if (CheckOneTap() && EnemyCheck())
		{
			if (!playerData.CheckDroneGadget())
			{
				RandomAttack();
				return;
			}
		}
		else if (CheckOneTap() && OnAnimationTime(player_states[current_state], land_tumble_delay))
		{
			CheckForSideTriggers(leftTest);
			PlayerDataFunctions.attackFlag = false;
		}
		if (!currentCollisionObject && TestForInAirFrom(player_states[current_state], true, true))
		{
			PlayerDataFunctions.attackFlag = false;
		}
		else if (TestForRailSlide())
		{
			PlayerDataFunctions.attackFlag = false;
		}
		else
		{
			CheckForLowClimb();
		}
	}

	/// <summary>
	/// Loops the slide sound. Ground found below ends the slide in the run, and losing the wall
	/// drops the player into locked jump idle.
	/// </summary>
	public virtual void Do_Wall_Slide()
	{
		if (!GetComponent<AudioSource>().isPlaying && !isPaused)
		{
			playerData.PlaySound(slideSound, true);
		}
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerGravityRay.origin.y + 0.5f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask))
		{
			playerData.StopSound();
			SetState(0, false);
			playerData.PlaySound(landSound, false);
		}
		if (!Physics.Raycast(playerRay, out playerRayHit, 0.5f, col_mask))
		{
			LockJumpIdle(0.1f);
			SetState(5, false);
		}
		else if (TestForFallReset())
		{
			playerData.StopSound();
		}
	}

	/// <summary>
	/// Loops the wall-run sound. Losing the wall_backdrop surface on the left, or releasing the
	/// tap, drops into jump idle with motion locked and the double jump reset.
	/// </summary>
	public virtual void Do_Wall_Run()
	{
		if (!GetComponent<AudioSource>().isPlaying && !isPaused)
		{
			playerData.PlaySound(wallRunSound, true);
		}
		if (!leftTest || ((Component)playerLSideRayHit.collider).gameObject.name != "wall_backdrop" || CheckOneRelease())
		{
			doubleJumpFlag = false;
			SetState(5, false);
			lock_motion = true;
			playerData.StopSound();
		}
	}

	/// <summary>
	/// Climb speed scales with climb_speed_modifier; at the end the body snaps to the pose and the
	/// run resumes with gravity on.
	/// </summary>
	public virtual void Do_Climb_Med()
	{
		animationTarget[player_states[current_state]].speed = climb_speed_modifier;
		if (OnAnimationEnd(player_states[current_state]))
		{
			ForceTranslateRootToBip(1, 1, 1);
			lock_motion = true;
			playerObject.GetComponent<Rigidbody>().useGravity = true;
			SetState(0, false);
		}
	}
		
 	public virtual void Do_Climb_Head_High()
	{
		animationTarget[player_states[current_state]].speed = climb_speed_modifier;
		if (!isPaused)
		{
			// The grab sound is timed to 0.7 s in the climb clip.
			TriggerSoundOnAnimationLoop(player_states[current_state], 0.7f, grabSound, false);
		}
		if (OnAnimationEnd(player_states[current_state]))
		{
			ForceTranslateRootToBip(1, 1, 1);
			SetState(0, false);
			lock_motion = true;
			playerObject.GetComponent<Rigidbody>().useGravity = true;
		}
	}

	/// <summary>
	/// Checks with a ray from 0.6 above the animated puppet. When the wall ends, the player grabs
	/// the ledge, or on the very first frame snaps to it and climbs. If the clip ends with the wall
	/// still there, the player falls into a wall slide.
	/// </summary>
	public virtual void Do_Climb_Scramble()
	{
		animationTarget[player_states[current_state]].speed = climb_speed_modifier;
		if (!GetComponent<AudioSource>().isPlaying && !isPaused)
		{
			playerData.PlaySound(climbSound, true);
		}
		playerRay.origin = puppetObject.transform.position;
		Vector3 origin = playerRay.origin;
		origin.y = playerRay.origin.y + 0.6f;
		playerRay.origin = origin;
		if (!Physics.Raycast(playerRay, out playerRayHit, 0.3f, col_mask))
		{
			playerData.StopSound();
			ForceTranslateRootToBip(1, 1, 1);
			lock_motion = true;
			if (OnAnimationTime(player_states[current_state], 0.005f))
			{
				SetState(7, false);
				TSGame.GetInstance().PlaySound(grabSound, grabSound.clip, false, false);
			}
			else
			{
				SynchToLedgeAnim(12, 0.3f);
			}
		}
		else if (OnAnimationEnd(player_states[current_state]))
		{
			playerData.StopSound();
			if (!Physics.Raycast(playerRay, out playerRayHit, 0.3f, col_mask))
			{
				ForceTranslateRootToBip(1, 1, 1);
				SetState(7, false);
				lock_motion = true;
			}
			else
			{
				ForceTranslateRootToBip(1, 1, 1);
				playerObject.GetComponent<Rigidbody>().useGravity = true;
				SetState(10, false);
				lock_motion = true;
			}
		}
	}

	/// <summary>
	/// At the end of the ledge grab the body snaps to the pose and the run resumes.
	/// </summary>
	public virtual void Do_Ledge_Grab_Fast()
	{
		if (OnAnimationEnd(player_states[current_state]))
		{
			ForceTranslateRootToBip(1, 1, 1);
			SetState(0, false);
			lock_motion = true;
			playerObject.GetComponent<Rigidbody>().useGravity = true;
		}
	}

	/// <summary>
	/// Loops the slide sound while sliding down a stair_slide. Ground below that is not a
	/// stair_slide ends the slide in a tumble 0.05 above the ground. Nothing below, and no contact,
	/// drops into jump idle, and a tap jumps off.
	/// </summary>
	public virtual void Do_Slope_Slide()
	{
		if (!GetComponent<AudioSource>().isPlaying && !isPaused)
		{
			playerData.PlaySound(slideSound, true);
		}
		Vector3 origin = playerGravityRay.origin;
		origin.y = playerObject.transform.position.y + 0.6f;
		playerGravityRay.origin = origin;
		if (Physics.Raycast(playerGravityRay, out playerGravityRayHit, 1f, grav_mask) || (currentCollisionObject != null && currentCollisionObject.name != "stair_slide"))
		{
			// The branch can also be entered through a non-stair contact with no ray hit; with no
			// collider to read, only the airborne test applies.
			if (playerGravityRayHit.collider == null)
			{
				if (TestForInAirFrom(player_states[current_state], true, false))
				{
					playerData.StopSound();
				}
				return;
			}
			if (((Component)playerGravityRayHit.collider).gameObject.name != "stair_slide")
			{
				playerObject.GetComponent<Rigidbody>().useGravity = true;
				playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				lock_motion = false;
				Vector3 position = playerObject.transform.position;
				position.y = playerGravityRayHit.point.y + 0.05f;
				playerObject.transform.position = position;
				SetState(6, false);
				playerData.StopSound();
				playerData.PlaySound(rollSound, false);
				return;
			}
		}
		else if (currentCollisionObject == null && TestForInAirFrom(player_states[current_state], true, false))
		{
			playerData.StopSound();
			return;
		}
		if (CheckOneTap())
		{
			SetState(4, false);
			DoJumpPhysics(true);
			playerData.StopSound();
		}
	}
		
 	/// <summary>
 	/// Holds the body still with no collider while it is drawn into the time wave.
 	/// </summary>
 	public virtual void Do_Suck_In()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
	}

	/// <summary>
	/// Caught: UI and gadget are removed and the body is frozen. With the van present, a coroutine
	/// ends the run after 4 s, started only once. Without it the run ends when the caught clip
	/// finishes, unless the end-of-run flow is already active.
	/// </summary>
	public virtual void Do_Caught_Ground()
	{
		ui_camera.GetComponent<Camera>().cullingMask = 1048576;
		StopBlink();
		if ((bool)playerData.gadget_object)
		{
			UnityEngine.Object.Destroy(playerData.gadget_object);
		}
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (VanController.Instance != null)
		{
			if (!handleEndOfEnergyRun)
			{
				handleEndOfEnergyRun = true;
				if ((!handle_end_run_active))
					StartCoroutine("HandleEndOfVanEnergy");
			}
		}
		else if (OnAnimationEnd(player_states[current_state]))
		{
			animationTarget.Stop();
			if (!handle_end_run_active)
			{
				HandleEndRun();
			}
		}
	}

	/// <summary>
	/// Stops animation, waits 4 s, then runs the normal end-of-run flow.
	/// </summary>
	public virtual IEnumerator HandleEndOfVanEnergy()
	{
		animationTarget.Stop();
		yield return new WaitForSeconds(4f);
		HandleEndRun();
	}

	/// <summary>
	/// Holds the body still. After a turtle-time recap, it returns to the run once two seconds have
	/// passed since the recap clip ended.
	/// </summary>
	public virtual void Do_Dead_State()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (tt_recap_transition_flag && !(Time.time - TT_Recap_Start_Time < 2f))
		{
			ReturnFromTTRecapScreen();
		}
	}

	/// <summary>
	/// Restores a normal run after the turtle-time recap: backdrop exit over 2 s, music, a new
	/// building at buildingPos, cleared transition and attack flags, collider back on, run state,
	/// camera reset, normal time and UI layers.
	/// </summary>
	private void ReturnFromTTRecapScreen()
	{
		Debug.Log("ReturnFromTTRecapScreen called");
		ExitTransitionBackdrop(EventTransitionType.TurtleTimeVan_Recap, 2f);
		music_manager.PlayRun(true);
		TTLoadLevel = false;
		ForceTranslateRootToBip(1, 1, 1);
		buildingScript.SpawnBuilding(buildingPos, true, false, false);
		lock_motion = false;
		event_transition_flag = false;
		cleanup_transition_flag = false;
		tt_recap_transition_flag = false;
		cam_transition_flag = false;
		((Collider)boxCollider).enabled = true;
		playerData.bullet_flag = false;
		PlayerDataFunctions.attackFlag = false;
		SetState(0, false);
		camScript.ResetSettings(true, true, true, true, false);
		camScript.ResetDamping();
		Time.timeScale = 1f;
		scoreScript.ResetKillStreak();
		playerData.SetTurtleTime(false);
		playerData.DrainEnergy();
		ui_camera.GetComponent<Camera>().cullingMask = 34603008;
	}

	public virtual void Do_TT_Transition()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	public virtual void Do_HS_Transition()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		use_smoke_bomb = false;
	}

	/// <summary>
	/// At the end of the recap clip it parks in the dead state, lowers the bullet event counter by
	/// one, and stamps the time Do_Dead_State waits from.
	/// </summary>
	public virtual void Do_TT_Recap()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (OnAnimationEnd(player_states[current_state]))
		{
			SetDeadState(33);
			TTLoadLevel = true;
			bullet_manager.bullet_event_counter = bullet_manager.bullet_event_counter - 1;
			TTLoadLevel = false;
			TT_Recap_Start_Time = Time.time;
		}
	}

	public virtual void startLevelTransitionFromRooftopsToStreet(WireTransitionPiece wireTransitionPiece)
	{
		instantlyLoadNextLevel((LevelInfo)null);
		toStreets_transition_flag = false;
	}

	/// <summary>
	/// Disabling this component and playerData stops both their per-frame updates until
	/// GoBackToRooftopRunning re-enables this one.
	/// </summary>
	public virtual void instantlyLoadNextLevel(LevelInfo levelInfo)
	{
		this.enabled = false;
		playerData.enabled = false;
	}

	public virtual void Do_Boss_Transition()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	public virtual void Do_Boss_Recap()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	/// <summary>
	/// Keeps the body frozen and marks a forced transition. At the clip's end it flashes the
	/// screen, plays the smoke effect and gadget sound, hides the shadow and moves to state 41.
	/// </summary>
	public virtual void Do_Smoke_Bomb()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		force_transition_flag = true;
		if (OnAnimationEnd(player_states[current_state]))
		{
			FlashScreen.Flash(true);
			playerData.effectScript.DoEffect(6, transform.position);
			if ((bool)playerData.gadget_object)
			{
				TSGame.GetInstance().PlaySound(gameObject, playerData.gadget_object.GetComponent<AudioSource>().clip, true, true, false);
			}
			if ((bool)shadow)
			{
				shadow.GetComponent<Renderer>().enabled = false;
			}
			SetState(41, false);
		}
	}

	/// <summary>
	/// At the end of the closing clip the drone's level (1 when no gadget exists) selects the next
	/// level load, and the controller parks in the dead state.
	/// </summary>
	public virtual void Do_Smoke_Bomb_End()
	{
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		force_transition_flag = true;
		if (OnAnimationEnd(player_states[current_state]))
		{
			int current_level = 1;
			if ((bool)playerData.gadget_object)
			{
				current_level = ((SBDroneManager)playerData.gadget_object.GetComponent(typeof(SBDroneManager))).current_level;
			}
			use_smoke_bomb = true;
			DoSmokeBombLogic(current_level);
			SetDeadState(33);
		}
	}

	/// <summary>
	/// Pins the body to the start point with no collider each frame. When the intro clip ends, the
	/// body snaps to the pose and physics returns. Camera control passes from the link script to
	/// the side camera, distance counting starts at the current z, and pausing is allowed.
	/// </summary>
	public virtual void Do_Intro()
	{
		ui_camera.GetComponent<Camera>().cullingMask = 34603008;
		playerObject.transform.position = new Vector3(0f, -3.83f, 120);
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (OnAnimationEnd(player_states[current_state]))
		{
			ForceTranslateRootToBip(1, 1, 1);
			playerObject.GetComponent<Rigidbody>().useGravity = true;
			((Collider)boxCollider).enabled = true;
			SetState(0, false);
			((Behaviour)camScript).enabled = true;
			((Behaviour)linkScript).enabled = false;
			GameObject lookAtTarget = ObjectRecycler.GOFind("IntroCamera_LookAt");
			camScript.UpdateCurrentTarget(lookAtTarget);
			playerData.GetScoutPod().ResetPod();
			PlayerDataFunctions.GetScoreManager().SetDistanceStart(playerObject.transform.position.z);
			camObject.GetComponent<Camera>().fieldOfView = 40f;
			intro_transition_flag = false;
			CombatHUD.Instance().EnablePauseButton();
			gameStarted = true;
		}
	}

	/// <summary>
	/// The first contact point is stored in this object's local space for the jump states. Bombs
	/// always hit. Enemies hit the player unless an attack flag is set, in which case the player
	/// hits them. Enemy bullets are ignored while attacking or in the jump state 4, otherwise they
	/// cause a stumble and may freeze energy.
	/// </summary>
	public virtual void OnCollisionEnter(Collision theCollision)
	{
		currentContactPoint = gameObject.transform.InverseTransformPoint(theCollision.contacts[0].point);
		if (theCollision.gameObject.CompareTag("Bomb"))
		{
			StartBlink();
			Transform bombTransform = theCollision.gameObject.transform;
			Debug.Log("We hit bomb: " + ComplexGuiUtilities.getFullHierarchyName(bombTransform) + " which is located at: " + bombTransform.position + ", we are at: " + transform.position);
			DoBombLogic(theCollision.gameObject);
			return;
		}
		if (theCollision.gameObject.CompareTag("Enemy"))
		{
			if (!PlayerDataFunctions.attackFlag && !PlayerDataFunctions.airAttackFlag)
			{
				StartBlink();
				// In the two jump states the air reaction is used; in any other state the ground
				// or bomb reaction follows the enemy's type.
				if (current_state == 4 || current_state == 5)
				{
					DoEnemyAirFailLogic(theCollision.gameObject);
				}
				else
				{
					DoEnemyFailLogic(theCollision.gameObject);
				}
				Analytics instance = Analytics.GetInstance();
				if (instance != null)
				{
					Analytics.NewEnemyHitPlayer(name);
					float damage = SpeedMeter.instance.getSubSpeedDamageAmountForType(1);
					Analytics.NewBossHitPlayer(theCollision.gameObject.name, (int)damage);
					Analytics.NewBossMissedPlayer(theCollision.gameObject.name, (int)(-damage));
				}
				return;
			}
			if (current_state == 19)
			{
				DoEnemyAirAttackLogic(theCollision.gameObject);
			}
			else
			{
				DoEnemyAttackLogic(theCollision.gameObject);
			}
			playerData.enemyObject = null;
		}
		if (!theCollision.gameObject.CompareTag("EnemyBullet"))
		{
			return;
		}
		if (PlayerDataFunctions.attackFlag || PlayerDataFunctions.airAttackFlag)
		{
			return;
		}
		if (GetState() == 4)
		{
			return;
		}
		StartBlink();
		playerData.DoStumble();
		if (((Projectile)theCollision.gameObject.GetComponent(typeof(Projectile))).freeze_energy)
		{
			playerData.GetSpeedMeter().StartFreeze();
		}
	}

	public virtual void OnCollisionStay(Collision theCollision)
	{
		currentCollisionObject = theCollision.gameObject;
	}

	public virtual void OnCollisionExit(Collision theCollision)
	{
		currentCollisionObject = null;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (((Component)other).gameObject.CompareTag("Bomb"))
		{
			Transform bombTransform = ((Component)other).transform;
			Debug.Log("We hit bomb: " + ComplexGuiUtilities.getFullHierarchyName(bombTransform) + " which is located at: " + bombTransform.position + ", we are at: " + transform.position);
			StartBlink();
			DoBombLogic(((Component)other).gameObject);
			return;
		}
		// Triggers on layer 15 are remembered for rail-slide tests; entering any other non-bomb
		// trigger forgets them.
		if (((Component)other).gameObject.layer == 15)
		{
			currentTriggerObject = ((Component)other).gameObject;
			return;
		}
		currentTriggerObject = null;
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (((Component)other).gameObject.CompareTag("EnemyTrigger"))
		{
			EnemyCheck();
		}
		if (((Component)other).gameObject.layer == 15)
		{
			currentTriggerObject = null;
		}
	}

	public virtual void StartLaunch()
	{
		Start_Intro_Sequence();
	}

	/// <summary>
	/// Halves current velocity and blocks Do_Jump_Idle for time seconds; the unlock runs through
	/// Invoke and so follows scaled time.
	/// </summary>
	public virtual void LockJumpIdle(float time)
	{
		playerObject.GetComponent<Rigidbody>().velocity = playerObject.GetComponent<Rigidbody>().velocity * 0.5f;
		jump_idle_lock = true;
		Invoke("UnlockJumpIdle", time);
	}

	public virtual void UnlockJumpIdle()
	{
		jump_idle_lock = false;
	}

	/// <summary>
	/// True when nothing on the collision layers lies on the straight line from the player to the
	/// stored enemy.
	/// </summary>
	public virtual bool CheckPathToTarget()
	{
		Ray ray = default(Ray);
		RaycastHit raycastHit = default(RaycastHit);
		Vector3 toTarget = playerData.enemyObject.transform.position - playerObject.transform.position;
		ray.origin = playerObject.transform.position;
		ray.direction = toTarget;
		if (Physics.Raycast(ray, out raycastHit, toTarget.magnitude, col_mask))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// An air attack needs an Enemy-tagged target more than air_attack_range_z ahead and strictly
	/// within air_attack_range_y vertically, with a clear path. With defaults, an enemy 1 ahead and
	/// 1.4 above qualifies, and one 1.5 above does not.
	/// </summary>
	public virtual bool CheckForAirAttack()
	{
		return (bool)playerData.enemyObject && playerData.enemyObject.CompareTag("Enemy") && !(playerData.enemyObject.transform.position.z <= playerObject.transform.position.z + air_attack_range_z) && !(playerData.enemyObject.transform.position.y >= playerObject.transform.position.y + air_attack_range_y) && !(playerData.enemyObject.transform.position.y <= playerObject.transform.position.y - air_attack_range_y) && CheckPathToTarget();
	}

    private void HandleFailureFromDriving()
    {
        HandleEndRun();
    }

	/// <summary>
	/// Quit path: the dead state is entered; in a boss fight the run's coins are banked and the
	/// scene fades out at once, with no continue offer.
	/// </summary>
	public virtual void HandleQuitButton()
	{
		handle_end_run_active = true;
		music_manager.PlayDead();
		playerData.GetScoutPod().StopSound();
		if ((bool)playerData.gadget_object)
		{
			UnityEngine.Object.Destroy(playerData.gadget_object);
		}
		SetDeadState(33);
		if (bEventScript.CheckBoss())
		{
			AccountManager.Instance().Coins = AccountManager.Instance().Coins + PlayerDataFunctions.GetScoreManager().coinCount;
			playerData.fadeOut();
			dead_flag = true;
			Analytics instance = Analytics.GetInstance();
			if (instance != null)
				Analytics.BossFightsLost++;
		}
	}

	/// <summary>
	/// Normal end of run: music, pod sound and gadget are stopped, the dead state is entered, HUD
	/// buttons are disabled, and the continue offer follows.
	/// </summary>
	public virtual void HandleEndRun()
	{
		handle_end_run_active = true;
		music_manager.PlayDead();
		playerData.GetScoutPod().StopSound();
		if ((bool)playerData.gadget_object)
		{
			UnityEngine.Object.Destroy(playerData.gadget_object);
		}
		SetDeadState(33);
		if (bEventScript.CheckBoss())
		{
			lastPosition = transform.position;
			Analytics instance = Analytics.GetInstance();
			if (instance != null)
				Analytics.BossFightsLost++;
		}
		CombatHUD.Instance().DisableGadgetButton();
		CombatHUD.Instance().DisablePauseButton();
		HandleTurtleSaver();
	}

	/// <summary>
	/// With a nonzero saved Pizza value, a fresh wheel replaces any earlier one and starts,
	/// together with the wheel music; otherwise the scene fades out.
	/// </summary>
	public virtual void HandleWheelOfPizza()
	{
		wheelOpen = true;
		int savedInt = SaveDataManager.Instance.GetSavedInt("Pizza");
		if (savedInt != 0)
		{
			GameObject original = TSGame.GetInstance().wheelOfPizzaPrefab;
			if (original != null)
			{
				if (wheelOfPizza != null)
				{
					UnityEngine.Object.Destroy(wheelOfPizza);
				}
				wheelOfPizza = UnityEngine.Object.Instantiate<GameObject>(original);
				if (wheelOfPizza != null)
				{
					GameObject pizzaWheel = ObjectRecycler.GOFind("PizzaWheel");
					if (pizzaWheel != null)
					{
						((WheelOfPizzaScript)pizzaWheel.GetComponent(typeof(WheelOfPizzaScript))).Init();
						music_manager.PlayWheel();
					}
				}
			}
		}
		else
		{
			PlayerDataFunctions.instance.fadeOut();
		}
	}

	/// <summary>
	/// Shows the continue countdown when the HUD has one; without it the run's coins are banked and
	/// the scene fades out.
	/// </summary>
	public virtual void HandleTurtleSaver()
	{
		if (wheelOpen)
		{
			return;
		}
		if (wheelOfPizza != null)
		{
			UnityEngine.Object.Destroy(wheelOfPizza);
			wheelOfPizza = null;
		}
		if (CombatHUD.Instance().continueUI != null)
		{
			((Component)CombatHUD.Instance().continueUI).gameObject.SetActive(true);
			CombatHUD.Instance().DisableGadgetButton();
			CombatHUD.Instance().DisablePauseButton();
			CombatHUD.Instance().continueUI.StartCountDown();
		}
		else
		{
			AccountManager.Instance().Coins = AccountManager.Instance().Coins + PlayerDataFunctions.GetScoreManager().coinCount;
			playerData.fadeOut();
			dead_flag = true;
		}
	}

	public virtual void HandleCaseyComeback()
	{
		StartCoroutine(_HandleCaseyComeback());
	}

	/// <summary>
	/// Coroutine for the comeback. It marks the comeback on the speed meter, freezes the body for
	/// one frame, starts the pod's failed grab, waits the comeback clip's length, then restores
	/// speed to comeback_health and returns to the medium run with physics on.
	/// </summary>
	private IEnumerator _HandleCaseyComeback()
	{
		SpeedMeter.instance.caseyHasMadeComback = true;
		SpeedMeter.instance.drone_active = false;
		SetState(48, false);
		lock_motion = true;
		playerObject.GetComponent<Rigidbody>().useGravity = false;
		jumpFlag = false;
		((Collider)boxCollider).enabled = false;
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		yield return null;
		StartCoroutine_Auto(ScoutPodManager.Instance.StartFailedGrab());
		PlayerDataFunctions.instance.Play_VO(VO_Type.ComeBackBoost);
		yield return new WaitForSeconds(animationTarget[player_states[48]].clip.length);
		SpeedMeter.instance.SetSpeed(comeback_health);
		SetState(1, false);
		lock_motion = false;
		playerObject.GetComponent<Rigidbody>().useGravity = true;
		((Collider)boxCollider).enabled = true;
		CombatHUD.Instance().EnablePauseButton();
	}

	public virtual void DoTurtleSaver(int type)
	{
		ui_camera.GetComponent<Camera>().cullingMask = 34603008;
		Resurrect(type);
	}

	/// <summary>
	/// The incoming type is replaced: 2 when the van exists, 0 otherwise. Music follows the mode.
	/// Boss fights refill the meter to max, other runs to turtle_saver_energy. The van case drops
	/// into jump idle, and the default case stops the terror pod and runs fall recovery.
	/// </summary>
	public virtual void Resurrect(int type)
	{
		handle_end_run_active = false;
		camScript.ResetSettings(true, true, false, false, false);
		type = 0;
		if (VanController.Instance != null)
		{
			type = 2;
			if (DrivingBoss.isRunning())
			{
				music_manager.PlayDriveBoss_Music();
			}
			else
			{
				music_manager.PlayDrive(true);
			}
		}
		else if (BossEventManager.GetInstance() && BossEventManager.GetInstance().CheckBoss())
		{
			music_manager.PlayBoss_Music();
		}
		else
		{
			music_manager.PlayRun(true);
		}
		if (DrivingBoss.isRunning() || (BossEventManager.GetInstance() && BossEventManager.GetInstance().CheckBoss()))
		{
			playerData.GetSpeedMeter().SetSpeed(playerData.GetSpeedMeter().max_meter);
		}
		else
		{
			playerData.GetSpeedMeter().SetSpeed(upgrade_manager.turtle_saver_energy);
		}
		playerData.ResetPod();
		if (type == 1)
		{
			playerData.time_wave_object = null;
			lock_motion = true;
			SetState(5, false);
			playerObject.GetComponent<Rigidbody>().AddForce(transform.forward * 7f, ForceMode.Impulse);
			playerObject.GetComponent<Rigidbody>().AddForce(transform.up * 5f, ForceMode.Impulse);
			((Collider)boxCollider).enabled = true;
		}
		else if (type == 2)
		{
			playerData.time_wave_object = null;
			lock_motion = true;
			SetState(5, false);
			((Collider)boxCollider).enabled = true;
		}
		else
		{
			TerrorPod.Instance.stopTerrorizing(false);
			DoFallRecovery();
		}
	}

	public virtual void HidePizza()
	{
		Debug.Log("IS the wheel of pizza null? " + wheelOfPizza);
		if (wheelOfPizza != null)
			{
				UnityEngine.Object.Destroy(wheelOfPizza);
				wheelOfPizza = null;
			}
	}

	public virtual void HideTurtleSaver()
	{
		if (!playerData.CheckTurtleTime() && !bEventScript.CheckBoss() && !GameSceneRoot.instance.getLastLevelInfo().isBoss)
		{
			CombatHUD.Instance().EnableGadgetButton();
		}
		CombatHUD.Instance().EnablePauseButton();
		((Component)CombatHUD.Instance().continueUI).gameObject.SetActive(false);
	}

	/// <summary>
	/// Frees level object pools, stops the pod, starts music for the next level after 1.5 s, and
	/// asks components on this object to load that level.
	/// </summary>
	public virtual void DoSmokeBombLogic(int level)
	{
		TALROLORObjectRecycler.Instance.FreeLevelPools();
		TerrorPod.Instance.stopTerrorizing(false);
		CombatHUD.Instance().DisableGadgetButton();
		LevelInfo levelInfo = GameSceneRoot.instance.getNextLevelInfo();
		Debug.Log("newLevelInfo = " + levelInfo.levelName + ", " + levelInfo.isBoss);
		StartCoroutine(HandleSmokeBombMusic(levelInfo.isBoss));
		SendMessage("instantlyLoadNextLevel", (object)levelInfo);
	}

	private IEnumerator HandleSmokeBombMusic(bool isBoss)
	{
		yield return new WaitForSeconds(1.5f);
		if (isBoss)
		{
			music_manager.PlayDriveBoss_Music();
		}
		else
		{
			music_manager.PlayDrive();
		}
	}

	/// <summary>
	/// Types above 1 are smoke bombs: the van handles its own, while on foot the smoke backdrop and
	/// state 40 start. Other types start the head-start backdrop and state 35. The camera is set
	/// for the transition in every case.
	/// </summary>
	public virtual void Start_HS_Transition(int type)
	{
		if (type > 1)
		{
			if (VanController.Instance != null)
			{
				VanController.Instance.SmokeBombUsed();
				AchievementManager.Instance().Notify(AchievementTypes.Action, "smokeToRoof");
			}
			else
			{
				AchievementManager.Instance().Notify(AchievementTypes.Action, "smokeToStreet");
				StartTransitionBackdrop(EventTransitionType.SmokeBomb);
                SetState(40, false);
				DeactivateSwords();
				DeactivateBodyTrail();
			}
		}
		else
		{
			StartTransitionBackdrop(EventTransitionType.HeadStart);
			SetState(35, false);
		}
		camScript.SetCameraSettings(1.7f, 0.4f, 0f, 0f, 5f, false);
	}

	/// <summary>
	/// Coroutine that finishes by type. 2 and 3 switch levels and spawn the head start. 4 returns
	/// from a smoke bomb. 5 spawns a head start in the current level. 1 does the same without the
	/// smoke effects, and 0 only resets the camera and gadget. The shadow returns one second after
	/// a smoke finish.
	/// </summary>
	public virtual IEnumerator Finish_HS_Transition(int type)
	{
		Debug.Log("Finish HS Transition called");
		camScript.ResetSettings(true, true, true, true, false);
		if ((bool)playerData.gadget_object)
		{
			UnityEngine.Object.Destroy(playerData.gadget_object);
		}
		if (type == 2 || type == 3)
		{
			ExitTransitionBackdrop(EventTransitionType.HeadStart, 0f);
			SpawnHeadStart(1);
			yield break;
		}
		else if (type == 4)
		{
			ExitTransitionBackdrop(EventTransitionType.SmokeBomb, 0f);
			ReturnFromSmokeBomb();
			yield return new WaitForSeconds(1f);
			if ((bool)shadow)
			{
				shadow.GetComponent<Renderer>().enabled = true;
			}
		}
		else if (type == 5)
		{
			ExitTransitionBackdrop(EventTransitionType.SmokeBomb, 0f);
			SpawnHeadStart(0);
			yield return new WaitForSeconds(1f);
			if ((bool)shadow)
			{
				shadow.GetComponent<Renderer>().enabled = true;
			}
		}
		else if (type > 0)
		{
			ExitTransitionBackdrop(EventTransitionType.HeadStart, 0f);
			SpawnHeadStart(0);
		}
	}

	/// <summary>
	/// Enters the boss intro; Update's transition check calls the finishing method 3 s later.
	/// </summary>
	public virtual void Start_Boss_Transition()
	{
		music_manager.PlayBoss_Trans();
		boss_transition_flag = true;
		transition_timer = Time.time;
		ExitTransitionBackdrop(EventTransitionType.Boss, 0f);
		SetState(38, false);
		camScript.SetCameraSettings(1.7f, 0.4f, 0f, 0f, 5f, false);
		playerData.Play_VO(VO_Type.EnemyAttack);
		Analytics.EnterBossFight++;
	}

	public virtual void Finish_Boss_Transition()
	{
		music_manager.PlayBoss_Music();
		camScript.ResetSettings(true, true, true, true, false);
		playerData.Play_VO(VO_Type.KraangShipFightStart);
		ResetPlayerFlags();
		SetState(0, false);
	}

	/// <summary>
	/// Spawns the recap building 13 ahead of buildingPos and sets BossLoadLevel, which the next
	/// Update turns into a boss transition pause.
	/// </summary>
	public virtual void Start_Boss_Recap_Transition()
	{
		BossLoadLevel = true;
		PlayerDataFunctions.instance.Play_VO(VO_Type.KraangBattleCompleted);
		buildingScript.SpawnBuilding(buildingPos + new Vector3(0f, 0f, 13f), false, false, true);
		playerData.Play_VO(VO_Type.Boss);
		DeactivateSwords();
		DeactivateBodyTrail();
	}

	public virtual void StopPlayerAudio()
	{
		if (GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().Stop();
		}
		if (stepSound.isPlaying)
		{
			stepSound.Stop();
		}
		if (grabSound.isPlaying)
		{
			grabSound.Stop();
		}
	}

	/// <summary>
	/// Does nothing when turtle time is already running. The van starts its own turtle time. On
	/// foot, the backdrop, the transition state and the timer start, and Finish_TT_Transition runs
	/// 3 s later.
	/// </summary>
	public virtual void Start_TT_Transition()
	{
		if (playerData.CheckTurtleTime())
		{
			return;
		}
		CombatHUD.Instance().DisableGadgetButton();
		target_event_manager.SetLevelDifficulty(buildingScript.level_load_count);
		music_manager.PlayTT_Trans();
		StopPlayerAudio();
		if (VanController.isDrivingWithInstanceCheck())
		{
			DeactivateSwords();
			DeactivateBodyTrail();
			VanController.Instance.turtleTimeStarted();
		}
		else
		{
			SpawnBuildings.GetInstance().unsetHasSpawnedTransitionArea();
			StartTransitionBackdrop(EventTransitionType.TurtleTimeVan);
			TurtleTimeTransitionPanel.Instance.setToIntroScreenState();
			Analytics instance = Analytics.GetInstance();
			if (instance != null)
				Analytics.enteredTTDuringStage = true;
			playerData.SetTurtleTime(true);
			playerData.Play_VO(VO_Type.TurtleTime);
			if ((bool)playerData.gadget_object)
			{
				playerData.gadget_object.SetActive(false);
			}
			transition_timer = Time.time;
			tt_transition_flag = true;
			SetState(34, false);
			camScript.SetCameraSettings(1.7f, 0.4f, 0f, 0f, 5f, false);
		}
	}

	/// <summary>
	/// Plays the level's slow-motion voice line, enables bullet time, and moves the whole course
	/// and distance start 100 units ahead. A building is spawned there and the player is placed at
	/// its first spawn point.
	/// </summary>
	public virtual void Finish_TT_Transition()
	{
		music_manager.PlayTT_Music();
		ExitTransitionBackdrop(EventTransitionType.TurtleTimeVan, 1f);
		TurtleTimeTransitionPanel.Instance.setToIntroScreenState();
		if (GameSceneRoot.instance.getLastLevelInfo().levelName == "SOLRALIO_Level1" || GameSceneRoot.instance.getLastLevelInfo().levelName == "EndlessRunner")
		{
			PlayerDataFunctions.instance.Play_VO(VO_Type.TTSlowmoFoot);
		}
		else if (GameSceneRoot.instance.getLastLevelInfo().levelName == "SOLRALIO_Level2")
		{
			PlayerDataFunctions.instance.Play_VO(VO_Type.TTSlowmoBug);
		}
		else if (GameSceneRoot.instance.getLastLevelInfo().levelName == "SOLRALIO_Level3")
		{
			PlayerDataFunctions.instance.Play_VO(VO_Type.TTSlowmoKraang);
		}
		camScript.SetDamping(5f);
		ui_camera.GetComponent<Camera>().cullingMask = 33554432;
		playerData.bullet_flag = true;
		ResetPlayerFlags();
		if ((bool)playerData.gadget_object)
		{
			playerData.gadget_object.SetActive(true);
		}
		buildingPos.z = buildingPos.z + 100;
		ScoreManager.distance_start += 100;
		buildingScript.movePlayerStartPosition(100f);
		GameObject building = buildingScript.SpawnBuilding(buildingPos, false, false, false);
		spawn_points = ((BuildingSpawnTrigger)((BuildingManager)building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).spawn_points;
		gameObject.transform.position = spawn_points[0].transform.position;
		ResetPlayerFlags();
		SetState(0, false);
	}

	/// <summary>
	/// Hides the UI layers and turns on the transition camera before the backdrop coroutine starts.
	/// </summary>
	public virtual void StartTransitionBackdrop(EventTransitionType type)
	{
		StopBlink();
		ActivateSwords();
		ActivateBodyTrail();
		ui_camera.GetComponent<Camera>().cullingMask = 0;
		SetupTransitionCamera(true);
		StartCoroutine_Auto(transition_manager.StartTransitionBackdrop(type));
	}

	/// <summary>
	/// Schedules two clean-ups one second out on the shared timer: the transition cameras are
	/// turned off and the camera damping is reset.
	/// </summary>
	public virtual void ExitTransitionBackdrop(EventTransitionType type, float delayTime)
	{
		ui_camera.GetComponent<Camera>().cullingMask = 34603008;
		cleanup_transition_flag = true;
		transition_timer = Time.time;
		transition_manager.ExitTransitionBackdrop(type, delayTime);
		cam_transition_flag = true;
		transition_timer = Time.time;
		camScript.SetDamping(1f);
	}

	public virtual void HideTransitionBG()
	{
		transition_manager.HideTransitionBG();
		SetupTransitionCamera(false);
	}

	/// <summary>
	/// True shows the player and transition layers on their cameras; false blanks both cameras.
	/// </summary>
	public virtual void SetupTransitionCamera(bool type)
	{
		if (type)
		{
			player_cam.GetComponent<Camera>().cullingMask = 256;
			transition_cam.GetComponent<Camera>().cullingMask = 262144;
		}
		else
		{
			player_cam.GetComponent<Camera>().cullingMask = 0;
			transition_cam.GetComponent<Camera>().cullingMask = 0;
		}
	}

	/// <summary>
	/// Switches to the next level and spawns its first building 100 plus headstart_offset ahead;
	/// e.g. an offset of 20 moves it 120. The player is placed at the first spawn point with
	/// distance recalculated, and the smoke effect is replayed when a smoke bomb was used.
	/// </summary>
	public virtual void DoSmokeBombPrep()
	{
		FlashScreen.Cancel();
		buildingScript.SwitchLevels();
		buildingScript = SpawnBuildings.GetInstance();
		buildingScript.Init();
		bullet_manager = BulletManager.GetInstance();
		float offset = 100 + upgrade_manager.headstart_offset;
		buildingPos.z = buildingPos.z + offset;
		buildingScript.SetGadgetSpawnFlag(false);
		GameObject building = buildingScript.SpawnBuilding(buildingPos, true, false, false);
		((BuildingSpawnTrigger)((BuildingManager)building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).display_gadget_buttons = true;
		spawn_points = ((BuildingSpawnTrigger)((BuildingManager)building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).spawn_points;
		gameObject.transform.position = spawn_points[0].transform.position;
		DistanceTraveledScript.Distance = gameObject.transform.position.z - ScoreManager.distance_start;
		if (use_smoke_bomb)
		{
			playerData.effectScript.DoEffect(6, transform.position);
			if ((bool)playerData.gadget_object)
			{
				TSGame.GetInstance().PlaySound(gameObject, playerData.gadget_object.GetComponent<AudioSource>().clip, true, true, false);
			}
		}
	}

	/// <summary>
	/// Back to running after the smoke bomb. The smoke-bomb achievement always advances, plus a
	/// level-specific one on the second or third loaded level.
	/// </summary>
	public virtual void ReturnFromSmokeBomb()
	{
		ResetPlayerFlags();
		SetState(0, false);
		SOLRALIOAchievements instance = SOLRALIOAchievements.GetInstance();
		if (instance != null)
		{
			instance.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_NINJAVANISH.ToString(), 1);
			int level_load_count = buildingScript.level_load_count;
			if (level_load_count == 2)
			{
				instance.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_MUTANTAMBUSH.ToString(), 1);
			}
			else if (level_load_count == 3)
			{
				instance.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BRINGITKRAANG.ToString(), 1);
			}
		}
	}

	/// <summary>
	/// Nonzero type switches levels first. The spawn then matches DoSmokeBombPrep, but gadget
	/// buttons stay hidden and the player is reset to the run.
	/// </summary>
	public virtual void SpawnHeadStart(int type)
	{
		if (type != 0)
		{
			buildingScript.SwitchLevels();
			buildingScript = SpawnBuildings.GetInstance();
			bullet_manager = BulletManager.GetInstance();
		}
		float offset = 100 + upgrade_manager.headstart_offset;
		buildingPos.z = buildingPos.z + offset;
		buildingScript.SetGadgetSpawnFlag(false);
		GameObject building = buildingScript.SpawnBuilding(buildingPos, true, false, false);
		((BuildingSpawnTrigger)((BuildingManager)building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).display_gadget_buttons = false;
		spawn_points = ((BuildingSpawnTrigger)((BuildingManager)building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).spawn_points;
		gameObject.transform.position = spawn_points[0].transform.position;
		DistanceTraveledScript.Distance = gameObject.transform.position.z - ScoreManager.distance_start;
		ResetPlayerFlags();
		SetState(0, false);
		if (use_smoke_bomb)
		{
			playerData.effectScript.DoEffect(6, transform.position);
			if ((bool)playerData.gadget_object)
			{
				TSGame.GetInstance().PlaySound(gameObject, playerData.gadget_object.GetComponent<AudioSource>().clip, true, true, false);
			}
		}
	}

	public virtual bool IsLevelLoading()
	{
		return TTLoadLevel || HSLoadLevel || BossLoadLevel;
	}

	public virtual bool InTransitionEvent()
	{
		return event_transition_flag;
	}

	/// <summary>
	/// While blinking, the body trail stays hidden and the skin flips visibility every 0.1 s for
	/// blink_duration (3 s by default, about 30 flips). After that the layer and skin are put back.
	/// </summary>
	public virtual void ProcessBlink()
	{
		if (!blink_flag)
		{
			return;
		}
		if (!(Time.time - blink_timer >= blink_duration))
		{
			DeactivateBodyTrail();
			if (!(Time.time - blink_toggle_timer <= 0.1f))
			{
				if (player_skin.GetComponent<Renderer>().enabled)
				{
					player_skin.GetComponent<Renderer>().enabled = false;
				}
				else if (!player_skin.GetComponent<Renderer>().enabled)
				{
					player_skin.GetComponent<Renderer>().enabled = true;
				}
				blink_toggle_timer = Time.time;
			}
		}
		else
		{
			gameObject.layer = 8;
			player_skin.enabled = true;
		}
	}

	/// <summary>
	/// Blinking moves this object to layer 17 until ProcessBlink or StopBlink restores layer 8.
	/// </summary>
	public virtual void StartBlink()
	{
		blink_toggle_timer = Time.time;
		blink_timer = Time.time;
		blink_flag = true;
		gameObject.layer = 17;
	}

	public virtual void StopBlink()
	{
		if (blink_flag)
		{
			gameObject.layer = 8;
			player_skin.enabled = true;
			blink_flag = false;
		}
	}

	public virtual BulletManager GetBulletManager()
	{
		return bullet_manager;
	}

	/// <summary>
	/// The boss type arms the 2 s boss pause, types other than boss and level change arm the 1 s
	/// turtle pause, and a level change arms none. A ready level load is switched in first.
	/// </summary>
	public virtual void TransitionToLevelPause(EventTransitionType type)
	{
		if (type == EventTransitionType.Boss)
		{
			transition_boss_pause_flag = true;
		}
		else if (type != EventTransitionType.LevelChange)
		{
			transition_tt_pause_flag = true;
		}
		transition_timer = Time.time;
		if (buildingScript.CheckLoadLevel())
		{
			buildingScript.SwitchLevels();
			buildingScript = SpawnBuildings.GetInstance();
			buildingScript.Init();
			bullet_manager = BulletManager.GetInstance();
			target_event_manager.SetLevelDifficulty(buildingScript.level_load_count);
			playerData.GetSpeedMeter().SetLevelEnergyModifiers(buildingScript.level_load_count);
		}
		if (type == EventTransitionType.Boss)
		{
			// The boss arena starts 50 ahead of buildingPos, and the distance start shifts by the
			// gap to the player plus 10. For example, buildingPos z 200 and player z 230 give a
			// new z of 250, a gap of 20 and a shift of 30.
			buildingPos.z = buildingPos.z + 50;
			float distanceAhead = buildingPos.z - playerObject.transform.position.z;
			ScoreManager.distance_start += distanceAhead + 10f;
			buildingScript.movePlayerStartPosition(distanceAhead + 10f);
			bEventScript.Reset();
		}
		else
		{
			if (!buildingScript.boss_flag)
			{
				buildingScript.SetGadgetSpawnFlag(false);
			}
			GameObject newBuilding = buildingScript.SpawnBuilding(buildingPos, true, false, false);
			if (type == EventTransitionType.LevelChange && newBuilding == null)
				Debug.LogError("newBuilding is null!!!!");
			else if (type == EventTransitionType.LevelChange && newBuilding != null)
			{
				// A level change puts the player 8 behind and 2 below the new building and
				// disables this component, while the building's objects are told to spawn at once.
				transform.position = newBuilding.transform.position + new Vector3(0f, -2f, -8f);
				SpawnBuildings.GetInstance().updatePlayerStartPosition();
				((Behaviour)this).enabled = false;
				SendMessage("NewBuildingPosition", (object)newBuilding.transform.position);
				newBuilding.BroadcastMessage("forceSpawnNow", (object)GetComponent<Collider>());
			}
			bEventScript.Reset();
		}
	}

	/// <summary>
	/// Intro: UI hidden, wider 50-degree view, pause and gadget disabled, intro state, and the link
	/// script following the scout pod. Do_Intro reverses this when the clip ends.
	/// </summary>
	public virtual void Start_Intro_Sequence()
	{
		ui_camera.GetComponent<Camera>().cullingMask = 0;
		camObject.GetComponent<Camera>().fieldOfView = 50f;
		intro_transition_flag = true;
		CombatHUD.Instance().DisablePauseButton();
		CombatHUD.Instance().DisableGadgetButton();
		((IntroManager)ObjectRecycler.GOFind("IntroObjects").GetComponent(typeof(IntroManager))).DoIntro();
		SetState(37, false);
		StartCoroutine_Auto(playerData.GetScoutPod().DoIntro());
		((Behaviour)camScript).enabled = false;
		((Behaviour)linkScript).enabled = true;
	}

	public virtual SOLRALIOCharacterInfo GetCharacterInfo()
	{
		return charinfo;
	}

	/// <summary>
	/// Pausing is allowed only when not already paused, after the intro has finished, and while the
	/// quit button has not been clicked.
	/// </summary>
	public virtual bool CanPause()
	{
		bool result = !isPaused;
		if (result)
		{
			result = gameStarted;
		}
		if (result)
		{
            result = !QuitMenuButton.clicked;
        }
		return result;
	}

	/// <summary>
	/// Re-enables this controller under the scene root with a solid collider. TTLoadLevel then
	/// makes Update wait for the building spawner, and a boss level also starts the arena setup.
	/// </summary>
	public virtual void GoBackToRooftopRunning(LevelInfo nextLevelInfo)
	{
		Debug.Log("Going back to Rooftop Running, re-enabling PlayerController");
		((Behaviour)this).enabled = true;
		TTLoadLevel = true;
		transform.parent = ((Component)GameSceneRoot.instance).gameObject.transform;
		transform.localRotation = Quaternion.identity;
		GetComponent<Collider>().isTrigger = false;
		if (nextLevelInfo.isBoss)
		{
			StartCoroutine("SetUpBoss");
		}
	}

	/// <summary>
	/// Coroutine that blocks input for the street transition. It waits 3 s, hides all buildings,
	/// and places the arena at the player's position with the player 0.5 up and 1 ahead. A fight
	/// that can start gets a full meter with no drain and the boss entry sequence.
	/// </summary>
	private IEnumerator SetUpBoss()
	{
		CombatHUD.Instance().DisableGadgetButton();
		float spawnDistance = 0f;
		bool triggerFlag = false;
		BossEventManager boss_script = null;
		SpawnBuildings spawn_script = null;
		SpeedMeter speed_meter = null;
		PlayerController playerScript = null;
		toStreets_transition_flag = true;
		triggerFlag = false;
		spawn_script = SpawnBuildings.GetInstance();
		boss_script = BossEventManager.GetInstance();
		playerScript = (PlayerController)PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController));
		yield return new WaitForSeconds(3f);
		spawn_script.DisableAllBuildings();
		if (!triggerFlag)
				{
					triggerFlag = true;
					Vector3 targetPosition = gameObject.transform.position;
					targetPosition.z = targetPosition.z + spawnDistance;
					playerScript.buildingPos = targetPosition;
					transform.position = playerScript.buildingPos + new Vector3(0f, 0.5f, 1f);
					if (boss_script.CheckStart())
					{
						speed_meter = (SpeedMeter)ObjectRecycler.GOFind("SpeedMeter").GetComponent(typeof(SpeedMeter));
						speed_meter.SetMaxCap(100f);
						speed_meter.SetMinCap(0f);
						speed_meter.SetSpeed(100f);
						speed_meter.AllowDrain(false);
						boss_script.SpawnBoss();
						playerScript.Start_Boss_Transition();
					}
					if (boss_script.CheckBoss())
					{
						boss_script.SpawnBossAreas(targetPosition);
					}
				}
		toStreets_transition_flag = false;
	}

	private void transitionToStreetsBeginning()
	{
		toStreets_transition_flag = true;
	}

	/// <summary>
	/// Hides swords, trail and animated object and clears the transition flags. The state is set to
	/// run directly, without playing a clip.
	/// </summary>
	public virtual void fullyDisableCharacterDisplay()
	{
		DeactivateSwords();
		DeactivateBodyTrail();
		animationTarget.gameObject.SetActive(false);
		event_transition_flag = false;
		force_transition_flag = false;
		current_state = 0;
	}

	public virtual void reenableCharacter()
	{
		animationTarget.gameObject.SetActive(true);
	}
}
