/*
 * Manages the building areas of one level. It keeps pools of pre-placed area objects, chooses
 * which kind comes next, and moves or clones one to a requested spawn point. Awake registers the
 * single static instance. Init must run before SpawnBuilding, because it fetches the player
 * components and the start position used for distance. SpawnBuilding routes each request to one
 * Spawn helper, and the helpers share index, last-used and flag fields across calls. Once the run
 * distance passes a random limit a transition area is returned, and LoadNextLevel cleans up and
 * additively loads the next scene, whose callback destroys this object.
 */
using UnityEngine;

[System.Serializable]
public class SpawnBuildings : MonoBehaviour{

	private GameObject Player;

	private PlayerDataFunctions playerScript;
	private PlayerController playerController;
	private ScoreManager playerScore;
	private Skybox camera_skybox; 

	public GameObject[] EasyAreas;
	public GameObject[] ParkourAreas;
	public GameObject[] ComboAreas;
	public GameObject[] TutorialAreas;
	public GameObject[] GadgetAreas;
	public GameObject TransitionArea;
	public GameObject StartArea;
	private bool gadget_flag;
	
	/// <summary>
	/// Single live instance, set in Awake and cleared in OnDestroy; the static methods return or
	/// check it.
	/// </summary>
	static SpawnBuildings instance;
	/// <summary>
	/// Static, so it survives the scene change and Start can unload the previous level's bundle.
	/// </summary>
	static string prevLevelName;
	
	int RandomBuilding ;
	public int Difficulty ;
	int LastRandomBuilding; 
	int parkour_count;
	int combo_count;
	
	/// <summary>
	/// When override_index is 0 or more, override_type picks the area kind in SpawnBuilding (0
	/// easy, 1 parkour, 2 combo) and override_index picks the exact array slot; -1 keeps the normal
	/// selection.
	/// </summary>
	public int override_type = -1;
	public int override_index = -1; 

	int parkour_index;
	int combo_index;
	int easy_index;
	int tutorial_index;
	int gadget_index;
	GameObject last_parkour;
	GameObject last_combo;
	GameObject last_easy;
	
	public bool boss_flag;
	bool boss_spawned = false;
	
	bool hasSpawnedTransitionArea = false;
	/// <summary>
	/// Set by the first non-tutorial spawn, which also moves the distance origin to the player, so
	/// tutorial rooftops do not count toward the level change.
	/// </summary>
	bool hasSpawnedNonTutorialBuilding = false; 
	
	GameObject new_building_manager;
	GameObject new_skyline;
	GameObject new_bullet_manager;
	GameObject new_enemy_pool_manager;

	bool level_loaded;
	public float level_load_timer = 120f;
	/// <summary>
	/// One-based position in level_list: GetLevelName reads entry level_load_count - 1 and
	/// LoadNextLevel loads entry level_load_count.
	/// </summary>
	public int level_load_count = 1;
	public bool level_load_flag;
	public string[] level_list;
	private float level_load_display_timer = 3;
	private float start_timer;
	float ourPlayerStartPosition;
	GameObject building;
	private GameObject lastComboBuilding;
	public string skybox;
	public string skyboxName;
	public Color lighting_color;
	
	public bool tutorial_finished;
	public bool force_tutorial;

	//begin spawn-limiting vars
	public float difficulty_distance_limit = 500.0f;
	/// <summary>
	/// The inspector value is replaced in Start by a random distance between the min and max
	/// rooftop run constants.
	/// </summary>
	[SerializeField]
	private float distanceBeforeChangeLevel = 200;
    //end spawn-limiting vars

	private PlayerDataFunctions playerData;

	// Use this for initialization
	public void Awake()
	{
		this.gameObject.name = "BuildingManager"; 
		instance = this; 
	}

	public static void UnloadLevels()
	{
		// Cleared before the instance check, so a later Start never unloads a bundle, even when no
		// manager exists.
		prevLevelName = null;
		
		if(instance == null)
			return;
		// Unloads every bundle in the list, not just the current level's.
		foreach(string levelName in instance.level_list)
		{
			BundleDownloader.UnloadSceneBundle(levelName, true);
		}
	}

