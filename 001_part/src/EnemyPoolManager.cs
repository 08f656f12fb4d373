/*
 * Hands out enemies from fixed pools of pre-placed objects, chosen by spawn name, and caps how
 * many are out at once. Each of the five arrays has its own cursor; LoadEnemy takes the slot under
 * that cursor, advances it and wraps it to zero. The enemy is positioned, activated and counted
 * toward enemy_limit only if it is currently inactive. EnemyManager.ResetEnemy deactivates an
 * enemy and calls RegisterEnemyReset to free its count. A static instance, set in Awake and
 * cleared in OnDestroy, is how enemies find the pool.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyPoolManager : MonoBehaviour
{
    public GameObject[] melee_enemies;
	public GameObject[] range_enemies;
	public GameObject[] buff_enemies;
	public GameObject[] float_enemies;
	public GameObject[] mid_float_enemies;
	
	/// <summary>
	/// Cursors into each pool array, advanced by LoadEnemy and wrapped to zero at the array's
	/// length.
	/// </summary>
	private int melee_index;
	private int range_index;
	private int buff_index;
	private int float_index;
	private int mid_float_index;
	
	public int enemy_limit = 20;
	/// <summary>
	/// Enemies handed out and not yet reset; LoadEnemy refuses to spawn once this reaches
	/// enemy_limit.
	/// </summary>
	private int enemy_count;

    [NonSerialized]
    public static EnemyPoolManager instance;

    public Boolean use_penalty_spawn;


    public virtual void Awake()
    {
        // The object is renamed on Awake, and later instances overwrite the static reference.
        name = "EnemyPoolManager";
        instance = this;
    }

    public static EnemyPoolManager GetInstance()
    {
        return instance;
    }

	public virtual void Start()
	{
		Init();
	}
	
    public virtual void OnDestroy()
    {
        instance = null;
    }

    public virtual void Init()
    {
        melee_index = 0;
        range_index = 0;
        buff_index = 0;
        float_index = 0;
        mid_float_index = 0;
    }
	
	public virtual void CleanUp()
	{
		// Unity's overloaded comparison makes this false once the object is already destroyed.
		if (this != null)
			Destroy(gameObject);
	}



    /// <summary>
    /// Hides every pooled enemy in all five arrays; each entry must be non-null.
    /// </summary>
    public virtual void DeactivateEnemyLists()
    {
        int index = 0;
        for (index = 0; index < melee_enemies.Length; ++index)
			melee_enemies[index].SetActive(false);
		for (index = 0; index < range_enemies.Length; ++index)
			range_enemies[index].SetActive(false);
		for (index = 0; index < buff_enemies.Length; ++index)
			buff_enemies[index].SetActive(false);
		for (index = 0; index < float_enemies.Length; ++index)
			float_enemies[index].SetActive(false);
        for (index = 0; index < mid_float_enemies.Length; ++index)
            mid_float_enemies[index].SetActive(false);
        
    }
	
    /// <summary>
    /// Returns null when the limit is reached or the chosen slot is still active.
    /// </summary>
    public virtual GameObject LoadEnemy(string name, Vector3 pos, int[] entry_list)
    {
        GameObject enemy = null;
        EnemyManager enemyScript = null;
        // get the next from the pool
        if (enemy_count >= enemy_limit)
        {
        }
        else
        {

        // Foot, Krang and Bug variants of a role share one pool.
        if (name == "Foot_Melee" || name == "Krang_Melee" || name == "Bug_Melee")
        {
            enemy = melee_enemies[melee_index++];
            enemyScript = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));

        }
        else if (name == "Foot_Hover" || name == "Krang_Hover" || name == "Bug_Hover")
        {
            enemy = float_enemies[float_index++];
			enemyScript = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));
            // Hover and escape pod enemies are flagged to float before SetupEnemy runs.
            enemyScript.hover_level = 1;
        }
		else if (name == "Foot_Range" || name == "Krang_Range" || name == "Bug_Range")
		{
            enemy = range_enemies[range_index++];
			enemyScript = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));
			
		}
		else if (name == "Foot_Buff" || name == "Krang_Buff" || name == "Bug_Buff")
		{
            enemy = buff_enemies[buff_index++];
			enemyScript = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));
			
		}
        else if(name == "Krang_Escapepod")
        {
            enemy = mid_float_enemies[mid_float_index++];
            enemyScript = (EnemyManager)enemy.GetComponent(typeof(EnemyManager));
            enemyScript.hover_level = 1;
        }

			// Randomly choose an entry type
			if (entry_list.Length > 0)
				enemyScript.entry_index = entry_list[UnityEngine.Random.Range(0, entry_list.Length)];
		
			// Reset the counter
			if (melee_index >= melee_enemies.Length)
				melee_index = 0;
			if (range_index >= range_enemies.Length)
				range_index = 0;
			if (buff_index >= buff_enemies.Length)
				buff_index = 0;
			if (float_index >= float_enemies.Length)
				float_index = 0;
            if (mid_float_index >= mid_float_enemies.Length)
                mid_float_index = 0;
			
			// Check to make sure it's not already active
			if (!enemy.activeInHierarchy)
			{

				enemy.transform.position = pos;
				
				// Since we reuse velocity, we need to zero it
				enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
                // Activating the object triggers EnemyManager.OnEnable and its analytics
                // registration.
                enemy.SetActiveRecursively(true);
				enemyScript.SetupEnemy();
				enemy_count++;
				
				return enemy;
			}
        }
		
		// Else if the enemy is active, then we can do nothing and return null;
		return null;
    }

    public virtual void RegisterEnemyReset()
    {
        enemy_count--;
        // Floors the count at zero so that extra resets cannot drive it negative.
        if (enemy_count < 0)
            enemy_count = 0;
    }
}
