using UnityEngine;

/// <summary>
/// Time wave manager is the object which chases the player from behind, keep him moving and on their toes.
/// It also handles adjustments to its speed and distance it is compared to the player.
/// </summary>
[System.Serializable]
public class TimeWaveManager : MonoBehaviour {

    #region Class Variables
	//speed is measured using a basic conversion, units of the time wave (distance) to time (seconds).
    //speed measured in BaseSpeed
    public float speed, maxSpeed, minSpeed;

    /// <summary>
    /// Seconds between automatic speed-ups; it shrinks by 0.2 at each step, down to 1.
    /// </summary>
    public float intervalTime;
    private float original_interval;

    public GameObject timeGoodEffect;
    public GameObject timeBadEffect;
    
    float startTime;

    public AudioClip waveEffectSound;
    public AudioClip wavePenaltySound;

    // local references to manager scripts.
    SideCam camScript;
    GameObject camObject;
    GameObject playerObject;
    PlayerDataFunctions playerScript;
    PlayerController playerEngine;
    BossEventManager boss_manager;
    SpeedMeter speed_meter;

    // timer before time wave is disabled
    private float disable_timer;
    // timer for disabling
    private float start_timer;

    /// <summary>
    /// Only changed and clamped within this class; the wave's movement does not read it.
    /// </summary>
    private float target_distance;
    public float cur_distance;
    public float max_distance;

    public float nav_energy_penalty_modifier;
    public float combat_energy_penalty_modfier;
    public float energy_depletion_modifier;
    public float energy_collection_modifier;

    //timer that pauses time wave movement
    private float stop_timer;

    //flag to pause time wave movement
    private bool stop_motion_flag;

    // the amount of time the time wave pauses for after a fast item is picked up
    public float stop_duration;

     // the amount of time the pause duration lasts - based on intimacy level
    public float pause_duration;

    // counter for stop_duration - based off value of assigned to pause duration, based on intimacy level
    private float original_stop_duration;
    #endregion

    #region Constructor
    /// <summary>
    /// Unity uses these as defaults that Inspector values override; speed itself is set in
    /// InitWave.
    /// </summary>
    public TimeWaveManager()
    {
        maxSpeed = 3;
        minSpeed = 2;

        intervalTime = 5;

        max_distance = 40;

        // modifiers for the energy penalty of nav and combat events
        // both should be multiplicative (ie use multiplication when strengthening/weakening the
        // penalty for entering combat) and normally set to 1.
        nav_energy_penalty_modifier = 1;
        combat_energy_penalty_modfier = 1;

        // modifier indicating how fast energy depletes - 1 is normal
        energy_depletion_modifier = 1;
        //current modifier for fast items
        energy_collection_modifier = 1;

        //default stop duration
        stop_duration = 5;

        //default pause duration
        pause_duration = 1;
    }
    #endregion
    #region Mono Methods
    /// <summary>
    /// Called at the beginning.
    /// </summary>
    public virtual void Start()
	{
            InitWave();
    }

    /// <summary>
    /// Initializes starting variables for a time wave.
    /// </summary>
    public virtual  void    InitWave()
    {
        // Setup some references.

        startTime = Time.time;
        camObject = SideCam.GetInstance().gameObject;
        camScript = (SideCam)camObject.GetComponent(typeof(SideCam));
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
        playerEngine = (PlayerController)playerObject.GetComponent(typeof(PlayerController));
        boss_manager = BossEventManager.GetInstance();
        // Found by object name; throws if no EnergyMeter object exists.
        speed_meter = (SpeedMeter)ObjectRecycler.GOFind("EnergyMeter").GetComponent(typeof(SpeedMeter));

        // disable timer starts off at 10 seconds
        disable_timer = 10f;
        // For the first 10 seconds after start or reset, the wave can neither mark a catch nor end
        // the run.
        start_timer = Time.time;

        intervalTime = 5;
        speed = 2;

        // changes the stop flag to true, initializing the stop period (in case rival proximity and fast item collecting ever overlaps, otherwise, this should be off
        // at the beginning of the game
        stop_motion_flag = true;

        //store the original stop duration
        original_stop_duration = stop_duration;
    }

