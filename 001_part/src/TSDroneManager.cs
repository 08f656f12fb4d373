/*
 * Runs a timed drone gadget. Start caches the player components, records the start time and plays
 * the drone sound. Update spawns one effect on the first frame. Once the duration has passed since
 * Start, it spawns the effect again, plays the despawn sound, clears the player's gadget_object
 * and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class TSDroneManager : MonoBehaviour {

	GameObject playerObject;
	PlayerDataFunctions playerScript;
	PlayerController playerEngine;
	UpgradeManager upgrade_manager;
	float original_modifier;

	public GameObject droneObject;
	public float duration = 20;
	public float duration_level2 = 40;
	public float duration_level3 = 60;
	public int current_level = 1;
	float startTime;
	public GameObject spawn_effect;
	bool spawnFlag = false;

	public AudioClip drone_sound; //flight module sound
	public AudioClip despawn_sound; //end of flight module sound

	public void Start()
	{
		this.gameObject.name = "Gadget_TS";

		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = playerObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
		playerEngine = playerObject.GetComponent(typeof(PlayerController)) as PlayerController;

		startTime = Time.time;
		spawnFlag = false;

		TSGame.GetInstance().PlaySound(GetComponent<AudioSource>(), drone_sound, false, true);
	}

	public void SetLevel(int level)
	{
		current_level = level;
		
		// Levels other than 2 and 3 keep the current duration, 20 s by default; since the time is
		// measured from Start, a later call still lengthens a running drone.
		if( current_level == 2)
		{
			duration = duration_level2;
		}
		else if( current_level == 3)
		{
			duration = duration_level3;
		}
	}

	public void Update()
	{

		if( !spawnFlag )
		{
			ObjectRecycler.Instantiate (spawn_effect, droneObject.transform.position, Quaternion.identity);
			spawnFlag = true;
		}

		if(Time.time - startTime > duration)
		{

			ObjectRecycler.Instantiate (spawn_effect, droneObject.transform.position, Quaternion.identity);
			GetComponent<AudioSource>().PlayOneShot(despawn_sound);
			// Clearing gadget_object frees the player's gadget slot before this object is
			// destroyed.
			playerScript.gadget_object = null;
			Destroy(this.gameObject);

		}
        
	}
}
