using UnityEngine;

[System.Serializable]
public class BombShotManager : MonoBehaviour
{
	//movement constants
	public float speed = 2.0f;					// speed to launch bomb
	public float launch_max_height = 10.0f;		// the max height for the bomb going up
	public float ground_level = 1;				// the drop height before the pulse effect
	public float player_offset = 5;				// the ahead trajectory for the bomb to land
	public Vector3 offset_pos = Vector3.zero;			// offset from a known position
	
	// behavior
	private bool falling_flag = false;		// detect when the ball needs to fall
	private bool drop_flag = false;			// detect once to begin the drop
	
	public float stop_level = 0.0f;		// the pulse level when the bomb reaches target
        public bool wasHighBomb = false;
	
	// strobe effect
	private float target_red;			// the target for red burst
	private Behaviour halo;					// Halo component for pulse shapes
	private bool start_halo_pulse = false;	// flag to start emission
	public float halo_pulse_rate = 0.2f;	// normal break time between pulse

	// explosion effect
	public GameObject explosion;
	public float explosion_delay = 1.0f;
	public float explosion_size = 2.0f;
	
	private float start_timer = 0;
	private float blink_timer = 0;
    private GameObject playerObject;
	
	// prefab setup
    private bool ready_flag = false;
    public AudioClip bomb_stop_audio;
    public AudioClip bomb_pulse_audio;
    public ColorBlinkScript bomb_pulse_script;
	
	public GameObject bomb_launch_effect;
	public bool launchPlayed = false;
	
	public virtual void Awake()
	{
		//assign player
		playerObject = PlayerDataFunctions.GetPlayerObject();
		
		//setup halo effect intensity
		halo = gameObject.GetComponent("Halo") as Behaviour;
	}
	
	/// <summary>
	/// Pooled bombs are reused, so every flag and timer is reset here on each fetch, or a reused
	/// bomb would skip its rise or pulse.
	/// </summary>
	public virtual void OnEnable()
	{
		//reset halo
		bomb_pulse_script.enabled = false;
		halo.enabled = false;
		
		gameObject.GetComponent<Rigidbody>().useGravity = true;
                launchPlayed = false;
		falling_flag = false;
		drop_flag = false;
		ready_flag = false;
		start_halo_pulse = false;
		start_timer = 0;
	}
	
	/// <summary>
	/// A bomb rises at a fixed speed until above launch_max_height, then jumps to its landing z and
	/// the player's x, falls under gravity to ground_level plus stop_level, and pulses there until
	/// explosion_delay runs out.
	/// </summary>
	public virtual void Update () 
	{
            if (playerObject == null)
                playerObject = PlayerDataFunctions.GetPlayerObject();
	    
	    //check halo start
	    if(start_halo_pulse)
		{
            // Velocity is cleared every frame while pulsing so the bomb stays at its stop level.
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			

			//check for pause
			if( (Time.time - start_timer) < explosion_delay)
			{
				//time to pulse?
				if( (Time.time - blink_timer) > halo_pulse_rate )
				{
					//toggle
					blink_timer = Time.time;
					if(halo.enabled)
					{
						halo.enabled = false;
					}
					else
					{
						halo.enabled = true;
					}
				}
			}
			else	// time to explode!
			{
				//fetch explosion
				GameObject newExplosion = ObjectRecycler.Fetch(explosion, gameObject.transform.position, Quaternion.identity, 16);
				ExplosionManager expScriptRef = (ExplosionManager)newExplosion.GetComponent(typeof(ExplosionManager));
				
				//modify scale before we pool it
				expScriptRef.scale_size = explosion_size;
				
				//release prefab
				ObjectRecycler.Release(gameObject);
			}
		}
		


		//check if done falling
		if(falling_flag == false)
		{
			gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, speed, 0);

			//if at peak
			if((gameObject.transform.position.y > launch_max_height))
			{
				falling_flag = true;
			}
		}
		else	// time to fall
		{
			//halt movement
			if(drop_flag == false)
			{
				//stop motion after lift
				gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				
				//teleport x and z
				if(offset_pos != Vector3.zero)
				{
					// A nonzero offset_pos fixes the landing z; otherwise the bomb lands
					// player_offset units ahead of the player.
					gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, offset_pos.z);
				}
				else
				{
					gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, playerObject.transform.position.z + player_offset);
				}
				gameObject.transform.position = new Vector3(playerObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
		
                        // A positive stop_level marks a bomb that freezes above ground; this is
                        // passed on to the explosion.
                        wasHighBomb = (stop_level > 0);
				
			    //offset the stop level based off of terrain
			    stop_level = ground_level + stop_level;
		
				//next pass
				drop_flag = true;
			}

			//wait until bottom before freezing
			if(gameObject.transform.position.y < stop_level && ready_flag == false)
			{
				//snap to fixed level
				gameObject.transform.position = new Vector3(gameObject.transform.position.x, stop_level, gameObject.transform.position.z);
				
				// start halo
				StartPulse();
				if(bomb_stop_audio) TSGame.GetInstance().PlaySound( gameObject, bomb_stop_audio, true, false, false );
				
				//stop gravity
				gameObject.GetComponent<Rigidbody>().useGravity = false;
				gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				
				//skip the black state now
				ready_flag = true;
			}

		}	

	}
	
	public virtual void OnCollisionEnter(Collision theCollision)
	{
		// Touching the ground object named "hground" starts the pulse early, even before the stop
		// level is reached.
		if(theCollision.gameObject.name == "hground")
		{
			StartPulse();
		}
		else if(theCollision.gameObject.CompareTag("Player") == true)
		{
			//fetch explosion
			GameObject newExplosion = ObjectRecycler.Fetch(explosion, gameObject.transform.position, Quaternion.identity, 16);
			ExplosionManager expScriptRef = (ExplosionManager)newExplosion.GetComponent(typeof(ExplosionManager));
			
			//modify scale before we pool it
			expScriptRef.scale_size = explosion_size;
			expScriptRef.wasHighBomb = wasHighBomb;
			
			//release prefab
			ObjectRecycler.Release(gameObject);
		}
	}
	
	/// <summary>
	/// RemoveAll clears the shared pools for these prefabs, so destroying one bomb affects every
	/// pooled launch effect and explosion.
	/// </summary>
	public virtual void OnDestroy()
	{
		//clean up launch effect
		ObjectRecycler.RemoveAll(bomb_launch_effect);
		
		//cleanup explosions
		ObjectRecycler.RemoveAll(explosion);
	}
	
	public virtual void StartPulse()
	{
		start_timer = Time.time;
		start_halo_pulse = true;
		bomb_pulse_script.enabled = true;
		TSGame.GetInstance().PlaySound( gameObject, bomb_pulse_audio, true, false, false );
	}
}
