using UnityEngine;

// This class will detect when the player is near this building.
// This will call the spawnScript to create a building in the scene.
[System.Serializable]
public class BuildingSpawnTrigger : MonoBehaviour
{
	// Building Manager, initialized externally by spawnScript
	public SpawnBuildings				spawnScript;

	// Distance away to spawn building	
	public float         				spawnDistance = 0.0f;
	public bool							triggerFlag = false;
	
	public bool							force_parkour=false;
	public bool							force_connect=false;

	public bool							no_spawn = false;
	
	public bool							display_gadget_buttons = false;
	
	private float						start_time;

	public GameObject[]					spawn_points;

	private PlayerController			playerScript;
	private UpgradeManager				upgrade_manager;

	public float						safe_reset = -5.0f;

	private SpeedMeter					speed_meter;
	public bool							speed_drain = true;
	public float						speed_max;
	public float						speed_min;
	
	public void 
	Start()
	{
		this.triggerFlag = false;

		// Get the singleton of the spawnscript
		this.spawnScript = SpawnBuildings.GetInstance();
		
		// Get the speedmeter
		this.speed_meter = SpeedMeter.GetInstance();
	}
	
	public void 
	forceSpawnNow(Collider other)
	{
		// Disabling the collider stops a real collision from also firing; OnDisable turns it back
		// on when the tile is deactivated. triggerFlag also guards the call.
		this.GetComponent<Collider>().enabled = false;

		// Trigger the buildings to be spawned
		OnTriggerEnter(other);
	}
	
	public void 
	OnDisable()
	{
		this.GetComponent<Collider>().enabled = true;
	}

	public void 
	OnTriggerEnter(Collider other)
	{
		// If it's the player object and we haven't had a trigger yet
		if(other.gameObject.CompareTag("Player") && this.triggerFlag == false)
		{
			// Do a check to see if the singleton worked
			if(this.spawnScript == null)
			{
				// Try again
				this.spawnScript = SpawnBuildings.GetInstance();
			}

			// Do a check to see if the player script worked
			if(this.playerScript == null)
			{
				// Fetched lazily on the first trigger, because the player may not exist yet when
				// Start runs.
				this.playerScript = (PlayerController)(PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController)));
				
				this.upgrade_manager = this.playerScript.GetUpgradeManager();
			}

			// Add a flag to say we had a trigger
			this.triggerFlag = true;
			this.start_time = Time.time;

			// Get the current position for the spawning reference point
			Vector3 origin_position = this.gameObject.transform.position;
			
			// Add in the spawn distance
			origin_position.z += this.spawnDistance;

			// Add spawn points per tile
			this.playerScript.spawn_points = this.spawn_points;

			// Set the safe reset level
			this.playerScript.safe_reset_y = this.safe_reset;

			// Record Position
			this.playerScript.buildingPos = origin_position;

			// Trigger check from level gen to see if someone doesn't want to generate
			//	- required to stoop spawn of the powerup tile after challenge monster
			if(!this.no_spawn)
				this.spawnScript.SpawnBuilding(origin_position, this.force_parkour, this.force_connect, false);
			
			if(this.speed_meter)
			{
				// Tell it to start draining if it has to
				if(this.speed_drain)
					this.speed_meter.AllowDrain(true);
			
				// Set the meter cap to default for this tile (so power ups can adjust it for their tiles)
				if(this.speed_max != this.speed_meter.GetMaxCap())
					this.speed_meter.SetMaxCap(this.speed_max);
						
				if(this.speed_min != this.speed_meter.GetMinCap())
					this.speed_meter.SetMinCap(this.speed_min);
			}

			if(this.display_gadget_buttons)
			{
				// Fetched again here, because upgrade_manager is only set on the trigger that
				// first finds the player script.
				this.upgrade_manager = this.playerScript.GetUpgradeManager();
				this.upgrade_manager.DisplayButtons();
			}
			
		}
	}
}
