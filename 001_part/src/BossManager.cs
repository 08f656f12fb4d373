using UnityEngine;
using System;

// This script will act as Boss1's major manager
// The boss by himself will handle its own animation with this script assisting it
// This script will also concern itself with the different attack combinations/strategies

[System.Serializable]
public class BossManager : MonoBehaviour
{
	public Animation						animationTarget;

	// Player Object References
	private GameObject						playerObject;
	private PlayerDataFunctions				playerScript;
	private PlayerController				playerEngine;
	private BossEventManager				bossEventScript;
	private BossMeterScript					bossMeter;
	private EnemyPoolManager				enemyPoolManager;

	public AudioClip						bomb_shot;

	// Audio References
	public AudioClip 						boss_intro_audio;
	public AudioClip						boss_death_audio;
	public AudioClip						boss_hit_audio;
	public AudioClip						boss_angry1_audio;
	public AudioClip						boss_angry2_audio;
	public AudioClip						boss_move_audio;
	public AudioClip						boss_explosion_audio;
	public AudioClip						pod_escape_loop_audio;
	public AudioClip						pod_escape_audio;

	// Important Flags to assist the boss
	private bool 							in_position= false;

	//Boss bomb reference
	public GameObject						boss_bomb;
	public GameObject[]						bomb_launcher;
	public ParticleSystem[]					bomb_launcher_effect;
	private int								bomb_launcher_count= 0;

	// Boss Stats
	public int 								hit_points = 100; // The health of the boss
	public int								damage_points = 10; // The amount of damage delt by the player
	public float							boss_kill_energy = 25.0f;

	// Boss Animation Clips
	public AnimationClip					boss_idle;
	public AnimationClip					boss_intro;
	public AnimationClip					boss_angry_idle;
	public AnimationClip					boss_angry_react;
	public AnimationClip					boss_exit;

	private int 							original_hit_points;
	private bool							attack_flag = false;

	// Y position of the possible hover minion type, this value can change per level depending
	// the the gameplay needs
	public float							minion_y;

	public GameObject[]						damage_effect_nodes;
	public ColorBlinkScript					boss_color_script;

	public GameObject						escape_pod_effect;
	public GameObject						escape_pod_object;
	public Animation						escape_pod_animation;
	public GameObject						final_explosion;

	private bool							eject_flag= false;
	private bool							eject_anim_flag= false;
	private bool							final_explosion_flag= false;
	
	public float							escape_pod_timer = 2.0f;
	public float							escape_pod_anim_timer = 4.0f;
	public float							final_explosion_timer = 4.0f;

	public float							bossStartTime;

	// Boss Phases & Attack Strategies
	private BossPhase						boss_phase;
	public Attack_Set[]						easy_level;
	public Attack_Set[]						medium_level;
	public Attack_Set[]						hard_level;
	public Attack_Set[]						gauntlet_level;

	private Attack_Set[]					current_strategy;
	private int								current_strategy_index;

	// Boss Event Flag
	private float							event_timer;		// A timer used with the next event delay
	private float							next_event_delay;	// The time before next event processed
	private float							next_event_offset;	// Reference to last offset to randomize next location
	private Vector3							last_event_pos;		// Reference to last position to randomize next location
	private Vector3							final_event_pos= Vector3.zero;

	public void
	Start () 
	{
		// Get the player object so we can process collision and animations
		this.playerObject = PlayerDataFunctions.GetPlayerObject();
		this.playerScript = (PlayerDataFunctions) (this.playerObject.GetComponent(typeof(PlayerDataFunctions)));
		this.playerEngine = (PlayerController) (this.playerObject.GetComponent(typeof(PlayerController)));
		this.bossEventScript = (BossEventManager.GetInstance());
		this.bossMeter = (BossMeterScript) ObjectRecycler.GOFind("boss_health_bar_fill").GetComponent(typeof(BossMeterScript));

		this.bossMeter.setMeterMax(this.hit_points);

		this.enemyPoolManager = EnemyPoolManager.GetInstance();
		
		// Initialize Boss Phases & Attack Strategies and Choose the Easy One
		this.current_strategy = easy_level;
		RandomizeBuiltinArray(current_strategy);
		
		// Record this hp to find percentage of boss health
		this.original_hit_points = this.hit_points;
		
		// Set the Boss State to Intro
		this.boss_phase = BossPhase.Intro;
		
		// Play Intro Animation
		this.animationTarget.Play(boss_intro.name);
		
		// Play Intro Audio
		TSGame.GetInstance().PlaySound(this.gameObject, this.boss_intro_audio, true, false, false);

// Recorded so the win and loss paths can report fight duration in whole seconds.
this.bossStartTime = Time.time;
		
		// Position Boss at start
		float pz = this.playerObject.transform.position.z;
		// Only z follows the player; x and y keep their scene placement so the boss stays level
		// beside the runner.
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, pz);
		
