/*
 * Makes an enemy rise vertically when it attacks and launch the attack at the top. It gives up if
 * its state leaves ATTACKING mid-jump.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class JumpingAttackingDrivingEnemyController : AttackingDrivingEnemyController {

 public float jumpHeight;
 public float jumpTime;

 public JumpingAttackingDrivingEnemyController():base() {
   jumpHeight = 5f;
   jumpTime = 0.3f;
 }

  protected override IEnumerator handleAttack () {
    // Chosen so velocity reaches zero exactly at jumpTime, with a rise of jumpHeight. For example,
    // 5 and 0.3 give about 33.3 up and -111 gravity.
    float currentVelocity = 2*jumpHeight/jumpTime;
	  float calculatedGravity = -currentVelocity/jumpTime;
	  // Stretches the clip to last jumpTime.
	  animatedCharacter[attackAnimation.name].speed = attackAnimation.length/jumpTime;
    
    float elapsedTime = 0;
    while(getCurrentState() == DrivingEnemyState.ATTACKING && elapsedTime < jumpTime) {
        ourTransform.position = ourTransform.position + new Vector3(0, (currentVelocity*Time.deltaTime + .5f*calculatedGravity*Time.deltaTime*Time.deltaTime), 0);
        currentVelocity += calculatedGravity*Time.deltaTime;
        yield return null;
        elapsedTime += Time.deltaTime;
    }
    if(getCurrentState() != DrivingEnemyState.ATTACKING)
      yield break;
    launchAttack();
  }

}
