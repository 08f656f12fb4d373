/*
 * Runs one hovering enemy that rides on the van. It loads its stats by sheet id, claims a free
 * hover mount point, descends onto it, fires a set number of shots at its lane's target point,
 * then flies up and destroys itself. Start chains these steps as coroutines, one after another.
 * Once it lands, watchPlayerLane checks every 0.1 s whether the van shares its lane and registers
 * or removes it as a ShellRaiserController target. Enough player damage stops every coroutine and
 * plays handleDeath instead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HoverEnemy : ShellRaiserTargetableObject {
	[SerializeField]
	private string enemySheetId;
	
	[SerializeField]
	private Animation animatedCharacter;
	[SerializeField]
	private AnimationClip descendingAnimation;
	[SerializeField]
	private AnimationClip idleAnimation;
	[SerializeField]
	private AnimationClip attackAnimation;
	[SerializeField]
	private AnimationClip deathAnimation;
	[SerializeField]
	private AnimationClip flyAwayAnimation;
	[SerializeField]
	private GameObject shotPrefab;
	[SerializeField]
	private Transform shotStartPosition;
	[SerializeField]
	private float dropInStartHeight = 5.0f;
	[SerializeField]
	private AnimatedReticule target;
	
	/// <summary>
	/// Set in Start from the enemy sheet and read later for health, shots, damage and loot.
	/// </summary>
	private EnemyData ourData;
	private bool wasKilled = false;
	
	private Transform ourTransform;
	/// <summary>
	/// Stays -1 until Start claims a mount point; a negative claim destroys the enemy.
	/// </summary>
	private int ourLane = -1;
	private Transform ourParentTransform;
	private Transform ourAttackTargetTransform;
	
	private float healthRemaining;
	/// <summary>
	/// With flySpeed, sets the death drift; for example 10 units/s for 0.5 s moves it about 5 units
	/// backwards.
	/// </summary>
	private float timeFlyOffScreen = 0.5f;

	private float flySpeed = 10.0f;
	private float minYRotation = 5.0f;
	private float maxYRotation = 10.0f;
	private float minXRotation = 10.0f;
	private float maxXRotation = 30.0f;
	
	public new IEnumerator Start() {
		Debug.Log("HoverEnemy.Start called");
		// Each failed check disables the component and ends Start before any registration or
		// movement.
		if(enemySheetId == null || enemySheetId.Length <= 0) {
			Debug.LogError("DrivingEnemyController: " + name + " doesn't have enemySheetId set up");
			enabled = false;
			yield return null;
			yield break;
		}
		if(!GameDataManager.Instance().enemiesData.ContainsKey(enemySheetId)) {
			Debug.LogError("DrivingEnemyController: " + name + " has a enemy sheet ID defined, but there is no obstacle with the id: " + enemySheetId + " in the sheets!");
			enabled = false;
			yield return null;
			yield break;
		}
		ourData = GameDataManager.Instance().enemiesData[enemySheetId];
		
		ourTransform = transform;
		ourLane = VanController.Instance.getFreeHoverMountPointIndex();
		// Destroys the object before RegisterEnemy, so the manager never holds an enemy without a
		// lane.
		if(ourLane < 0) {
			Destroy(gameObject);
			yield return null;
			yield break;
		}
		HoverEnemyManager.RegisterEnemy(this);
		
		Analytics analytics = Analytics.GetInstance();
		if (analytics != null)
			Analytics.NewEnemySpawned(name);
		
		ourParentTransform = VanController.Instance.getHoverMountPoint(ourLane);
		ourAttackTargetTransform = VanController.Instance.getHoverTargetPoint(ourLane);
		
		// Starting health for the current difficulty; HitByPlayerShot subtracts from it.
		healthRemaining = ourData.getHealthForLevel(GameSceneRoot.instance.gameDifficultyLevel);

		// Each yield waits for the nested coroutine to finish. handleFlyAway is reached only if no
		// kill happened, because a kill calls StopAllCoroutines, which also halts this chain.
		yield return StartCoroutine("handleGoingToNormalPosition");
		
		yield return StartCoroutine("handleShootingBehavior");

		StartCoroutine(handleFlyAway());
	}
	
	private IEnumerator handleGoingToNormalPosition() {
		ourTransform.parent = ourParentTransform;
		ourTransform.LookAt(ourAttackTargetTransform);
		
		// The descent runs in the mount point's local space, from dropInStartHeight (5 by default)
		// straight above the mount down to its origin.
		Vector3 descentStartPosition = new Vector3(0.0f, dropInStartHeight, 0.0f);
		ourTransform.localPosition = descentStartPosition;
		playAnimation(descendingAnimation);
		
		float elapsedTime = 0;
		while(elapsedTime < descendingAnimation.length) {
			ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(descentStartPosition, Vector3.zero, elapsedTime, descendingAnimation.length);
			yield return null;
			// Time is added after the yield, so the first frame sits exactly at the start
			// position.
			elapsedTime += Time.deltaTime;
		}
		
		// The loop stops just before the full clip length, so this snaps it onto the mount before
		// targeting starts.
		ourTransform.localPosition = Vector3.zero;
		becomeAttackable();
	}

	private IEnumerator handleShootingBehavior() {
		// launchShot is not awaited, so its attack clip plays inside the gap between shots. For
		// example, 3 shots 2 s apart take about 6 s, including the wait after the last shot.
		int shotsToShoot = ourData.numberOfAttacksToLaunchForLevel(GameSceneRoot.instance.gameDifficultyLevel);
		float timeBetweenShots = ourData.timeBetweenAttackForLevel(GameSceneRoot.instance.gameDifficultyLevel);
		for(int i = 0; i < shotsToShoot; i++) {
			StartCoroutine(launchShot());
			yield return StartCoroutine(waitForTimeLookAtTarget(timeBetweenShots));
		}
	}
	
	private IEnumerator waitForTimeLookAtTarget(float time) {
		float elapsedTime = 0;
		while(elapsedTime < time) {
			yield return null;
			elapsedTime += Time.deltaTime;
			// Re-aims every frame so the enemy keeps facing its lane's target point while waiting.
			ourTransform.LookAt(ourAttackTargetTransform);
		}
	}

	private IEnumerator launchShot() {
		if(shotPrefab == null) {
			Debug.LogError("HoverEnemy: " + ComplexGuiUtilities.getFullHierarchyName(ourTransform) + " missing its shotPrefab");
			yield break;
		}
		if(shotStartPosition == null) {
			Debug.LogError("HoverEnemy: " + ComplexGuiUtilities.getFullHierarchyName(ourTransform) + " missing its shotStartPosition");
			yield break;
		}
		GameObject newShot = (GameObject)GameObject.Instantiate(shotPrefab, shotStartPosition.position, shotStartPosition.rotation);
		Transform newShotTransform = newShot.transform;
		ComplexGuiUtilities.reparentObject(newShotTransform, ourParentTransform, 7);
		HoveringEnemyRangedAttack newShotScript = newShot.GetComponent(typeof(HoveringEnemyRangedAttack)) as HoveringEnemyRangedAttack;
		// The projectile receives the target point, the damage and flight time for the current
		// difficulty, and this enemy's name.
		newShotScript.Initialize(ourAttackTargetTransform, ourData.getDamageForLevel(GameSceneRoot.instance.gameDifficultyLevel), ourData.attackFlyTimeForLevel(GameSceneRoot.instance.gameDifficultyLevel), name);
		playAnimation(attackAnimation);
		// Returns to idle only after the full attack clip has played.
		yield return new WaitForSeconds(attackAnimation.length);
		playAnimation(idleAnimation);
	}
	
	private IEnumerator handleDeath() {
		playAnimation(deathAnimation);
		// Tilts by a random pitch between minXRotation and maxXRotation, then moves backwards
		// along its own forward axis.
		float xRotation = UnityEngine.Random.Range (minXRotation, maxXRotation);
		ourTransform.localEulerAngles += new Vector3(xRotation, 0, 0);
		float timeElapsed = 0;
		while(timeElapsed < timeFlyOffScreen) {
			ourTransform.position = ourTransform.position + ourTransform.forward * -flySpeed * Time.deltaTime;
			yield return null;
			timeElapsed += Time.deltaTime;
		}
		HoverEnemyManager.DeregisterEnemy(this);
	}
	
	private IEnumerator handleFlyAway() {
		becomeNotATarget();
		Vector3 ascentEndPosition = new Vector3(0.0f, dropInStartHeight, 0.0f);
		ourTransform.localPosition = Vector3.zero;
		playAnimation(flyAwayAnimation);
		float elapsedTime = 0;
		// Rises over the descending clip's length, so the ascent takes as long as the drop-in did.
		while(elapsedTime < descendingAnimation.length) {
			ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(Vector3.zero, ascentEndPosition, elapsedTime, descendingAnimation.length);
			yield return null;
			elapsedTime += Time.deltaTime;
		}
		Destroy(gameObject);
	}
	
	public override void HitByPlayerShot (float damageDealt) {
		// Only the hit that takes health from positive to zero or below triggers analytics, loot
		// and death. Later hits fall outside this check.
		if(healthRemaining > 0) {
			healthRemaining -= damageDealt;
			if(healthRemaining <= 0) {
				Analytics a = Analytics.GetInstance();
				if (a != null)
					Analytics.NewEnemyBlasted(name);
				if(ourData != null)
					AccountManager.Instance().GiveLootGroupBasedAward(ourData.lootgroupIDForLevel(GameSceneRoot.instance.gameDifficultyLevel));
				else
					AccountManager.Instance().GiveLootGroupBasedAward(null);
				becomeNotATarget();
				// Halts the Start chain, shooting, lane watching and any pending launchShot before
				// the death sequence begins.
				StopAllCoroutines();
				StartCoroutine(handleDeath());
			}
		}
	}

	private void becomeAttackable() {
		StartCoroutine("watchPlayerLane");
	}
	
	/// <summary>
	/// currentlyAttackable records whether this enemy is registered, so add and remove calls happen
	/// only when the lane match changes.
	/// </summary>
	private IEnumerator watchPlayerLane() {
		bool currentlyAttackable = false;
		while(true) {
			if(!currentlyAttackable) {
				if(VanController.Instance.isInSameLaneAs(ourLane)) {
					// Uses the reticule's transform as the aim point when one is assigned;
					// otherwise uses the enemy's own transform.
					if(target != null && target.transform != null)
						ShellRaiserController.instance.newAttackableEnemy(ourTransform, healthRemaining, ourLane, false, target.transform, false, TargetableTypes.ENEMY);
					else
						ShellRaiserController.instance.newAttackableEnemy(ourTransform, healthRemaining, ourLane, false, ourTransform, false, TargetableTypes.ENEMY);
					startRedicule();
					currentlyAttackable = true;
				}
			} else {
				if(!VanController.Instance.isInSameLaneAs(ourLane)) {
					ShellRaiserController.instance.removeAttackableEnemy(ourTransform);
					endRedicule();
					currentlyAttackable = false;
				}
			}
				
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private void becomeNotATarget() {
		ShellRaiserController.instance.removeAttackableEnemy(ourTransform);
		// Stopping by name works because becomeAttackable started this coroutine with the same
		// string.
		StopCoroutine("watchPlayerLane");
		endRedicule();
	}
	
	private void startRedicule() {
		if(target == null)
			return;
		target.gameObject.active = true;
		target.Reset();
	}
	
	private void endRedicule() {
		if(target == null)
			return;
		target.gameObject.active = false;
		target.Reset();
	}
	
	/// <summary>
	/// Plays the clip only when the Animation component exists, the clip is set and the component
	/// holds a state with that clip's name; any other case just logs an error.
	/// </summary>
	private void playAnimation(AnimationClip animationClip) {
		if(animatedCharacter == null) 
			Debug.LogError("HoverEnemy.playAnimation on " + ComplexGuiUtilities.getFullHierarchyName(ourTransform) + " animatedCharacter is null");
		else if(animationClip == null) 
			Debug.LogError("HoverEnemy.playAnimation on " + ComplexGuiUtilities.getFullHierarchyName(ourTransform) + " animationClip is null");
		else if(animatedCharacter[animationClip.name] == null) 
			Debug.LogError("HoverEnemy.playAnimation on " + ComplexGuiUtilities.getFullHierarchyName(ourTransform) + " animationClip: " + animationClip.name + "isn't null, but isn't attached to our animatedCharacter");
		else
			animatedCharacter.Play(animationClip.name);
	}
	
	public void SwitchLanes(int lane) {
		StartCoroutine("_SwitchLanes", lane);
	}
	
	/// <summary>
	/// Moves to the new lane's mount and target points. It then glides from its current local
	/// position under the new parent to the mount's origin, over the descending clip's length.
	/// </summary>
	IEnumerator _SwitchLanes(int lane) {
		ourLane = lane;
		ourParentTransform = VanController.Instance.getHoverMountPoint(ourLane);
		ourAttackTargetTransform = VanController.Instance.getHoverTargetPoint(ourLane);
		
		ourTransform.parent = ourParentTransform;
		ourTransform.LookAt(ourAttackTargetTransform);
		
		Vector3 currentPos = ourTransform.localPosition;
		float elapsedTime = 0;
		while(elapsedTime < descendingAnimation.length) {
			ourTransform.localPosition = ComplexGuiUtilities.LerpBetween(currentPos, Vector3.zero, elapsedTime, descendingAnimation.length);
			yield return null;
			elapsedTime += Time.deltaTime;
		}
	}
}
