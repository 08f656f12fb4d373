/*
 * Looks up the player's PlayerController once at Start, and on each click calls its HidePizza; if
 * no player object or controller was found, clicks do nothing.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class WheelOfPizzaContinueButtonScript : MonoBehaviour
{
	private PlayerController player_script;

	public virtual void Start ()
	{
		GameObject player_object = PlayerDataFunctions.GetPlayerObject();
		if (player_object != null)
			player_script = (PlayerController)player_object.GetComponent(typeof(PlayerController));
	}
	
	public virtual void OnClick ()
	{
		if (player_script != null)
			player_script.HidePizza();
	}
}
