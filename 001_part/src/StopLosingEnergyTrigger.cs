/*
 * On player contact, stops the speed meter's energy drain and tells the player object to begin the
 * streets transition.
 */
using UnityEngine;

[System.Serializable]
public class StopLosingEnergyTrigger : MonoBehaviour
{	
	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player"))
		{
			SpeedMeter.instance.AllowDrain(false);
			PlayerDataFunctions.GetPlayerObject().SendMessage("transitionToStreetsBeginning");
		}
	}
}
