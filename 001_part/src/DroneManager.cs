/*
 * Runs a timed drone gadget that lasers enemies entering its trigger sphere and removes itself
 * when its duration ends. Start caches player components, hides the laser, records the start time
 * and widens the sphere if a van already exists. HandleVanTransition and HandleRooftopTransition
 * switch the radius between the two modes. Update plays the spawn effect once, starts blinking
 * near the end and, on expiry, clears the player's gadget reference and destroys the drone. A hit
 * either damages a driving enemy or knocks a rooftop enemy away, and both cases draw a brief beam
 * through DoLaserEffect.
 */
using UnityEngine;

[System.Serializable]
public class DroneManager : MonoBehaviour {
	
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	private PlayerController playerEngine;
	private UpgradeManager upgrade_manager;
	private ColorBlinkScript blink_script;
	private GameObject enemyObject;

	public GameObject droneObject;
	public GameObject laserObject;

	float y0;
	public Vector3 offset = Vector3.zero;
    
	public float amplitude;
    public float speed;

	public float duration = 20f;
	public float duration_level2 = 40f;
	public float duration_level3 = 60f;

	public int current_level = 1;
	float startTime;

	public GameObject spawn_effect;
	bool spawnFlag;

	public AudioClip laser_sound;
	public AudioClip drone_sound;
	public AudioClip despawn_sound;

	private LineRenderer laser_renderer;
	public GameObject laser_particle;
	public AudioClip[] laser_hits;

	public float rooftopRadius = 0;
	
	public virtual void Start () {
		gameObject.name = "Gadget_Drone";
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = playerObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
		playerEngine = playerObject.GetComponent(typeof(PlayerController)) as PlayerController;

		if(laserObject) {
			laser_renderer = laserObject.GetComponent(typeof(LineRenderer)) as LineRenderer;
			laserObject.SetActive(false);
		}

		startTime = Time.time;
		spawnFlag = false;

		// The prefab radius is stored before any van change, so HandleRooftopTransition can
		// restore it later.
		rooftopRadius = (gameObject.GetComponent(typeof(SphereCollider)) as SphereCollider).radius;
		GetComponent<AudioSource>().loop = true;
		TSGame.GetInstance().PlaySound(gameObject, drone_sound, false, false, false);

		blink_script = gameObject.GetComponentInChildren(typeof(ColorBlinkScript)) as ColorBlinkScript;

		if(VanController.Instance != null)
			HandleVanTransition();

	}

	/// <summary>
	/// Radius is van_range_modifier times SHELLRAISER_MAX_RANGE, raised by DON_RANGE_MOD for
	/// character 3; a modifier of 1, a range of 10 and a mod of 0.5 give 15.
	/// </summary>
	public virtual void HandleVanTransition() {
		(gameObject.GetComponent(typeof(SphereCollider)) as SphereCollider).radius = 
			PlayerController.Instance.van_range_modifier *
			GameDataManager.Instance().floatConstants["SHELLRAISER_MAX_RANGE"] * 
			(1.0f + ((CharacterSelectScript.Character == 3) ? GameDataManager.Instance().floatConstants["DON_RANGE_MOD"] : 0f));
	}

	public virtual void HandleRooftopTransition() {
		(gameObject.GetComponent(typeof(SphereCollider)) as SphereCollider).radius = rooftopRadius;
	}

	public virtual void SetLevel(int level) {
		current_level = level;

		// Any other level leaves duration unchanged, so level 1 keeps whatever value duration
		// already holds.
		if(current_level == 2) duration = duration_level2;
		if(current_level == 3) duration = duration_level3;
	}

	public virtual void Update () {

		if(spawnFlag == false) {
			ObjectRecycler.Fetch(spawn_effect, droneObject.transform.position, Quaternion.identity);
			spawnFlag = true;
		}

		// Blinking starts five seconds before expiry; with the default 20 seconds it begins after
		// 15.
		if(blink_script && Time.time - startTime > duration - 5f) {
			blink_script.enabled = true;
		}

		if(Time.time - startTime > duration) {
			ObjectRecycler.Fetch(spawn_effect, droneObject.transform.position, Quaternion.identity);
			TSGame.GetInstance().PlaySound(gameObject, despawn_sound, true, false, false);

			// DronePickUpScript objects destroy themselves while gadget_object is set, so clearing
			// it stops that.
			playerScript.gadget_object = null;
			Destroy(gameObject);
		} else {
			// Redraws the beam each frame while it is visible, so it follows the moving enemy.
			if(laserObject.activeInHierarchy)
				DoLaserEffect();
		}

	}

