/*
 * When run as a coroutine, caches the player controller, waits seven frames, then hides the turtle
 * saver and calls DoTurtleSaver with 1.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TSYesButton : MonoBehaviour
{		
	private PlayerController player_script = null;
	
	public void Start ()
	{
	}
		
	public IEnumerator DoClickAction ()
	{
		if (player_script == null) {
			// The lookup happens on the first run only; later runs reuse the cached controller.
			player_script = (PlayerController)PlayerDataFunctions.GetPlayerObject ().GetComponent (typeof(PlayerController));
			
			if (player_script == null) {
				
			}
			
			
		}
		
		int delayFrames = 8;
		
		while (--delayFrames > 0) {
			yield return null;
		}
		
		player_script.HideTurtleSaver ();
		
		player_script.DoTurtleSaver (1);

	}
		
	public void OnEnable ()
	{
	}
}
