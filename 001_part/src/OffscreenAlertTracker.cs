/*
 * Once Init supplies the player, this object raises a warning when it comes within range units
 * ahead of the player on z. It spawns one alert at the right screen edge and links the alert back
 * so it follows this object.
 */
using UnityEngine;
using System;

[Serializable]
public class OffscreenAlertTracker : MonoBehaviour
{
	GameObject playerObject = null;
	public GameObject alertObject = null;
	public AudioClip alert_sound = null;
	
	public float range;
	
	/// <summary>
	/// Set on the first spawn so each tracker alerts only once.
	/// </summary>
	bool trigger = false;
	
	public OffscreenAlertTracker()
	{
		range = 10.0f;
	}
	
	public void Init()
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
	}
	
	public void Update ()
	{
		if (playerObject == null)
			return;
		
		if (((gameObject.transform.position.z - playerObject.transform.position.z) < (range))) {
			
			if (!trigger) {
				
				trigger = true;
			
				Vector3 new_pos = Camera.main.WorldToViewportPoint(gameObject.transform.position);
				new_pos.x = 1.0f;
				new_pos.z = 0;
				GameObject alert = ObjectRecycler.Instantiate (alertObject, new_pos, 
					Quaternion.identity);
				((OffscreenAlertScript)alert.GetComponent (typeof(OffscreenAlertScript))).parent_object = gameObject;
			}
		}
		
	}		
}
