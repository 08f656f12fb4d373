/*
 * Keeps the player's energy meter: Update drains it each frame under the current rules, AddSpeed
 * and the SubSpeed family raise or lower it, and Update mirrors the level onto the bar, glow,
 * alert icon and shell animation. Awake publishes a static instance, Start registers the pickup
 * pools and measures the bar, and Init must then run to bind the player, boss, camera and drone
 * components; until it does, Update returns at once. An empty meter goes through HandleEmptyMeter,
 * which picks a comeback, a van out-of-energy message or a drone grab, and drone_active then keeps
 * it from firing again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class SpeedMeter : MonoBehaviour 
{
	public int Level = 0;
	
	private GameObject playerObject;
	
	private PlayerDataFunctions playerScript;
	private PlayerController playerEngine;
	
	/// <summary>
	/// meter_level is the current energy and max_meter a full bar; the displayed fill is
	/// meter_level / max_meter, clamped to 1.
	/// </summary>
	public float meter_level = 0;
	public float max_size = 1000;
	public float max_meter = 100.0f;
	
	public GameObject TimePie1 = null;
	public GameObject TimePie2 = null;
	public GameObject mutagen = null;
	
	public bool caseyHasMadeComback = false;

	private GameObject drone_object = null;
	private ScoutPodManager drone_script = null;
	/// <summary>
	/// Set true when the drone is sent to grab the player; while true, an empty meter no longer
	/// calls HandleEmptyMeter, and ResetPod clears it.
	/// </summary>
	[HideInInspector]
	public bool drone_active = false;
	
	private BossEventManager bEventScript = null;
	
	private SideCam camScript = null;
	
	private BarBlinkScript color_script;
	private BarBlinkScript bar_bg_script;
	
	/// <summary>
	/// While freeze_flag is set, drain, gains and losses are all skipped; StartFreeze stamps
	/// freeze_timer and Update clears the flag after freeze_duration seconds.
	/// </summary>
	private bool freeze_flag = false;
	private float freeze_timer = 0;
	public float freeze_duration = 5;
	
	public GameObject bar_bg_object = null;
	public UISprite barSprite = null;
	public UISprite healthBarSprite = null;
	public GameObject particle_effect = null;
	public GameObject freeze_effect = null;
	
	public MeshRenderer alert_icon = null;
	/// <summary>
	/// Multipliers combined in AddSpeed and in the SubSpeed methods; nav and combat penalties apply
	/// to different hit types.
	/// </summary>
	public float nav_energy_penalty_modifier = 1.0f;
	public float combat_energy_penalty_modfier = 1.0f;
	public float energy_depletion_modifier = 1.0f;
	public float energy_collection_modifier = 1.0f;
	public float energy_collection_value = 10;
	public float energy_drain_value = 1;
	public float energy_penalty_value = 10;
	public float meter_start_value = 30;
	public float meter_drain_difficulty_modifier = 2;
	
	public GameObject timeGoodEffect;
    public GameObject timeBadEffect;
    
    public AudioClip waveEffectSound;
    public AudioClip wavePenaltySound;
    public AudioClip collection_sound;
    public AudioClip freeze_sound;
	
	/// <summary>
	/// Init sets this false, so the meter holds still until AllowDrain(true) is called.
	/// </summary>
	private bool allow_drain = false;
	private bool allow_TurtleTime = true;
	
	/// <summary>
	/// Captured in Init so RestoreDrain can undo any SetDrain or DrainFaster calls.
	/// </summary>
	private float original_drain_value;
	
	/// <summary>
	/// A cap of 0 means CheckCaps leaves that side unclamped.
	/// </summary>
	private float min_cap = 0;
	private float max_cap = 0;
	
	public GameObject glow;
	/// <summary>
	/// Glow endpoints in the bar's local space, computed in Start; Update lerps between them by the
	/// fill.
	/// </summary>
	private Vector3 startPoint;
	private Vector3 endPoint;
	
	[System.NonSerialized]
	public static bool fire_particle = false;
	
	/// <summary>
	/// Meter values below danger_level mark the danger zone in Update.
	/// </summary>
	public float danger_level = 60;
	
	public float turtle_level = 80;
	
	public GameObject turtle_flash_effect = null;
	
	public bool debug_danger = false;
	public bool debug_turtle = false;
	
	public float boss_damage_modifier = 3;
	
	
	private int current_level = 0;
	/// <summary>
	/// Indexed by current_level, which SetLevelEnergyModifiers keeps between 0 and 2, so these
	/// arrays need three entries once level 3 is set.
	/// </summary>
	public float[] level_energy_collection_modifier;
	public float[] level_energy_depletion_modifier;
	
	public float boss_kill_difficulty_modifier = 0.5f;

	[System.NonSerialized]
	public static SpeedMeter instance;
	/// <summary>
	/// Publishes this component as the static instance; OnDestroy clears it.
	/// </summary>
	public virtual void Awake()
	{
		instance = this;
	}
	
	public static SpeedMeter GetInstance()
	{
		return instance;
	}
	
	public bool isInDangerZone = false;

	public Color ttBarColour;
	
	public Animation shellAnim;

	/// <summary>
	/// Clears the instance and frees the two pickup pools registered in Start, skipping the free if
	/// the recycler instance is already gone.
	/// </summary>
	public virtual void OnDestroy()
	{
		instance = null;
		if( TALROLORObjectRecycler.Instance != null )
		{
			TALROLORObjectRecycler.Instance.FreePool(TimePie1.name);
			TALROLORObjectRecycler.Instance.FreePool(TimePie2.name);
		}
	}
	
	public GameObject cheatGO = null;
	public CheatMenuScript cheat_script = null;
	public virtual void Start()
	{
		setupCheat();
		
		TALROLORObjectRecycler.Instance.RegisterPool( TimePie1.name, TimePie1, 15 );
		TALROLORObjectRecycler.Instance.RegisterPool( TimePie2.name, TimePie2, 15 );
		
		// Puts the glow at the bar's right edge, mySize being half the scaled width. Example:
		// localScale.x 2 and bounds width 100 give mySize 100, so startPoint is bar x + 100 and
		// endPoint lies 200 further left, at bar x - 100.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(barSprite.transform );
		float mySize = (barSprite.transform.localScale.x / 2) * bounds.size.x;
		startPoint =  new Vector3(barSprite.transform.localPosition.x + mySize, glow.transform.localPosition.y, glow.transform.localPosition.z); 
		glow.transform.localPosition = startPoint;
		endPoint =  new Vector3(startPoint.x - (barSprite.transform.localScale.x * bounds.size.x), startPoint.y, startPoint.z); 
	}
	
	public virtual void setupCheat() 	//this function gets the variables from the cheat menu object
	{
		cheatGO = ObjectRecycler.GOFind("CheatMenuObject");
		if (cheatGO)
		{
			cheat_script = (CheatMenuScript) cheatGO.GetComponent(typeof(CheatMenuScript));
		}
	}
	
	/// <summary>
	/// Binds the player, boss, camera, bar-blink and drone components and resets the meter to
	/// meter_start_value; Update does nothing before this runs, and RestoreDrain relies on the
	/// value captured here.
	/// </summary>
	public virtual void Init()
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
		
		playerScript = (PlayerDataFunctions) playerObject.GetComponent(typeof(PlayerDataFunctions));	
		
		playerEngine = (PlayerController) playerObject.GetComponent(typeof(PlayerController));	
		
		bEventScript = BossEventManager.GetInstance();
		
		camScript = SideCam.GetInstance();
		
		color_script = (BarBlinkScript) gameObject.GetComponent(typeof(BarBlinkScript));
		bar_bg_script = (BarBlinkScript) bar_bg_object.GetComponent(typeof(BarBlinkScript));
		
		drone_object = ObjectRecycler.GOFind("ScoutPod2");
		drone_script = (ScoutPodManager) drone_object.GetComponent(typeof(ScoutPodManager));
		
		if (alert_icon) alert_icon.enabled = false;
		
		meter_level = meter_start_value;
		
		drone_active = false;
		
		allow_drain = false;
		original_drain_value = energy_drain_value;
		
		if(turtle_flash_effect)
			turtle_flash_effect.SetActive(false);

		// Saves the bar's starting colour so ResetColour can put it back after the red danger
		// tint.
		ttBarColour = barSprite.color;
	}

    public virtual void Update()
	{
		if(playerEngine == null) return;
		
		if(freeze_flag == true)
		{
			// The freeze ends after freeze_duration seconds (default 5), or at once on a falling
			// death.
			if(Time.time - freeze_timer > freeze_duration || playerEngine.isFallingDeath())
				freeze_flag = false;
			
			DoFlash(Color.magenta);
		}
		
		if(fire_particle == true)
		{
			EmitParticle();
			fire_particle = false;
		}
		
		// Only the top is clamped; the glow moves from endPoint at 0 to startPoint at 1.
		float fillAmount = meter_level / max_meter;
        if ( fillAmount > 1.0f)
            fillAmount = 1.0f;
		
		barSprite.fillAmount = fillAmount;
		glow.transform.localPosition = Vector3.Lerp(endPoint, startPoint, fillAmount);
		healthBarSprite.fillAmount = fillAmount;
		
		// The alert shows below 29% of a full meter, unless an end-of-run is active.
		if(fillAmount < 0.29f && !playerEngine.handle_end_run_active){
			if(alert_icon) alert_icon.enabled = true;
		}else if(alert_icon){
			alert_icon.enabled = false;
		}
		
		// Drain runs only with no turtle time, no boss fight, no level load or transition, drain
		// allowed and no freeze.
		if(!(playerScript.CheckTurtleTime()) && !(bEventScript.CheckBoss()) && !(playerEngine.IsLevelLoading()) && !playerEngine.InTransitionEvent() && allow_drain== true && freeze_flag== false)
		{
			// Van turtle time uses a data-driven rate instead. Example: rate 4 with tt_modifier 2
			// gives 2 per second, and a LEO_TURTLETIME_MOD of 0.25 lowers that to 1.5 for
			// Leonardo.
			if(VanController.isDrivingWithInstanceCheck() && VanController.Instance.isInTurtleTime())
			{
				float TT_Drain_rate = GameDataManager.Instance().floatConstants["TURTLE_TIME_ENERGY_DRAIN_RATE"];
				TT_Drain_rate /= PlayerController.Instance.tt_modifier;
				// Add Leo van extra time
				if( CharacterSelectScript.Character == 1) //Leonardo
				{
					TT_Drain_rate *= (1.0f - GameDataManager.Instance().floatConstants["LEO_TURTLETIME_MOD"]);
				}
				
				meter_level -= TT_Drain_rate * Time.deltaTime;
			}
			else
			{
				// Example: energy_drain_value 1 with a depletion modifier of 1 takes a full meter
				// of 100 to zero in 100 seconds.
				meter_level -= ( energy_drain_value * energy_depletion_modifier) * Time.deltaTime;	//drains value based on time
			}
		
			// Caps are applied before the zero check, so a nonzero min cap keeps the meter above
			// zero and the empty branch below is not reached.
			CheckCaps();
			if(meter_level <= 0)
			{
				meter_level = 0;
				if(drone_active == false)	//masks "level_complete" bug
				{
					CombatHUD.Instance().DisableGadgetButton();
					CombatHUD.Instance().DisablePauseButton();
					
					HandleEmptyMeter();
				}
			}
		}
		
		// Drain is off in boss fights, but damage can still empty the meter there, so the empty
		// case is checked here too.
		if(bEventScript.CheckBoss()) //still show this in boss battle
		{
			if(meter_level <= 0 && drone_active == false)
			{
				CombatHUD.Instance().DisableGadgetButton();
				CombatHUD.Instance().DisablePauseButton();
				
				HandleEmptyMeter();
			}
		}
		
		// The danger zone needs the meter under danger_level and the player above height -5;
		// debug_danger forces the meter condition.
		if((meter_level < danger_level || debug_danger == true) && (playerEngine.GetHeight() > -5.0f))
		{
            isInDangerZone = true;
			
            // The pod only hugs when not already terrorizing, and with a van present only outside
            // its turtle time and a driving boss.
            if (TerrorPod.Instance != null && 
                    TerrorPod.Instance.isTerrorizing == false)
            {
	            if(VanController.Instance == null)
	            {
		            TerrorPod.Instance.HugPlayer();
	            }
	            else if(VanController.Instance != null)
	            {
	            	if(!(VanController.Instance.isInTurtleTime()) && !(DrivingBoss.isRunning()))
	            	{
		            	TerrorPod.Instance.HugPlayer();
	            	}
	            }
            }
            
			DoDangerEffect();
			
			// The bar keeps its turtle-time colour while the van is in turtle time.
			if( VanController.Instance == null || (VanController.Instance != null && !(VanController.Instance.isInTurtleTime())))
				SetColour(Color.red);                                                    
			
		}
        else { //turn off the red blinky thing
            if (VanController.Instance == null || (VanController.Instance != null && !(VanController.Instance.isInTurtleTime())))
                ResetColour();
			
			// Picks the shell pulse by fill. Example with max_meter 100: 100, or van turtle time,
			// plays the white2 pulse, 80 the white pulse, 60 the plain pulse, and 40 stops it.
			if(meter_level >= max_meter || (VanController.Instance != null && VanController.Instance.isInTurtleTime()))
			{
				shellAnim.CrossFade("turtle_shell_pulse_white2",0.35f);
			}
			else if (meter_level >= max_meter * 0.75f)
			{
				shellAnim.CrossFade("turtle_shell_pulse_white",0.35f);
			}
			else if (meter_level >= max_meter * 0.5f)
			{
				shellAnim.CrossFade("turtle_shell_pulse",0.35f);
			}
			else
			{
				shellAnim.Stop();
			}
        }
		// Cleared only above danger_level; at exactly danger_level the flag keeps its previous
		// value.
		if(meter_level > danger_level)
		{
			isInDangerZone = false;
		}
	}
	
	public virtual void SummonKraangPodAndShutDown()
	{
		StartCoroutine("SummonAndShutDown");
	}
	
	/// <summary>
	/// Empties the meter and applies a navigation hit (any type but 1), which reaches
	/// HandleEmptyMeter unless a dying boss, turtle time or a freeze makes the hit return early.
	/// </summary>
	public virtual void KillYourSelf()
	{
		meter_level = 0;
		SubSpeed(100);
	}
	
	/// <summary>
	/// Drops the meter just under danger_level, then, once the frame has ended, disables this
	/// component so Update no longer drains or checks the meter.
	/// </summary>
	public virtual IEnumerator SummonAndShutDown()
	{
		meter_level = (danger_level - 1); //trigger kraang coming
		yield return new WaitForEndOfFrame();
		
		enabled = false;	//disable the update code of this script
	}
	
	public virtual void EmitParticle()
	{
		// During a freeze the pickup shows the freeze effect and sound instead of the collection
		// ones.
		if( freeze_flag == true)
		{
			ObjectRecycler.Fetch (freeze_effect, gameObject.transform.position, Quaternion.identity);
			
            TSGame.GetInstance().PlaySound( gameObject, freeze_sound, true, false, false ); 
		}
		else
		{
			ObjectRecycler.Fetch (particle_effect, gameObject.transform.position, Quaternion.identity);
			
            TSGame.GetInstance().PlaySound( gameObject, collection_sound, true, false, false ); 
		}
	}
	/// <summary>
	/// Does nothing when the meter is exactly 0, during a falling death or in a freeze. Example:
	/// collection value 10 with unit modifiers adds 10, and the super energy orbs cheat makes it
	/// 50; reaching max_meter clamps the meter and, if allow_TurtleTime is set, starts the
	/// turtle-time transition.
	/// </summary>
	public virtual void AddSpeed()
	{
		if(meter_level == 0 || playerEngine.isFallingDeath() || freeze_flag == true)
			return;
		
		if(CheatMenuScript.Instance != null &&
				CheatMenuScript.Instance.superEnergyOrbsActive() == true)
                meter_level += (5 * energy_collection_value * energy_collection_modifier * level_energy_collection_modifier[current_level]);
		else
			meter_level += (energy_collection_value * energy_collection_modifier * level_energy_collection_modifier[current_level]);
		
		TSGame.GetInstance().PlaySound( gameObject, waveEffectSound, true, false, false ); 
	    	
		CheckCaps();
		
   		DoFlash(Color.green);
		
		if(meter_level >= max_meter)
		{
			meter_level = max_meter;
			if(allow_TurtleTime == true) 
				playerEngine.Start_TT_Transition();
		}
	}

	/// <summary>
	/// Type 1 is combat, any other value navigation. In a boss fight the hit is multiplied by
	/// boss_damage_modifier and skipped while the boss is dying; otherwise by 1 + boss_kill_count ×
	/// boss_kill_difficulty_modifier. Example: 2 kills at 0.5 give 2, so a combat hit with penalty
	/// 10 and unit modifiers removes 20.
	/// </summary>
	public virtual void SubSpeed(int type)
	{

		float boss_bonus_mod = 1;
		if(bEventScript.CheckBoss()) 
		{		
		    if(bEventScript.IsBossDying()) 
				return;
			
			boss_bonus_mod = boss_damage_modifier;
		}
		else
			boss_bonus_mod = (1 + playerScript.boss_kill_count * boss_kill_difficulty_modifier);	//for every boss you have killed, take just a little bit more damage - get harder
			
		if(type == 1) // Combat
		{
			// Raph's reduction is applied once, in SubSpeedWithDamageAmount.
			SubSpeedWithDamageAmount(energy_penalty_value * combat_energy_penalty_modfier * boss_bonus_mod * level_energy_depletion_modifier[current_level]);
		}
		
		else    // Navigation
			SubSpeedWithDamageAmount(energy_penalty_value * nav_energy_penalty_modifier * boss_bonus_mod * level_energy_depletion_modifier[current_level]);

	}
	
	/// <summary>
	/// Computes the same amount as SubSpeed without applying it, returning 0 while a boss is dying;
	/// here the Raph reduction for combat outside boss fights is already folded in.
	/// </summary>
	public virtual float getSubSpeedDamageAmountForType(int type)
	{
		float boss_bonus_mod = 1;
		if(bEventScript.CheckBoss()) 
		{		
		    if(bEventScript.IsBossDying()) 
				return 0;
			
			boss_bonus_mod = boss_damage_modifier;
		}
		else
			boss_bonus_mod = (1 + playerScript.boss_kill_count * boss_kill_difficulty_modifier);	//for every boss you have killed, take just a little bit more damage - get harder
			
		// Combat
		if(type == 1)
		{
			if(playerScript.animationTarget.gameObject.transform.name == "Raph" && !(bEventScript.CheckBoss()))
				return (energy_penalty_value * (1 - GameDataManager.Instance().floatConstants["RAPH_DAMAGE_MOD"]) * combat_energy_penalty_modfier * boss_bonus_mod * level_energy_depletion_modifier[current_level]);
			
			else
				return (energy_penalty_value * combat_energy_penalty_modfier * boss_bonus_mod * level_energy_depletion_modifier[current_level]);
		}
		
		// Navigation
		else
			return (energy_penalty_value * nav_energy_penalty_modifier * boss_bonus_mod * level_energy_depletion_modifier[current_level]);	
	}
	
	/// <summary>
	/// Ignored during turtle time or a freeze. Outside boss fights Raph takes a reduced hit: with
	/// RAPH_DAMAGE_MOD 0.2 a hit of 20 removes 16.
	/// </summary>
	public virtual void SubSpeedWithDamageAmount(float damageAmount)
	{
		if(playerScript.CheckTurtleTime() || freeze_flag == true)
			return;
		
		if(playerScript.animationTarget.gameObject.transform.name == "Raph" && !(bEventScript.CheckBoss()))
		    meter_level -= (damageAmount * (1 - GameDataManager.Instance().floatConstants["RAPH_DAMAGE_MOD"]));
		else
		    meter_level -= damageAmount;
        
		// The penalty effect spawns 0.8 units above the player.
		ObjectRecycler.Fetch(timeBadEffect, new Vector3(playerObject.transform.position.x, playerObject.transform.position.y + 0.8f ,playerObject.transform.position.z), Quaternion.identity);
		
		TSGame.GetInstance().PlaySound( gameObject, wavePenaltySound, true, false, false ); 
		
        CheckCaps();
		
   		DoFlash(Color.red);
		
        if (meter_level <= 0)
        {
            meter_level = 0;
            //turn off the stopwatch
            if (drone_active == false)
                HandleEmptyMeter();
        }
	}
	
	/// <summary>
	/// Applies caps first, then clamps to 0..max_meter; only a value strictly above max_meter
	/// starts the turtle-time transition, and allow_TurtleTime is not consulted.
	/// </summary>
	public virtual void SetSpeed(float speed)
	{
		meter_level = speed;
		
		CheckCaps();
		
		if(meter_level < 0)
			meter_level = 0;
		
		if(meter_level > max_meter)
		{
			meter_level = max_meter;
			
			playerEngine.Start_TT_Transition();
		}
	}
	
	public virtual float GetSpeed()
	{
		return meter_level;
	}
	
	/// <summary>
	/// Not clamped, unlike the display fill in Update.
	/// </summary>
	public virtual float GetSpeedFrace()
	{
		return meter_level/max_meter;
	}
	// Summoning Drone Code
	public virtual void ResetPod()
	{
		drone_active = false;
	}

	/// <summary>
	/// Each call adds meter_drain_difficulty_modifier to the drain rate, so calls accumulate;
	/// RestoreDrain undoes them all at once.
	/// </summary>
	public virtual void DrainFaster ()
	{		
		energy_drain_value += meter_drain_difficulty_modifier;
	}
	
	public virtual bool IsDroneActive()
	{
		return drone_active;
	}

	public GameObject oldDrone_object = null;
	public ScoutPodManager oldDrone_script = null;
    /// <summary>
    /// With the no-death cheat active nothing happens. The player is only acted on in the running
    /// states or while driving; in van turtle time the van gets PlayerOutOfEnergy and the method
    /// returns at once, skipping analytics and the boss notification.
    /// </summary>
    public virtual void HandleEmptyMeter()
    {
		if(cheat_script != null && cheat_script.noDeathActive() == true)	//**dying with cheat**
		{
			;
		}
		else
		{
			if(playerEngine.GetState() == (int)PlayerController.States.RUN || playerEngine.GetState() == (int)PlayerController.States.RUN_MED ||(VanController.isDrivingWithInstanceCheck()))
			{
				if(VanController.isDrivingWithInstanceCheck())
				{
					if(VanController.Instance.isInTurtleTime() == true)	//in turtle time, out of energy
					{
						VanController.Instance.SendMessage("PlayerOutOfEnergy");
						return;
					}
					
					// Re-enables this component, which SummonAndShutDown may have disabled.
					enabled = true;
					
					playerEngine.SetState((int)PlayerController.States.RUN, false);
				}
				
				isInDangerZone = false;
				
				// False if either the van or the player is in turtle time.
				bool notInTurtleTime = !((VanController.Instance != null && VanController.Instance.isInTurtleTime()) || playerScript.CheckTurtleTime());
				
				// Casey gets a comeback only outside turtle time, as the challenging character,
				// with comeback_health left and caseyHasMadeComback unset; this method never sets
				// that flag.
				if(notInTurtleTime && (int)ChallengeManager.Instance().ChallengingCharacter == (int)SOLRALIOUpgradeStoreCharacterMask.Casey && PlayerController.Instance.comeback_health > 0 && !caseyHasMadeComback)
				{
					if(VanController.Instance != null)
						VanController.Instance.HandleCaseyComeback();
					else
						PlayerController.Instance.HandleCaseyComeback();
				}
				else
				{
					// Rampage Mode
					if(VanController.Instance != null)
						VanController.Instance.SendMessage("PlayerOutOfEnergy");
					else
						playerEngine.SetState((int)PlayerController.States.CAUGHT_GROUND, false);
					
					// The drone grab happens only outside turtle time; setting drone_active stops
					// Update from calling here again.
					if(notInTurtleTime == true)
					{
						drone_active = true;
						
						drone_script.StartGrabPlayer();
					}
					// ^Rampage Mode
					
					camScript.distance = 8;
				}
			}
			
			// The out-of-energy distance is recorded only on foot, not in the van.
			if(VanController.Instance == null)	//or you cant collect any other chicken, and lame analytics
			{
				var analytics = Analytics.GetInstance();
				
				if(analytics != null && SpawnBuildings.GetInstance() != null)
					Analytics.playerDiedByOutOfEnergy = (int) SpawnBuildings.GetInstance().getDistanceInLevel();
			}
			
			if(bEventScript.CheckBoss()) 
				bEventScript.playerDied();
		}
    }
	
	public virtual void AllowDrain(bool flag)
	{
		allow_drain = flag;
	}
	
	public virtual void AllowTurtleTime(bool flag)
	{
		allow_TurtleTime = flag;
	}
	
	/* Set Drain Value */
	public virtual void SetDrain(float drain)
	{
		energy_drain_value = drain;
	}
	
	public virtual void RestoreDrain()
	{
		energy_drain_value = original_drain_value;
	}
	
	/* Set/Get Min/Max Boundaries */
	public virtual void CheckCaps()
	{
		// Example: min_cap 20 lifts 15 to 20 and max_cap 90 lowers 95 to 90; a cap of 0 is
		// skipped.
		if(min_cap != 0)
			if(meter_level < min_cap)
				meter_level = min_cap;
				
		if(max_cap != 0)
			if(meter_level > max_cap)
				meter_level = max_cap;
	}
	public virtual void SetMaxCap(float cap)
	{
		max_cap = cap;
	}
	
	public virtual void SetMinCap(float cap)
	{
		min_cap = cap;
	}
	
	public virtual float GetMaxCap()
	{
		return max_cap;
	}
	
	public virtual float GetMinCap()
	{
		return min_cap;
	}
	
	/// <summary>
	/// Empty here; virtual, so a subclass can override it.
	/// </summary>
	public virtual void DoDangerEffect()
	{
	}
	
	public virtual void DoTurtleEffect()
	{
	}
	
	public virtual void DoFlash(Color color)
	{
	}
	
	/// <summary>
	/// Accepts 1 to 3 and maps them to indices 0 to 2; 0 and anything above 3 leave current_level
	/// unchanged.
	/// </summary>
	public virtual void SetLevelEnergyModifiers(int level)
	{
		if(level > 3)	// Only 3 levels 
			return;
		
		if(level == 0)  // level is 1-indexed, and therefore 0 as an argument should NOT work!
			return;
		
		current_level = level - 1;  // Convertion to 0-based indexing
	}
	
	/// <summary>
	/// A second call restamps the timer, so the freeze lasts freeze_duration from the latest call.
	/// </summary>
	public virtual void StartFreeze()
	{
		freeze_timer = Time.time;
		
		freeze_flag = true;
	}
	// Color Code
	public virtual void ResetColour()	//used by player state
	{
		// Have to set this back manually since its an original colour
		// independent of stuff
		SetColour(ttBarColour);
	}
	
	/// <summary>
	/// Tints the bar; ResetColour restores the colour saved in Init.
	/// </summary>
	public virtual void SetColour(Color colour)
	{
		(barSprite as UIWidget).color = colour;
	}
}
