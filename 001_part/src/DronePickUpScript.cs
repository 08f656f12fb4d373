/*
 * Spawns the drone gadget when the player touches this pickup, which removes itself whenever the
 * player already holds a gadget.
 */
using UnityEngine;

[System.Serializable]
public class DronePickUpScript : MonoBehaviour {
	
	public GameObject droneObject;
	GameObject playerObject;
	PlayerDataFunctions playerScript;
	
	public virtual void Start () {
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = playerObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
	}
	
	public virtual void Update () {
		if(playerScript.gadget_object)
			Destroy(gameObject);
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		if(other.gameObject.CompareTag("Player")) {
			PlayerDataFunctions otherScript = other.gameObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
			// The new drone is stored on the touching player's component; the next Update then
			// sees it and destroys this pickup.
			otherScript.gadget_object = ObjectRecycler.Instantiate(droneObject, Vector3.zero, Quaternion.identity);
			playerScript.Cheer(false);
		}
	}
}
