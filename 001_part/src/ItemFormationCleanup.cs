/*
 * Destroys the object once the player is more than 30 units past it in z, first broadcasting
 * OnAboutToDestroy to it and its children, with no error if none handle it.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemFormationCleanup : MonoBehaviour {
	
	private GameObject targetPlayer;
	private float cleanup_distance = 30;

	
	public void Start () {
		targetPlayer = PlayerDataFunctions.GetPlayerObject();
	}
	
	// Update is called once per frame
	public void Update () {
		if(targetPlayer.transform.position.z-transform.position.z > cleanup_distance){
		    BroadcastMessage("OnAboutToDestroy",SendMessageOptions.DontRequireReceiver);		
			Destroy(gameObject);		
		}
	}
	
	public void Main () {
		
	}
}