	void OnDestroy() {

	}

	public virtual void OnTriggerEnter(Collider other) {

		if(other.gameObject.CompareTag("Enemy")) {
			// In driving mode only enemies that have a DrivingEnemyController react; any others
			// are ignored.
			if(VanController.Instance != null) {
				DrivingEnemyController driveScript = other.gameObject.GetComponent(typeof(DrivingEnemyController)) as DrivingEnemyController;
				
				if(driveScript != null) {
					enemyObject = other.gameObject;
					driveScript.HitByPlayerShot(50);
					DoLaserEffect();
					GetComponent<AudioSource>().PlayOneShot(laser_sound);			
					// At level 3, each hit also starts a coin multiplier bonus with argument 2.
					if(current_level == 3) playerScript.StartCoinMultiBonus(2);
				}
				
			} else {
				EnemyManager enemyScript = other.gameObject.GetComponent(typeof(EnemyManager)) as EnemyManager;
				// An enemy already marked by hitFlag is skipped, so it is not knocked a second
				// time.
				if(enemyScript.hitFlag == true)
					return;

				enemyObject = other.gameObject;
				playerEngine.use_enemy_physics_hit = true;
				// Turns off the enemy's collider, then applies impulses of 2.5 forward, 1.5 up and
				// 1.5 right, with mass set to 1, to launch the body.
				enemyObject.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
				enemyObject.GetComponent<Rigidbody>().AddForce(transform.forward * 2.5f, ForceMode.Impulse);
				enemyObject.GetComponent<Rigidbody>().AddForce(transform.up * 1.5f, ForceMode.Impulse);
				enemyObject.GetComponent<Rigidbody>().AddForce(transform.right * 1.5f, ForceMode.Impulse);

				enemyObject.GetComponent<Rigidbody>().mass = 1f;

				DoLaserEffect();			
				GetComponent<AudioSource>().PlayOneShot(laser_sound);			
				enemyScript.DoKillReact(laser_hits);
				// Clears the player's enemyObject, which EnemyBulletTrigger sets to the nearest
				// object that is hitting the player.
				playerScript.enemyObject = null;
				if(current_level == 3) playerScript.StartCoinMultiBonus(2);
			}
		}
	}

	public virtual void DoLaserEffect() {
		laserObject.SetActive(true);

		if(laser_renderer) {
			Vector3 start_position = droneObject.transform.position;
			// The start is nudged 0.1 in z and the end raised 0.4 above the enemy's origin before
			// both become the line's endpoints.
			start_position.z += 0.1f;
			Vector3 end_position = enemyObject.transform.position;
			end_position.y += 0.4f;

			ObjectRecycler.Fetch(laser_particle, end_position, Quaternion.identity);					
			laser_renderer.SetPosition(0, start_position);
			laser_renderer.SetPosition(1, end_position);
			
			Vector3 relative_vector = end_position - start_position;
			relative_vector.Normalize();
			
			// Places the laser object 0.2 units along the beam from its start and turns it to face
			// the target.
			laserObject.transform.position = relative_vector * 0.2f + start_position;
			laserObject.transform.LookAt(end_position);
		}
		
		// ResetLaser hides the beam 0.1 seconds after each call.
		Invoke("ResetLaser", 0.1f);
	}

	public virtual void ResetLaser() {
		laserObject.SetActive(false);
	}


	/// <summary>
	/// Reactivates the drone and replays its spawn effect.
	/// </summary>
	public virtual void SpawnDrone() {
		gameObject.SetActive(true);
		ObjectRecycler.Fetch(spawn_effect, droneObject.transform.position, Quaternion.identity);
	}
}
