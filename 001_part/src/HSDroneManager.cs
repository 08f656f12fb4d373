/*
 * Spawns a headstart drone beside the player. Start renames the object, plays the drone sound on a
 * looping AudioSource, and places the drone 5 units ahead in z and 0.4 up from the player.
 * SetLevel picks the headstart distance for the player's upgrade manager and begins the headstart
 * transition on the player controller. On its first Update the drone fetches its spawn effect once
 * at the drone object's position.
 */
using System;
using UnityEngine;

[Serializable]
public class HSDroneManager : MonoBehaviour
{	
	
	//Need storage for player data
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	private PlayerController playerEngine;
	private UpgradeManager upgrade_manager;
	private float original_modifier;
	
	public GameObject droneObject;
	public float duration = 20;
	public float duration_level2 = 40;
	public float duration_level3 = 60;
	public int current_level = 1;
	public float headstart_level1 = 50;
	public float headstart_level2 = 100;
	public float headstart_level3 = 150;
	private float startTime;
	public GameObject spawn_effect;
	private bool spawnFlag;
	public AudioClip drone_sound;
	public AudioClip despawn_sound;

	// Use this for initialization
	public void Start () {
		name = "Gadget_HS";
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = playerObject.GetComponent<PlayerDataFunctions>();
		startTime = Time.time;
		spawnFlag = false;
		GetComponent<AudioSource>().loop = true;
		TSGame.GetInstance().PlaySound(gameObject,drone_sound,false,false,false);
		
		//Set our position
		gameObject.transform.position = playerObject.transform.position;
			
		//Change the z offset
		Vector3 position = gameObject.transform.position;
		position.z += 5;
		gameObject.transform.position = position;
			
		//Change the y offset 
		position = gameObject.transform.position;
		position.y += 0.4f;
		gameObject.transform.position = position;
	}

	//Sets our level
	public void SetLevel(int level){
		current_level = level;	
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerEngine = playerObject.GetComponent<PlayerController>();
		
		//Set amount of headstart
		if(current_level == 2){
			playerEngine.GetUpgradeManager().headstart_offset = headstart_level2;
		}
		else if(current_level == 3){
			playerEngine.GetUpgradeManager().headstart_offset = headstart_level3;
		}
		else{
			playerEngine.GetUpgradeManager().headstart_offset = headstart_level1;
		}
		//Start our transition
		playerEngine.Start_HS_Transition(1);			
	}

	// Update is called once per frame
	public void Update () {
		if(!spawnFlag){
			ObjectRecycler.Fetch(spawn_effect,droneObject.transform.position,Quaternion.identity);
			spawnFlag = true;
		}
	}

	public void Main () {
		
	}
}
