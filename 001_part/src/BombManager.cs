using UnityEngine;

[System.Serializable]
public class BombManager : MonoBehaviour
{
	// parameters
	public bool deadFlag = false;
	public Animation animationTarget;
	public AudioClip[] hitSounds;
	public AudioClip[] deathSounds;
	public GameObject actionMarker;

    // variables
    public GameObject playerObject;
    public PlayerDataFunctions playerScript;

	public virtual void Init ()
	{
		//setup references
		gameObject.name = "Bomb";
		deadFlag = false;
		
		//assign player
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));

		// Analytics: update new obstalce spawned
		Analytics GameAnalytics = Analytics.GetInstance();
		if (GameAnalytics != null)
		{
			Analytics.NewObstacleSpawned( this.name );
		}
	}

	public virtual void Update ()
	{
		
		//validate (every frame)
		if(playerObject == null)
			Init();
		
		//check to see if we are better than back of player
		if( (playerObject.transform.position.z - gameObject.transform.position.z) > 7) 
		{
			deadFlag = true;
		}
		
		//if dead, destroy this guy so these don't build up
		if (deadFlag == true)
		{
			// if we haven't gone past the player yet, log it
			if ( (playerObject.transform.position.z - gameObject.transform.position.z) < 7 )
			{
				// debug, just so we know if there's something wrong
				Debug.Log ("Destroying bomb, " + ComplexGuiUtilities.getFullHierarchyName(this.transform) + ", after 0.1 seconds not due to player having passed it");
			}
			
			Destroy(gameObject);
		}	
	}

	public virtual void OnCollisionEnter(Collision other)
	{
	}

	public virtual void PlayDeath()
	{
		deadFlag = true;
	}

	/// <summary>
	/// The collider is disabled at once, so a second contact cannot trigger another explosion; the
	/// object itself is destroyed 0.1 s later through PlayDeath.
	/// </summary>
	public virtual void DoExplosion()
	{
        if (playerObject == null)
            Init();
		
		//spawn effect and trigger chemistry
		playerScript.effectScript.DoEffect(1, this.transform.position);
        TSGame.PlayRandomSound(Camera.main.gameObject, hitSounds );
		
		// Analytics: log obstacle hitting player
		Analytics GameAnalytics = Analytics.GetInstance();
		if (GameAnalytics != null)
		{
			Analytics.NewObstacleHitPlayer( this.name );
		}
		
		//Play death animation
		Invoke("PlayDeath", 0.1f);
		
		//disable collider so we can't have duplicate explosions
		gameObject.GetComponent<Collider>().enabled = false;	
	}
	
	public virtual void OnTriggerEnter(Collider other)
    {
    }
}
