/*
 * Spawns an item from each child ItemSpawnManager one second after Start, then one more every 0.1
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MovingCarsTwoLane : MonoBehaviour
{		
		public Component [] itemSpawners;
		
		public void Start ()
		{
		// Starting first is fine because the coroutine does not touch itemSpawners until its
		// one-second wait ends.
		StartCoroutine (LoadOrbs ());
		itemSpawners = GetComponentsInChildren (typeof(ItemSpawnManager));
		
		}
		
		public IEnumerator LoadOrbs ()
		{		
				yield return new WaitForSeconds(1);
				if (itemSpawners.Length > 0) 
				{
				foreach (Component ctr in itemSpawners) 
					{
					((ItemSpawnManager)ctr.GetComponent (typeof(ItemSpawnManager))).SpawnItem ();
					yield return new WaitForSeconds(0.1f);
					}
				}
		}
}
