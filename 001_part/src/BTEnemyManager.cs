/*
 * Starts enemy bullet animations and reports when one has run past its end, recording the playing
 * clip name on the sibling EnemyManager; each public entry point calls Init first if the player
 * reference is still missing.
 */
using UnityEngine;

[System.Serializable]
public class BTEnemyManager : MonoBehaviour
{
    public Animation animationTarget;
    private GameObject playerObject;
    private PlayerDataFunctions playerScript;
    private EnemyManager enemyScript;
    private int bt_phase;
	
	public virtual void Init()
	{
		//assign players
		playerObject = PlayerDataFunctions.GetPlayerObject();
        playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
		enemyScript = (EnemyManager)gameObject.GetComponent(typeof(EnemyManager));
        bt_phase = 0;
	}
	
	public virtual bool OnAnimationEnd(string animTarget)	
	{
        if (playerObject == null)
            Init();
        
        float clipLength = animationTarget[animTarget].length;
		float clipTime = animationTarget[animTarget].time;
		
		// True only once the clip's time exceeds its length, so a clip sitting at exactly its
		// length still counts as running.
		return ( clipTime > clipLength );
	}
	
	public virtual void BulletStart(AnimationClip clip)
	{
        if (playerObject == null)
            Init();
        
        animationTarget.AddClip(clip, clip.name);
		animationTarget.Play(clip.name);
		
		enemyScript.current_btclip = clip.name;
	}
}
