/*
 * Tracks the boss and its arena pieces as a scene singleton: Awake publishes the instance, and
 * OnDestroy disposes the spawned areas and then clears it. SpawnBossAreas steps through BossAreas
 * in order, reshuffling the array each time it wraps and avoiding an immediate repeat, and records
 * each spawned area for later disposal. Init must run before SpawnBoss, which reads the player
 * position and the boss meter that Init looks up.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BossEventManager : MonoBehaviour
{
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;

    public GameObject BossObject;
    public GameObject[] BossAreas;
    private int boss_index;

    private GameObject last_boss;
    public GameObject active_boss;		// to be nulled when dead
    private BossManager boss_script;
	

    private int RandomBuilding;
    private bool start_flag = true;

    private BossMeterScript bossMeter;
    private List<GameObject> areaSet = new List<GameObject>();
    
    [System.NonSerialized]
    public static BossEventManager instance;

    public virtual void Awake()
    {
        instance = this;
    }
    public static BossEventManager GetInstance()
    {
        return instance;
    }
    public virtual void Init()
    {
        //assign players
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));

        //assign bossMeter script for later access
        bossMeter = (BossMeterScript)ObjectRecycler.GOFind("boss_health_bar_fill").GetComponent(typeof(BossMeterScript));
    }

    //randomizer function
    public static void RandomizeBuiltinArray(System.Object[] arr)
    {
        // The int overload of Random.Range excludes its upper bound, so r runs from 0 to t-1 and
        // each slot is swapped with a strictly earlier one.
        for (int t = arr.Length - 1; t > 0; t--)
        {
            int r = Random.Range(0, t);
            System.Object tmp = arr[t];
            arr[t] = arr[r];
            arr[r] = tmp;
        }
    }

    public virtual void OnDestroy()
    {
        DisposeBossAreas();
        instance = null;
    }
    public virtual void DisposeBossAreas()
    {
        //dispose bosses
        if (this != null && BossAreas != null)
        {
            foreach (GameObject area in BossAreas)
            {
                ObjectRecycler.RemoveAll(area);
            }
        }

        //dispose buildings (if any)
        if (this != null && areaSet != null)
        {
            foreach (GameObject area in areaSet)
            {
                // Entries destroyed elsewhere compare equal to null and are skipped.
                if (area != null)
                {
                    Destroy(area);
                }
            }
            areaSet.Clear();
        }


        //cleanup huds
        if (CombatHUD.Instance() != null)
        {
            CombatHUD.Instance().GoToNormalMode();
        }

        // just in case, clean up unused assets to get rid of duplicated stuff
        Resources.UnloadUnusedAssets();
    }

    public virtual void SpawnBossAreas(Vector3 spawnPoint)
    {
        //randomizer
        if (BossAreas.Length == 1)
        {
            // With a single area the index is forced back to 0 here, because the wrap step below
            // leaves it at 1 after its repeat check.
            boss_index = 0;
        }

        //track & spawn boss area
        GameObject theArea = ObjectRecycler.Fetch(BossAreas[boss_index], spawnPoint, transform.rotation, 3);

        //flag as non-pool
        BuildingManager areaScript = (BuildingManager)theArea.GetComponent(typeof(BuildingManager));
        areaScript.SetClone(true);

        //store for disposal
        if (!areaSet.Contains(theArea))
        {
            areaSet.Add(theArea);
        }

        //swap cubes for next spawn
        last_boss = BossAreas[boss_index];
        boss_index++;

        //fail safe
        if (boss_index == BossAreas.Length)
        {
            // Example with [A, B, C]: after C is spawned the index hits 3, drops to 0 and the
            // array is shuffled; if the shuffle puts C first, the index moves to 1 so C is not
            // spawned twice in a row.
            boss_index = 0;

            //clear last then randomized again
            RandomizeBuiltinArray(BossAreas);

            //check if its the same then increment forward
            if (last_boss == BossAreas[boss_index])
            {
                boss_index++;
            }
        }
    }

    public virtual bool CheckBoss()
    {
        // Uses the bool conversion of UnityEngine.Object, so this is false when no boss is
        // assigned or it has been destroyed.
        return active_boss;
    }

    public virtual bool IsBossDying()
    {
        // False when no boss has been spawned yet.
        return boss_script && boss_script.IsBossDying();
    }

    public virtual void SpawnBoss()
    {
        //init meter
        bossMeter.Reset();
        bossMeter.Display(true);
        CombatHUD.Instance().GoToBossMode(true);

        // The boss appears 10 units left of and below this manager and 30 units behind the player
        // along z.
        active_boss = ObjectRecycler.Instantiate(BossObject,
                                  new Vector3(gameObject.transform.position.x - 10, gameObject.transform.position.y - 10, playerObject.transform.position.z - 30),
                                  transform.rotation) as GameObject;
        boss_script = (BossManager)active_boss.GetComponent(typeof(BossManager));

    }

    //used in travel function for BossPiece
    public virtual bool CheckStart()
    {
        if (start_flag)
        {
            start_flag = false;
            // Returns true only on the first call after construction or Reset; later calls return
            // false.
            return true;
        }
        return false;
    }

    public virtual void Reset()
    {
        start_flag = true;
    }
    
    
    public virtual void EnableSound(bool flag)
    {
        if (active_boss)
        {
            active_boss.GetComponent<AudioSource>().enabled = flag;
        }
    }

    public virtual void playerDied()
    {
        boss_script.playerDied();
    }
}
