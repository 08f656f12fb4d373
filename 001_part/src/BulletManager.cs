using UnityEngine;

[System.Serializable]
public class BulletManager : MonoBehaviour {
	GameObject playerObject;
	PlayerDataFunctions playerScript;
	SideCam camScript;
	
	//	An array containing each enemy in the chain
	public GameObject[] bullet_enemies;
	
	//	An array containing the enemies used in the finisher
	//	MAKE SURE THEY USE THE SPECIAL ENEMY MANAGER SCRIPT (BTEnemyManager)
	public GameObject[] bullet_finishers;

	public int bullet_event_counter = 1;
	// THIS PASSES THE DATA FROM THE TurtleTimeData.cs to be used at the levels maybe not the best way but its probably fine
	public TT_Event_Data[] turtle_time_data;
	
	// copypasta singleton
	[System.NonSerialized]
	public static BulletManager instance = null;
	
	private string loadedBundle;
	
	
	public void Awake() {
		gameObject.name = "BulletEventManager";
	
		// copypasta singleton
		instance = this;
	}
	
	public static BulletManager GetInstance() {
		return BulletManager.instance;
	}
	
	// Use this for initialization
	public void Start () {
	}
	
	// copypasta singleton
	public void OnDestroy()
	{
		BundleDownloader.ReleaseAssets(loadedBundle);

		// After this, GetInstance returns null until another Awake runs.
		instance = null;
	}

	public void Init()
	{
		// Must disable enemy colliders by default so the player doesn't get hurt out of mode
		Activate(false);
		PlayerManager pm = PlayerManager.GetInstance();
		SOLRALIOUpgradeStoreCharacterMask m = ChallengeManager.Instance().ChallengingCharacter;
		string bundleName = null;
		string levelName = SpawnBuildings.GetInstance().GetLevelName();
	
		// Level names not listed below fall back to the TT1 data.
		string prefix = "TT1";
		switch (levelName)
		{
		case "SOLRALIO_Level1":
			prefix = "TT1";
			break;
		case "SOLRALIO_Level2":
			prefix = "TT2";
			break;
		case "SOLRALIO_Level3":
			prefix = "TT3";
			break;
		}
		
		
		// bundleName stays null for a mask not listed here.
		switch(m)
		{
		case SOLRALIOUpgradeStoreCharacterMask.Leo:
			bundleName = prefix + "_Leo";
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Raph:
			bundleName = prefix + "_Raph";
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Don:
			bundleName = prefix + "_Don";
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Mike:
			bundleName = prefix + "_Mike";
			break;
		case SOLRALIOUpgradeStoreCharacterMask.DogPound:
			bundleName = prefix + "_Dogpound";
			break;
		case SOLRALIOUpgradeStoreCharacterMask.April:
			bundleName = prefix + "_April";
			break;
		case SOLRALIOUpgradeStoreCharacterMask.Casey:
			SOLRALIOCharacterInfo ci = PlayerController.Instance.GetCharacterInfo();
			bundleName = prefix + "_Casey";
			// The Hockey variant needs the skin both owned and equipped. Otherwise it is Baseball,
			// for example "TT1_Casey_Baseball".
			bundleName += (ci.HasItem("WEAPONSKIN_CASEY1") && ci.IsItemEquipped("WEAPONSKIN_CASEY1")) ? "_Hockey": "_Baseball";
			break;
		}
		if (BundleDownloader.UseBundles) {
		// Example: "SOLRALIO_Level2" with Leonardo gives "turtletime/solralio_level2/tt2_leo.assetbundle".
		string bundle = string.Format("turtletime/{0}/{1}.assetbundle", levelName.ToLower(), bundleName.ToLower());
		// Until this callback runs, turtle_time_data and camScript stay unset, and every getter
		// and camera setter below reads them.
		BundleDownloader.LoadBundle(bundle, delegate(string loadedName, AssetBundle assetBundle) {
			// Only the first asset in the bundle is loaded. It must be a prefab that carries a
			// BulletManager with the timing data.
			GameObject go = assetBundle.LoadAsset(assetBundle.GetAllAssetNames()[0]) as GameObject;
			BulletManager mgr = (BulletManager) go.GetComponent(typeof(BulletManager));
			// THIS PASSES THE DATA FROM THE TurtleTimeData.cs to be used at the levels maybe not the best way but its probably fine
			turtle_time_data = mgr.turtle_time_data;

			camScript = (SideCam) Camera.main.GetComponent(typeof(SideCam));
			// The name is kept so OnDestroy can pass it to ReleaseAssets.
			loadedBundle = loadedName;
			BundleDownloader.UnloadBundle(loadedName, false);
		});
		} else {
			GameObject playerObject = null;
			// Example: "{DirName}/TurtleTime/SOLRALIO_Level1/" plus "TT1_Leo".
			string abc = string.Format("{0}/TurtleTime/{1}/", RezPicker.DirName, levelName);
			playerObject = Resources.Load(abc + bundleName) as GameObject;
			BulletManager mgr = (BulletManager) playerObject.GetComponent(typeof(BulletManager));
			// THIS PASSES THE DATA FROM THE TurtleTimeData.cs to be used at the levels maybe not the best way but its probably fine
			turtle_time_data = mgr.turtle_time_data;
	
			camScript = (SideCam) Camera.main.GetComponent(typeof(SideCam));
		}
	}
	
