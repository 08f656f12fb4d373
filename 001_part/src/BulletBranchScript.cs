/*
 * Spawns an enemy at each marker's offset from the parent when started. When the player enters the
 * trigger, it aligns the player's height with this object, sets the player's state and bullet
 * flag, and shows bt_object at the player. Start caches the player object and its
 * PlayerDataFunctions and PlayerController components, which the trigger and ShowEvent then reuse.
 * HideItems separately deactivates the item_ref of every ItemSpawnManager in ItemList.
 */
using System;
using UnityEngine;
[Serializable]
public class BulletBranchScript : MonoBehaviour
{
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;
    private PlayerController player_engine;
    public GameObject[] ItemList;
    public GameObject[] EnemyList;
    public GameObject EnemyObject;
    public GameObject bt_object;
    public virtual void Start()
    {
        this.playerObject = PlayerDataFunctions.GetPlayerObject();
        this.playerScript = (PlayerDataFunctions)this.playerObject.GetComponent(typeof(PlayerDataFunctions));
        this.player_engine = (PlayerController)this.playerObject.GetComponent(typeof(PlayerController));
        int i = default(int);
        if (this.EnemyList != null && ((Array)this.EnemyList).Length > 0)
        {
            i = 0;
            while (i < ((Array)this.EnemyList).Length)
            {
                GameObject gameObject = this.EnemyList[i];
                Vector3 localPosition = gameObject.transform.localPosition;
                // The spawn point is the parent's world position plus the marker's local position.
                // For example, a parent at (10,0,5) and a marker at (2,0,-1) give (12,0,4). The
                // marker is then deactivated, so only the spawned enemy remains.
                GameObject gameObject2 = ObjectRecycler.Instantiate(this.EnemyObject, new Vector3(transform.parent.position.x + localPosition.x, transform.parent.position.y + localPosition.y, transform.parent.position.z + localPosition.z), transform.rotation);
                var rot = gameObject2.transform.rotation;
                rot.y = 180;
                gameObject2.transform.rotation = rot;
                gameObject.SetActive(false);
                i++;
            }
        }
    }
    public virtual void Update()
    {
    }
    public virtual void OnTriggerEnter(Collider other)
    {
        // Reacts only to objects tagged Player, and only while CheckTurtleTime returns true.
        if (((Component)other).gameObject.CompareTag("Player") && this.playerScript.CheckTurtleTime())
        {
            // Copies this object's y onto the player while keeping the player's own x and z.
            var pos = playerObject.transform.position;
            pos.y = gameObject.transform.position.y;
            playerObject.transform.position = pos;
            this.player_engine.SetState(0, false);
            this.playerScript.bullet_flag = true;
            ShowEvent();
        }
    }
    public virtual void HideItems()
    {
        int i = default(int);
        if (this.ItemList != null && ((Array)this.ItemList).Length > 0)
        {
            i = 0;
            while (i < ((Array)this.ItemList).Length)
            {
                GameObject gameObject = this.ItemList[i];
                ((ItemSpawnManager)gameObject.GetComponent(typeof(ItemSpawnManager))).item_ref.SetActive(false);
                i++;
            }
        }
    }
    public virtual void ShowEvent()
    {
        bt_object.SetActive(true);
        // Uses the player's position after the height adjustment made in OnTriggerEnter.
        bt_object.transform.position = playerObject.transform.position;
    }
    public virtual void Main()
    {
    }
}