		// Set the boss flag to not in position
		this.in_position = false;

		//Disable all the damage effect objects
		for(int i = 0; i < this.damage_effect_nodes.Length; i++)
		{
			// Effect nodes are indexed by damage stage: 0 at half health, 1 at a quarter, 2 on
			// defeat.
			this.damage_effect_nodes[i].SetActive(false);
		}
		
		//Disable the bottom engine effect
		this.escape_pod_effect.SetActive(false);
		(this.escape_pod_object.GetComponent(typeof(LinkToObjectScript)) as LinkToObjectScript).link_object = Camera.main.gameObject;
		// The pod is linked to the main camera first and kept hidden until the exit animation
		// reaches escape_pod_anim_timer.
		this.escape_pod_object.SetActive(false);
		this.final_explosion.SetActive(false);
	}

	public void 
	OnDestroy()
	{
		ObjectRecycler.RemoveAll(this.boss_bomb);
	}
	
	public void 
	Update () 
	{
		// Don't don anything if Kraang Mok died and is leaving the screen
		if(this.playerEngine.GetState() == (int) PlayerController.States.BOSS_RECAP)
		{
			// During the recap the boss stops tracking the player and stops updating the meter.
			return;
		}
		
		// Update the bossMeter
		this.bossMeter.meterLevel = this.hit_points;
		// Carry the boss along the player object
		float pz = this.playerObject.transform.position.z;
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, pz);
		
		// Mid Damage Check/Change Boss Attack Set to Medium if Health < 50%
		if(this.hit_points <= this.original_hit_points * 0.50f && this.boss_phase == BossPhase.Attack_Easy)
		{
	   		// Play Angry Audio
			TSGame.GetInstance().PlaySound(this.gameObject, this.boss_angry1_audio, true, false, false);
			
			// Each threshold also requires the previous phase, so it fires once and easy always
			// goes to medium before hard. With 100 hp, medium starts at 50 or less and hard at 25
			// or less.
			this.boss_phase = BossPhase.Attack_Med;
			// Attacks pause until the angry reaction ends; HandleAnimations then switches to the
			// gauntlet set and sets attack_flag again.
			this.attack_flag = false;
			this.animationTarget.CrossFade(boss_angry_react.name);

			// Set effect on the arm
			if(this.damage_effect_nodes.Length > 0)
				this.damage_effect_nodes[0].SetActive(true);

			if(this.boss_color_script)
				this.boss_color_script.enabled = true;
		}
		
		// Lower Dmaage Check
		if(this.hit_points <= this.original_hit_points * 0.25f && this.boss_phase == BossPhase.Attack_Med)
		{
	   		// Play Angry Audio
			TSGame.GetInstance().PlaySound(this.gameObject, this.boss_angry2_audio, true, false, false);
			this.boss_phase = BossPhase.Attack_Hard;
			this.attack_flag = false;
			this.animationTarget.CrossFade(boss_angry_react.name);

			// Set effect on the arm
			if(this.damage_effect_nodes.Length > 1)
				this.damage_effect_nodes[1].SetActive(true);

			if(this.boss_color_script)
				this.boss_color_script.enabled = true;
		}
		
		// Boss Defeated Check
		if(this.hit_points <= 0 && this.boss_phase != BossPhase.Exit)
		{
			// Exit is set first so the reward block below runs only once, even though hit_points
			// stays at or below zero.
			this.boss_phase = BossPhase.Exit;
			this.attack_flag = false;
			this.animationTarget.CrossFade(this.boss_exit.name);
			
			// Play Exit Audio
			TSGame.GetInstance().PlaySound(this.gameObject, this.boss_death_audio, true, false, false);

Analytics analytics = Analytics.GetInstance();
if(analytics != null)
{
Analytics.bossFightWonSeconds = (int)(Time.time - bossStartTime);
Analytics.stageCoins = 2500;   //Boss give 2,500 coins
}

Analytics.BossFightsWon ++;

			// Give player coin bonus based on health left
			float currentHealthFrac = SpeedMeter.GetInstance().GetSpeedFrace();
Debug.Log("currentHealthFrac = " + currentHealthFrac);			
			// Example: with a BASIC of 1000, a MAX bonus of 1500 and a speed fraction of 0.4, the
			// player gets 1000 + 600 = 1600 coins.
			int coinsToGive = GameDataManager.Instance().integerConstants["BASIC_COINS_AMOUNT"] + Mathf.RoundToInt(currentHealthFrac * GameDataManager.Instance().integerConstants["MAX_PERFORMANCE_COINS_BONUS"]);			
Debug.Log("coinsToGive = " + coinsToGive);

// This overwrites the flat 2500 recorded above whenever analytics exists.
if(analytics != null) Analytics.stageCoins = coinsToGive;			
			
			// Give coins to player
			PlayerDataFunctions.instance.StartCoinMultiBonus(coinsToGive);
			
			// Show finish UI panel
			KraangTransitionPanel.Instance.setToOutScreenState(currentHealthFrac, coinsToGive);
			
			//Award the Kraang Pod Challenge, if it's active
			foreach(Challenge c in ChallengeManager.Instance().ActiveChallengeList)
			{
				if(c.ChallengeType == ChallengeTypes.destroy)
				{
					if(c.KeyValue == "kraangPod")
					{
						ChallengeManager.Instance().Progress(c.id);
					}
				}
			}
			
			//progress the achievement, also
			AchievementManager.Instance().Notify(AchievementTypes.Defeat, "kraangPod");
			
			//If we are taking on a challenge with April, progress that achievement, as well
			if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.April)
			{
				AchievementManager.Instance().Notify(AchievementTypes.Defeat, "bossApril");
			}
			
			// Increment Kraang warships kills
			ScoreManager.instance.IncrementKraangWarShipKills();

			// Set effect on the inside of the cockpit
			if(this.damage_effect_nodes.Length > 2)
				this.damage_effect_nodes[2].SetActive(true);

			// Disable boss color script
			if(this.boss_color_script)
				this.boss_color_script.enabled = false;
		}
		else
		{
			// Only process the main logic when at the right position and in an attack phase
			if(this.in_position == true && this.attack_flag == true)
				ProcessAttackSets();
			
			// Skipped on the defeat frame itself; the exit animation is handled from the next
			// frame on.
			HandleAnimations();
		}
	}
	
	public void 
	HandleAnimations()
	{
		// The intro end is the only thing that sets in_position, so no attacks can start before
		// it.
		if(this.animationTarget.IsPlaying(boss_intro.name) && OnAnimationEnd(boss_intro.name))
		{
			this.in_position = true;
			this.attack_flag = true;
		
			// Cancel stray height for start of boss
			float pz = this.playerObject.transform.position.z;
			this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, pz);
		
			this.boss_phase = BossPhase.Attack_Easy;
		
			// Play boss idle animation
			this.animationTarget.CrossFade(boss_idle.name);
		}
		
		// If the boss is playing his reaction animation and 
		// has finished go back to idle and to Angry state
		if(this.animationTarget.IsPlaying(boss_angry_react.name) && OnAnimationEnd(boss_angry_react.name))
		{
			// After each angry reaction the gauntlet set runs first; once it finishes,
			// ProcessAttackSets moves to medium or hard depending on the phase.
			this.current_strategy = gauntlet_level;
			RandomizeBuiltinArray(current_strategy);
			this.current_strategy_index = 0;
			
			this.animationTarget.CrossFade(boss_angry_idle.name);
			this.attack_flag = true;
		}
		
		// Process Boss's exit animation
		if(this.animationTarget.IsPlaying(boss_exit.name))
		{
			// Each exit step is tied to a time in the exit clip and guarded by its own flag so it
			// fires once. With the default 2, 4 and 4 seconds, the pod launch and the explosion
			// happen on the same frame.
			if(OnAnimationTime(boss_exit.name, this.escape_pod_timer) && this.eject_flag == false)
			{
				this.escape_pod_effect.SetActive(true);
				this.eject_flag = true;
				// Play Pod Audio
				TSGame.GetInstance().PlaySound(this.gameObject, this.pod_escape_loop_audio, true, false, false);
			}

			if(OnAnimationTime(boss_exit.name, this.escape_pod_anim_timer) && this.eject_anim_flag == false)
			{
				this.escape_pod_object.SetActive(true);
				this.escape_pod_animation.Play();
				this.eject_anim_flag = true;
				// Play Pod Audio
				TSGame.GetInstance().PlaySound(this.gameObject, this.pod_escape_audio, true, false, false);
			}
			
			// When this timer hits the right time, do the final explosion
			if(OnAnimationTime(boss_exit.name, this.final_explosion_timer) && this.final_explosion_flag == false)
			{
				this.final_explosion.SetActive(true);
				this.final_explosion_flag = true;
				// Play Explosion Audio
				TSGame.GetInstance().PlaySound(this.gameObject, this.boss_explosion_audio, true, false, false);
			}
			
			// When exit animation is done, destroy this boss
			if(OnAnimationEnd(boss_exit.name))
			{	
				// Clean up boss health bar
				this.bossMeter.Display(false);
			
				// Remove engine effect
				if(this.escape_pod_effect)
					this.escape_pod_effect.SetActive(false);
				
				// Destroy this boss object
				Destroy(this.gameObject);
				
				// Remove ref to this boss being active, so bossEvents can go again
				bossEventScript.active_boss = null;

				// Add some speed for Boss Kill
				playerScript.GetSpeedMeter().SetSpeed(boss_kill_energy);

				// Inform PlayerController boss was killed, so it can trigger restart item spawn noises
				PlayerDataFunctions.boss_killed = true;

				// Increment the boss counter so the Kraang queue grows
				playerScript.boss_kill_count++;

				// Player Autorun, expects collision callback to have happened, only do if player not dead
				if(!playerEngine.GetDeadFlag())
				{
					// Destroy only takes effect at the end of the frame, so the code after it
					// still runs this frame.
					playerEngine.StartCoroutine("Start_Boss_Recap_Transition");
				}
			}
		}
	}
	
	public void 
	ProcessAttackSets()
	{
		// Each Attack_Set keeps its own event_index. It goes back through Reset() when the list
		// finishes.
		int current_list_index = this.current_strategy[this.current_strategy_index].event_index;
		Boss_Event current_event = this.current_strategy[this.current_strategy_index].event_list[current_list_index];
		// Timed stuff, have to wait for all events for complete
		// Kraang Mok needs to wait for all event sets to finish,
		// THEN he processes anything else, like transition to different pattern or idle

		// Timed events, and stop if the player hasn't passed the last placed event yet
		if( (Time.time - this.event_timer) > this.next_event_delay && playerObject.transform.position.z > final_event_pos.z)
		{
			// An event fires only once next_event_delay has passed and the player is beyond
			// final_event_pos in z. That makes a new list wait until the player has passed the
			// last thing placed by the previous list.
			this.ProcessEvent(current_event);
		
			// Increment the event index
			current_list_index = this.current_strategy[this.current_strategy_index].event_index += 1;
		
			// Change the current next event delay
			this.next_event_delay = current_event.next_event_delay;
			
			// Change the offset for next event
			this.next_event_offset = current_event.next_event_offset;
		
			// Restart the timer
			this.event_timer = Time.time;
		}
		
		// Goto next list
		if(current_list_index >= this.current_strategy[this.current_strategy_index].event_list.Length)
		{
			// Reset the current list so it can be randomized again
			this.current_strategy[this.current_strategy_index].Reset();

			// Increment the strategy index
			this.current_strategy_index += 1;
			
			
			//Fix for throwing bombs
			this.final_event_pos = this.last_event_pos;
			
			// Loop back and start anew
			if(this.current_strategy_index >= this.current_strategy.Length)
			{
				// Transition to next phase, regular waves to gauntlet, or gauntlet to regular waves
				// Be sure to change the animation accordingly
				if(this.current_strategy == gauntlet_level && this.boss_phase == BossPhase.Attack_Med)
				{
					// Go to idle first
					this.animationTarget.CrossFade(boss_idle.name);
				
					// reset blink script
					if(this.boss_color_script)
					{
						this.boss_color_script.Reset();
						this.boss_color_script.enabled = false;
					}
				
					// Go to medium
					this.current_strategy = medium_level;
				}
				else if(this.current_strategy == gauntlet_level && this.boss_phase == BossPhase.Attack_Hard)
				{
					// Go to idle first
					this.animationTarget.CrossFade(boss_idle.name);
				
					// reset blink script
					if(this.boss_color_script)
					{
						this.boss_color_script.Reset();
						this.boss_color_script.enabled = false;
					}
				
					// Go to hard
					this.current_strategy = hard_level;
				}
				
				// Reset the current strategy set
				RandomizeBuiltinArray(this.current_strategy);
				
				// The shuffle and index reset happen for every set, including easy repeating
				// itself and medium or hard running on a loop.
				this.current_strategy_index = 0;
			}
		}
	}
	
	public void 
	ProcessEvent(Boss_Event @event)
	{
		// Process as minion spawn
		if(@event.minion_flag == true)
		{
			// Set the position of the spawn point
			Vector3 spawn_point = Vector3.zero;
			
			// Look at next event offset, if it's not zero we require the last position to spawn minions
			if(this.next_event_offset != 0)
			{
				// A nonzero offset chains the spawn off the previous event's position rather than
				// the player's position.
				spawn_point = this.last_event_pos;
				spawn_point.z += this.next_event_offset;
			}
			else
			{
				spawn_point = this.playerObject.transform.position;
				spawn_point.z += 10; // Default Position
			}
			
			// Load and position the minion
			GameObject enemyObject = null;
			// The empty array is passed through to LoadEnemy unchanged.
			int[] drop_states= new int[0];
			// Index 0 is melee, 1 is ranged, and any other value is a hover minion pinned to
			// minion_y.
			if(@event.minion_index == 0)
			{
				enemyObject = this.enemyPoolManager.LoadEnemy("Foot_Melee", spawn_point, drop_states);
			}
			else if(@event.minion_index == 1)
			{
				enemyObject = this.enemyPoolManager.LoadEnemy("Foot_Range", spawn_point, drop_states);
				(enemyObject.GetComponent(typeof(EnemyManager)) as EnemyManager).NormalShot();
			}
			else
			{
				enemyObject = this.enemyPoolManager.LoadEnemy("Foot_Hover", spawn_point, drop_states);
				float fy = this.minion_y;
				Vector3 obj_pos = enemyObject.transform.position;
				obj_pos.y = fy;
				enemyObject.transform.position = obj_pos;
			}

			this.last_event_pos = spawn_point;
		}
		else // Process as bomb spawn
		{
			// Set the position of the spawn point
			GameObject bomb = null;

			// Set alpha bomb shells position based on player
			Vector3 launch_position = this.bomb_launcher[this.bomb_launcher_count].transform.position;

			// Fire off the bomb smoke effect
			this.bomb_launcher_effect[this.bomb_launcher_count].Play();
			
			// Apply Offset to Bomb to Congregate into a Single Bomb Spawn
			launch_position.x += 0.1f;
				
			// Increment the bomb launcher counter
			this.bomb_launcher_count += 1;
			// Launchers are used in round-robin order; the effect array must be at least as long
			// as bomb_launcher.
			if(this.bomb_launcher_count >= this.bomb_launcher.Length)
				this.bomb_launcher_count = 0;

			// Use the recycler
			bomb = ObjectRecycler.Fetch(this.boss_bomb, launch_position, Quaternion.identity,16);
			
			// Place the boss bomb in a certain position
			BombShotManager bomb_script = (bomb.GetComponent(typeof(BombShotManager)) as BombShotManager);
			
			// Give explosion the correct scale
			bomb_script.explosion_size = @event.bomb_scale;

			Analytics analytics = Analytics.GetInstance();
			float playerDamage = SpeedMeter.instance.getSubSpeedDamageAmountForType(0);	//boss bomb is subtype 0 of type 'Boss'

			// Bomb stop level
			if(@event.bomb_height > 0)
			{
				// Any positive bomb_height uses the shared high constant. Otherwise the event's
				// own value, zero or less, is used as the stop level.
				bomb_script.stop_level = GameDataManager.Instance().floatConstants["HIGH_BOMB_HEIGHT"];
		
				if(analytics != null)
					Analytics.NewBossMissedPlayer("HighBomb", (int)playerDamage);   //super hack to allow me to track the specific bullet type
			}
			else
			{
				// The event is logged as a miss when it is fired, before it is known whether the
				// bomb hits.
				bomb_script.stop_level = @event.bomb_height;
			
				if(analytics != null)
					Analytics.NewBossMissedPlayer("LowBomb", (int)playerDamage);   //super hack to allow me to track the specific bullet type
			}
			
			// Bomb player offset
			bomb_script.player_offset = @event.bomb_distance;
			
			// Bomb position offset
			if(this.next_event_offset != 0)
			{
				// Bombs chain in the same way as minions: a nonzero offset places the bomb
				// relative to the last event, and zero places it bomb_distance ahead of the
				// player.
				bomb_script.offset_pos = this.last_event_pos;
				bomb_script.offset_pos.z += this.next_event_offset;
			}
			else
			{
				bomb_script.offset_pos = this.playerObject.transform.position;
				bomb_script.offset_pos.z += @event.bomb_distance;
			}

TSGame.GetInstance().PlaySound(this.gameObject, bomb_shot, true, false, false);

			// Place in last position
			this.last_event_pos = bomb_script.offset_pos;
		}
	}
	
	public void 
	ResetAttack()
	{
		this.attack_flag = false;
	}
	
	/// <summary>
	/// This is true only once the clip time passes its length, so it needs a clip that keeps its
	/// time beyond the end, such as one that clamps or loops.
	/// </summary>
	public bool OnAnimationEnd(object animTarget)
	{
		float anim_length = this.animationTarget[(string)animTarget].length;
		float anim_time = this.animationTarget[(string)animTarget].time;
		
		// Use the same check from EnemyManager
		if(anim_time <= anim_length )
			return false;
		else
			return true;
	}
	
	public bool OnAnimationTime(object animTarget, float timeTarget)
	{
		float anim_time = this.animationTarget[(string)animTarget].time;
	
		if(anim_time <= timeTarget)
			return false;
		else
			return true;
	}

	public Vector3 BallisticVel(Vector3 target)
	{
	   Vector3 dir = target - transform.position;  // get target direction
	   float h = dir.y;  // get height difference
	   dir.y = 0;  // retain only the horizontal difference
	   float dist = dir.magnitude ; // get horizontal direction
	   // Raising the vector by 0.6 times the horizontal distance gives an elevation of about 31
	   // degrees.
	   dir.y = dist * .6f; // set dir to the elevation angle
	   dist += h;  // correct for different heights
	   float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude); 
	   return vel * dir.normalized;  // returns Initial velocity
	}

	public void 
	OnTriggerEnter(Collider other)
	{
		// Process Hit
		if(other.gameObject.CompareTag("Enemy"))
		{
			// Stop Collision
			EnemyManager enemy_script = (EnemyManager) (other.gameObject.GetComponent(typeof(EnemyManager)));
			// Marking the minion dead first keeps it from being handled as a live enemy after it
			// hits the boss.
			enemy_script.deadFlag = true;
			
			playerScript.effectScript.DoEffect(1, other.gameObject.transform.position);
			
			//Play Audio
			TSGame.GetInstance().PlaySound(this.gameObject, this.boss_hit_audio, true, false, false);

			if(CheatMenuScript.Instance.superEasyBossActive())
			{
				Debug.Log("Applying High Damage");
				// This cast truncates. Example: 100 - 3*10*1.5 = 55.
				this.hit_points = (int)(this.hit_points - 3 * this.damage_points * PlayerController.Instance.boss_dmg_modifier);
			}
			else
			{
				Debug.Log("Applying Low Damage");
				
				
				this.hit_points = (int)(this.hit_points - this.damage_points * PlayerController.Instance.boss_dmg_modifier);
				
				Analytics analytics = Analytics.GetInstance();
				if(analytics != null) Analytics.NewBossHitByPlayer(other.name, (int)(this.damage_points * PlayerController.Instance.boss_dmg_modifier));
			}

			// Clamped at zero so the meter never shows a negative value; the defeat check uses <=
			// 0.
			if(this.hit_points < 0)
				this.hit_points = 0;
		}
	}

	public void
	DoDeathEffect()
	{
		GameObject shootObj = this.gameObject;
		Vector3 position = shootObj.transform.position;
		position.y += 30.00f;
		playerScript.effectScript.DoEffect(1,position);
	}
	
	// Randomize with Fisher-Yates Algorithm, modern implementation
	public static void RandomizeBuiltinArray(object[] arr)
	{
		// Each index from the end is swapped with a random index in 0..i inclusive, which gives a
		// uniform shuffle. Arrays with 0 or 1 entries are left as they are.
		for (var i = arr.Length - 1; i > 0; i--)
		{
			var r = UnityEngine.Random.Range(0, i + 1);
			var tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}
	
	public bool IsBossDying()
	{
		return this.boss_phase == BossPhase.Exit;
	}

	public void playerDied()
	{
		Analytics analytics = Analytics.GetInstance();
		if(analytics != null) Analytics.bossFightLostSeconds = (int)(Time.time - bossStartTime);
	}
	
	/// <summary>
	/// Sets the same defaults as the field initializers.
	/// </summary>
	public BossManager() {
		hit_points = (int)100;
		damage_points = (int)10;
		boss_kill_energy = (float)25;
		escape_pod_timer = (float)2;
		escape_pod_anim_timer = (float)4;
		final_explosion_timer = (float)4;
		final_event_pos = Vector3.zero;
	}
}
