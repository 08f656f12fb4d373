/*
 * Loads per-type settings from GameDataManager's obstaclesData by obstacleSheetId in Awake and
 * disables itself when the id is missing or unknown. When enabled it waits one frame, then resets
 * state, health, art and animations and works out its squared targeting distances. Update moves
 * from IDLE to TARGET_STARTED when the van shares its lane within range, which registers it with
 * ShellRaiserController and shows the reticule. A Player-tagged contact moves it to CRASHED_INTO
 * and picks the van's reaction, and player shots that bring health to zero move it to SHOT. isDead
 * treats both as dead until ResetHittableState returns it to IDLE.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[System.Serializable]
public partial class Obstacle : ShellRaiserTargetableObject
{
    /// <summary>
    /// Awake disables the component when this id is null, empty or absent from obstaclesData,
    /// leaving ourData null. A null ourData makes Update and handleEncounteredObject return early
    /// and makes getIsInvulnerable report true.
    /// </summary>
    [SerializeField]
    protected string    obstacleSheetId;

	/// <summary>
	/// Handed to VanController.MissedTurn when isMissedTurn is set; if it is null, a contact only
	/// logs an error.
	/// </summary>
	[SerializeField]
	protected LevelBranch blockParent;

	[SerializeField]
	protected bool isMissedTurn = false;
	

	[SerializeField]
	protected Animation[]	idleAnimations;
	[SerializeField]
	protected Animation[]	animationsToPlayOnSmash;
	[SerializeField]
	protected AudioClip[]	audioToPlayOnHitPlayer;
	[SerializeField]
	protected ParticleSystem[]	particleEffectToStartOnSmash;
	/// <summary>
	/// ourStart activates these and deactivates artContentToEnableOnSmash, and
	/// hideArtContentAfterTime does the reverse, so the two arrays swap visibility on a smash.
	/// </summary>
	[SerializeField]
	protected GameObject[]	artContentToDestroyOnSmash = null;
	[SerializeField]
	protected GameObject[]	artContentToEnableOnSmash = null;
	/// <summary>
	/// Seconds hideArtContentAfterTime waits before swapping art; zero or less swaps at once,
	/// within the StartCoroutine call.
	/// </summary>
	[SerializeField]
	protected float			artContentDestructionDelay = 0;
	
	[SerializeField]
	protected AnimatedReticule target;
	
	public Transform enemyMount = null;

	protected ObstacleData ourData;

	#region Targeting Variables
	
	protected int	ourLane;
	
	/// <summary>
	/// NONE lasts until ourStart runs; SHOT and CRASHED_INTO are the two states isDead counts as
	/// dead.
	/// </summary>
	[System.Serializable]
	protected enum ObstacleState
	{
		NONE,
		IDLE,
		TARGET_STARTED,		
		SHOT,
		CRASHED_INTO
	}
	
	protected ObstacleState currentState;
	protected DrivingEnemyController enemyReference;
	
	private float attackStartDistance = 2;
	
	protected float currentHealth = 0;
	
	
	protected Transform ourTransform;
	protected Transform characterTransform;

	/// <summary>
	/// Kept squared so Update can compare them with sqrMagnitude directly; start is the lesser of
	/// the sheet's targetRange and the van's maximum range, end is the minimum range.
	/// </summary>
	private float targetStartDistanceSquared;
	private float targetEndDistanceSquared;
	
	/// <summary>
	/// Set by useOurDamage so the damage is handed out at most once; ResetHittableState does not
	/// clear it.
	/// </summary>
	private bool ourDamageUsed=false;
	
	private bool		isBlockingTemp=false;
	public bool isBridge = false;
	public bool isTargetable;
	
	#endregion
	
	public Obstacle()
	{
		currentState = ObstacleState.NONE;
	}
	
	public virtual float CurrentHealth
	{ 	
		get { return currentHealth;}
	}

	public bool shouldClearNext = false;

	public override void Awake () 
	{
		if(obstacleSheetId == null || obstacleSheetId.Length <= 0)
		{
			Debug.LogError("Obstacle: " + name  + " doesn't have anobstacleSheetId set up");
			enabled = false;
		}
		else if(!GameDataManager.Instance().obstaclesData.ContainsKey(obstacleSheetId))
		{
			Debug.LogError("Obstacle: " + name + " has a obstacle sheet ID defined, but there is no obstacle with the id: "+obstacleSheetId + " in the sheets!");
			enabled = false;
		}
		else
		{
			// blocking and targetable are copied here; other checks read ourData directly.
			ourData = GameDataManager.Instance().obstaclesData[obstacleSheetId];
			isBlockingTemp = ourData.blocking;
			isTargetable = ourData.targetable;
		}
	}
	
	public virtual void OnEnable () 
	{
		ourTransform = transform;
		// ourStart runs next frame, so until then the state stays NONE and Update's switch does
		// nothing.
		StartCoroutine(waitThenStart());
	}
	
	private System.Collections.IEnumerator waitThenStart()
	{
		yield return null;
		ourStart();
	}
	
	public virtual void ourStart()
	{	
		ourTransform = transform;
		characterTransform = VanController.Instance.transform;
		currentState = ObstacleState.IDLE;
			
		//hide the redicule
		endRedicule();
		
		//Set the target distance based on the player's advanced shell raising distance and the maximum range for the enemy
		float enemyMaxRange = ourData.targetRange;
		// Example: van_range_modifier 1.5 and SHELLRAISER_MAX_RANGE 20 give 30, scaled by 1 +
		// DON_RANGE_MOD only when Character is 3 (with 0.2, 36). With targetRange 25 the start
		// distance is 25, stored as 625.
		float maxRange  = PlayerController.Instance.van_range_modifier * GameDataManager.Instance().floatConstants["SHELLRAISER_MAX_RANGE"] * (1.0f + ((CharacterSelectScript.Character == 3)?GameDataManager.Instance().floatConstants["DON_RANGE_MOD"]:0.0f));
		float targetStartDistance = Mathf.Min(enemyMaxRange, maxRange);
		targetStartDistanceSquared = targetStartDistance * targetStartDistance;
		
		float targetMinRange = GameDataManager.Instance().floatConstants["SHELLRAISER_MIN_RANGE"];
		targetEndDistanceSquared = targetMinRange*targetMinRange;
		
		//--------------------------------------
		// Setup our state
		//--------------------------------------
		currentHealth = ourData.hitPoints;
	
		//--------------------------------------
		// Obstacle visuals
		//--------------------------------------
		foreach(GameObject o in artContentToDestroyOnSmash)
		{
			if(o != null)
				o.SetActive(true);	
		}
		foreach(GameObject o in artContentToEnableOnSmash)
		{
			if(o != null)
				o.SetActive(false);	
		}
		foreach(Animation a in idleAnimations)
		{
			if(a != null)
				a.Play();	
		}
		
		// Stopping each smash animation and sampling its clip at time 0 puts the art back in its
		// pre-smash pose when the obstacle is enabled again.
		foreach(Animation a in animationsToPlayOnSmash)
		{
			if(a != null && a.gameObject != null && a.clip != null){
				a.Stop();
				a.clip.SampleAnimation(a.gameObject, 0);
			}
		}
		
		
		Analytics analytics = Analytics.GetInstance();
		if(analytics != null)
		{
			Analytics.NewObstacleSpawned(name);	
		}
	}
	
	/// <summary>
	/// Also re-enables the component and sets IDLE, which revives an obstacle left in SHOT or
	/// CRASHED_INTO.
	/// </summary>
	public override void SetLane(int newLane)
	{
		ourLane = newLane;
		ResetHittableState();
	}
	
	public virtual int GetLane()
	{
		return ourLane;	
	}
	
	public virtual void ResetHittableState()
	{
		enabled = true;
		currentState = ObstacleState.IDLE;
	}
	
	/// <summary>
	/// Only horizontal distance counts because both y values are zeroed. It returns 0 while
	/// characterTransform is unset, which passes both the start and end range checks in Update.
	/// </summary>
	protected virtual float computeDistanceSquaredToPlayer()
	{
		if(null == ourTransform)
			ourTransform = transform;
		Vector3 ourGroundPosition = ourTransform.position;
		ourGroundPosition.y = 0;
		
		if(characterTransform == null)
			return 0;
		Vector3 characterGroundPosition = characterTransform.position;
		characterGroundPosition.y = 0;
		return (ourGroundPosition - characterGroundPosition).sqrMagnitude;
	}
		
	public override void Update () 
	{
		// Non-targetable obstacles skip this state machine; contact and shot handling still run
		// through their own methods.
		if(ourData == null || !ourData.targetable || ourTransform == null)
			return;
		
		switch(currentState)
		{
			case ObstacleState.IDLE:
			{
				//see if we're in the right lane
				if((VanController.Instance != null) && VanController.Instance.isInSameLaneAs(ourLane))
				{
					if(computeDistanceSquaredToPlayer() <= targetStartDistanceSquared)
					{
						currentState = ObstacleState.TARGET_STARTED;
						// Aims at the reticule's transform when one exists and the sheet wants it
						// shown, otherwise at the obstacle itself.
						if(target != null && target.transform != null && ourData.showsTarget)
							ShellRaiserController.instance.newAttackableEnemy(ourTransform, currentHealth, ourLane, false, target.transform, false, TargetableTypes.OBSTACLE);
						else
							ShellRaiserController.instance.newAttackableEnemy(ourTransform, currentHealth, ourLane, false, ourTransform, false, TargetableTypes.OBSTACLE);
						startRedicule();	
					}
				}
			}
			break;
			case ObstacleState.TARGET_STARTED:
			// Only the reticule is hidden; the state stays TARGET_STARTED, so Update will not
			// register the obstacle again even if the van returns to range.
			if(VanController.Instance == null 
				|| !VanController.Instance.isInSameLaneAs(ourLane) 
				|| computeDistanceSquaredToPlayer() <= targetEndDistanceSquared)
			{
				endRedicule();
			}
			break;
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		handleEncounteredObject(other);
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		handleEncounteredObject(collision.collider);
	}
		
	/// <summary>
	/// Shared by trigger and collision contact. Colliders not tagged Player are ignored, and so is
	/// any contact once the obstacle is disabled or dead.
	/// </summary>
	public virtual void handleEncounteredObject(Collider other)
	{
		if (ourTransform != null)
			Debug.Log("Obstacle handleEncounteredObject called on: " + ComplexGuiUtilities.getFullHierarchyName(ourTransform)
				+ ", this.currentState = " + currentState
				+ ", this.enabled = " + enabled
				+ ", this.isDead() = " + isDead()
				+ ", this.ourData = " + ourData
				+ ", other.CompareTag(\"Player\") = " + other.CompareTag("Player"));
		if(!enabled || isDead())
			return;
		
		if (ourData == null) return;
		
		if(!other.CompareTag("Player") )
			return;
		
		Analytics analytics = Analytics.GetInstance();
		if(analytics != null)
		{
			Analytics.NewObstacleHitPlayer(name);
		}
		
		// Setting a dead state first makes any further contact return early at the isDead check.
		currentState = ObstacleState.CRASHED_INTO;
		StartCoroutine(handleCrashedInto());
		handleExplosion();
		playRandomSound(audioToPlayOnHitPlayer);
		VanController.Instance.VanHitObstacleType(ourData.material);
				
		// Precedence: a missed-turn obstacle calls MissedTurn. Otherwise a blocking obstacle, or
		// one carrying a MovingObstacle, stops the van with the pit and bridge flags. Any other
		// obstacle applies ourData.damage.
		if( isMissedTurn == true )
		{
			Debug.Log("Dude, you just hit a theater, go home, youre drunk");
			
			if(blockParent != null)
				VanController.Instance.MissedTurn(other, blockParent);
			else{
				Debug.LogError("You hit the end of the block but the block parent is null. Either isMissedTurn was check by accident or blockparent has not been assigned, or somehow it stoped existing");
			}
		}
		else if(ourData.blocking || GetComponent(typeof(MovingObstacle)) != null)
		{
			VanController.Instance.VanHitBlockingObstacle(GetComponent<Collider>(), ourData.isPit, isBridge);
		}
		else
		{
			VanController.Instance.VanTookDamageWithAnim(ourData.damage);
	
			if(analytics != null)
			{
				Analytics.NewBossMissedPlayer("Mine_Lane_" + GetLane(), (int)(-ourData.damage));
				Analytics.NewBossHitPlayer("Mouser_Lane_" + GetLane(), (int)(ourData.damage));
			}
		}
		
		// When currentTutorialStep is above -1, the obstacle goes straight back to IDLE and
		// enabled, so it can be hit again.
		if(LevelGenerator.instance.currentTutorialStep > -1)
		{
			ResetHittableState();	
		}
		
	}
	
	/// <summary>
	/// Invulnerable obstacles, meaning no data, flagged in the sheet, or carrying a MovingObstacle,
	/// are only disabled and keep their art. Others play their smash animations and particles, then
	/// swap art via hideArtContentAfterTime.
	/// </summary>
	public virtual void handleExplosion()
	{
		if(getIsInvulnerable())
		{
			enabled = false;	
		}
		else
		{
			// If we have animations, play them
			foreach(Animation a in animationsToPlayOnSmash)
			{
				a.Play();	
			}
			foreach (ParticleSystem p in particleEffectToStartOnSmash)
			{
				p.Play();
			}
			
			StartCoroutine(hideArtContentAfterTime());
		}
	}
	
	public virtual System.Collections.IEnumerator hideArtContentAfterTime()
	{
		if(artContentDestructionDelay > 0)
		{
			yield return new WaitForSeconds(artContentDestructionDelay);
		}
		enabled = false;
		foreach(GameObject o in artContentToDestroyOnSmash)
		{
			if(o != null)
				o.SetActive(false);	
		}
		foreach(GameObject o in artContentToEnableOnSmash)
		{
			if(o != null)
				o.SetActive(true);
		}
	}
	
	/// <summary>
	/// Empty coroutines started on crash and shot; subclasses can override them with timed
	/// reactions.
	/// </summary>
	protected virtual System.Collections.IEnumerator handleCrashedInto()
	{
		yield break;
	}
	
	protected virtual System.Collections.IEnumerator handleShot()
	{
		yield break;
	}
	
	protected override void startRedicule()
	{
		// Hidden reticules stay hidden unless the sheet sets showsTarget and one is assigned.
		if(ourData.showsTarget == false || target == null)
			return;
		target.gameObject.active = true;
		target.Reset();
	}
	
	protected override void endRedicule()
	{
		if(target == null)
			return;
		target.gameObject.active = false;
		target.Reset();
	}
	
	/// <summary>
	/// Health resets from hitPoints in ourStart. With 30 hit points, shots of 12 leave 18, 6, then
	/// -6, and only the third shot enters SHOT. Shots on a dead or invulnerable obstacle are
	/// ignored.
	/// </summary>
	public override void HitByPlayerShot(float damageDealt)
	{
		if(isDead() || getIsInvulnerable())
			return;
		
		currentHealth -= damageDealt;
		
		if(currentHealth <= 0)
		{
			Analytics analytics = Analytics.GetInstance();
			if(analytics != null)
			{
				Analytics.NewObstacleBlasted(name);
			}

			currentState = ObstacleState.SHOT;
			StartCoroutine(handleShot());
			VanController.Instance.VanShotObstacleType(ourData.material);
			endRedicule();
			
			handleExplosion();
			
			ChallengeManager.Instance().Notify("shotObstacle");
		}
	}

	public override bool getIsInvulnerable()
	{
		return ourData == null || ourData.isInvulnerable || (GetComponent(typeof(MovingObstacle)) != null);
	}

	public virtual void SetEnemyReference(DrivingEnemyController enemy)
	{
		enemyReference = enemy;
	}

	public virtual string GetSheetID()
	{
		return obstacleSheetId;
	}
	
	public virtual bool isBlocking()
	{
		return ourData.blocking;
	}
	
	/// <summary>
	/// Example: with damage 10, the first call returns 10 and sets ourDamageUsed; later calls, or
	/// any call after death, return 0.
	/// </summary>
	public virtual float useOurDamage()
	{
		float toReturn = ourData.damage;
		
		//if we're already dead or we have already returned our damage once
		if(ourDamageUsed || isDead())
			toReturn = 0;
		else
			ourDamageUsed = true;
		
		return toReturn;
	}
	
	public virtual bool isDead()
	{
		return (currentState == ObstacleState.CRASHED_INTO || currentState == ObstacleState.SHOT);
	}
	
	/// <summary>
	/// The integer Random.Range excludes its upper bound, so every clip is a valid pick. Returns
	/// the clip length in seconds, or 0 for an empty array.
	/// </summary>
	protected virtual float playRandomSound(AudioClip[] listOfAudioClips)
	{
		if(listOfAudioClips.Length <= 0)
			return 0;
		
		AudioClip clip = listOfAudioClips[Random.Range(0, listOfAudioClips.Length)];
		TSGame.GetInstance().PlayOneShot(clip, 1f, 1f);
		return clip.length;
	}
}
