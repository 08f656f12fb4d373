/*
 * Runs a lane-bound enemy that watches the player's van every frame, becomes a shell raiser target
 * when the van is in range and in its lane, attacks when the van gets closer, and dies once shots
 * use up its health. Start reads per-level data from the enemy sheet and turns it into squared
 * distance thresholds. Update then steps a state machine from IDLE to TARGET_STARTED to ATTACKING,
 * while HitByPlayerShot sets DEAD. The reticule is shown and hidden as the state changes, and
 * empty coroutine hooks let subclasses add birth, idle, attack and death behaviour, as the fly-off
 * subclass does on death.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DrivingEnemyController : ShellRaiserTargetableObject
{
	public enum DrivingEnemyState
	{
		NONE,
		IDLE,
		TARGET_STARTED,
		ATTACKING,
		DEAD
	}
	
	public enum AttackingTargetingType
	{
		NONE,
		SAME_LANE_ONLY,
		ADJACENT_LANE,
		ADJACENT_LANE_ONLY,
		ALL
	}
	
	public string enemySheetId;
	public Animation animatedCharacter;
	public AnimationClip birthAnimation;
	public AnimationClip idleAnimation;
	public AnimationClip hitAnimation;
	public AnimationClip attackAnimation;
	public AnimatedReticule target;
	public AttackingTargetingType ourTargetingType;
	public float startingHealth;
	public bool shouldTurnToFaceVanDuringAttack;
	
	protected EnemyData ourData;
	protected DrivingEnemyState currentState;
	protected float currentHealth;
	protected int ourLane;
	protected Transform ourTransform;
	protected Transform characterTransform;
	protected float birthAnimationStartTime;
	/// <summary>
	/// Both thresholds are squared so they compare directly with computeDistanceSquaredToPlayer
	/// without a square root.
	/// </summary>
	private float targetStartDistanceSquared;
	private float attackStartDistanceSquared;
	/// <summary>
	/// Stays false until the first Start, so the first OnEnable, which Unity runs before Start,
	/// does not run the setup twice.
	/// </summary>
	private bool hasStarted;
	/// <summary>
	/// Once set, tryToGoToAttacking skips every later attack check for this enemy.
	/// </summary>
	private bool wasPassed;
	private bool alreadyIdled;
	
	public DrivingEnemyController()
	{
		ourTargetingType = DrivingEnemyController.AttackingTargetingType.SAME_LANE_ONLY;
		startingHealth = 10f;
		currentState = DrivingEnemyController.DrivingEnemyState.NONE;
		birthAnimationStartTime = -1f;
	}
	
	
	
	
	
	/// <summary>
	/// Re-enabling a pooled or reused enemy repeats the full setup, restoring health, state and
	/// thresholds.
	/// </summary>
	private void  OnEnable ()
	{
		if ( hasStarted )
		{
			Start ();
		}
	}
	
	public override void  Start ()
	{
		hasStarted = true;
		
		wasPassed = false;
		
		ourTransform = transform;
		characterTransform = VanController.Instance.transform;
		
		
		
		// Disabling the component stops Update, so a misconfigured enemy stays inert instead of
		// failing on missing data.
		if ( enemySheetId == null || enemySheetId.Length <= 0 )
		{
			Debug.LogError ( "DrivingEnemyController: " + name + " doesn't have enemySheetId set up" );
			enabled = false;
			return ;
		}
		else if ( !GameDataManager.Instance().enemiesData.ContainsKey( enemySheetId  ) )
		{
			Debug.LogError ( "DrivingEnemyController: " + name + " has a enemy sheet ID defined, but there is no obstacle with the id: " + enemySheetId + " in the sheets!" );
			enabled = false;
			return ;
		}
		
		
		
		
		ourData = GameDataManager.Instance().enemiesData[enemySheetId];
		float targetStartRange = ourData.getTargetRangeForLevel(GameSceneRoot.instance.gameDifficultyLevel);
		// The start range is capped by the van's reach. For example, a sheet range of 80, a
		// modifier of 1, a max range of 50 and a DON_RANGE_MOD of 0.2 (added only when Character
		// is 3) give min(80, 60) = 60, which squares to 3600.
		float levelMaxRange = PlayerController.Instance.van_range_modifier * GameDataManager.Instance().floatConstants["SHELLRAISER_MAX_RANGE"] * ( 1 + (CharacterSelectScript.Character == 3 ? GameDataManager.Instance().floatConstants["DON_RANGE_MOD"] : 0) );
		float actualStartRange = Mathf.Min(targetStartRange, levelMaxRange);
		targetStartDistanceSquared = actualStartRange * actualStartRange;
		attackStartDistanceSquared = GameDataManager.Instance().floatConstants["SHELLRAISER_MIN_RANGE"] * GameDataManager.Instance().floatConstants["SHELLRAISER_MIN_RANGE"];
		
		
		currentState = DrivingEnemyController.DrivingEnemyState.IDLE;
		
		
		
		// With a birth clip, idle waits until Update sees getBirthTimeFrac reach 1. Without one,
		// idle starts now, and getBirthTimeFrac's -1 keeps Update from starting it again.
		if ( birthAnimation != null )
		{
			birthAnimationStartTime =  Time.time;
			animatedCharacter.Play ( birthAnimation.name);
		}
		else
		{
			
			if ( idleAnimation != null )
				animatedCharacter.Play ( idleAnimation.name);
			StartCoroutine ( handleIdle () );
		}
		
		
		
		
		
		
		if ( target != null )
			target.gameObject.active = false;
		
		
		
		
		currentHealth = ourData.getHealthForLevel(GameSceneRoot.instance.gameDifficultyLevel);
		
		StartCoroutine ( handleBirth () );
		
		
		
		
		if(Analytics.GetInstance() != null)
			Analytics.NewEnemySpawned(this.name);
		
		
		
		
	}
	
	/// <summary>
	/// Height is dropped so only ground distance counts. A missing van transform gives 0, which
	/// falls inside every threshold.
	/// </summary>
	private float computeDistanceSquaredToPlayer ( )
	{
		
		Vector3 ourPos = ourTransform.position;
		ourPos.y = 0;
		
		if ( characterTransform == null )
			return 0;
		
		Vector3 playerPos = characterTransform.position;
		playerPos.y = 0;
		return ( ourPos - playerPos ).sqrMagnitude;
	}
	
	public override void  Update ()
	{
		// Losing the van transform ends the enemy, since every distance and facing step depends on
		// it.
		if ( characterTransform == null )
		{
			GameObject.Destroy ( this.gameObject );
			return ;
		}
		
		float distToPlayer;
		
		
		
		
		switch ( currentState )
		{
			
			case DrivingEnemyController.DrivingEnemyState.IDLE:
				
				distToPlayer = computeDistanceSquaredToPlayer ();
				// The attack check runs first. If it moves the state to ATTACKING, the targeting
				// branch below is skipped.
				bool shouldAttack = tryToGoToAttacking ();
				
				
				if ( !shouldAttack  &&
					 distToPlayer <= targetStartDistanceSquared &&
					 VanController.Instance.isInSameLaneAs( ourLane ) )
				{
					
					currentState = DrivingEnemyController.DrivingEnemyState.TARGET_STARTED;
					becomeAttackable ();
				}
				break;
				
				
				
			// Leaving the lane hides the reticule and returns to IDLE. Coming back within range
			// calls becomeAttackable again.
			case DrivingEnemyController.DrivingEnemyState.TARGET_STARTED:
				
				if ( !VanController.Instance.isInSameLaneAs( ourLane ) )
				{
					currentState = DrivingEnemyController.DrivingEnemyState.IDLE;
					endRedicule ();
				}
				else
				{
					tryToGoToAttacking ();
				}
				break;
				
				
				
			case DrivingEnemyController.DrivingEnemyState.ATTACKING:break;
			
			
			
			case DrivingEnemyController.DrivingEnemyState.DEAD:break;
			
		}
		
		
		
		
		if ( currentState != DrivingEnemyController.DrivingEnemyState.DEAD )
		{
			// Attacking enemies keep their current heading unless shouldTurnToFaceVanDuringAttack
			// is set.
			if (currentState != DrivingEnemyController.DrivingEnemyState.ATTACKING || shouldTurnToFaceVanDuringAttack)
			{
				ourTransform.LookAt ( characterTransform );
			}
			
			
			
			
			// Switches to the idle clip once, after the birth clip has fully elapsed.
			if ( !alreadyIdled )
			{
				float birthFrac = getBirthTimeFrac ();
				if ( birthFrac >= 1 )
				{
					if (idleAnimation != null)
					{
						alreadyIdled = true;
						animatedCharacter.Play ( idleAnimation.name );
						StartCoroutine ( handleIdle () );
					}
				}
			}
		}
		
	}
	
	/// <summary>
	/// Returns true only on the call that moves the state to ATTACKING. With a min range of 5, the
	/// threshold is 25, so a van 4 units away (16) triggers an attack if it is in the attack area.
	/// </summary>
	private bool tryToGoToAttacking ()
	{
		var wasHit = false;
		if ( !wasPassed )
		{
			var inAttackTargetArea = false;
			switch ( ourTargetingType )
			{
				case DrivingEnemyController.AttackingTargetingType.NONE:
				
					inAttackTargetArea = false;
					break;
				
				
				case DrivingEnemyController.AttackingTargetingType.SAME_LANE_ONLY:
				
					inAttackTargetArea = VanController.Instance.isInSameLaneAs( ourLane );
					break;
				
				
				case DrivingEnemyController.AttackingTargetingType.ADJACENT_LANE:
				
					inAttackTargetArea = VanController.Instance.isBeside( ourLane );
					break;
				
				
				case DrivingEnemyController.AttackingTargetingType.ADJACENT_LANE_ONLY:
				
					inAttackTargetArea = VanController.Instance.isBeside( ourLane ) && !VanController.Instance.isInSameLaneAs( ourLane );
					break;
				
				
				case DrivingEnemyController.AttackingTargetingType.ALL:
				
					inAttackTargetArea = true;
					break;
			}
			
			
			var distToPlayer = computeDistanceSquaredToPlayer ();
			
			
			// 81 is 9 squared. The flag is set before the attack check, so this same call can
			// still attack, but later calls cannot, even if the van was outside the attack area.
			if ( distToPlayer <= 81f )
			{
				wasPassed = true;
			}
			
			if ( distToPlayer <= attackStartDistanceSquared && inAttackTargetArea )
			{
				
				
				currentState = DrivingEnemyController.DrivingEnemyState.ATTACKING;
				endRedicule ();
				
				if(Analytics.GetInstance() != null)
					Analytics.NewEnemyHitPlayer(this.name);
				
				StartCoroutine ( handleAttack () );
				wasHit = true;
			}
		}
		return wasHit;
	}
	
	private void becomeAttackable ()
	{
		// The reticule's transform is used as the aim point when one exists; otherwise the enemy's
		// own transform is used.
		if ( target != null && target.transform != null )
			ShellRaiserController.instance.newAttackableEnemy ( ourTransform, currentHealth, ourLane, false , target.transform, false, TargetableTypes.ENEMY );
		else
			ShellRaiserController.instance.newAttackableEnemy ( ourTransform, currentHealth, ourLane, false , ourTransform, false, TargetableTypes.ENEMY );
		
		startRedicule ();
	}
	
	public override void  SetLane ( int newLane )
	{
		ourLane = newLane;
	}
	
	public virtual int  getLane ()
	{
		return ourLane;
	}
	
	protected override void  startRedicule ()
	{
		if ( target == null )
			return ;
		
		target.gameObject.active = true;
		target.Reset ();
	}
	
	protected override void  endRedicule ()
	{
		if ( target == null )
			return ;
		
		target.gameObject.active = false;
		target.Reset ();
	}
	
	public override void  HitByPlayerShot ( float damageDealt )
	{
		// Ignoring hits after death keeps the reward, voice line and analytics from firing more
		// than once.
		if ( currentState == DrivingEnemyController.DrivingEnemyState.DEAD )
			return;
		
		
		
		currentHealth -= damageDealt;
		
		if ( currentHealth <= 0 )
		{
			currentState = DrivingEnemyController.DrivingEnemyState.DEAD;
			
			// Rolls a value from 1 to 100 against a percentage, so a chance of 25 plays the voice
			// line on about a quarter of kills.
			if (Random.Range(1.0f, 100.0f) <= GameDataManager.Instance().floatConstants["DEFEAT_ENEMY_VO_CHANCE"])
				PlayerDataFunctions.instance.Play_VO(VO_Type.HitEnemyWithCannon);
			
			if ( hitAnimation != null )
				animatedCharacter.Play ( hitAnimation.name );
			
			
			endRedicule ();
			
			
			giveReward ();
			
			StartCoroutine ( handleDeath () );
			
			
			
			
			if(Analytics.GetInstance() != null)
				Analytics.NewEnemyBlasted(this.name);
			
			
			
			
		}
	}
	
	/// <summary>
	/// Returns -1 without a birth clip; otherwise returns elapsed time over clip length, capped at
	/// 1. For example, 0.5 s into a 2 s clip gives 0.25.
	/// </summary>
	protected virtual float getBirthTimeFrac ()
	{
		if ( birthAnimation == null )
		{
			return -1f;
		}
		else
		{
			var birthAnimElapsedTime = (Time.time - birthAnimationStartTime);
			return birthAnimElapsedTime < birthAnimation.length ? birthAnimElapsedTime / birthAnimation.length : 1;
		}
	}
	
	/// <summary>
	/// Falls back to a null loot group when no sheet data was loaded.
	/// </summary>
	protected virtual void  giveReward ()
	{
		if ( ourData != null )
			AccountManager.Instance().GiveLootGroupBasedAward ( ourData.lootgroupIDForLevel(GameSceneRoot.instance.gameDifficultyLevel) );
		else
			AccountManager.Instance().GiveLootGroupBasedAward ( null );
	}
	
	/// <summary>
	/// Empty hooks for subclasses. Start and the state changes launch them as coroutines.
	/// </summary>
	protected override IEnumerator handleBirth ()
	{
		yield break;
	}
	
	protected virtual IEnumerator handleIdle ()
	{
		yield break;
	}
	
	protected virtual IEnumerator handleDeath () { yield break; }
	
	protected virtual IEnumerator handleAttack () { yield break; }
	
	protected virtual DrivingEnemyController.DrivingEnemyState getCurrentState ()
	{
		return currentState;
	}
	
	/// <summary>
	/// Plays the clip on the character with its length scaled to timeToPlay.
	/// </summary>
	protected virtual void  playAnimationToMatchTime ( AnimationClip animationClip , float timeToPlay )
	{
		ComplexGuiUtilities.playAnimationWithLengthScaled ( animationClip , animatedCharacter , timeToPlay );
	}
	
	protected virtual void  playAnimation ( AnimationClip animationClip )
	{
		ComplexGuiUtilities.playAnimation ( animationClip , animatedCharacter );
	}
}




[System.Serializable]
public class FlyOffDrivingEnemyController : DrivingEnemyController
{
	/// <summary>
	/// Seconds the dead enemy keeps moving before it is destroyed.
	/// </summary>
	public float timeFlyOffScreen;
	public float flySpeed;
	public float minYRotation;
	public float maxYRotation;
	public float minXRotation;
	public float maxXRotation;
	
	public FlyOffDrivingEnemyController()
	{
		timeFlyOffScreen = 0.5f;
		flySpeed = 10f;
		minYRotation = 5;
		maxYRotation = 10;
		minXRotation = 10;
		maxXRotation = 30;
	}
	
	
	
	
	/// <summary>
	/// The base hook is started for any shared death behaviour, then a random tilt is applied. The
	/// integer Random.Range(0, 2) returns 0 or 1, so the yaw direction flips on about half of
	/// deaths. The enemy then moves backward along its new forward at flySpeed units per second, so
	/// 0.5 s at 10 covers about 5 units, and is then destroyed.
	/// </summary>
	protected override IEnumerator handleDeath ( )
	{
		StartCoroutine ( base.handleDeath () );
		
		
		float xRotation = Random.Range(minXRotation, maxXRotation);
		float yRotation = Random.Range(minYRotation, maxYRotation);
		
		if (Random.Range(0, 2) == 0)
		{
			yRotation *= -1;
		}
		
		ourTransform.localEulerAngles = ourTransform.localEulerAngles + new Vector3(xRotation, yRotation, 0);
		
		
		float timeElapsed = 0;
		
		
		while ( timeElapsed < timeFlyOffScreen )
		{
			ourTransform.position = ourTransform.position + ourTransform.forward * -(flySpeed) * Time.deltaTime;
			yield return null;
			timeElapsed += Time.deltaTime;
		}
		
		GameObject.Destroy ( this.gameObject );
	}
	
	
}
