/*
 * When run as a coroutine, caches the player's components and waits a few frames. It then hides
 * the turtle saver, adds this run's coins to the account and fades the player out.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TSNoButton : MonoBehaviour
{		
	private PlayerDataFunctions player_script = null;
	private PlayerController player_engine = null;
		
	public void Start ()
	{
	}
		
	public IEnumerator DoClickAction ()
	{
		
		if (player_script == null) {
			player_script = (PlayerDataFunctions)PlayerDataFunctions.GetPlayerObject ().GetComponent (typeof(PlayerDataFunctions));
			player_engine = (PlayerController)PlayerDataFunctions.GetPlayerObject ().GetComponent (typeof(PlayerController));
			
			if (player_script == null) {
				
			}
			
			
		}
		
		int delayFrames = 8;
		
		// Pre-decrementing from 8 yields seven times, so the action happens seven frames later.
		while (--delayFrames > 0) {
			yield return null;
		}
		
		player_engine.HideTurtleSaver ();
		
		AccountManager.Instance ().Coins += PlayerDataFunctions.GetScoreManager().coinCount;
		
		player_script.fadeOut ();
	}
		
	public void OnEnable ()
	{
	}
}
