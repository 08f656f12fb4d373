/*
 * Makes a projectile fly toward a target transform at a constant speed, re-aiming every frame. On
 * touching a Player-tagged collider it damages the van and reports the shooter's name to
 * analytics. If the flight time runs out first, it simply expires. Both endings play the death
 * effects, disable the component and destroy the object after 0.5 s. Initialize must be called to
 * set the values and start flight.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HoveringEnemyRangedAttack : MonoBehaviour {
	[SerializeField] GameObject[] OnDeathEffects;
	[SerializeField] GameObject[] OnDeathToDisable;
	
	Transform ourTransform;
	Transform ourTarget;
	
	bool weCollidedWithThePlayer;
	
	float ourDamage;
	float ourSpeed;
	float ourFlyTime;
	string parentHoverEnemyName;
	
	public void Initialize(Transform target, float damage, float flyTime, string parentHoverEnemyName) {
		ourDamage = damage;
		ourFlyTime = flyTime;
		this.parentHoverEnemyName = parentHoverEnemyName; // this is used for analytics so we can report what enemy it was that shot it at the van
		
		ourTransform = transform;
		ourTarget = target;
		
		ourTransform.LookAt(ourTarget);
		
		float distanceToFly = (ourTransform.position - target.position).magnitude;
		
		// The speed covers the starting distance in flyTime: 20 units over 2 s gives 10 units per
		// second. A moving target can make the actual arrival earlier or later.
		ourSpeed = distanceToFly/flyTime;
		
		StartCoroutine("handleFlyToTarget");
	}
	
	public IEnumerator handleFlyToTarget() {
		float timeElapsed = 0;
		while(timeElapsed <= ourFlyTime) {
			
			ourTransform.LookAt(ourTarget);
			ourTransform.position = ourTransform.position + ourTransform.forward * ourSpeed * Time.deltaTime; 
			
			yield return null;
			// Time is added after the yield, so the loop runs one frame past the moment
			// timeElapsed first exceeds ourFlyTime.
			timeElapsed += Time.deltaTime;
		}
		
		handleDeathEffects();
		
		this.enabled = false;
		Destroy(this.gameObject, 0.5f);
	}
	
	
	public void OnTriggerEnter(Collider other) {
		// Once disabled, a later hit during the 0.5 s before destruction applies no further
		// damage.
		if(!this.enabled) {
			return;
		}
		
		if(!other.CompareTag("Player")) {
			return;
		}
		// Stopping the flight coroutine prevents it from playing the death effects a second time.
		StopAllCoroutines();
		
		VanController.Instance.VanTookDamageWithAnim(ourDamage);
		
		handleDeathEffects();
		
		
		this.enabled = false;
		Destroy(this.gameObject, 0.5f);
		
		Analytics analytics = Analytics.GetInstance();
		if(analytics != null) {
			Analytics.NewEnemyBlasted(parentHoverEnemyName);
		}
	
	}
	
	void handleDeathEffects() {
		
		ComplexGuiUtilities.reparentObject(ourTransform, null, 7);
		
		GameObject currentObject = null;
		foreach(GameObject current in OnDeathEffects) {
			currentObject = current;
			if(currentObject != null) {
				currentObject.SetActive(true);
			}
		}
		
		foreach(GameObject current in OnDeathToDisable) {
			currentObject = current;
			if(currentObject != null) {
				currentObject.SetActive(false);
			}
		}
	}
}
