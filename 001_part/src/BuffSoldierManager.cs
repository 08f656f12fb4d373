/*
 * Runs on top of the enemy's own EnemyManager: each frame it switches the attack animation to the
 * exit animation once the attack clip's time passes its length, then lets EnemyManager handle
 * animations and logic. DoJump turns gravity on and launches the rigidbody forward and up. Start
 * must run before Update, which relies on the cached enemyScript.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BuffSoldierManager : MonoBehaviour
{
	public Animation						animationTarget;

	// Player Object References
	private GameObject						playerObject;
	private PlayerDataFunctions				playerScript;
	private EnemyManager					enemyScript;
	
	public void
	Start () 
	{
		// Get the player object so we can process collision and animations
		this.playerObject = PlayerDataFunctions.GetPlayerObject();
		this.playerScript = (PlayerDataFunctions) (this.playerObject.GetComponent(typeof(PlayerDataFunctions)));
		this.enemyScript = (EnemyManager) (this.gameObject.GetComponent(typeof(EnemyManager)));
	}
	
	public void
	DoJump()
	{
		// Zeroing velocity before the impulses makes every jump start from rest, so its arc does
		// not depend on earlier motion; the upward impulse is four times the forward one.
		this.gameObject.GetComponent<Rigidbody>().useGravity = true;
		this.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		this.gameObject.GetComponent<Rigidbody>().AddForce(this.transform.forward * 1, ForceMode.Impulse);
		this.gameObject.GetComponent<Rigidbody>().AddForce(this.transform.up * 4, ForceMode.Impulse);
	}

	public void 
	Update () 
	{
		if(this.animationTarget.IsPlaying(this.enemyScript.attack_anim.name) && OnAnimationEnd(this.enemyScript.attack_anim.name))
		{
			this.animationTarget.Play(this.enemyScript.exit_anim.name);
		}
		
		this.enemyScript.HandleAnimations();
		this.enemyScript.HandleLogic();
	}
	
	public bool 
	OnAnimationEnd(object animTarget)
	{
		// Time must be strictly greater than length, so a clip exactly at its end still counts as
		// unfinished.
		float anim_length = this.animationTarget[(string)animTarget].length;
		float anim_time = this.animationTarget[(string)animTarget].time;

		// Use the same check from EnemyManager
		if(anim_time <= anim_length )
			return false;
		else
			return true;
	}
}