	public void Start()
	{
		AchievementManager.Instance().Notify(AchievementTypes.Distance, "enterZonesR");
		AchievementManager.Instance().Notify(AchievementTypes.Distance, "travelToZone");

		if( ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.April )
		{
			AchievementManager.Instance().Notify(AchievementTypes.Distance, "travelZonesApril");
		}

		// The tutorial HUD stays off only for players with at least one run and the tutorial
		// option not set to 1.
		if( SaveDataManager.Instance.GetSavedInt("Run Count") > 0 && SaveDataManager.Instance.GetSavedInt("Options_Tutorial_On") != 1)
		{
			CombatHUD.Instance().InTutorial(false);
		}
		else
		{
        	CombatHUD.Instance().InTutorial(true);
		}

		// The skybox material comes from a low- or high-resolution folder chosen by RezPicker, and
		// the same material goes to the render settings and to the side camera's Skybox.
		string materialsPath = "Materials/" + (RezPicker.IsLowRez ? "_lowrez/" : "_hirez/");
		Material skyBox = (Material)Resources.Load(materialsPath + skyboxName);
		
		camera_skybox = SideCam.GetInstance().gameObject.GetComponent(typeof(Skybox)) as Skybox;
		
		RenderSettings.skybox = skyBox;
		camera_skybox.material = skyBox;

		// Only a different previous level is unloaded, so reloading the same level keeps its
		// bundle.
		if(!string.IsNullOrEmpty(prevLevelName) && prevLevelName != GetLevelName())
			BundleDownloader.UnloadSceneBundle(prevLevelName, true);
		distanceBeforeChangeLevel = Random.Range(GameDataManager.Instance().floatConstants["MIN_ROOFTOP_RUN_DISTANCE"], GameDataManager.Instance().floatConstants["MAX_ROOFTOP_RUN_DISTANCE"]);
		prevLevelName = GetLevelName();

		playerData = this.gameObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
	}


	public void OnDestroy()
	{
		instance = null;
	}
	
	public static SpawnBuildings GetInstance()
	{
		return instance;
	}
	
	public string GetLevelName()
	{
		// With level_load_count 1 this returns level_list[0].
		return level_list[level_load_count - 1];
	}
	
	public void Init()
	{
		Player = PlayerDataFunctions.GetPlayerObject();
		
		playerScript = Player.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
		playerController = Player.GetComponent(typeof(PlayerController)) as PlayerController;
		playerScore = Player.GetComponent(typeof(ScoreManager)) as ScoreManager;

		Difficulty = 2;
		
		LastRandomBuilding = -1; 

		// With an override the arrays keep their inspector order, so override_index names a known
		// area.
		if(override_index < 0)
		{
			RandomizeBuiltinArray(ParkourAreas);
			RandomizeBuiltinArray(ComboAreas);
			RandomizeBuiltinArray(EasyAreas);
		}
		parkour_index = 0;
		combo_index = 0;
		
		last_parkour = null;
		last_combo = null;
		
		gadget_flag = false;

		//reset tutorial flag
		force_tutorial = SaveDataManager.Instance.GetSavedInt("Options_Tutorial_On") == 1;
		
		SOLRALIOAchievements achievement_script = SOLRALIOAchievements.GetInstance();
		
		if(achievement_script != null)
		{
			achievement_script.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_ENTERALLZONES.ToString(),1);
		}
		