    /// <summary>
    /// Called every frame.
    /// </summary>
    public virtual void Update()
	{
        // If powerup is active then just return.
        if (playerScript.bullet_flag)
            return;

        // If boss cloud is out then just return.
        if (boss_manager.CheckBoss())
            return;

        // check to see if a stop signal has been sent
        if (stop_motion_flag)
        {
            // keep the timer moving
            if (Time.time - stop_timer > stop_duration)
                stop_motion_flag = false;

            // save the position
            else
            {
                cur_distance = playerObject.transform.position.z - gameObject.transform.position.z;
                return;
            }
        }

		// Speed-ups pause during turtle time, and the interval timer is not reset then, so one
		// fires straight after it ends.
		if(Time.time-startTime>intervalTime && playerScript.CheckTurtleTime() ==false)
		{
            // Move the target distance in quite a bit.
            target_distance--;
            // One step adds energy_depletion_modifier, capped at maxSpeed. With the defaults speed
            // goes from 2 to 3 and then stays at 3.
            speed += 1 * energy_depletion_modifier;

            if(speed > maxSpeed)
                speed = maxSpeed;

			startTime = Time.time;
            // Intervals go 5, 4.8, 4.6 and so on; after 20 steps they stay at 1 second.
            intervalTime += -0.2f;
            if(intervalTime<1)
                intervalTime = 1;
		}

        // Wave closing in.
        if((gameObject.transform.position.z + 1) > playerObject.transform.position.z)
        {
            if (Time.time - start_timer > disable_timer)
                playerScript.SetTimeWave();
        }
            
        // Time wave is very close end run.
        if ((gameObject.transform.position.z + 0.2f ) > playerObject.transform.position.z )
        {
            // The handle_end_run_active check keeps HandleEndRun from firing again on later
            // frames.
            if (Time.time - start_timer > disable_timer && !playerEngine.handle_end_run_active)
                playerEngine.HandleEndRun();
        }

        // falling eye stuff
        if (!playerScript.time_wave_object)
        {
            if (!playerScript.CheckTurtleTime())
            {
                gameObject.transform.position = new Vector3(gameObject.transform.position.x,
                                                            gameObject.transform.position.y,
                                                            gameObject.transform.position.z + (speed*Time.deltaTime));

                // Follows the player's height plus 1, except once the player drops to -3 or lower,
                // so the wave doesn't follow a fall.
                if (!(playerObject.transform.position.y <= -3))
                    gameObject.transform.position = new Vector3(gameObject.transform.position.x,
                                                                playerObject.transform.position.y + 1,
                                                                gameObject.transform.position.z);
            }
        }

        // Calculate the distance excluding the magnitude.
        cur_distance = playerObject.transform.position.z - gameObject.transform.position.z;

        // The wave never trails more than max_distance (40) behind, and reaching that limit starts
        // turtle time.
        if ( cur_distance > max_distance || playerEngine.test_bullet_time )
        {
            gameObject.transform.position = new Vector3( gameObject.transform.position.x,
                                                        gameObject.transform.position.y,
                                                        playerObject.transform.position.z - max_distance);
            cur_distance = max_distance;
            playerScript.SetTurtleTime(true);
        }

        // A wave that has passed the player is pulled back level with the player's z.
        if (cur_distance < 0)
        {
            gameObject.transform.position = new Vector3(gameObject.transform.position.x,
                                                        gameObject.transform.position.y,
                                                        playerObject.transform.position.z);
            cur_distance = 0;
        }


    }
    public virtual void OnTriggerEnter(Collider other)
    {
    }
    #endregion

    #region Class Methods
    public virtual void    PlaySoundGood ()
    {
        GetComponent<AudioSource>().PlayOneShot(waveEffectSound);
    }
    
    public virtual void    PlaySoundBad ()
    {
        GetComponent<AudioSource>().PlayOneShot(wavePenaltySound);
    }
    
