/*
 * Each time it is enabled, spawns an item with probability PERCENT_OF_RAMPS_WITH_ORBS when one is
 * assigned; an enabled ramp touched by a Player-tagged collider starts the van's jump and notifies
 * challenges.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[System.Serializable]
public class Ramp : MonoBehaviour
{
	public ItemSpawnManager item;
	
	public virtual void OnEnable()
	{
		Analytics analytics = Analytics.GetInstance();
		if(analytics != null)
		{
			Analytics.NewRampSpawned(name);
		}
		
		if(item != null && Random.value < GameDataManager.Instance().floatConstants["PERCENT_OF_RAMPS_WITH_ORBS"])
			item.SpawnItem();
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		if(enabled)
		{
			if( other.gameObject.CompareTag("Player") )
			{
				Analytics analytics = Analytics.GetInstance();
				if(analytics != null)
				{
					Analytics.NewRampJumped(name);
				}
				VanController.Instance.StartJump();
				ChallengeManager.Instance().Notify("jumpRamp");
			}	
		}
	}
}