	public void CleanUp()
	{
		// Unity's overloaded null check is false once the component is destroyed, so a repeated
		// call does nothing.
		if (this != null)
			GameObject.Destroy(this.gameObject);
	}

	public void RandomizeEnemyList() {
		RandomizeBuiltinArray(bullet_enemies);
		RandomizeBuiltinArray(bullet_finishers);
	}

	// Update is called once per frame
	public void Update () {
	}
	
	public void Activate(bool flag) {
		// Both arrays must be assigned and hold no null entries.
		for (int i = 0, count = bullet_enemies.Length; i < count; ++i) {
			bullet_enemies[i].SetActive(flag);
		}
		
		for (int i = 0, count = bullet_finishers.Length; i < count; ++i) {
			bullet_finishers[i].SetActive(flag);
		}
	}
	
	public float GetWindowStart(int index) {
		// All the getters read only entry 0 of turtle_time_data. index must be within that entry's
		// arrays.
		return turtle_time_data[0].window_start[index];
	}
	
	public float GetSoundStart(int index) {
		return turtle_time_data[0].sound_start[index];
	}
	
	public AudioClip GetSound(int index) {
		return turtle_time_data[0].sound_segments[index];
	}
	
	public AnimationClip GetEnemyAnims(int index) {
		return turtle_time_data[0].enemy_anims[index];
	}
	
	public AnimationClip[] GetEnemyFinishers() {
		return turtle_time_data[0].enemy_finishers;
	}
	
	public static void RandomizeBuiltinArray(object[] arr) {
		{
			var last = arr.Length-1;
			for (var i = last; i >= 1; --i) {
				// Random.Range with int arguments excludes the upper bound, so j runs from 0 to
				// i-1 and an item is never swapped with itself. With two entries they always trade
				// places, and an array of 0 or 1 entries is left unchanged.
				var j = Random.Range(0, i);
				var item = arr[i];
				arr[i] = arr[j];
				arr[j] = item;
			}
		}
	}
	
	//	CAMERA SETTINGS
	public void SetCameraSegmentSettings(int index) {
		float dist = turtle_time_data[0].camera_settings[index].distance; 
		float height =  turtle_time_data[0].camera_settings[index].height;
		float forward = turtle_time_data[0].camera_settings[index].distance_forward;
		float target = turtle_time_data[0].camera_settings[index].target_forward;
		float dampening = turtle_time_data[0].camera_settings[index].dampening;
	
		camScript.SetCameraSettings(dist, height, forward, target, dampening, false);
	}
	
	public void SetPostSlowCameraSegmentSettings(int index) {
		float dist = turtle_time_data[0].camera_post_slowdown[index].distance; 
		float height =  turtle_time_data[0].camera_post_slowdown[index].height;
		float forward = turtle_time_data[0].camera_post_slowdown[index].distance_forward;
		float target = turtle_time_data[0].camera_post_slowdown[index].target_forward;
		float dampening = turtle_time_data[0].camera_post_slowdown[index].dampening;
		
		camScript.SetCameraSettings(dist, height, forward, target, dampening, false);
	}
	
	public void Main() {
	}
}
