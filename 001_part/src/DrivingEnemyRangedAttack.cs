/*
 * Flies a ranged enemy attack from where it spawned to the van's target point over a fixed time.
 * It then plays hit effects, applies damage to the van and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class DrivingEnemyRangedAttack : MonoBehaviour
{
    [SerializeField]
    GameObject[] attackLandedEffects;

    float damage;

    void Start () {

        StartCoroutine(handleRunningAttack());
    }

    /// <summary>
    /// Damage stays 0 unless this is called before the flight ends.
    /// </summary>
    public void setDamage(float newDamage){
        damage = newDamage;	
    }

    IEnumerator handleRunningAttack(){

        Transform vanTransform = ShellRaiserController.instance.transform;
        if(ShellRaiserController.instance.attackTargetPoint != null)
            vanTransform = ShellRaiserController.instance.attackTargetPoint;
		
        Transform ourTransform = transform;
        Vector3 initialPosition = ourTransform.position;
        float timeForAttack = GameDataManager.Instance().floatConstants["ENEMY_ATTACK_FLY_TIME"];
        float elapsedTime = 0;
        while(elapsedTime < timeForAttack){
            // The target position is read every frame, so the attack follows a moving van. With a
            // fly time of 1 and 0.5 elapsed, the interpolation receives 0.5 of 1.
            ourTransform.position = ComplexGuiUtilities.LerpBetween(initialPosition, vanTransform.position, elapsedTime, timeForAttack);
            ourTransform.LookAt(vanTransform);
            yield return null;
            elapsedTime+= Time.deltaTime;
            // Checked after each frame wait: if the target was destroyed meanwhile, the attack is
            // removed without effects or damage.
            if(vanTransform == null){
                Destroy(gameObject);
                yield break;
            }
        }
        playAttackLandedEffects();
    
		
        VanController.Instance.VanTookDamage(damage);
        Destroy(gameObject);
    }	

    void playAttackLandedEffects(){

        foreach(GameObject attackEffect in attackLandedEffects){
            // Null entries in the array are skipped.
            if(attackEffect != null){
                attackEffect.SetActive(true);
                attackEffect.transform.reparentObject(null);
            }
        }
    }
}
