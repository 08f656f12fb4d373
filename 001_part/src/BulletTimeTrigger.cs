/*
 * Runs a timed enemy sequence that starts when the player walks into this trigger. Start pulls
 * shuffled chain and finisher enemies from the BulletManager singleton, caches their EnemyManager
 * scripts and disables their colliders. On entry the trigger registers itself with the player's
 * PlayerDataFunctions, switches the player to bullet speed and idles every enemy, then through two
 * Invoke delays restores normal time and sets bt_phase to -1. StartEnemy, StartEnemyFinisher and
 * DoEnemyFail then act on the enemy for a given phase. The BulletManager instance must already
 * exist and supply at least five chain enemies and six finishers.
 */
using UnityEngine;

[System.Serializable]
public class BulletTimeTrigger : MonoBehaviour {
	SideCam camScript;
	
	public GameObject enemy_1, enemy_2, enemy_3, enemy_4, enemy_5;
	public GameObject[] finisher_enemies;
	
	//	FIRST PHASE IS -1 WINDOW
	//	SECOND IS 0 WINDOW
	//	ETC
	public int bt_phase = 0;
	public int bt_state = 0;
	
	GameObject playerObject;
	PlayerDataFunctions playerScript;
	
	public BulletManager bt_manager_script;

    public EnemyManager enemyScript_1;
    public EnemyManager enemyScript_2;
    public EnemyManager enemyScript_3;
    public EnemyManager enemyScript_4;
    public EnemyManager enemyScript_5;
    public EnemyManager enemyScript_6;
    public EnemyManager enemyScript_7;
    public EnemyManager enemyScript_8;
    public EnemyManager enemyScript_9;
    public EnemyManager enemyScript_10;
    public EnemyManager enemyScript_11;
    
	public void Start()
    {
		camScript = Camera.main.GetComponent(typeof(SideCam)) as SideCam;
		
        // Must disable enemy colliders by default so the player doesn't get hurt out of mode
        
		
		bt_phase = 0;
		bt_state = 0;
		
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions) playerObject.GetComponent(typeof(PlayerDataFunctions));
		
		playerScript.RandomizeBulletAnims();
		
		LoadEnemies();
		
