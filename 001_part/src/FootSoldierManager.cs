/*
 * Drives a foot-soldier enemy each frame. When its attack clip has played past its length, it
 * switches to the exit clip, then hands animation and logic to the EnemyManager on the same
 * object, which Start caches.
 */
using System;
using UnityEngine;

[Serializable]
public class FootSoldierManager : MonoBehaviour {
	
	//Need storage for player data
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	private EnemyManager enemyScript;
	public Animation animationTarget;
	private int bt_phase;
	

	// Use this for initialization
	public void Start () {

		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = playerObject.GetComponent<PlayerDataFunctions>();
		enemyScript = gameObject.GetComponent<EnemyManager>();
		bt_phase = 0;
	}
	
	// Big jump
	public void DoJump(){
		gameObject.GetComponent<Rigidbody>().useGravity = true;
		// Velocity is zeroed first so every jump is the same forward 1, up 4 impulse, whatever the
		// body was doing.
		gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		gameObject.GetComponent<Rigidbody>().AddForce(transform.forward*1,ForceMode.Impulse);
		gameObject.GetComponent<Rigidbody>().AddForce(transform.up*4,ForceMode.Impulse);
	}
	// Update is called once per frame
	public void Update () {
		if(animationTarget.IsPlaying(enemyScript.attack_anim.name) && OnAnimationEnd(enemyScript.attack_anim.name)){
			animationTarget.Play(enemyScript.exit_anim.name);
		}
		enemyScript.HandleAnimations();
		enemyScript.HandleLogic();
		
	}
	
	//Is animation at end?
	public bool OnAnimationEnd(object animTarget){
		string animName = Convert.ToString(animTarget);
        float length = animationTarget[animName].length;    
        // True only once playback time passes the clip length; a time equal to the length still
        // counts as not ended.
        return animationTarget[animName].time <= length? false: true;
	}

	public void Main () {
		
	}
}
