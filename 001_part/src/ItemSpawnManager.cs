using System;
using UnityEngine;

[Serializable]
public class ItemSpawnManager : MonoBehaviour {
	
	//Storage for the items
	//We will get a random one on Start
	public GameObject[] ItemList;
	public GameObject[] PenaltyList;
		public GameObject[] BonusList;
		
		/// <summary>
		/// Static caches shared by every spawner and filled by whichever spawner first needs them.
		/// </summary>
		[NonSerialized]
		private static GameObject targetPlayer;
		[NonSerialized]
		private static PlayerDataFunctions playerScript;
		[NonSerialized]
		private static EnemyPoolManager enemyPoolScript;
	//Chance for "null"
	public float null_chance = 0;
	public float penalty_chance = 0.5f;
	
	public GameObject item_ref;
	public GameObject bonus_ref;
		
		// Gadget magic :D
		public bool gadget_flag;
		public float hover_level;
		
	private CharacterSelectScript char_select;
	public bool load_on_init;
	private bool hasStarted =false;
	public GameObject FindActiveGadget(GameObject obj)
	{
		return null;
	}
	/**
	 * Method to "revive" when being called by an application or item
	 */
	private void OnEnable()
	{
		// The first OnEnable comes before Start and is skipped. Later re-enables destroy the
		// previous item and bonus and rerun Start.
		if(!hasStarted)
			return;
		if(item_ref != null)
			Destroy(item_ref);
		if(bonus_ref != null)
			Destroy(bonus_ref);
		
		Start();
	}
	// Use this for initialization
	public void Start () {
		hasStarted = true;
		if(targetPlayer == null)
			targetPlayer = PlayerDataFunctions.GetPlayerObject();
		
		if(playerScript == null)
			playerScript = targetPlayer.GetComponent<PlayerDataFunctions>();
		
		if(enemyPoolScript == null)
			enemyPoolScript = EnemyPoolManager.GetInstance();
		
		// A hover_level of 0 means unset and defaults to 2 units above the spawner.
		if(hover_level == 0)
			hover_level = gameObject.transform.position.y+2;
		if(load_on_init)
			SpawnItem();
	}
	
	public void Update () {
		
	}

