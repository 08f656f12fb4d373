/*
 * A collectible that, when a Player-tagged object enters its trigger, spawns magnetObject at the
 * origin through ObjectRecycler, stores it as that player's gadget and plays a cheer. While the
 * player holds any gadget, each such pickup destroys itself on its next Update.
 */
using UnityEngine;

[System.Serializable]
public class MagnetPickUpScript : MonoBehaviour{
	
	public GameObject magnetObject;
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	
	// Use this for initialization
	public virtual void  Start (){
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		if(playerScript.gadget_object)
		{
			Destroy(this.gameObject);
		}
	}
	
	public virtual void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("Player")){
			PlayerDataFunctions p = (PlayerDataFunctions)other.gameObject.GetComponent(typeof(PlayerDataFunctions));
			p.gadget_object = ObjectRecycler.Instantiate(magnetObject, Vector3.zero, Quaternion.identity);
			playerScript.Cheer(false);
		}
	}
}
