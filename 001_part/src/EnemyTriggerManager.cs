/*
 * Lets the player target the enemy that this trigger's parent object represents, shown by an
 * action marker, while the player stays inside the trigger. Start caches the player's components
 * and the parent's EnemyManager, so it must run before any trigger callback. Each frame of contact
 * either claims or releases the player's shared enemyObject slot, based on the enemy's hit state,
 * position limits, player state and distance. Many triggers write that one slot. A trigger takes
 * it when it is empty, when it holds an "EnemyBullet" and this parent is an "Enemy", or when this
 * trigger is closer, and clears it only when its own parent holds it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EnemyTriggerManager : MonoBehaviour
{
    public float vertical_trigger_limit;

    public float horizontal_trigger_limit;

    public GameObject actionMarker;

    private PlayerController playerEngine;

    private PlayerDataFunctions playerScript;

    private GameObject playerObject;

    private EnemyManager enemyScript;

    private AnimatedReticule markerScript;

    /// <summary>
    /// Default limits, used when the serialized fields do not supply other values.
    /// </summary>
    public EnemyTriggerManager()
    {
        vertical_trigger_limit = 1.5f;
        horizontal_trigger_limit = 0.2f;
    }

    public virtual void Start()
    {
        playerObject = PlayerDataFunctions.GetPlayerObject();
        playerEngine = (PlayerController)playerObject.GetComponent(typeof(PlayerController));
        playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
        enemyScript = (EnemyManager)gameObject.transform.parent.GetComponent(typeof(EnemyManager));
        markerScript = (AnimatedReticule)actionMarker.GetComponent(typeof(AnimatedReticule));
        // Starts with the marker hidden until this enemy is actually targeted.
        ActivateMarker(false);
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            int num = playerEngine.GetState();
            // An enemy already hit gives up targeting at once, before any position checks.
            if (enemyScript.hitFlag)
            {
                ActivateMarker(false);
                RemoveEnemyObject();
            }
            else
            {
                // Continues only when this trigger is ahead of the player on z by more than the
                // horizontal limit; with limit 0.2 and the player at z 5, the trigger must be past
                // z 5.2.
                if (!(gameObject.transform.position.z <= other.gameObject.transform.position.z + horizontal_trigger_limit))
                {
                    // Together with the next test, requires the height difference to be strictly
                    // under the vertical limit; with limit 1.5 and the player at y 0, y 1.4 passes
                    // and y 1.5 does not.
                    if (!(gameObject.transform.position.y >= other.gameObject.transform.position.y + vertical_trigger_limit))
                    {
                        if (!(gameObject.transform.position.y <= other.gameObject.transform.position.y - vertical_trigger_limit))
                        {
                            // A hovering enemy (nonzero hover_level) stays targetable only while
                            // the player's state is 3, 4, 5, 9 or 19.
                            if (enemyScript.hover_level != 0 && num != 4 && num != 5 && num != 3 && num != 9 && num != 19)
                            {
                                ActivateMarker(false);
                                RemoveEnemyObject();
                                return;
                            }
                            if (playerScript.enemyObject == null)
                            {
                                playerScript.enemyObject = gameObject.transform.parent.gameObject;
                                ActivateMarker(true);
                            }
                            else if (playerScript.enemyObject.CompareTag("EnemyBullet") && gameObject.transform.parent.gameObject.CompareTag("Enemy"))
                            {
                                playerScript.enemyObject = gameObject.transform.parent.gameObject;
                                ActivateMarker(true);
                            }
                            else
                            {
                                // The current target is measured from its own position, but this
                                // candidate is measured from the trigger's position, not its
                                // parent's.
                                float num2 = Vector3.Distance(playerScript.enemyObject.transform.position, playerObject.transform.position);
                                float num3 = Vector3.Distance(gameObject.transform.position, playerObject.transform.position);
                                // Only a strictly closer candidate takes over, so on a tie the
                                // current target stays.
                                if (!(num3 >= num2))
                                {
                                    playerScript.enemyObject = gameObject.transform.parent.gameObject;
                                    ActivateMarker(true);
                                }
                            }
                            // Returning here skips the release below, so an in-range trigger that
                            // loses the distance comparison leaves its marker as it was.
                            return;
                        }
                    }
                }
                // Reached when any position limit fails.
                ActivateMarker(false);
                RemoveEnemyObject();
            }
        }
    }

    public virtual void RemoveEnemyObject()
    {
        // Checks ownership first, so a trigger leaving range never clears another enemy's target.
        if (playerScript.enemyObject == gameObject.transform.parent.gameObject)
        {
            playerScript.enemyObject = null;
        }
    }

    public virtual void ActivateMarker(bool flag)
    {
        // Acts only when the marker's state actually changes, so repeated calls each frame do not
        // restart the reticule animation.
        if (flag && !actionMarker.activeInHierarchy)
        {
            actionMarker.SetActive(true);
            markerScript.Reset();
        }
        if (!flag && actionMarker.activeInHierarchy)
        {
            actionMarker.SetActive(false);
            markerScript.Reset();
        }
    }

    public virtual string getHierarchyName()
    {
        string text = name;
        Transform current = transform.parent;
        while (current != null)
        {
            // Prepends each ancestor's name with a slash, giving a path such as
            // "Root/Enemy/Trigger".
            text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(current.name, "/"), text);
            current = current.parent;
        }
        return text;
    }

    public virtual GameObject GetMarker()
    {
        return actionMarker;
    }
}
