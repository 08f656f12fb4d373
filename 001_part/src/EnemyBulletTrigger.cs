/*
 * Chooses which hitting object the player's enemyObject points to while the player stays in this
 * trigger. It keeps the closest object, but a bullet never replaces an enemy.
 */
using UnityEngine;

[System.Serializable]
public class EnemyBulletTrigger : MonoBehaviour {

	private PlayerController playerEngine;
	private PlayerDataFunctions playerScript;
	private GameObject playerObject;

	public virtual void Start () {
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerEngine = playerObject.GetComponent(typeof(PlayerController)) as PlayerController;
		playerScript = playerObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
	}
	
	public virtual void Update () {
    }

	public virtual void OnTriggerStay (Collider other) {
		if(other.gameObject.CompareTag("Player") ) {
			if(playerScript.enemyObject == null) {
				// Records the parent object, not this trigger child, as the source of the hit.
				playerScript.enemyObject = gameObject.transform.parent.gameObject;
				return;
			} else {
				//	if we're being hit by two objects, we want to prioritize hits from an enemy
				if (playerScript.enemyObject.CompareTag("Enemy") && gameObject.transform.parent.gameObject.CompareTag("EnemyBullet")) {
					return;
				}

				// Measures the stored source from its own position but this trigger from its own
				// transform, not its parent's; ties keep the current source.
				float distToEnemy1 = Vector3.Distance(playerScript.enemyObject.transform.position, playerObject.transform.position);
				float distToEnemy2 = Vector3.Distance(gameObject.transform.position, playerObject.transform.position);
				if(distToEnemy2 < distToEnemy1) {
					playerScript.enemyObject = gameObject.transform.parent.gameObject;
				}
			}
		}
    }
}
