/*
 * Runs a player object that persists across scene loads and ties it to the game's services: speed
 * meter, scout pod, effects, score, voice-over and sound. Awake registers the static instance.
 * Init must run before most other methods, because it looks up and caches the components they use
 * and resets the attack and combo state. Pickup methods play a sound and a particle or pooled
 * effect. The multi-bonus methods repeat those pickups on 0.1-second steps. fadeOut ends a run: it
 * records deaths, saves the score and fades into the post-game scene through LoadPostGame.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;



[System.Serializable]public class PlayerDataFunctions : MonoBehaviour
{
	/// <summary>
	/// Sets default tuning values. Unity applies serialized inspector values after construction, so
	/// the public fields here can be overridden per object.
	/// </summary>
	public PlayerDataFunctions ()
	{
		playerSpeed = 2f;
		playerMinSpeed = 2f;
		playerMaxSpeed = 5f;
		speedStep = 1f;
		jump_power = 4.5f;
		combo_power = 20f;
		bulletSpeed = 3f;
		fadeSpeed = 1;
		drawDepth = -1000;
		fading = true;
		alpha = 1f;
		fadeDir = -1;
		bt_energy_penalty = 50f;
		bt_energy_modifier = 1f;
		areaWidth = 200;
		areaHeight = 100;
	}

	static  PlayerDataFunctions ()
	{
	}
	
	private  StatusManager statusScript;

	private  WeaponTrail trailScript;

	public  EffectManager effectScript;

	public  float playerSpeed;

	public  float playerMinSpeed;

	public  float playerMaxSpeed;

	public  float speedStep;

	public  float jump_power;

	public  float combo_power;

	public  bool gadget_bonus;

	private  float bulletSpeed;

	private  float storedSpeed;

	public  Animation animationTarget;

	public  Texture2D fadeOutTexture;

	public  int fadeSpeed;

	public  int drawDepth;

	private  bool fading;

	private  float alpha;

	private  int fadeDir;

	public  GameObject playerTrail;

	[System.NonSerialized]
	public static  bool attackFlag;

	[System.NonSerialized]
	public static  bool airAttackFlag;

	public  bool bullet_flag;

	public  bool bullet_allowed;

	public  BulletTimeTrigger bt_script;

	public  float bt_energy_penalty;

	public  float bt_energy_modifier;

	public  Transform puppet;

	public  GameObject bt_object;

	/// <summary>
	/// Counts consecutive hits; UpdateCombo raises it and ResetCombo clears it.
	/// </summary>
	public  int combo_count;

	public  GameObject gadget_object;

	private  GameObject speed_meter;

	private  SpeedMeter speed_script;

	public  GameObject time_wave_object;

	private  ScoutPodManager scout_script;

	private  GameObject drone_object;

	public  bool laser_immune;

	public  AudioClip[] hit_sounds;

	public  AudioClip[] attack_sounds;

	public  AudioClip coinCollectSound;

	public  AudioClip oozeCollectSound;

	public  GameObject enemyObject;

	[System.NonSerialized]
	public static  int coin_sound_index;

	private  GameObject post_game;

	/// <summary>
	/// Pending repeats for the time, coin and ooze bonuses. Each pending repeat is one more pickup
	/// effect 0.1 seconds later.
	/// </summary>
	private  int time_multi_count;

	private  int coin_multi_count;

	private  int ooze_multi_count;

	private  PlayerController player_engine;

	/// <summary>
	/// Set and read only through SetTurtleTime and CheckTurtleTime; Init resets it to false.
	/// </summary>
	private  bool turtle_time_ready;

	private  float areaWidth;

	private  float areaHeight;

	[System.NonSerialized]
	public static  ScoreManager scoreManager;

	[System.NonSerialized]
	public static  VO_Manager vo_manager;

	[System.NonSerialized]
	public static  bool boss_killed;

	public  int boss_kill_count;

	public  ParticleSystem orbPickupParticle;

	public  ParticleSystem coinPickupParticle;

	public  ParticleSystem coinPickupParticleApril;

	public  TT_Event_Data turtleTimeData;

	private  SkylineManager skyline_manager;

	public  bool isTiming;

	[System.NonSerialized]
	public static  PlayerDataFunctions instance;

	[System.NonSerialized]
	private static  PlayerDataFunctions playerScript;

	public  virtual    VO_Manager GetVOManager ()
	{
		return vo_manager;
	}

	public  virtual    SkylineManager GetSkylineManager ()
	{
		return skyline_manager;
	}

	public static  GameObject GetPlayerObject ()
	{
		return instance != null ? instance.gameObject : null;
	}

	public  virtual    PlayerController GetPlayerController ()
	{
		return player_engine != null ? player_engine : null;
	}

	/// <summary>
	/// Caches the component only once it is found. While no player exists it returns null and tries
	/// again on the next call.
	/// </summary>
	public static  PlayerDataFunctions GetPlayerScript ()
	{
		if (playerScript == null) {
			GameObject player = GetPlayerObject();
			if (player != null)
				playerScript = (PlayerDataFunctions)player.GetComponent(typeof(PlayerDataFunctions));
		}
		return playerScript;
	}

	public  virtual    void Awake ()
	{
		Debug.Log("Initializing Player");
		instance = this;
		// Keeps the player alive across scene loads, which is why the static references are only
		// cleared in OnDestroy.
		DontDestroyOnLoad(gameObject);
	}

	public  virtual    void OnDestroy ()
	{
		Debug.Log("PLayer got destroyed");
		instance = null;
		scoreManager = null;
		vo_manager = null;
		playerScript = null;
	}

	public  virtual    void Start ()
	{
	}

	public  virtual    void Init ()
	{
		// The order matters: player_engine must be fetched before the status manager and trail are
		// read from it, and ScoutPod2, EffectManager and SkylineManager must exist in the scene or
		// the GetComponent calls fail on null.
		scoreManager = (ScoreManager)(UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager);
		vo_manager = (VO_Manager)(UnityEngine.Object.FindObjectOfType(typeof(VO_Manager)) as VO_Manager);
		player_engine = (PlayerController)((GameObject)gameObject).GetComponent("PlayerController");
		SetTurtleTime(false);
		drone_object = ObjectRecycler.GOFind("ScoutPod2");
		scout_script = (ScoutPodManager)drone_object.GetComponent(typeof(ScoutPodManager));
		scout_script.Init();
		attackFlag = false;
		airAttackFlag = false;
		bullet_flag = false;
		combo_count = 0;
		statusScript = player_engine.GetStatusManager();
		trailScript = player_engine.GetPlayerTrail();
		effectScript = (EffectManager)((GameObject)ObjectRecycler.GOFind("EffectManager")).GetComponent(typeof(EffectManager));
		gadget_object = null;
		speed_script = SpeedMeter.GetInstance();
		speed_script.Init();
		skyline_manager = (SkylineManager)((GameObject)ObjectRecycler.GOFind("SkylineManager")).GetComponent(typeof(SkylineManager));
		skyline_manager.Init(gameObject);
		DistanceTraveledScript.GetInstance().Init();
		TSGame.GetInstance().ShowBusyIcon(false);
	}

	public  virtual    IEnumerator fadeIn ()
	{
		fadeDir = -1;
		// With the default fadeSpeed of 1, this waits one second.
		yield return new WaitForSeconds((float)fadeSpeed);
	}

	public  virtual    void fadeOut ()
	{
		// Deaths are counted before the fade starts, so each fadeOut call adds exactly one death
		// to each counter.
		RecordPlayerDeaths();
		fadeDir = 1;
		// LoadPostGame runs as the callback once the two-second fade to full opacity ends.
		TSGame.GetInstance().FadeTo(1, 2f, LoadPostGame);
		SOLRALIOAchievements instance = SOLRALIOAchievements.GetInstance();
		if (instance != null)
			instance.SaveScoreManager();
		TSGame.GetInstance().ShowBusyIcon(true);
	}

	public  virtual    void LoadPostGame ()
	{
		TSGame.ShowBusyIcon();
		Debug.LogWarning("Trying to downloaf a bundle I guess?");
		// Unity only keeps root objects through a scene load, so the player is detached from its
		// parent before DontDestroyOnLoad and the Postgame load.
		gameObject.transform.parent = null;
		DontDestroyOnLoad(gameObject);
		StartCoroutine(RezPicker.LoadLevelCoroutine("Postgame", null));
	}

	public  virtual    void DoStumble ()
	{
		// While laser_immune is set, a stumble has no effect, no speed loss and no state change.
		if (laser_immune)
			return;
		effectScript.DoEffect(4, new Vector3((float)(transform.position.x - 0.3f), (float)(transform.position.y + 0.4f), transform.position.z));
		player_engine.DoGroundHitPhysics();
		player_engine.SetState(2, false);
		GetSpeedMeter().SubSpeed(1);
	}

	public  virtual    void DoEffect ( int type ,  Vector3 position )
	{
		effectScript.DoEffect(type, position);
	}

	/// <summary>
	/// Shuffles the three arrays with the same swaps so their entries stay matched by index. If
	/// arr1 and arr2 differ in length, nothing is changed. arr3 must be at least as long as arr1.
	/// Random.Range with ints excludes its upper bound, so each partner n is drawn from 0 to i-1.
	/// </summary>
	public static  void RandomizeBuiltinDualArrays ( object[] arr1 ,  object[] arr2 ,  int[] arr3 )
	{
		if (arr1.Length != arr2.Length) {}
		else {
			for ( int i = arr1.Length - 1 ;  i > 0 ;  i-- ) {
				int n = UnityEngine.Random.Range(0, i);
				object tmp = arr1[i];
				arr1[i] = arr1[n];
				arr1[n] = tmp;
				object tmp2 = arr2[i];
				arr2[i] = arr2[n];
				arr2[n] = tmp2;
				int tmp3 = arr3[i];
				arr3[i] = arr3[n];
				arr3[n] = tmp3;
			}
		}
	}

	/// <summary>
	/// Same in-place swap loop as the dual version, applied to one array. Arrays of length 0 or 1
	/// are left untouched.
	/// </summary>
	public static  void RandomizeBuiltinArray ( object[] arr )
	{
		for ( int i = arr.Length - 1 ;  i > 0 ;  i-- ) {
			int n = UnityEngine.Random.Range(0, i);
			object tmp = arr[i];
			arr[i] = arr[n];
			arr[n] = tmp;
		}
	}

	public  virtual    void RandomizeBulletAnims ()
	{
	}

	/// <summary>
	/// Ends the bullet-time sequence: the phase still advances for the camera, but the player
	/// enters state 31 and the finisher enemy starts. Speed drain is paused. The score manager is
	/// found again if the static reference was cleared.
	/// </summary>
	public  virtual    void DoBulletFinisher ()
	{
		bt_script.bt_state = 0;
		bt_script.bt_phase += 1;
		player_engine.GetBulletManager().SetCameraSegmentSettings(bt_script.bt_phase);
		player_engine.SetState(31, false);
		bt_script.StartEnemyFinisher();
		speed_script.AllowDrain(false);
		if (scoreManager == null)
			scoreManager = (ScoreManager)(UnityEngine.Object.FindObjectOfType(typeof(ScoreManager)) as ScoreManager);
		if (scoreManager != null) {
			scoreManager.IncrementTurtleTimeWinCount();
		}
	}

	public  virtual    void NextBulletAnim ()
	{
		bt_script.bt_state = 0;
		bt_script.bt_phase += 1;
		// Player state follows the new phase. For example, phase 1 advancing to 2 sets state 28.
		player_engine.SetState(26 + bt_script.bt_phase, false);
		player_engine.GetBulletManager().SetCameraSegmentSettings(bt_script.bt_phase);
		bt_script.StartEnemy(bt_script.bt_phase);
	}

	public  virtual    void UpdateCombo ()
	{
		combo_count++;
		// Forces a cheer on every sixth hit: counts 6, 12, 18 and so on.
		if (combo_count % 6 == 0)
		    Cheer(true);
	}

	public  virtual    void ResetCombo ()
	{
		combo_count = 0;
	}

	public  virtual    void SetBulletState ( int state )
	{
		bt_script.bt_state = state;
	}

	public  virtual    int GetBulletPhase ()
	{
		return bt_script.bt_phase;
	}

	public  virtual    void GetTurtleTimeData ()
	{
	}

	public  virtual    void setSpeedLevel ( int level )
	{
	}

	public  virtual    void increaseSpeed ( float speed )
	{
	}

	public  virtual    void increaseSpeedLevel ()
	{
		increaseSpeed(speedStep);
	}

	public  virtual    void decreaseSpeedLevel ()
	{
		increaseSpeed(-1 * speedStep);
	}

	public  virtual    void UpdateTrail ()
	{
		// Trail length follows the meter's filled fraction; a full meter gives a trail time of 1.
		trailScript.time = (float)(speed_script.meter_level / speed_script.max_meter * 1.0);
	}

	public  virtual    bool TestMedSpeed ()
	{
		// True only while the meter is below half of max_meter.
		return speed_script.meter_level >= speed_script.max_meter * .5f ? false : true;
	}

	public  virtual    bool TestMaxSpeed ()
	{
		// True only while the meter is above 60 percent of max_meter.
		return speed_script.meter_level <= speed_script.max_meter * .6f ? false : true;
	}

	private  int last_speed_level;

	/// <summary>
	/// Opens a 60-second counting window. The orb that starts the window is counted here; orbs
	/// collected while isTiming is set are counted in AddTimePie. At the end, 50 or more counted
	/// orbs trigger the orbsInTime achievement.
	/// </summary>
	public  virtual    IEnumerator HandlePieTime ()
	{
		isTiming = true;
		orbCountInTime++;
		yield return new WaitForSeconds(60);
		isTiming = false;
		if (orbCountInTime >= 50) AchievementManager.Instance().Notify(AchievementTypes.Action, "orbsInTime");
	}

	public int orbCountInTime;

	public  virtual    void AddTimePie ()
	{
		SpeedMeter meter = GetSpeedMeter();
		if (meter)
		{
			meter.AddSpeed();
			// Starting the coroutine by name only when no window is open keeps a single 60-second
			// timer running.
			if (!isTiming)
			    StartCoroutine("HandlePieTime");
			else
			    orbCountInTime ++;
		}
		if (speed_script)
		{
			// When a VanController is present, its particle replaces the pooled TimePie1 object
			// placed at the player.
			if (VanController.Instance != null)
			VanController.Instance.playRandomOrbParticle();
			else {
			    GameObject tp = TALROLORObjectRecycler.Instance.GetInstance("TimePie1");
			    tp.transform.position = this.transform.position;
			    tp.transform.rotation = Quaternion.identity;
			    tp.SetActive(true);
			}
		}
	}

	public  virtual    void playOrbParticle ()
	{
		if (orbPickupParticle != null) orbPickupParticle.Play();
	}

	public  virtual    void playCoinParticle ()
	{
		if (coinPickupParticle != null) coinPickupParticle.Play();
	}

	public  virtual    void playAprilCoinParticle ()
	{
		// Nothing plays unless coinPickupParticleApril is assigned, even when the van's particle
		// would be used.
		if (coinPickupParticleApril != null)
		if (VanController.Instance != null)
		VanController.Instance.aprilCoinParticle.Play();
		else coinPickupParticleApril.Play();
	}

	public  virtual    void AddCoin ()
	{
		TSGame.GetInstance().PlayOneShot(coinCollectSound, 1, 1);
	    if (VanController.Instance != null)
		VanController.Instance.playRandomCoinParticle();
		else {
		    // The pooled object is looked up by the name of the speed meter's TimePie2 prefab.
		    GameObject tp = TALROLORObjectRecycler.Instance.GetInstance(SpeedMeter.instance.TimePie2.name);
		    tp.transform.position = this.transform.position;
		    tp.transform.rotation = Quaternion.identity;
		    tp.SetActive(true);
		}
	}

	public  virtual    void AddOoze ()
	{
		TSGame.GetInstance().PlayOneShot(oozeCollectSound, 1, 1);
		if (VanController.Instance != null)
		VanController.Instance.playMutagenParticle();
		else
		ObjectRecycler.Fetch(speed_script.mutagen, transform.position,
		    Quaternion.identity);
	}

	public  virtual    void UseBulletSpeed ( bool flag )
	{
		// Calls must alternate. Two true calls in a row store the bullet speed itself, and the
		// following false call then leaves playerSpeed at bulletSpeed.
		if (flag) {
			storedSpeed = playerSpeed;
			playerSpeed = bulletSpeed;
		}
		else {
			playerSpeed = storedSpeed;
		}
	}

	public  virtual    void SetTimeWave ()
	{
		// Unity's bool conversion is false for unassigned or destroyed objects, so the drone is
		// used only when no time wave object is set.
		if (!(bool)this.time_wave_object) {
			this.time_wave_object = drone_object;
		}
	}

	public  virtual    void PlaySound ( AudioClip clip ,  bool loop )
	{
		// Looping clips play on this object so they follow the player and can be stopped by
		// StopSound. One-shot clips play on the main camera.
		if (loop)
		    GetComponent<AudioSource>().loop = true;
		else
		    GetComponent<AudioSource>().loop = false;
		if (loop)
			TSGame.GetInstance().PlaySound(this.gameObject, clip, false, false, false);
		else
			TSGame.GetInstance().PlaySound(Camera.main.gameObject, clip, true, false, false);
	}

	public  virtual    void StopSound ()
	{
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().Stop();
	}

	public  virtual    void PlayRandomSound ( AudioClip[] clip )
	{
		TSGame.PlayRandomSound(Camera.main.gameObject, clip);
	}

	public  virtual    void PlayRandomVOSound ( Dictionary<string,List<string>> clip )
	{
		PlayRandomVOSound(clip, false);
	}

	public  virtual    void PlayRandomVOSound ( Dictionary<string,List<string>> clip ,  bool overrideSound )
	{
		VoiceOverManager.Instance.PlayVO(clip, overrideSound);
	}

	public  virtual    void Cheer ( bool force )
	{
		// Range(0, 10) returns 0 to 9, so an unforced cheer plays for 6 through 9, a 40 percent
		// chance.
		if (force || UnityEngine.Random.Range(0, 10) > 5)
		    Play_VO(VO_Type.EnemyAttack);
	}

	public  virtual    void StartTimeMultiBonus ( int count )
	{
		// When a bonus is already running, this call's immediate pie uses up one unit, so count -
		// 1 is queued. Starting from zero with count 3: one pie now, then the count falls to 2 and
		// 1 with a pie each, then reaches 0 and stops. That is three pies in total.
		if (time_multi_count > 0) {
		    time_multi_count += count - 1;
		}
		else {
		    time_multi_count = count;
		}
		AddTimePie();
		Invoke("DoTimeMultiBonus", 0.1f);
	}

	public  virtual    void DoTimeMultiBonus ()
	{
		time_multi_count--;
		if (time_multi_count <= 0) {
			time_multi_count = 0;
			return;
		}
		AddTimePie();
		Invoke("DoTimeMultiBonus", 0.1f);
	}

	public  virtual    void StartCoinMultiBonus ( int count )
	{
		if (coin_multi_count > 0) {
		    coin_multi_count += count - 1;
		}
		else {
			coin_multi_count = count;
		}
		// Caps the queued coin effects at 3; the score below still gets the full count added
		// whatever the cap.
		if (coin_multi_count > 3) coin_multi_count = 3;
		AddCoin();
		// scoreManager must already be set by Init. In low-resolution mode only the first coin
		// effect plays, but the score still gets the full count.
		scoreManager.addCoin(count);
		if (RezPicker.IsLowRez) return;
		StartCoroutine(DoCoinMultiBonus());
	}

	public  virtual    IEnumerator DoCoinMultiBonus ()
	{
		while (true) {
			yield return new WaitForSeconds(0.1f);
			coin_multi_count--;
			if (coin_multi_count <= 0) {
				coin_multi_count = 0;
				yield break;
			}
			AddCoin();
			StartCoroutine_Auto(DoCoinMultiBonus());
		}
	}

	public  virtual    void StartOozeMultiBonus ( int count )
	{
		if (ooze_multi_count > 0) {
		    ooze_multi_count += count - 1;
		}
		else {
		    ooze_multi_count = count;
		}
		AddOoze();
		scoreManager.addOoze(count);
		if (RezPicker.IsLowRez) return;
		StartCoroutine(DoOozeMultiBonus());
	}

	public  virtual    IEnumerator DoOozeMultiBonus ()
	{
		while (true) {
			yield return new WaitForSeconds(0.1f);
			ooze_multi_count--;
			if (ooze_multi_count <= 0) {
				ooze_multi_count = 0;
				yield break;
			}
			AddOoze();
			StartCoroutine_Auto(DoOozeMultiBonus());
		}
	}

	public  virtual    bool CheckDroneGadget ()
	{
		// Recognizes the drone gadget only by its object name.
		return gadget_object && gadget_object.name == "Gadget_Drone" ? true : false;
	}

	public  virtual    void KillGadget ()
	{
		if (gadget_object) {
			CoinDroneManager cd = (CoinDroneManager)(gadget_object.GetComponent(typeof(CoinDroneManager)));
			// The coin drone's modifier is reset before the object is destroyed, so it does not
			// outlast the gadget.
			if (cd) cd.ResetModifier();
			GameObject.Destroy(gadget_object);
		}
	}

	public  virtual    void SetTurtleTime ( bool ready )
	{
		turtle_time_ready = ready;
	}

	public  virtual    bool CheckTurtleTime ()
	{
		return turtle_time_ready;
	}

	public  virtual    void DrainEnergy ()
	{
		// Sets the meter to the penalty, not subtracting it: with the defaults, 50 × 1 = 50.
		speed_script.SetSpeed((float)(bt_energy_penalty * bt_energy_modifier));
	}

	public  virtual    void ResetPod ()
	{
		scout_script.ResetPod();
		speed_script.ResetPod();
	}

	public  virtual    GameObject GetDroneObject ()
	{
		return drone_object;
	}

	public  virtual    SpeedMeter GetSpeedMeter ()
	{
		return speed_script;
	}

	public  virtual    void Play_VO ( VO_Type type )
	{
		// Returns without sound when no VO_Manager was found. Types with no branch below play
		// nothing. Only ChallengeComplete passes true to override a playing line.
		if (!(bool)vo_manager) return;
		if (type == VO_Type.EnemyAttack)
		    PlayRandomVOSound(vo_manager.vo_enemy_attack);
		else if (type == VO_Type.TurtleTime)
			PlayRandomVOSound(vo_manager.vo_turtle_time);
		else if (type == VO_Type.Pizza)
			PlayRandomVOSound(vo_manager.vo_collecting_pizza);
		else if (type == VO_Type.Boss)
			PlayRandomVOSound(vo_manager.vo_killed_a_boss);
		else if (type == VO_Type.Achievement)
			PlayRandomVOSound(vo_manager.vo_achievement_earned);
		else if (type == VO_Type.Ninja)
			PlayRandomVOSound(vo_manager.vo_ninja_moves);
		else if (type == VO_Type.BaxterFightStart)
			PlayRandomVOSound(vo_manager.vo_baxter_fight_start);
		else if (type == VO_Type.BaxterBattleSuccessfulHit)
			PlayRandomVOSound(vo_manager.vo_baxter_battle_successful_hit);
		else if (type == VO_Type.BaxterBattleCompleted)
			PlayRandomVOSound(vo_manager.vo_baxter_battle_completed);
		else if (type == VO_Type.KraangShipFightStart)
			PlayRandomVOSound(vo_manager.vo_kraang_ship_fight_start);
		else if (type == VO_Type.KraangBattleCompleted)
			PlayRandomVOSound(vo_manager.vo_kraang_battle_completed);
		else if (type == VO_Type.EnterShellRaiser)
			PlayRandomVOSound(vo_manager.vo_enter_shell_raiser);
		else if (type == VO_Type.CrashShellRaiser)
			PlayRandomVOSound(vo_manager.vo_crash_shell_raiser);
		else if (type == VO_Type.LaunchOffJump)
			PlayRandomVOSound(vo_manager.vo_launch_off_jump);
		else if (type == VO_Type.GeneralExclamations)
			PlayRandomVOSound(vo_manager.vo_general_exclamations);
		else if (type == VO_Type.HitEnemyWithCannon)
			PlayRandomVOSound(vo_manager.vo_hit_enemy_with_cannon);
		else if (type == VO_Type.ToStreets)
			PlayRandomVOSound(vo_manager.vo_to_streets);
		else if (type == VO_Type.ToRooftop)
			PlayRandomVOSound(vo_manager.vo_to_rooftop);
		else if (type == VO_Type.EndResultsPlayAgain)
			PlayRandomVOSound(vo_manager.vo_end_results_play_again);
		else if (type == VO_Type.KraangChasingPlayer)
			PlayRandomVOSound(vo_manager.vo_kraang_chasing_player);
		else if (type == VO_Type.FallIntoGap)
			PlayRandomVOSound(vo_manager.vo_fall_into_gap);
		else if (type == VO_Type.NearDeath)
			PlayRandomVOSound(vo_manager.vo_near_death);
		else if (type == VO_Type.PickedUpByKraang)
			PlayRandomVOSound(vo_manager.vo_picked_up_by_kraang);
		else if (type == VO_Type.ChallengeComplete)
			PlayRandomVOSound(vo_manager.vo_challenge_complete, true);
		else if (type == VO_Type.TTSlowmoFoot)
			PlayRandomVOSound(vo_manager.vo_tt_slowmo_foot);
		else if (type == VO_Type.TTSlowmoKraang)
			PlayRandomVOSound(vo_manager.vo_tt_slowmo_kraang);
		else if (type == VO_Type.TTSlowmoBug)
		    PlayRandomVOSound(vo_manager.vo_tt_slowmo_bug);
		else if (type == VO_Type.Enter_TT)
			PlayRandomVOSound(vo_manager.vo_enter_tt);
		else if (type == VO_Type.TTSlowmoGeneric)
		    PlayRandomVOSound(vo_manager.vo_tt_slowmo_generic);
		else if (type == VO_Type.TTSlowmoComplete)
		    PlayRandomVOSound(vo_manager.vo_tt_slowmo_complete);
		else if (type == VO_Type.TTSlowmoFail)
			PlayRandomVOSound(vo_manager.vo_tt_slowmo_fail);
		else if (type == VO_Type.TTDrivingComplete)
		    PlayRandomVOSound(vo_manager.vo_tt_driving_complete);
		else if (type == VO_Type.GameStartPodReaction)
		    PlayRandomVOSound(vo_manager.vo_game_start_pod_reaction);
		else if (type == VO_Type.ComeBackBoost)
			PlayRandomVOSound(vo_manager.vo_come_back_boost);
	}

	public  virtual    ScoutPodManager GetScoutPod ()
	{
		return scout_script;
	}

	public  virtual    ScoutPodManager GetOldScoutScript ()
	{
		return oldScout_script;
	}

	public  ScoutPodManager oldScout_script;

	public  GameObject oldDrone_object;

	public static  ScoreManager GetScoreManager ()
	{
		return scoreManager;
	}

	public  virtual    void RecordPlayerDeaths ()
	{
		int sessionDeaths = 0;
		int lifetimeDeaths = 0;
		// The keys name persistent save slots; renaming them would reset both counters for
		// existing saves.
		string PLAYER_SESSION_DEATHS = "PLAYER_SESSION_DEATHS";
		string PLAYER_LIFETIME_DEATHS = "PLAYER_LIFETIME_DEATHS";
		sessionDeaths = SaveDataManager.Instance.GetSavedInt(PLAYER_SESSION_DEATHS);
		// Each counter is read, increased by one and written back.
		sessionDeaths++;
		SaveDataManager.Instance.SetSavedInt(PLAYER_SESSION_DEATHS, sessionDeaths);
		lifetimeDeaths = SaveDataManager.Instance.GetSavedInt(PLAYER_LIFETIME_DEATHS);
		print(RuntimeServices.op_Addition("   DEATHs LIFETIME = ", lifetimeDeaths));
		lifetimeDeaths++;
		SaveDataManager.Instance.SetSavedInt(PLAYER_LIFETIME_DEATHS, lifetimeDeaths);
	}

	public  virtual   void Main ()
	{
	}
}
