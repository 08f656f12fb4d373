/*
 * A timed magnet gadget: on Start it records its spawn time, starts its sound looping and, when a
 * van is present, widens its sphere trigger. Each frame, Update compares elapsed time with
 * duration. It enables a child blink effect in the last five seconds, and once time runs out it
 * frees the player's gadget slot and destroys itself. Pick-ups entering the trigger are told to
 * track the player.
 */
using UnityEngine;

[System.Serializable]
public class MagnetManager : MonoBehaviour{
		
		private GameObject playerObject;
		private PlayerDataFunctions playerScript;
		
		// The magnet resembles a SphereCollider
		public SphereCollider collision_object;
		private UpgradeManager upgrade_manager;
		private ColorBlinkScript blink_script;
		/// <summary>
		/// Lifetime in seconds, counted from startTime; SetLevel overwrites it for levels 2 and 3.
		/// </summary>
		public float duration = 20.0f;
		public float duration_level2 = 40.0f;
		public float duration_level3 = 60.0f;
		public int current_level = 1;
		
		public float radius_level2 = 3.0f;
		public float radius_level3 = 5.0f;	
		
		private float startTime;
		
		public GameObject spawn_effect;
		private bool spawnFlag;

		public GameObject marker;
		public Vector3 offset = Vector3.zero;
		
		//magnet sound when picked up
		public AudioClip magnet_sound;
		public AudioClip despawn_sound;

		public float rooftopRadius;
		
		// Use this for initialization
		public virtual void  Start (){
				gameObject.name = "Gadget_Magnet";
				playerObject = PlayerDataFunctions.GetPlayerObject();
				playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));

				startTime = Time.time;
				spawnFlag = false;
				
				// Loop the magnet sound
				GetComponent<AudioSource>().loop = true;				
				TSGame.GetInstance().PlaySound(this.gameObject, magnet_sound, false, false, false);
				blink_script = (ColorBlinkScript)gameObject.GetComponentInChildren(typeof(ColorBlinkScript));
				

				if(VanController.Instance != null)
                {
					HandleVanTransition();
                }
		}

		public virtual void SetLevel(int level)
		{
			current_level = level;
			// Levels other than 2 and 3 change nothing and keep the current radius and duration.
			if(current_level==2)
			{
				collision_object.radius= radius_level2;
				duration = duration_level2;
			}
			else if(current_level==3)
			{
				collision_object.radius = radius_level3;
				duration = duration_level3;
			}
		}

        public virtual void HandleVanTransition()
        {
				SphereCollider sphereCollider = (SphereCollider)gameObject.GetComponent(typeof(SphereCollider));
				// The radius is van_range_modifier times the SHELLRAISER_MAX_RANGE constant,
				// scaled by 1 plus DON_RANGE_MOD only when Character is 3; e.g. 1 × 10 × (1 + 0.5)
				// gives 15, or 10 for any other character.
				sphereCollider.radius = PlayerController.Instance.van_range_modifier * GameDataManager.Instance().floatConstants["SHELLRAISER_MAX_RANGE"] * (1f + (3 != CharacterSelectScript.Character ? 0f : GameDataManager.Instance().floatConstants["DON_RANGE_MOD"]));
		}

        public virtual void HandleRooftopTransition()
        {
			SphereCollider sphereCollider = (SphereCollider)gameObject.GetComponent(typeof(SphereCollider));
			sphereCollider.radius = rooftopRadius;
        }

		// Update is called once per frame
		public virtual void  Update (){
				
				if(spawnFlag == false)
				{
					ObjectRecycler.Fetch(spawn_effect, transform.position, Quaternion.identity);
					spawnFlag = true;
				}
				
				// With duration 20, blinking starts after 15 seconds; duration is read every
				// frame, so a later SetLevel(2) moves this to 35.
				if(blink_script && Time.time - startTime > duration - 5.0f)
				{
					blink_script.enabled = true;					
				}
				
				if(Time.time - startTime > duration)
				{
					ObjectRecycler.Fetch(spawn_effect, transform.position, Quaternion.identity);
					TSGame.GetInstance().PlaySound(this.gameObject, despawn_sound, true, false, false);
					// Clearing the slot stops MagnetPickUpScript objects from destroying
					// themselves each frame.
					playerScript.gadget_object = null;
					Destroy(this.gameObject);
				}
		}
		
		public virtual void OnTriggerEnter(Collider other){
			Debug.Log("MAGNET STUFF : " + other.gameObject.tag + " " + other.gameObject.transform.name);
			if(other.gameObject.CompareTag("PickUp"))
			{
				TimeEnergyManager te = (TimeEnergyManager)other.gameObject.GetComponent(typeof(TimeEnergyManager));
				if(te)
				te.TrackPlayer(true);
				return;
			}
		}
	}