    public virtual void    AdjustSpeed (float targetSpeed)
    {
        AdjustSpeed(targetSpeed, 0);
    }
	
    /// <summary>
    /// Positive targetSpeed speeds the wave up and shows the bad effect; zero or negative shows the
    /// good effect. The effect is chosen from the raw value, before any modifier.
    /// </summary>
    public virtual void    AdjustSpeed (float targetSpeed, int type)
    {
        //target Speed can be negative.

        if (targetSpeed > 0)
        {
            ObjectRecycler.Instantiate(timeBadEffect, new Vector3(playerObject.transform.position.x, playerObject.transform.position.y + 0.8f, playerObject.transform.position.z), Quaternion.identity);
            Invoke("PlaySoundBad", 0.1f); 
        } 

        else
        {
            ObjectRecycler.Instantiate(timeGoodEffect, new Vector3(playerObject.transform.position.x, playerObject.transform.position.y + 0.8f, playerObject.transform.position.z), Quaternion.identity);
            Invoke("PlaySoundGood", 0.1f);
        }

        // adjust the modifiers for distance/speed based on the current event type
        if (type == 1)
        {
            // nav event
            targetSpeed *= nav_energy_penalty_modifier;
        }
        
        if (type == 2)
        {
            // boss event
            targetSpeed *= combat_energy_penalty_modfier;
        }

        // Type 3 also freezes the wave for pause_duration; that duration stays in use until
        // ResetWave restores the original.
        if (type == 3)
        {
            //walk fast item
            targetSpeed *= energy_collection_modifier;

            //set the stop motion flag, stopping time wave motion for a period of time based on intimacy level
            stop_motion_flag = true;

            //assign the stop duration to the pause
            stop_duration = pause_duration;

            stop_timer = Time.time;
        }


        // The new speed is always clamped to the range from minSpeed to maxSpeed, so a large
        // adjustment can't push it out of range.
        speed += targetSpeed;

        if(speed < minSpeed)
            speed = minSpeed;

        if(speed > maxSpeed)
            speed = maxSpeed; 
        
        //targetSpeed is capped on an aggregation bases. we'll have to see if we run into any edge cases later.
    }

    /// <summary>
    /// Targets a distance relative to the player.
    /// </summary>
    /// <param name="value">adjusts the target distance by +/- value.</param>
    public virtual void    AdjustTargetDistance (float value)
    {

        target_distance += value;
        // Kept between 10 and 40 after every change.
        if (target_distance > 40)
            target_distance = 40;

        if (target_distance < 10)
            target_distance = 10;

    }

    /// <summary>
    /// Targets a distance relative to the player.
    /// </summary>
    /// <param name="value">sets the target distance by the value</param>
    public virtual void    SetTargetDistance (float value)
    {

        target_distance = value;
        if (target_distance > 40)
            target_distance = 40;

        if (target_distance < 10)
            target_distance = 10;

    }

    /// <summary>
    /// Sets the current distance of the time wave.
    /// </summary>
    /// <param name="value"></param>
    public virtual void    SetDistance (float value)
    {
        // value is a percentage of max_distance: 100 puts the wave on the player, 0 puts it 40
        // behind, and 75 gives 10 behind. Values outside 0 to 100 are not clamped.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x,
                                                    gameObject.transform.position.y,
                                                    playerObject.transform.position.z - (max_distance*((100-value)/100)));
    }

    /// <summary>
    /// Resets the wave back to min speed.
    /// </summary>
    public virtual void    ResetWave()
    {
        //reset disable timer
        start_timer = Time.time;

        //reset the speed
        speed = minSpeed;
        // Freezes the wave from now for the original stop duration and starts a fresh 10-second
        // grace period before it can catch the player.
        intervalTime = 5;

        //called before a sleep shot, sets the wave's flags so the wave can't move according to player's running speed after standing up
        stop_motion_flag = true;
        stop_timer = Time.time;

        stop_duration = original_stop_duration;
    }
    #endregion
}