		//	MAIN ENEMIES
		//	1
		enemyScript_1 = (EnemyManager) enemy_1.GetComponent(typeof(EnemyManager));
		// GetComponent<Rigidbody>() requires each enemy to carry a Rigidbody, and the collider is
		// then looked up on that same object.
		enemy_1.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	2
		enemyScript_2 = (EnemyManager) enemy_2.GetComponent(typeof(EnemyManager));
		enemy_2.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	3
		enemyScript_3 = (EnemyManager) enemy_3.GetComponent(typeof(EnemyManager));
		enemy_3.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	4
		enemyScript_4 = (EnemyManager) enemy_4.GetComponent(typeof(EnemyManager));
		enemy_4.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	5
		enemyScript_5 = (EnemyManager) enemy_5.GetComponent(typeof(EnemyManager));
		enemy_5.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		
		//	FINISHER ENEMIES
		//	6
		enemyScript_6 = (EnemyManager) finisher_enemies[0].GetComponent(typeof(EnemyManager));
		finisher_enemies[0].GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	7
		enemyScript_7 = (EnemyManager) finisher_enemies[1].GetComponent(typeof(EnemyManager));
		finisher_enemies[1].GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	8
		enemyScript_8 = (EnemyManager) finisher_enemies[2].GetComponent(typeof(EnemyManager));
		finisher_enemies[2].GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	9
		enemyScript_9 = (EnemyManager) finisher_enemies[3].GetComponent(typeof(EnemyManager));
		finisher_enemies[3].GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	10
		enemyScript_10 = (EnemyManager) finisher_enemies[4].GetComponent(typeof(EnemyManager));
		finisher_enemies[4].GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		//	11
		enemyScript_11 = (EnemyManager) finisher_enemies[5].GetComponent(typeof(EnemyManager));
		finisher_enemies[5].GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
}

	
	/// <summary>
	/// Must run before the script lookups in Start, since it fills enemy_1 to enemy_5 and
	/// finisher_enemies. Activate(true) re-enables the objects that BulletManager.Init switched
	/// off.
	/// </summary>
	public void LoadEnemies()
	{
		bt_manager_script = BulletManager.GetInstance();
		bt_manager_script.Activate(true);
		
		// Shuffles both manager arrays in place, with each slot swapping with a strictly earlier
		// index, so the five chain enemies are a random ordering rather than a fixed one.
		bt_manager_script.RandomizeEnemyList();
		
		enemy_1 = bt_manager_script.bullet_enemies[0];
	
		enemy_2 = bt_manager_script.bullet_enemies[1];
		
		enemy_3 = bt_manager_script.bullet_enemies[2];
		
		enemy_4 = bt_manager_script.bullet_enemies[3];
	
		enemy_5 = bt_manager_script.bullet_enemies[4];
		
		// This copies the array reference, not the elements, so later changes such as
		// HideBulletFinishers act on the manager's own objects.
		finisher_enemies = bt_manager_script.bullet_finishers;
	}
	
	public void InitEnemies()
	{
		//	1
		enemyScript_1.PlayIdle();
		//	2
		enemyScript_2.PlayIdle();
		//	3
		enemyScript_3.PlayIdle();
		//	4
		enemyScript_4.PlayIdle();
		//	5
		enemyScript_5.PlayIdle();
		//	6
		enemyScript_6.PlayIdle();
		//	7
		enemyScript_7.PlayIdle();
		//	8
		enemyScript_8.PlayIdle();
		//	9
		enemyScript_9.PlayIdle();
		//	10
		enemyScript_10.PlayIdle();
		//	11
		enemyScript_11.PlayIdle();
	}

	// Update is called once per frame
	public void Update () {
	}

	public void OnTriggerEnter(Collider other)
	{
		// Only the object tagged Player starts the sequence; any other collider is ignored.
		if (other.gameObject.CompareTag("Player"))
		{
			// Gives the player script a reference back to this trigger so it can call the phase
			// methods during the sequence.
			playerScript.bt_script = this;
			playerScript.bullet_flag = true;
			playerScript.UseBulletSpeed(true);
			
			PlayerDataFunctions.attackFlag = true;

			InitEnemies();
			// StartWindow then schedules StartPlayer, so normal speed resumes 0.6 seconds of game
			// time after entry: 0.1 plus 0.5.
			Invoke("StartWindow", 0.1f);
			
			// Camera segment 0 is applied at entry, before any phase begins.
			bt_manager_script.SetCameraSegmentSettings(0);
		}
	}
	
	public void StartWindow()
	{
		Invoke("StartPlayer", 0.5f);
	}
	
	public void StartPlayer()
	{
		playerScript.UseBulletSpeed(false);
		playerObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		// Resets the global time scale for the whole game, not only for this sequence.
		Time.timeScale = 1.0f;
		// -1 marks the first window, matching the phase comment on bt_phase.
		bt_phase = -1;
		playerScript.NextBulletAnim();
	}
	public void StartEnemyFinisher()
	{
		AnimationClip anim = null;
		// The loop length comes from the finisher animation clips, so finisher_enemies must have
		// at least as many entries as there are clips.
		for (int i = 0, count = bt_manager_script.GetEnemyFinishers().Length; i < count; ++i)
		{
			// Taken together, these three lines place each finisher exactly at the player's
			// position.
			finisher_enemies[i].transform.position = playerObject.transform.position;
			Vector3 pos = finisher_enemies[i].transform.position;
			pos.z = playerObject.transform.position.z;
			finisher_enemies[i].transform.position = pos;
			
			anim = bt_manager_script.GetEnemyFinishers()[i];
			((BTEnemyManager) finisher_enemies[i].GetComponent(typeof(BTEnemyManager))).BulletStart(anim);
		}
	}
	
	/// <summary>
	/// Applies the same speed to all eleven enemies, both chain and finisher.
	/// </summary>
	public void SetAnimSpeed(float speed)
	{
		enemyScript_1.SetBTAnimSpeed(speed);
		enemyScript_2.SetBTAnimSpeed(speed);
		enemyScript_3.SetBTAnimSpeed(speed);
		enemyScript_4.SetBTAnimSpeed(speed);
		enemyScript_5.SetBTAnimSpeed(speed);
		enemyScript_6.SetBTAnimSpeed(speed);
		enemyScript_7.SetBTAnimSpeed(speed);
		enemyScript_8.SetBTAnimSpeed(speed);
		enemyScript_9.SetBTAnimSpeed(speed);
		enemyScript_10.SetBTAnimSpeed(speed);
		enemyScript_11.SetBTAnimSpeed(speed);
	}
	
	
	//	INDEX IS USED TO GET ANIMATION AND ENEMY
	public void StartEnemy(int phase)
	{
		// The clip is fetched before the phase check, so the phase must be a valid index into the
		// animation data. Phases 0 to 4 each move one chain enemy and start it, and any other
		// phase does nothing further.
		AnimationClip anim = bt_manager_script.GetEnemyAnims(phase);
		Vector3 pos;
		
		if (phase == 0)
		{
			enemy_1.transform.position = playerObject.transform.position;
			pos = enemy_1.transform.position;
			pos.z = playerObject.transform.position.z;
			enemy_1.transform.position = pos;
			((BTEnemyManager) enemy_1.GetComponent(typeof(BTEnemyManager))).BulletStart(anim);

			// Velocity is cleared after BulletStart so the enemy begins its animation from rest at
			// the player's position.
			enemy_1.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		else if (phase == 1)
		{
			enemy_2.transform.position = playerObject.transform.position;
			pos = enemy_2.transform.position;
			pos.z = playerObject.transform.position.z;
			enemy_2.transform.position = pos;
			((BTEnemyManager) enemy_2.GetComponent(typeof(BTEnemyManager))).BulletStart(anim);

			enemy_2.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		else if (phase == 2)
		{
			enemy_3.transform.position = playerObject.transform.position;
			pos = enemy_3.transform.position;
			pos.z = playerObject.transform.position.z;
			enemy_3.transform.position = pos;
			((BTEnemyManager) enemy_3.GetComponent(typeof(BTEnemyManager))).BulletStart(anim);
	
			enemy_3.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		else if (phase == 3)
		{
			enemy_4.transform.position = playerObject.transform.position;
			pos = enemy_4.transform.position;
			pos.z = playerObject.transform.position.z;
			enemy_4.transform.position = pos;
			((BTEnemyManager) enemy_4.GetComponent(typeof(BTEnemyManager))).BulletStart(anim);
			enemy_4.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		else if (phase == 4)
		{
			enemy_5.transform.position = playerObject.transform.position;
			pos = enemy_5.transform.position;
			pos.z = playerObject.transform.position.z;
			enemy_5.transform.position = pos;
			((BTEnemyManager) enemy_5.GetComponent(typeof(BTEnemyManager))).BulletStart(anim);
			enemy_5.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}
	
	public void DoEnemyFail()
	{
		// Uses the current bt_phase, so the enemy that is knocked away is the one for the phase
		// now running. Phases 0 to 4 select enemy_1 to enemy_5.
		int fail_phase = bt_phase;
		GameObject go = null;
		EnemyManager em = null;
		if (fail_phase == 0)
		{
			go = enemy_1;
			em = enemyScript_1;
		}
		else if (fail_phase == 1)
		{
			go = enemy_2;
			em = enemyScript_2;
		}
		else if (fail_phase == 2)
		{
			go = enemy_3;
			em = enemyScript_3;
		}
		else if (fail_phase == 3)
		{
			go = enemy_4;
			em = enemyScript_4;
		}
		else if (fail_phase == 4)
		{
			go = enemy_5;
			em = enemyScript_5;
		}
		
		// Once the phase passes 4 the chain is over, so a failure hides the finishers instead of
		// knocking back one enemy.
		if (fail_phase > 4)
		{ HideBulletFinishers();}
		else {
			em.DoSmokeEffect();
			em.DoEffect();
			em.ForceTranslateRootToBip(1, 0, 1);
			((BTEnemyManager) go.GetComponent(typeof(BTEnemyManager))).animationTarget.Play("Foot_Nav_Jump");
			// The impulses use this trigger's forward and up axes, not the enemy's, at strengths 2
			// and 4. Disabling the collider afterwards stops the launched enemy from touching the
			// player.
			go.GetComponent<Rigidbody>().AddForce(transform.forward * 2, ForceMode.Impulse);
			go.GetComponent<Rigidbody>().AddForce(transform.up * 4, ForceMode.Impulse);
			go.GetComponent<Rigidbody>().GetComponent<Collider>().enabled = false;
		}
	}
	
	
	public void HideBulletFinishers()
	{
		// Like StartEnemyFinisher, this counts from the finisher clip list rather than from
		// finisher_enemies itself.
		for (int i = 0, count = bt_manager_script.GetEnemyFinishers().Length; i < count; ++i)
		{
			finisher_enemies[i].SetActive(false);
		}
	}
	
	public void Main()
	{
	}
}