	public void SpawnItem(){
		if(targetPlayer == null)
			targetPlayer = PlayerDataFunctions.GetPlayerObject();
		
		if(playerScript == null)
			playerScript = targetPlayer.GetComponent<PlayerDataFunctions>();
		
		if(enemyPoolScript == null)
			enemyPoolScript = EnemyPoolManager.GetInstance();
		
		int I;
		I = 0;
		GameObject selected_item = null;
		
		//Check if we have items on our list
		if(ItemList.Length == 0)
			return;
		//Pick a random item from our list
		I = UnityEngine.Random.Range(0,ItemList.Length);
		selected_item = ItemList[I];
		//Set our position
		Vector3 spawnPosition = gameObject.transform.position;
		//Check if we are supposed to waive our penalty chance
		ScoreManager scoreManager = targetPlayer.GetComponent<ScoreManager>();
		float elapsedTime = 0;
		if(scoreManager)
			elapsedTime = targetPlayer.GetComponent<ScoreManager>().ElapsedTime();
		// Stays -1 unless a penalty item was picked. A non-negative value skips the null-chance
		// roll below, so a chosen penalty always spawns.
		float penalty_boss_cooldown = -1; //Quick check to see if we are on boss cooldown
		// Scaled to the 0-10 roll, e.g. a penalty_chance of 0.5 gives 5, so a roll below 5 is a
		// 50% chance.
		float penalty_boss_override = penalty_chance*10;
		// && binds before ||, so penalty rolls happen when bosses have been killed on a non-gadget
		// spawner, or whenever the enemy pool forces penalty spawns.
		if(playerScript.boss_kill_count != 0 && !gadget_flag || (enemyPoolScript != null && enemyPoolScript.use_penalty_spawn))
		{
			penalty_boss_cooldown = UnityEngine.Random.Range(0f, 10f);
			Debug.Log("enemyPoolScript = "+enemyPoolScript+", PenaltyList = "+this.PenaltyList);
			// With use_penalty_spawn set, the roll is ignored and a penalty item is always chosen,
			// as long as PenaltyList is not empty.
			if(enemyPoolScript != null && (penalty_boss_cooldown < penalty_boss_override||enemyPoolScript.use_penalty_spawn) && PenaltyList.Length != 0) 
			{
				selected_item = PenaltyList[UnityEngine.Random.Range(0,PenaltyList.Length)];
			}
			else
				penalty_boss_cooldown = -1;
		}
		
		GameObject item_obj = null;
		
		//We need to check if we want a gadget, the gadget check goes here, we check for gadget null when player is assigned
		if(gadget_flag == true){
			// A gadget spawner spawns nothing while the player already holds a gadget or no
			// CharacterSelect object exists.
			if(playerScript.gadget_object)
				return;
			
			//Null Check
			GameObject obj = ObjectRecycler.GOFind("CharacterSelect");
			if(!obj)
				return;
			
			char_select = obj.GetComponent<CharacterSelectScript>();
			
			//Null Check no sign from gadget it wants to spawn
			selected_item = FindActiveGadget(selected_item);
			if(!selected_item)
				return;
		}
		//If our null chance says we don't spawn then we simply don't spawn
		if(null_chance != 0 && penalty_boss_cooldown < 0)
		{
			// Same scaling as the penalty roll, e.g. a null_chance of 0.2 gives 2, so 20% of
			// spawns are skipped.
			float null_chance_override = null_chance*10;
			float randomNullCheck = UnityEngine.Random.Range(0f, 10f);
			if(randomNullCheck < null_chance_override)
				return;
		}
		
		//Spawn our item based on whether or not it has been pooled
		if(selected_item.CompareTag("Enemy") && enemyPoolScript != null){
			item_obj = enemyPoolScript.LoadEnemy(selected_item.name,spawnPosition,entry_flags);
		}else{
			item_obj = ObjectRecycler.Instantiate(selected_item,spawnPosition,Quaternion.identity);
			item_obj.transform.parent = this.transform;
			item_obj.transform.localRotation = Quaternion.identity;
		}
		
		//Keep a reference to our item
		item_ref = item_obj;
	}
		
		public int[] entry_flags;
		
		public bool wasInBonusMode;
		//Called by application to update our object
		/*
		*		Make an object
		*		all bonus items attach to it
		*       disable the object
		*		turn on and off bonus
		*/
		public void BonusMode(bool inBonus){
			
			// Only a change of state is accepted. Repeating the current state logs an error and
			// returns. wasInBonusMode starts false, so the first call must pass true.
			if(wasInBonusMode == inBonus && inBonus == true
				 || wasInBonusMode == false && inBonus == false
				)
			{
				Debug.LogError("Something has gone horribly wrong!");
				return;
			}
			// Without a spawned item or any bonus entries, the toggle does nothing and
			// wasInBonusMode keeps its old value.
			if(item_ref == null || BonusList.Length == 0 )
				return;
			
			// The normal item is hidden for the duration of bonus mode and shown again when it
			// ends.
			item_ref.SetActive(!inBonus);
			
			//Create our bonus object
			if(bonus_ref == null){
				//And ACTIVATE!
				if(inBonus == true){
					
					// The bonus object is created once, on the first entry into bonus mode, and
					// after that only toggled with SetActive.
					GameObject selected_item = null;
					selected_item = BonusList[UnityEngine.Random.Range(0,BonusList.Length)];
					
					bonus_ref = ObjectRecycler.Instantiate(selected_item,gameObject.transform.position,Quaternion.identity);
					bonus_ref.transform.parent = this.transform;
					bonus_ref.transform.localRotation = Quaternion.identity;
				}
			}
			//simple off on
			if(bonus_ref != null)
				bonus_ref.SetActive(inBonus);
			
			//Save our bonus state
			this.wasInBonusMode = inBonus;
		}
		
	public void Main () {
		
	}
}