		updatePlayerStartPosition();
	}
	
	public void updatePlayerStartPosition()
	{
		// Only z is stored, so distance is measured along the run direction alone.
		ourPlayerStartPosition = Player.transform.position.z;
	}
	
	public float getDistanceInLevel()
	{
		// Example: start z 100 and player z 350 give 250; with distanceBeforeChangeLevel 200, the
		// next SpawnBuilding returns the transition area.
		return Player.transform.position.z - ourPlayerStartPosition;
	}
	
	public void movePlayerStartPosition(float delta)
	{
		// Adding delta lowers the measured distance by the same amount: an origin of 100 moved by
		// 50 turns a reading of 250 into 200.
		ourPlayerStartPosition += delta;
	}

	public void AsyncLevelLoadCallback()
	{
		// Runs when the additive load started in LoadNextLevel finishes; the HUD tutorial state
		// then follows LevelGenerator's driving-tutorial check.
		level_loaded = true;
		AchievementManager.Instance().Notify(AchievementTypes.Distance, "enterZonesS");
		AchievementManager.Instance().Notify(AchievementTypes.Distance, "travelToZone");
		
		if( ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.April )
		{
			AchievementManager.Instance().Notify(AchievementTypes.Distance, "travelZonesApril");
		}
		
		if(LevelGenerator.instance != null && LevelGenerator.instance.NeedsDrivingTutorial())
		{
			CombatHUD.Instance().InTutorial(true);
		}
		else
		{         
			CombatHUD.Instance().InTutorial(false);
		}

		// Destroying this object also runs OnDestroy, which clears the static instance.
		GameObject.Destroy(this.gameObject);
	}
	
	public void DeactivateBuildings()
	{
		int i = 0;

		for(i = 0; i < EasyAreas.Length; i++)
		{
			EasyAreas[i].SetActive(false);
		}
		
		for(i = 0; i < ParkourAreas.Length; i++)
		{
			ParkourAreas[i].SetActive(false);
		}
		
		for(i = 0; i < ComboAreas.Length; i++)
		{
			ComboAreas[i].SetActive(false);
		}
		
		for(i = 0; i < GadgetAreas.Length; i++)
		{
			GadgetAreas[i].SetActive(false);
		}
		
		for(i = 0; i < TutorialAreas.Length; i++)
		{
			TutorialAreas[i].SetActive(false);
		}
	}
	
	public void SwitchLevels()
	{
		SpawnBuildings building_script = GetInstance();
		// lighting_color is read from the registered instance, which need not be this one, and is
		// applied to the object named Scene_Light.
		Light light = (Light)ObjectRecycler.GOFind("Scene_Light").GetComponent(typeof(Light));
		light.color = building_script.lighting_color;
		
		SOLRALIOAchievements achievement_script = SOLRALIOAchievements.GetInstance();
		
		if(achievement_script != null)
		{
			achievement_script.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_ENTERALLZONES.ToString(),level_load_count);
			achievement_script.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_AROUNDTHEBLOCK.ToString(),1);
			achievement_script.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_AROUNDNEWYORK.ToString(),1);
			achievement_script.IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_GRANDTOUR.ToString(),1);
		
			if(playerController != null)
			{
				SOLRALIOCharacterInfo characterInfo = playerController.GetCharacterInfo();
		
				if(characterInfo != null && characterInfo.characterMask == SOLRALIOUpgradeStoreCharacterMask.April)
				{
					// Progress cycles with the level count: 1 gives 1 + 2 = 3, 2 gives 1 + 0 = 1,
					// and 3 gives 1 + 1 = 2.
					achievement_script.UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_CUTEBUTDANGEROUS.ToString(),1 + ((level_load_count + 1)% 3 ));
				}
			}
		}
	}
	
	public static void RandomizeBuiltinArray(object[] arr)
	{	
		// Shuffles in place from the end. Random.Range with int arguments excludes the upper
		// bound, so slot i always swaps with a strictly earlier slot. Example with 3 items: slot 2
		// swaps with 0 or 1, then slot 1 swaps with 0.
		for (int i = arr.Length-1; i > 0; i--)
		{
			int j = Random.Range(0, i);
			object tmp = arr[i];
			arr[i] = arr[j];
			arr[j] = tmp;
		}
	}

	GameObject SpawnTutorial(Vector3 spawnPoint, int RandomBuilding)
	{
		// Tutorial areas use no z offset; Difficulty stays 0 until another helper sets it.
		this.Difficulty = 0;
		
		// With no tutorial areas, the tutorial is marked done and a parkour area is spawned
		// instead.
		if ((TutorialAreas == null) || (TutorialAreas.Length == 0))
		{
			tutorial_finished = true;
			return SpawnParkour(spawnPoint, RandomBuilding);
		}
		
		if (TutorialAreas.Length == 1)
			this.tutorial_index = 0;
		
		if( override_index >= 0 )
		{
			this.tutorial_index = override_index; 
			// Override spawns clone the prefab and mark the copy with SetClone, leaving the pooled
			// original in place; the normal path reuses the pooled object through LoadBuilding.
			building = ObjectRecycler.Instantiate(TutorialAreas[tutorial_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty), this.transform.rotation) as GameObject;
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).SetClone(true);
		}
		else
		{
			building = LoadBuilding(TutorialAreas[tutorial_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty));
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
		}
		this.tutorial_index++;
		// After the last tutorial area the option is saved as 0, so Init leaves force_tutorial off
		// next time.
		if (this.tutorial_index == TutorialAreas.Length)
		{
			tutorial_finished = true;
			SaveDataManager.Instance.SetSavedInt("Options_Tutorial_On", 0);
		}
		
		return building;
	}

	GameObject SpawnEasy(Vector3 spawnPoint, int RandomBuilding)
	{		
		this.Difficulty = 2;
		
		if ((EasyAreas == null) || (EasyAreas.Length == 0))
			return SpawnParkour(spawnPoint, override_index);

		if (EasyAreas.Length == 1)
			this.easy_index = 0;
		if( override_index >= 0)
		{
			this.easy_index = override_index; 
			building = ObjectRecycler.Instantiate(EasyAreas[easy_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty), this.transform.rotation) as GameObject;
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).SetClone(true);
		}
		else
		{
			building = LoadBuilding(EasyAreas[easy_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty));
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
		}

		last_easy = EasyAreas[easy_index];
		this.easy_index++;

		// Once every easy area has been used, the pool is reshuffled and the index restarts at 0.
		if (this.easy_index == EasyAreas.Length)
		{
			this.easy_index = 0;
			RandomizeBuiltinArray(EasyAreas);
			// After the reshuffle, areas equal to the last one or still active are skipped so the
			// same object is not moved while in use; the search stops after one pass if every area
			// is active or there is only one area.
			int easy_tries = 0;
			while( (last_easy == EasyAreas[easy_index] || EasyAreas[easy_index].activeInHierarchy) && easy_tries++ < EasyAreas.Length)
			{
				easy_index++;
				if(easy_index >= EasyAreas.Length)
					easy_index = 0;
			}
		}
		Debug.Log("returning: " + building);
		return building; 	
	}

	GameObject SpawnParkour(Vector3 spawnPoint, int RandomBuilding)
	{		
		this.Difficulty = 2;
		
		if (ParkourAreas == null)
			return null;
		
		if (ParkourAreas.Length == 1)
			this.parkour_index = 0;

		if( override_index >= 0)
		{
			this.parkour_index = override_index; 
			building = ObjectRecycler.Instantiate(ParkourAreas[parkour_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty), this.transform.rotation) as GameObject;
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).SetClone(true);
		}
		else
		{
			building = LoadBuilding(ParkourAreas[parkour_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty));
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
		}
		last_parkour = ParkourAreas[parkour_index];
		this.parkour_index++;

		if (this.parkour_index == ParkourAreas.Length)
		{
			this.parkour_index = 0;
			RandomizeBuiltinArray(ParkourAreas);

			// Same skip as for easy areas, so this loop also stops after one pass when every parkour
			// area is active or there is only one.
			int parkour_tries = 0;
			while( (last_parkour == ParkourAreas[parkour_index] || ParkourAreas[parkour_index].activeInHierarchy) && parkour_tries++ < ParkourAreas.Length)
			{
				parkour_index++;
				if(parkour_index >= ParkourAreas.Length)
					parkour_index = 0;
			}
		}
		
		return building; 	
	}
	
	GameObject SpawnCombo(Vector3 spawnPoint, int RandomBuilding)
	{
		// Combo areas are always cloned through ObjectRecycler.Instantiate and SetClone in both
		// branches, and the copy is activated below; the z offset is whatever Difficulty the
		// previous helper left.
		if (ComboAreas == null)
			return null;
		
		if(ComboAreas.Length == 1)
			this.combo_index = 0;
		
		if( override_index >= 0 )
		{
			this.combo_index = override_index; 
			building = ObjectRecycler.Instantiate(ComboAreas[combo_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty), this.transform.rotation) as GameObject;
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).SetClone(true);
		}
		else
		{
			building = ObjectRecycler.Instantiate(ComboAreas[combo_index], new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty), this.transform.rotation) as GameObject;
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).SetClone(true);
		}

		last_combo = ComboAreas[combo_index];
		this.combo_index++;

		if (this.combo_index == ComboAreas.Length)
		{
			this.combo_index = 0;
			RandomizeBuiltinArray(ComboAreas);
			
			// Only the first slot is checked against the combo just used, with a single step and
			// no test for active areas.
			if( last_combo == ComboAreas[combo_index])
				combo_index++;
		}

		// Kept so CleanUp can destroy this clone.
		lastComboBuilding = building;
		building.SetActive(true);
		return building; 	
	}
	
	public void unsetHasSpawnedTransitionArea()
	{
		hasSpawnedTransitionArea = false;
	}
	
	GameObject SpawnTransition(Vector3 spawnPoint)
	{
		// Returns null on every call after the first, until unsetHasSpawnedTransitionArea resets
		// the flag.
		if(hasSpawnedTransitionArea)
			return null;

		//make sure the area exists
		if (TransitionArea == null)
			return SpawnParkour(spawnPoint, override_index);
		
		hasSpawnedTransitionArea = true;
		building = LoadBuilding(TransitionArea, new Vector3(spawnPoint.x, spawnPoint.y, spawnPoint.z + this.Difficulty));

		return building;
	}
	
	public GameObject SpawnGadget(Vector3 spawnPoint, int RandomBuilding)
	{
		if (GadgetAreas == null)
			return null;
		
		if(GadgetAreas.Length == 1)
			this.gadget_index = 0;
		
		if( override_index >= 0 )
		{
			this.gadget_index = override_index; 
			// Gadget areas are placed exactly at spawnPoint, with no Difficulty offset.
			building = ObjectRecycler.Instantiate(GadgetAreas[gadget_index], spawnPoint, this.transform.rotation) as GameObject;
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).SetClone(true);
		}
		else
		{ 
			building = LoadBuilding(GadgetAreas[gadget_index], spawnPoint);
			((BuildingManager)building.GetComponent(typeof(BuildingManager))).LoadItems();
		}
			

		// In a boss level, the gadget area's trigger hides the gadget buttons.
		if (boss_flag)
			((BuildingSpawnTrigger)((BuildingManager)building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).display_gadget_buttons = false;

		this.gadget_index++;

		// The gadget index wraps without a reshuffle, so gadgets cycle in their current array
		// order.
		if (this.gadget_index == GadgetAreas.Length)
			this.gadget_index = 0;

		// Blocks further gadgets in SpawnBuilding until SetGadgetSpawnFlag(false) is called.
		gadget_flag = true;

		return building; 	
	}

	public GameObject SpawnBuilding(Vector3 spawnPoint, bool force_parkour, bool force_connect, bool force_transtition)
	{
		float distance_in_level = getDistanceInLevel();
		
		// A transition can only happen outside a forced, unfinished tutorial, and when it applies
		// it wins over every other choice.
		if(!force_tutorial || tutorial_finished)
		{
			if(distance_in_level > this.distanceBeforeChangeLevel || force_transtition)
			{
				//the homestretch
				return SpawnTransition(spawnPoint);
			}
		}
		
		float time = playerScore.ElapsedTime();
		
		// The remaining checks run in a fixed priority: override types, turtle time, tutorial, one
		// gadget, the boss once, then easy or parkour by total distance.
		if (override_index >= 0 && override_type == 0) 
		{
			
			// Each non-tutorial branch resets the distance origin on its first use, so the
			// change-level distance counts from the first real building.
			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			
			return SpawnEasy(spawnPoint, override_index);
		}
		
		if(override_index >= 0 && override_type == 1)
		{
			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			
			return SpawnParkour(spawnPoint, override_index);
		}

		if(override_index >= 0 && override_type == 2)
		{
			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			
			return SpawnCombo(spawnPoint, override_index);
		}

		// When CheckTurtleTime is true and neither parkour nor a connector is forced, a combo area
		// is spawned and parkour_count drops by 2, floored at 0.
		if(playerScript.CheckTurtleTime() && !force_parkour && !force_connect) 
		{
			RandomBuilding = Random.Range(0, ComboAreas.Length);
			parkour_count = parkour_count - 2;
			if(parkour_count < 0) 
				parkour_count = 0;

			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			
			return SpawnCombo(spawnPoint, override_index); 
		}
		
		int run_count = SaveDataManager.Instance.GetSavedInt("Run Count");
		//show tutorial stuff
        if(!tutorial_finished && (run_count <= 0 || (force_tutorial && !tutorial_finished)))
		{
			return SpawnTutorial(spawnPoint, override_index);
		}
		
		//show gadget, then boss stuff
		if(!gadget_flag) 
		{
			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			
			return SpawnGadget(spawnPoint, override_index);
		}	
		else if(this.boss_flag && !this.boss_spawned) 
		{
			BossEventManager bossEventManager = BossEventManager.GetInstance();
			// Returns null either way. Without a BossEventManager, boss_spawned stays false, so
			// the boss branch is tried again on the next call.
			if (bossEventManager)
			{
				bossEventManager.SpawnBossAreas(spawnPoint);
				this.boss_spawned = true; 
			}
			return null;
		} 
		//random assortment
		else if (DistanceTraveledScript.Distance < this.difficulty_distance_limit)
		{ 
			//show easy area
			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			return SpawnEasy(spawnPoint, override_index);		
		
		}
		else 
		{
			//otherwise show a parkour; 
			if(!hasSpawnedNonTutorialBuilding ) 
			{
				hasSpawnedNonTutorialBuilding = true;
				updatePlayerStartPosition();
			}
			return SpawnParkour(spawnPoint, override_index); 
		}
	}

	public void CleanUp()
	{
		// Added because it was getting called twice by mulitple scripts in the Player ... 
		if(this == null)
			return;

		foreach(GameObject area in EasyAreas)
		{
			UnityEngine.Object.Destroy(area);
		}
		this.EasyAreas = null; 
		
		foreach(GameObject area in ParkourAreas)
		{
			UnityEngine.Object.Destroy(area);
		}
		this.ParkourAreas = null; 
		
		foreach(GameObject area in this.ComboAreas)
		{
			UnityEngine.Object.Destroy(area);
		}
		this.ComboAreas = null; 
		
		foreach(GameObject area in this.TutorialAreas)
		{
			UnityEngine.Object.Destroy(area);
		}
		this.TutorialAreas = null; 
		
		foreach(GameObject area in this.GadgetAreas)
		{
			UnityEngine.Object.Destroy(area);
		}
		if(StartArea != null)
			GameObject.Destroy(StartArea);
		//need to destroy these to avoid double combo spawns
		if(lastComboBuilding != null)
			GameObject.Destroy(lastComboBuilding);
		this.GadgetAreas = null; 
	}
	
	public void DisableAllBuildings()
	{
		// Unlike DeactivateBuildings, this also hides StartArea.
		foreach(GameObject area in EasyAreas)
		{
			area.active = false;
		}
		foreach(GameObject area in ParkourAreas)
		{
			area.active = false;
		}
		foreach(GameObject area in ComboAreas)
		{
			area.active = false;
		}
		foreach(GameObject area in TutorialAreas)
		{
			area.active = false;
		}
		foreach(GameObject area in GadgetAreas)
		{
			area.active = false;
		}
		
		if(StartArea)
			StartArea.active = false;
	}
	
	public void getReadyToLoadNextLevel()
	{
		// Same cleanup as LoadNextLevel, without starting a load.
		BulletManager.GetInstance().CleanUp();

		EnemyPoolManager.GetInstance().CleanUp();
		SkylineManager.GetInstance().CleanUp();
		
		CleanUp();
	}
	
	public void LoadNextLevel()
	{	
		BulletManager.GetInstance().CleanUp();

		EnemyPoolManager.GetInstance().CleanUp();
		SkylineManager.GetInstance().CleanUp();

		CleanUp();

		Debug.Log("this = " + this);

		//start a co-routine to download the next level and send ourselves
		//another message when its been downloaded
		StartCoroutine(RezPicker.LoadLevelAdditiveCoroutine(level_list[level_load_count], AsyncLevelLoadCallback, true));
		
		// Cleared after the coroutine starts; AsyncLevelLoadCallback sets it to true once the next
		// entry in level_list has loaded.
		level_loaded = false;
		// Recording the load start lets CheckTimer report true once level_load_display_timer (3 s)
		// has passed.
		start_timer = Time.time;
	}
	
	public void StartTimer()
	{
		start_timer = Time.time;
	}
	
	public bool CheckTimer()
	{
		return (Time.time - start_timer > this.level_load_display_timer);
	}
	
	public bool CheckLoadLevel()
	{
		return level_loaded;
	}
	
	public GameObject LoadBuilding(GameObject target_building, Vector3 target_pos)
	{
		// The pooled object itself is moved and activated, so one area can stand at only one spot
		// at a time; clearing triggerFlag lets its spawn trigger fire again.
		target_building.transform.position = target_pos; 
		target_building.SetActive(true);
		((BuildingSpawnTrigger)((BuildingManager)target_building.GetComponent(typeof(BuildingManager))).trigger.GetComponent(typeof(BuildingSpawnTrigger))).triggerFlag = false;
		return target_building;
	}
	
	public bool CheckLastLevel()
	{
		// True once level_load_count reaches the list length, for example a count of 3 with three
		// levels, when level_list[level_load_count] has no next entry.
		return (level_load_count >= level_list.Length) ? true : false;
	}
	
	public void SetGadgetSpawnFlag(bool flag)
	{
		gadget_flag = flag;
	}
}
