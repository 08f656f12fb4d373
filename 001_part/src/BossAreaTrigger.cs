/*
 * When the player first leaves this trigger, computes a point spawnDistance ahead along z and
 * stores it on the player's controller as buildingPos. If a boss is active, it also asks the boss
 * manager to spawn a boss area there. The singletons are fetched in Start, so BossEventManager
 * must have run Awake by then.
 */
using UnityEngine;

[System.Serializable]
public class BossAreaTrigger : MonoBehaviour
{
    public float spawnDistance;
    private bool triggerFlag;
    private BossEventManager boss_script;
    private SpawnBuildings spawn_script;
    private SpeedMeter speed_meter;
    private PlayerController playerScript;

    public virtual void Start()
    {
        triggerFlag = false;

        //initialize pointers to other scripts
        spawn_script = SpawnBuildings.GetInstance();
        boss_script = BossEventManager.GetInstance();
        playerScript = (PlayerController)PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController));
    }

    public virtual void OnDisable()
    {
        // Re-arms the one-shot trigger when the object is disabled, so a reused instance can fire
        // again.
        triggerFlag = false;
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player")&& !triggerFlag)
        {
            triggerFlag = true;

            Vector3 spawnPoint = gameObject.transform.position;
            spawnPoint.z += spawnDistance;

            //cache playerMover data for later point calculations
            playerScript.buildingPos = spawnPoint;

            //call the right event spawner
            if (boss_script.CheckBoss())
            {
                boss_script.SpawnBossAreas(spawnPoint);
            }

        }
    }
}
