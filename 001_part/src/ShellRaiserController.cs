using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ShellRaiserController : MonoBehaviour 
{
	/// <summary>
	/// The gun counts as aimed once the dot product of its forward and the target direction reaches
	/// this value. For unit vectors, 0.98 means within about 11.5 degrees of the target.
	/// </summary>
	private float GUN_AIM_TOLLERANCE = .98f; // Tolerance for when the gun has aimed close enough to the target. Ranges from 0 to 1, where 1 means the tops point directly at the target, and 0 means the top is pointed 90 degrees from the target
	
	[SerializeField] private Animation animatedVehicle; // An animated mesh (animations are loaded automatically from the mesh and do not need to be refered here)
	[SerializeField] private Animation animatedCasey; // An animated mesh (animations are loaded automatically from the mesh and do not need to be refered here)
	[SerializeField] private Animation animatedPuckShooter; // An animated mesh (animations are loaded automatically from the mesh and do not need to be refered here)
   
	[SerializeField] private AnimationClip drivingAnimation; // The animation clip to loop over when the shellraiser is driving normally
	
	[SerializeField] private AnimationClip movingLeftAnimation; // Power slide to the left
	[SerializeField] private AnimationClip movingRightAnimation; // Power slide to the right
	[SerializeField] private AnimationClip turningLeftAnimation; // Power slide to the left
	[SerializeField] private AnimationClip turningRightAnimation; // Power slide to the right
	
	[SerializeField] private AnimationClip toDrivingEndingAnimation; // Played only at the endings
	[SerializeField] private AnimationClip toRooftopsEndingAnimation; // Plated only at the endings
	
	[SerializeField] private AnimationClip gunRecoilAnimation; // A gun recoil animation played when the ShellRaiser is attacking
	[SerializeField] private AnimationClip gunRecoilJumpAnimation; // The recoil animation played at the END of a jump is different (so we can inderupt the recoil and go directly into the landing)

	[SerializeField] private AnimationClip hitGameOverAnimation; // The hit animation played before the run-over animation
	
	[SerializeField] private AnimationClip jumpInAnimation;
	[SerializeField] private AnimationClip jumpMidAnimation;
	[SerializeField] private AnimationClip jumpOutAnimation;
	
	[SerializeField] private AnimationClip fallAnimation;
	[SerializeField] private AnimationClip fallLeftAnimation;
    [SerializeField] private AnimationClip fallRightAnimation;
	
	[SerializeField] private AnimationClip fallAnimationBridge;
	[SerializeField] private AnimationClip fallLeftAnimationBridge;
    [SerializeField] private AnimationClip fallRightAnimationBridge;
	
	[SerializeField] private AnimationClip drivingDeathLift; //Played when the van getst hit - Lifts back wheel

	[SerializeField] private AnimationClip drivingDeathLoop; //Played when the van is in the death state, but still alive and on the ground

	[SerializeField] private AnimationClip caseyDrivingDeathLoop; //Played when the van is in the death state, but still alive and on the ground
	
	[SerializeField] private AnimationClip caseyDrivingPitDeathLoop; //Played when the van is in the death state, but still alive and on the ground
	
	[SerializeField] private AnimationClip slowDownDeath; //Played when the van is in the death state, but still alive and on the ground
	
	[SerializeField] private AnimationClip completedTurtleTime; // Animation played on completion of turtle time
   
	[SerializeField] private List<AnimationClip> mediumHitAnimations; // each of these should animate the car from drivingAnimation, back to drivingAnimation
	[SerializeField] private List<AnimationClip> smallHitAnimations; // each of these should animate the car from drivingAnimation, back to drivingAnimation
	[SerializeField] private List<AnimationClip> deathHitAnimations; // each of these should animate the car from drivingAnimation, back to drivingAnimation
	
	[SerializeField] private AnimationClip hitLeft; 
	[SerializeField] private AnimationClip hitRight; 
	
	[SerializeField] private float minimumAttackRange = 5f; // Can't attack at all if too close!
	
	[SerializeField] private ParticleSystem shellRaiserHitParticles;
	[SerializeField] private ParticleSystem shellRaiserHitLeft;
	[SerializeField] private ParticleSystem shellRaiserHitRight;
	
	[SerializeField] private Transform gunTransform;
	[SerializeField] public Transform attackTargetPoint;
	[SerializeField] private ShellrasierGunController shellraiserGunController;
	public Transform ttEndCameraMountPoint;
	
	[SerializeField] private ShellRaiserShot bullet;

	private bool noShotsAllowed;
	
	private Transform ourTransform;
	private DrivingVanStates currentState = DrivingVanStates.NONE;

	private List<ShootableObjectInfo> currentAttackableEnemies;
	private ShootableObjectInfo currentTarget = null;
	
	private bool queuedAttack;
	
	private float lastAttackStartTime;
	
	private float maxGunRotationSpeed = 720; // in degrees, per second

	private bool isShotInUse = false;

	private bool isInAir = false;

	[System.NonSerialized]
	public static ShellRaiserController instance = null;

	private float minimimumAttackRangeSquared;
	
	public GameObject scoutPodDangerzone;
	
	public GameObject scoutPodSuctionZone;
	
	public bool inEndOfTimeTurtle = false;
	
	public bool isTurning = false;

	public void Awake()
	{
		instance = this;
	}
	
	public void OnDestroy()
	{
		instance = null;
	}

	public void Start () 
	{
		AudioSource audiosrc = gameObject.GetComponent<AudioSource>();
		if(audiosrc != null)
		{
			// The engine source is set to loop before being handed to the game's sound player.
			audiosrc.loop = true;
			if(audiosrc.clip != null)
				TSGame.GetInstance().PlaySound(gameObject, audiosrc.clip, false, false, false);
		}

		ourTransform = transform;
		currentAttackableEnemies = new List<ShootableObjectInfo>();
		// The serialized range is overwritten from game data at start, so the inspector value has
		// no effect at run time.
		minimumAttackRange = GameDataManager.Instance().floatConstants["SHELLRAISER_MIN_RANGE"];
		// The squared range is compared against sqrMagnitude to avoid a square root. For example,
		// a range of 5 gives 25.
		minimimumAttackRangeSquared = minimumAttackRange * minimumAttackRange;
		maxGunRotationSpeed = GameDataManager.Instance().floatConstants["SHELLRAISER_GUN_MAX_ROTATION_SPEED"];

		startDrive();
	}
	
	public void Update () 
	{
		updateNewAttackableEnemies(); // Note that these may get pruned over time, to eliminate things :) Things can get added to this list even if the ShellRaiser is already shooting at someone
		// A queued shot goes once the current shot has ended and the cool-down has passed.
		if (queuedAttack && !isShotInUse && Time.time - lastAttackStartTime >= getMinTimeBetweenShots()) tryAttack();
	}
	
	public void startDrive(){ // No args, cause there doesn't need to be any on the ShellRaiser vehicle
		// A fall is final for the driving animation, so a later drive request must not pull the
		// bike out of it.
		if (currentState == DrivingVanStates.FALLING) {
			return;
		}
		currentState = DrivingVanStates.DRIVING_STRAIGHT;
		animatedVehicle.Play(drivingAnimation.name);
		// The rider and gun are animated only when both are present. Their clip names are derived
		// from the bike clip: "Casey_" is prefixed, and "Bike" becomes "Puckshooter". For example,
		// "Bike_Drive" becomes "Casey_Bike_Drive" and "Puckshooter_Drive".
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + drivingAnimation.name);
			animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));
		}
	}
	
	public IEnumerator RealInPod()
	{
		bool becameEnemy = true;
		if(scoutPodDangerzone == null)
			yield break;
		Vector3 startingPos = scoutPodDangerzone.transform.localPosition;

		scoutPodDangerzone.transform.localPosition = new Vector3(scoutPodDangerzone.transform.localPosition.x,
		                                                         scoutPodDangerzone.transform.localPosition.y + 10,
		                                                         scoutPodDangerzone.transform.localPosition.z);
	
		// The pod rises 10 units, then eases back while the danger zone and terrorizing both hold.
		// It always ends at its starting position.
		while(SpeedMeter.instance != null && SpeedMeter.instance.isInDangerZone == becameEnemy && TerrorPod.Instance != null && TerrorPod.Instance.isTerrorizing 
		      && VanController.Instance != null)
		{
			if(scoutPodDangerzone == null)
			{
				break;
			}
			// Lerp by deltaTime moves a fraction of the remaining gap each frame, so the approach
			// slows as it nears the start.
			scoutPodDangerzone.transform.localPosition = Vector3.Lerp(scoutPodDangerzone.transform.localPosition, startingPos, Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
	
		if(scoutPodDangerzone != null)
			scoutPodDangerzone.transform.localPosition = startingPos;
	}

	public void startMoveLeft(float moveTime){
		// Stopping by string only affects coroutines that were started by string, which is why
		// every coroutine stopped here is started that way.
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");
		currentState = DrivingVanStates.MOVING_LEFT;

		StartCoroutine("handleMoveLeft", moveTime);
	}

	private IEnumerator handleMoveLeft(float moveTime){
		if(movingLeftAnimation == null) 
			yield break;

		if(moveTime > 0) {
			// Speed is scaled so that the clip spans the move exactly. For example, a 0.5 second
			// clip with a moveTime of 0.25 plays at speed 2. A zero or negative moveTime plays at
			// normal speed.
			float animationSpeedScale = movingLeftAnimation.length / moveTime;
			animatedVehicle[movingLeftAnimation.name].speed = animationSpeedScale;
			if(animatedCasey != null && animatedPuckShooter != null) {
				animatedCasey["Casey_" + movingLeftAnimation.name].speed = animationSpeedScale;
				animatedPuckShooter[movingLeftAnimation.name.Replace("Bike", "Puckshooter")].speed = animationSpeedScale;
			}
		}
		else {
			animatedVehicle[movingLeftAnimation.name].speed = 1;
			if(animatedCasey != null && animatedPuckShooter != null) {
				animatedCasey["Casey_" + movingLeftAnimation.name].speed = 1;
				animatedPuckShooter[movingLeftAnimation.name.Replace("Bike", "Puckshooter")].speed = 1;
			}
		}

		forcePlayAnimaitonThenGoBackToIdle(movingLeftAnimation);

		// After the move time, the state returns to DRIVING_STRAIGHT even if the idle coroutine is
		// still waiting on a slower clip.
		yield return new WaitForSeconds(moveTime);
		startDrive();
	}

	public void startMoveRight(float moveTime){
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");
		currentState = DrivingVanStates.MOVING_RIGHT;

		StartCoroutine("handleMoveRight", moveTime);
	}

	private IEnumerator handleMoveRight(float moveTime){
		if(movingRightAnimation == null) 
			yield break;

		if(moveTime > 0) {
			float animationSpeedScale = movingRightAnimation.length / moveTime;
			animatedVehicle[movingRightAnimation.name].speed = animationSpeedScale;
			if(animatedCasey != null && animatedPuckShooter != null) {
				animatedCasey["Casey_" + movingRightAnimation.name].speed = animationSpeedScale;
				animatedPuckShooter[movingRightAnimation.name.Replace("Bike", "Puckshooter")].speed = animationSpeedScale;
			}
		}
		else {
			animatedVehicle[movingRightAnimation.name].speed = 1;
			if(animatedCasey != null && animatedPuckShooter != null) {
				animatedCasey["Casey_" + movingRightAnimation.name].speed = 1;
				animatedPuckShooter[movingRightAnimation.name.Replace("Bike", "Puckshooter")].speed = 1;
			}
		}

		forcePlayAnimaitonThenGoBackToIdle(movingRightAnimation);

		yield return new WaitForSeconds(moveTime);
		startDrive();
	}
	
	public void startMediumHit(){ // No args, cause there doesn't need to be any on the ShellRaiser vehicle
		// Hits are ignored while falling or airborne, so they do not cut into the fall or jump
		// animations.
		if (currentState == DrivingVanStates.FALLING || isInAir) {
			return;
		}
		currentState = DrivingVanStates.VAN_HIT;
		playHitParticles(); // Play 'em like a piano, only harder to look at!
		playAnimationThenGoBackToIdle(mediumHitAnimations[UnityEngine.Random.Range(0, mediumHitAnimations.Count)]);
	}

	public void startLeftHit(){
		if (currentState == DrivingVanStates.FALLING || isInAir) {
			return;
		}

		// Directional hits also cancel pending moves, so a move coroutine cannot return the bike
		// to driving partway through the hit.
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");

		currentState = DrivingVanStates.VAN_HIT;
		shellRaiserHitLeft.Stop();
		shellRaiserHitLeft.Play();
		playAnimationThenGoBackToIdle(hitLeft);	
	}
	
	public void startRightHit(){
		if (currentState == DrivingVanStates.FALLING || isInAir) {
			return;
		}

		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");

		currentState = DrivingVanStates.VAN_HIT;
		shellRaiserHitRight.Stop();
		shellRaiserHitRight.Play();
		playAnimationThenGoBackToIdle(hitRight);	
	}
	
	public void startSmallHit(){
		if (currentState == DrivingVanStates.FALLING || isInAir) {
			return;
		}
		currentState = DrivingVanStates.VAN_HIT;
		playHitParticles();
		playAnimationThenGoBackToIdle(smallHitAnimations[UnityEngine.Random.Range(0, smallHitAnimations.Count)]);
	}

	public void EndOfTurtleTime()
	{
		// This guard blocks re-entry until five seconds after the sequence ends.
		if (inEndOfTimeTurtle)
			return;

		inEndOfTimeTurtle = true;
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");
		StartCoroutine("HandleEndOfTurtleTimeAnimation");
	}

	public IEnumerator HandleEndOfTurtleTimeAnimation()
	{
		// The ending waits for landing, and keeps jump updates running meanwhile because the
		// normal update path is not driving them.
		while(VanController.Instance != null && (currentState == DrivingVanStates.FALLING || isInAir))
		{
			VanController.Instance.updateVanJumping();
			yield return new WaitForEndOfFrame();
		}
	
		LevelGenerator.instance.clearNextRows(45, true);
		animatedVehicle[completedTurtleTime.name].wrapMode = WrapMode.ClampForever;
		animatedVehicle.CrossFade(completedTurtleTime.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey["Casey_" + completedTurtleTime.name].wrapMode = WrapMode.ClampForever;
			animatedPuckShooter[completedTurtleTime.name.Replace("Bike", "Puckshooter")].wrapMode = WrapMode.ClampForever;
			animatedCasey.Play("Casey_" + completedTurtleTime.name);
			animatedPuckShooter.Play(completedTurtleTime.name.Replace("Bike", "Puckshooter"));
		}
		// The camera rig is re-parented to the animated mount for the ending, then put back and
		// zeroed afterwards.
		Transform cameraTransform = SideCam.instance.transform.parent.parent;
		Transform oldMount = cameraTransform.parent;
		cameraTransform.parent = ttEndCameraMountPoint;
		ttEndCameraMountPoint.GetComponent<Animation>().Play();
	
		yield return new WaitForSeconds(completedTurtleTime.length);
		
		VanDriver.Instance.stopDriving();
		VanController.Instance.finishTurtleTime(true);
		
		yield return new WaitForSeconds(0.5f);
		cameraTransform.parent = oldMount;
		cameraTransform.localPosition = Vector3.zero;
		cameraTransform.localEulerAngles = Vector3.zero;
		cameraTransform.localScale = Vector3.one;
		// The flag stays set for five more seconds, so a repeated call in that window is ignored.
		yield return new WaitForSeconds(5);
		inEndOfTimeTurtle = false;
	}

	public IEnumerator HandleInAirEndOfTurtleTime()
	{
		while(VanController.Instance != null && (currentState == DrivingVanStates.FALLING || isInAir))
		{
			VanController.Instance.updateVanJumping();
			yield return new WaitForEndOfFrame();
		}

		animatedVehicle[completedTurtleTime.name].wrapMode = WrapMode.ClampForever;
		animatedVehicle.CrossFade(completedTurtleTime.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey["Casey_" + completedTurtleTime.name].wrapMode = WrapMode.ClampForever;
			animatedPuckShooter[completedTurtleTime.name.Replace("Bike", "Puckshooter")].wrapMode = WrapMode.ClampForever;
			animatedCasey.CrossFade("Casey_" + completedTurtleTime.name);
			animatedPuckShooter.CrossFade(completedTurtleTime.name.Replace("Bike", "Puckshooter"));
		}
	}

	public void HandleDrivingBossIntro()
	{
		if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey)
			StartCoroutine(HandleCaseyDrivingBossAnimation("Taunt"));
	}
	
	public void HandleDriveBossSuccessfulHit()
	{
		if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey)
			StartCoroutine(HandleCaseyDrivingBossAnimation("Taunt_Hit"));
	}
	
	public void HandleDrivingBossOutro()
	{
		if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey)
			StartCoroutine(HandleCaseyDrivingBossAnimation("Taunt_Victory"));
	}
	
	public IEnumerator HandleCaseyDrivingBossAnimation(string animationToPlay)
	{
		animatedCasey.Play("Casey_Bike_" + animationToPlay);
		animatedPuckShooter.Play("Puckshooter_" + animationToPlay);
		animatedVehicle.Play("Bike_" + animationToPlay);
		
		// The wait is the rider clip's length. All three then return to driving together.
		yield return new WaitForSeconds(animatedCasey["Casey_Bike_" + animationToPlay].length);
		
		animatedVehicle.Play(drivingAnimation.name);
		animatedCasey.Play("Casey_" + drivingAnimation.name);
		animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));
	}

	public void startSlowDown(){
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");

		// When airborne, the slow-down is deferred until landing instead of playing mid-jump.
		if (currentState == DrivingVanStates.FALLING || isInAir) {
			StartCoroutine("HandleInAirOutOfEnergy");
			return;
		}

		animatedVehicle[slowDownDeath.name].wrapMode = WrapMode.ClampForever;
		animatedVehicle.CrossFade(slowDownDeath.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey["Casey_" + slowDownDeath.name].wrapMode = WrapMode.ClampForever;
			animatedPuckShooter[slowDownDeath.name.Replace("Bike", "Puckshooter")].wrapMode = WrapMode.ClampForever;
			animatedCasey.CrossFade("Casey_" + slowDownDeath.name);
			animatedPuckShooter.CrossFade(slowDownDeath.name.Replace("Bike", "Puckshooter"));
			// Once the slow-down clip ends, the rider switches to the looping ground death pose.
			StartCoroutine(caseyDeathLoop(animatedCasey["Casey_" + slowDownDeath.name].length, false));
		}
	}

	public void HandleCaseyComeback()
	{
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");

		StartCoroutine(_HandleCaseyComeback());
	}

	private IEnumerator _HandleCaseyComeback()
	{
		while(VanController.Instance != null && (currentState == DrivingVanStates.FALLING || isInAir))
		{
			VanController.Instance.updateVanJumping();
			yield return new WaitForEndOfFrame();
		}

		// The comeback freezes drain and traffic, plays the second-wind clip, then restores speed
		// and driving in the reverse order.
		SpeedMeter.instance.caseyHasMadeComback = true;
		SpeedMeter.instance.drone_active = false;
		SpeedMeter.instance.AllowDrain(false);
		LevelGenerator.instance.setPauseStateOnCars(true);
		VanDriver.Instance.stopDriving();

		animatedVehicle.Play("Bike_SecondWind");
		animatedCasey.Play("Casey_Bike_SecondWind");
		animatedPuckShooter.Play("Puckshooter_SecondWind");
		PlayerDataFunctions.instance.Play_VO(VO_Type.ComeBackBoost);
		StartCoroutine_Auto(ScoutPodManager.Instance.StartFailedGrab());

		// The wait is the bike clip's length, and everything after it resumes driving.
		yield return new WaitForSeconds(animatedVehicle["Bike_SecondWind"].clip.length);

		Debug.Log("COMEBACK TIME");
		VanController.Instance.tellAttachedEnemeisJumpStarted();
		SpeedMeter.instance.SetSpeed(PlayerController.Instance.comeback_health);
		LevelGenerator.instance.setPauseStateOnCars(false);
		VanDriver.Instance.startDriving();
		SpeedMeter.instance.AllowDrain(true);
		ScoutPodManager.Instance.keepIdle = false;

		animatedVehicle.Play(drivingAnimation.name);
		animatedCasey.Play("Casey_" + drivingAnimation.name);
		animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));

		CombatHUD.Instance().EnablePauseButton();
	}

	public IEnumerator HandleInAirOutOfEnergy()
	{
		while(VanController.Instance != null && (currentState == DrivingVanStates.FALLING || isInAir))
		{
			VanController.Instance.updateVanJumping();
			yield return new WaitForEndOfFrame();
		}

		animatedVehicle[slowDownDeath.name].wrapMode = WrapMode.ClampForever;
		animatedVehicle.CrossFade(slowDownDeath.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey["Casey_" + slowDownDeath.name].wrapMode = WrapMode.ClampForever;
			animatedPuckShooter[slowDownDeath.name.Replace("Bike", "Puckshooter")].wrapMode = WrapMode.ClampForever;
			animatedCasey.CrossFade("Casey_" + slowDownDeath.name);
			animatedPuckShooter.CrossFade(slowDownDeath.name.Replace("Bike", "Puckshooter"));
			StartCoroutine(caseyDeathLoop(animatedCasey["Casey_" + slowDownDeath.name].length, false));
		}
	}
	
	public IEnumerator caseyDeathLoop(float timeToWait, bool isPit){
		yield return new WaitForSeconds(timeToWait);
		
		string animationName = isPit ? caseyDrivingPitDeathLoop.name : caseyDrivingDeathLoop.name;

		animatedCasey[animationName].wrapMode = WrapMode.Loop;
		animatedCasey.Play(animationName, PlayMode.StopAll);
	}

	public void startDeathHit(){
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleMoveLeft");
		StopCoroutine("handleMoveRight");
		
		StartCoroutine(DeathHit());
	}
	
	public IEnumerator DeathHit()
	{
		// A death hit is skipped while falling or airborne.
		if (currentState == DrivingVanStates.FALLING || isInAir) {
			yield break;
		}
		Debug.Log("Should be playing death hit anim!");
		currentState = DrivingVanStates.VAN_HIT;
		playHitParticles();
		string animName = deathHitAnimations[UnityEngine.Random.Range(0, deathHitAnimations.Count)].name;
		animatedVehicle.CrossFade(animName);
		
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.CrossFade("Casey_" + animName);
			animatedPuckShooter.CrossFade(animName.Replace("Bike", "Puckshooter"));
		}
		// After the hit clip, the bike holds the looping death pose. The state stays VAN_HIT.
		yield return new WaitForSeconds(animatedVehicle[animName].length);
		
		animatedVehicle[drivingDeathLoop.name].wrapMode = WrapMode.Loop;
		animatedVehicle.Play(drivingDeathLoop.name);

		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey["Casey_" + drivingDeathLoop.name].wrapMode = WrapMode.Loop;
			animatedPuckShooter[drivingDeathLoop.name.Replace("Bike", "Puckshooter")].wrapMode = WrapMode.Loop;
			animatedCasey.Play("Casey_" + drivingDeathLoop.name);
			animatedPuckShooter.Play(drivingDeathLoop.name.Replace("Bike", "Puckshooter"));
		}
	}
	
	public void DoDeathLoopAnim()
	{
		Debug.Log("Death loop!");
		
		animatedVehicle[drivingDeathLoop.name].wrapMode = WrapMode.Loop;
		animatedVehicle.Play(drivingDeathLoop.name);


		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedPuckShooter[drivingDeathLoop.name.Replace("Bike", "Puckshooter")].wrapMode = WrapMode.Loop;
			animatedPuckShooter.Play(drivingDeathLoop.name.Replace("Bike", "Puckshooter"));


			// need to fake out the death loop to have time to wait, so that the coroutine doesn't fail
			StartCoroutine(caseyDeathLoop(0, false));
		}
	}
	
	public void playHitParticles(){
		// Only the center particles are checked. The left and right systems are used unchecked in
		// the directional hits.
		if (shellRaiserHitParticles == null) { // NO NULL CHECK FOR LEFT/RIGHT HIT PARITCLES BECAUSE THOSE DECALS COULD BE NULL!!!
			return;
		}
		shellRaiserHitParticles.Stop();
		shellRaiserHitParticles.Play();
	}
	
	public void PlayDrivingLift() {
		//We are going to play a halfway animation on the vehicle mesh using cross fades
		animatedVehicle.CrossFade(drivingDeathLift.name);
		
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.CrossFade("Casey_" + drivingDeathLift.name);
			animatedPuckShooter.CrossFade(drivingDeathLift.name.Replace("Bike", "Puckshooter"));
		}
	}

	private void playAnimationThenGoBackToIdle(AnimationClip animationToPlay){
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StartCoroutine("handlePlayAnimationThenGoBackToIdle", animationToPlay);
	}

	private IEnumerator handlePlayAnimationThenGoBackToIdle(AnimationClip animationToPlay){
		float crossFadeTime = .1f;

		//Make sure that we include any crossfade time into our math, so our animations realign at the right spot.
		float playFrames = ComplexGuiUtilities.getRealAnimationPlayTime(animationToPlay, animatedVehicle);
		float idleFrames = ComplexGuiUtilities.getRealAnimationPlayTime(drivingAnimation, animatedVehicle);
		// The crossfade is clamped to the shorter of the two clips' real play times, so a fade
		// never outlasts the clip it blends into.
		if(playFrames < crossFadeTime) crossFadeTime = playFrames;
		if(idleFrames < crossFadeTime) crossFadeTime = idleFrames;

		//Crossfade Time is used here so that the cross fade is included in our lockstep calculation of time.
		animatedVehicle.CrossFade(animationToPlay.name, crossFadeTime);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.CrossFade("Casey_" + animationToPlay.name, crossFadeTime);
			animatedPuckShooter.CrossFade(animationToPlay.name.Replace("Bike", "Puckshooter"), crossFadeTime);
		}

		// The wait is divided by the clip's current speed, so a clip sped up by a move handler
		// returns to idle on time. For example, length 0.5 at speed 2 waits 0.25 seconds.
		yield return new WaitForSeconds(animationToPlay.length / animatedVehicle[animationToPlay.name].speed);

		// During a fall the driving loop is not restored, so the fall animation keeps playing.
		if (currentState == DrivingVanStates.FALLING) {
			yield break;
		}
		animatedVehicle.Play(drivingAnimation.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + drivingAnimation.name);
			animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));
		}
	}

	private void forcePlayAnimaitonThenGoBackToIdle(AnimationClip animationToPlay){
		StopCoroutine("handlePlayAnimationThenGoBackToIdle");
		StopCoroutine("handleForcePlayAnimationThenGoBackToIdle");
		StartCoroutine("handleForcePlayAnimationThenGoBackToIdle", animationToPlay);
	}

	private IEnumerator handleForcePlayAnimationThenGoBackToIdle(AnimationClip animationToPlay){
		float crossFadeTime = .1f;
		float playFrames = ComplexGuiUtilities.getRealAnimationPlayTime(animationToPlay, animatedVehicle);
		float idleFrames = ComplexGuiUtilities.getRealAnimationPlayTime(drivingAnimation, animatedVehicle);
		if(playFrames < crossFadeTime) crossFadeTime = playFrames;
		if(idleFrames < crossFadeTime) crossFadeTime = idleFrames;

		//Plays it forward!
		animatedVehicle.Stop();
		animatedVehicle.CrossFade(animationToPlay.name, crossFadeTime);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Stop();
			animatedPuckShooter.Stop();
			animatedCasey.CrossFade("Casey_" + animationToPlay.name, crossFadeTime);
			animatedPuckShooter.CrossFade(animationToPlay.name.Replace("Bike", "Puckshooter"), crossFadeTime);
		}

		yield return new WaitForSeconds(animationToPlay.length / animatedVehicle[animationToPlay.name].speed);

		if (currentState == DrivingVanStates.FALLING) {
			yield break;
		}
		animatedVehicle.Play(drivingAnimation.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + drivingAnimation.name);
			animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));
		}
	}

	public void forcePlayIdle() {
		animatedVehicle.Stop();
		animatedVehicle.Play(drivingAnimation.name);

		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Stop();
			animatedPuckShooter.Stop();
			animatedCasey.Play("Casey_" + drivingAnimation.name);
			animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));
		}
	}

	public void handlePlayerHavingBeenHit(float vanSpeed){
		// The bike is detached and handed to physics. The van speed is added along z so the bike
		// carries its forward motion.
		transform.parent = null;
		
		Rigidbody rigidbodyObj = GetComponent<Rigidbody>();
		rigidbodyObj.isKinematic = false;
		GetComponent<Collider>().isTrigger = false;
		
		rigidbodyObj.velocity += new Vector3(0,0,vanSpeed);
	}

	public float getMinTimeBetweenShots() {
		// The base interval is divided by the fire-rate modifier. For example, 0.5 / 1.25 gives
		// 0.4 seconds; a modifier of 1 keeps the base.
		return GameDataManager.Instance().floatConstants["MIN_TIME_BETWEEN_SHOTS"] / PlayerController.Instance.van_fireRate_modifier;
	}
	
	// If already shooting at someone, this will only queue the shot to be sent after the current shot ends
	// If not, it will start a new coroutine to make the attack
	public void tryAttack() {
		if (noShotsAllowed) return;
		
		// Each request replaces any earlier queued one, so at most one shot is ever queued.
		queuedAttack = false;
		
		// isShotInUse is only cleared by ShotReset or fullShotReset. Until one of them runs, or
		// while the cool-down since lastAttackStartTime is still running, a request is only
		// queued.
		if (isShotInUse || Time.time - lastAttackStartTime < getMinTimeBetweenShots()) {
			queuedAttack = true;
		}
		else {
			StopCoroutine("BeginAttack");
			isShotInUse = true;
			currentTarget = getNearestAttackableEnemy();
			// With nothing in reach, the shot fires straight ahead and the start time is recorded
			// here, because BeginAttack, which normally records it, is not run.
			if (currentTarget == null) {
				lastAttackStartTime = Time.time;
				shellraiserGunController.playShootAnimation();
				bullet.FireForward();
				if(DrivingBoss.instance != null)
					DrivingBoss.instance.NotifyOfWildShot(bullet.transform);
			}
			else {
				// Against a boss the shoot animation is not started here for targeted shots.
				if(DrivingBoss.instance == null)
					shellraiserGunController.playShootAnimation();
				StartCoroutine("BeginAttack");
				if(DrivingBoss.instance != null)
					DrivingBoss.instance.NotifyOfTargetedShot();
			}
		}
	}

	public float getCannonDamage(){
		return GameDataManager.Instance().floatConstants["SHELLRAISER_CANNON_DAMAGE"];
	}
	
	//Currently waits until gun is within proper angle of target, fires, and then animates back to normal
	public IEnumerator BeginAttack() {
		lastAttackStartTime = Time.time;
		// Damage is booked when the attack starts, before aiming. A target brought to zero health
		// leaves the tracked list right away, but this coroutine still fires at it.
		currentTarget.healthRemaining -= getCannonDamage();
		if (currentTarget.healthRemaining <= 0) {
			removeAttackableEnemy(currentTarget.ourTransform);
		}
		
		Vector3 targetDirection = (currentTarget.ourTransform.position - ourTransform.position).normalized;
		// In a Casey challenge the aiming loop is skipped entirely, so the shot goes out without
		// turning the gun.
		while(ChallengeManager.Instance().ChallengingCharacter != SOLRALIOUpgradeStoreCharacterMask.Casey
		      && Vector3.Dot(gunTransform.forward, targetDirection) < GUN_AIM_TOLLERANCE) {
			// RotateTowards caps each frame's turn at speed times deltaTime. At 720 degrees per
			// second and 60 fps, that is 12 degrees per frame, so an 11.5 degree window is reached
			// within a frame of overshoot.
			gunTransform.forward = Vector3.RotateTowards(gunTransform.forward, targetDirection, Mathf.Deg2Rad * maxGunRotationSpeed * Time.deltaTime, 0);

			yield return null; // Wait a frame and let it animate
			
			// Check to see if things are invalid now, and cancel yourself if so, being sure to fire off the next event if there's one queued
			if (currentTarget == null || isTooCloseToShoot(currentTarget)) {
				// The cancelled shot frees the gun first, so a queued attack can chain into a new
				// shot; without one the gun goes back to rest.
				currentTarget = null; // not deleting the list each time, as this attack will almost certainly be cancelling due to the order of things
				ShotReset();
				if(queuedAttack) {
					tryAttack();
				}
				else {
					shellraiserGunController.ReturnGunToNormalPosition();
				}
				yield break; // End the coroutine
			}
			targetDirection = (currentTarget.ourTransform.position - ourTransform.position).normalized;
		}
		if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey) {
			// There's a bunch of duplicated code here, which is fine and arguably better than a bunch of caching a boolean
			// The returns are there so that the coroutine is exited and can not wait on anything else / do anything else
			// Without these returns the code will still function correctly, but things outside of this coroutine might behave incorrectly
			if (currentTarget == null || isTooCloseToShoot(currentTarget)) {
				currentTarget = null; // not deleting the list each time, as this attack will almost certainly be cancelling due to the order of things
				ShotReset();
				if(queuedAttack) {
					tryAttack();
				}
				yield break; // End the coroutine
			}
		}
		
		if(ChallengeManager.Instance().ChallengingCharacter != SOLRALIOUpgradeStoreCharacterMask.Casey)
			gunTransform.forward = targetDirection; // Make sure the gun is aimed directly at the target before firing...
		
		// The shot is handed the target transform and damage here. currentTarget is cleared right
		// after, so nothing below may rely on it.
		bullet.NewTarget(currentTarget.ourTransform, getCannonDamage(), currentTarget.shotTarget);

		currentTarget = null; // not deleting the list each time, as this attack will almost certainly be cancelling due to the order of things
		// A queued shot is chained before the cool-down wait. tryAttack stops "BeginAttack" by
		// name, which ends this coroutine if it is running.
		if(queuedAttack) {
			tryAttack();
		}
		yield return new WaitForSeconds(GameDataManager.Instance().floatConstants["MIN_TIME_BETWEEN_SHOTS"]);

		if(ChallengeManager.Instance().ChallengingCharacter != SOLRALIOUpgradeStoreCharacterMask.Casey)
			shellraiserGunController.ReturnGunToNormalPosition();
	}

	
	public void ShotReset() {
		// Unity's overloaded equality makes a destroyed component compare equal to null. The check
		// guards calls that arrive after destruction.
		if(this != null) {
			// We have to deal with whether or not I was destroyed because an enemy is trying to shoot
			// one enemy alive and being shot at does not count as firing
			isShotInUse = false;
		}
	}

	public void fullShotReset() {
		if(this != null) {
			currentTarget = null;
			isShotInUse = false;
		}
	}
	
	void OnDisable () 
	{ 
		//Make sure that you don't work when disabled or else there can be errors when coroutines try running after you're dead
		ShotReset();
	}
	
	public void SetShotsAllowed(bool allowed) {
		// Equal values mean the state is actually changing. The cannon on/off animation plays only
		// on a real change, never on a repeated call.
		if (noShotsAllowed == allowed) {
			if (allowed) {
				shellraiserGunController.PlayCannonOn();
			}
			else {
				shellraiserGunController.PlayCannonOff();
			}
			noShotsAllowed = !allowed;
		}
	}
	
	public void newAttackableEnemy(Transform newEnemy, float healthRemaining, int lane, bool ignoresMinimumRange, Transform shotTarget, 
	                                        bool ignoreDuplicates, TargetableTypes targetableType) {
		newAttackableEnemy(new ShootableObjectInfo(newEnemy, healthRemaining, lane, ignoresMinimumRange, shotTarget, targetableType), ignoreDuplicates);
	}
	
	public void newAttackableEnemy(ShootableObjectInfo newEnemy, bool ignoreDuplicates) {
		if (ignoreDuplicates) {
			// Entries added with ignoreDuplicates are stored even if the transform is already
			// tracked. They are dropped later by pruning or by removeAttackableEnemy, which
			// removes every match.
			currentAttackableEnemies.Add(newEnemy); // Not really going to ignore duplicates, but they need to be pruned and not tracked individually
		}
		else {
			int enemyIndex = getEnemyIndex(newEnemy.ourTransform);
			// Otherwise an entry for the same transform is replaced in place, which refreshes its
			// health and lane.
			if (enemyIndex <= -1) {
				currentAttackableEnemies.Add(newEnemy);
			}
			else {
				currentAttackableEnemies[enemyIndex] = newEnemy;
			}
		}
	}
	
	public int getEnemyIndex(Transform toTest) {
		for (int i = 0; i < currentAttackableEnemies.Count; i++) {
			if (currentAttackableEnemies[i].ourTransform == toTest) {
				return i;
			}
		}
		return -1;
	}
	
	public void removeAttackableEnemy (Transform toRemove) {
		// The list is walked backwards so that RemoveAt does not skip the element shifted into the
		// freed slot.
		for (int i = currentAttackableEnemies.Count - 1; i >= 0; i--) {
			if (currentAttackableEnemies[i].ourTransform == toRemove) {
				currentAttackableEnemies.RemoveAt(i);
			}
		}
	}
	
	private bool isTooCloseToShoot(ShootableObjectInfo potentialTarget) {
		// Targets flagged this way skip both the distance check and the behind check.
		if (potentialTarget.ignoresMinimumRange) return false;
		if ((potentialTarget.ourTransform.position - ourTransform.position).sqrMagnitude < minimimumAttackRangeSquared) {
			return true;
		}
		// A target with a negative dot against our forward is behind the bike and counts as out of
		// reach.
		return Vector3.Dot((potentialTarget.ourTransform.position - ourTransform.position).normalized, ourTransform.forward) < 0; // is behind
	}
	
	private void updateNewAttackableEnemies() {
		// Runs every frame. It drops destroyed entries, plus range-limited ones that are too
		// close, behind, or in another lane.
		for (int i = currentAttackableEnemies.Count - 1; i >= 0; i--) {
			if (currentAttackableEnemies[i] == null || currentAttackableEnemies[i].ourTransform == null) {
				currentAttackableEnemies.RemoveAt(i); // Remove ones that have been destroyed already
			}
			else if (!currentAttackableEnemies[i].ignoresMinimumRange) {
				if (isTooCloseToShoot(currentAttackableEnemies[i]) || !VanController.Instance.isInSameLaneAs(currentAttackableEnemies[i].lane)) {
					currentAttackableEnemies.RemoveAt(i);
				}
			}
		}
		
		if (currentTarget != null && currentTarget.ourTransform == null) {
			currentTarget = null; // Unset our target if it's now (coincidentally again) null
		}
	}
	
	private ShootableObjectInfo getNearestAttackableEnemy() {
		ShootableObjectInfo smallestTransform = null;
		float smallestDistance = Mathf.Infinity;
		float attackCharacterGlobalDistanceModifier = GameDataManager.Instance().floatConstants["DISTANCE_MODIFIER_TO_DETERMINE_CLOSEST_FOR_ENEMIES"];
		for (int i = 0; i < currentAttackableEnemies.Count; i++) {
			ShootableObjectInfo current = currentAttackableEnemies[i];
			// Entries in other lanes are skipped here too, since the list may have changed since
			// the last Update pruning.
			if (current == null || current.ourTransform == null || !VanController.Instance.isInSameLaneAs(current.lane)) {
				continue;
			}
			
			float currentDistance = (ourTransform.position - current.ourTransform.position).magnitude;
			if (current.targetableType == TargetableTypes.ENEMY) {
				// Enemies get a fixed distance bonus, so an enemy slightly farther away still wins
				// over another target type.
				currentDistance -= attackCharacterGlobalDistanceModifier;
			}
			
			if (currentDistance < smallestDistance) {
				smallestTransform = current;
				smallestDistance = currentDistance;
			}
		}
		return smallestTransform;
	}
	
	#region jump_stuffs
	public void startJump(float time){
		StopCoroutine("jump");
		StartCoroutine("jump", time);
	}
	
	public IEnumerator jump(float time){
		// Jump-in plays at its own length, and the mid clip is stretched over the rest. For
		// example, time 1.5 with jump-in 0.5 gives midTime 1; a 0.5 second mid clip then plays at
		// speed 0.5.
		float midTime = time - jumpInAnimation.length;

		// isInAir blocks hits, turns and slow-downs until land() clears it at the very end.
		isInAir = true;

		// A recoil still playing on the gun is cut so that the jump clip is not mixed with it.
		if(animatedCasey != null && animatedPuckShooter != null && animatedPuckShooter.IsPlaying(gunRecoilAnimation.name))
			animatedPuckShooter.Stop();

		animatedVehicle.Play(jumpInAnimation.name);

		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + jumpInAnimation.name);
			animatedPuckShooter.Play(jumpInAnimation.name.Replace("Bike", "Puckshooter"));
		}

		yield return new WaitForSeconds(jumpInAnimation.length);

		animatedVehicle[jumpMidAnimation.name].speed = jumpMidAnimation.length / midTime;
		animatedVehicle.Play(jumpMidAnimation.name);

		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey["Casey_" + jumpMidAnimation.name].speed = jumpMidAnimation.length / midTime;
			animatedPuckShooter[jumpMidAnimation.name.Replace("Bike", "Puckshooter")].speed = jumpMidAnimation.length / midTime;
			animatedCasey.Play("Casey_" + jumpMidAnimation.name);
			animatedPuckShooter.Play(jumpMidAnimation.name.Replace("Bike", "Puckshooter"));
		}

		yield return new WaitForSeconds(midTime);

		StartCoroutine_Auto(land());
	}
	
	public IEnumerator land(){
		animatedVehicle.Play(jumpOutAnimation.name);

		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + jumpOutAnimation.name);
			animatedPuckShooter.Play(jumpOutAnimation.name.Replace("Bike", "Puckshooter"));
		}

		yield return new WaitForSeconds(jumpOutAnimation.length);

		// The 0.75 second blend back to driving hides the pose jump at the end of landing.
		animatedVehicle.CrossFade(drivingAnimation.name, .75f);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.CrossFade("Casey_" + drivingAnimation.name, .75f);
			animatedPuckShooter.CrossFade(drivingAnimation.name.Replace("Bike", "Puckshooter"), .75f);
		}

		isInAir = false;
	}
	#endregion

	public IEnumerator startTurn(bool isLeft, float time){
		isTurning = true;
		float scale = time / turningLeftAnimation.length;

		if (isInAir)
		{
			yield break;
		}

		// Every coroutine on this component is cancelled, including moves, pending attacks and
		// death loops. Turning never runs mid-air.
		StopAllCoroutines();

		if(isLeft) playAnimationThenGoBackToIdle(turningLeftAnimation);
		else playAnimationThenGoBackToIdle(turningRightAnimation);
		
		yield return new WaitForSeconds(time);
		currentState = DrivingVanStates.DRIVING_STRAIGHT;
		isTurning = false;
	}
	
	public void fall (bool left, bool right, bool isBridge){
		// FALLING stays set and blocks drive, hit and idle-return calls from then on.
		currentState = DrivingVanStates.FALLING;

		string anim = string.Empty;
		if(left) anim = isBridge ? fallLeftAnimationBridge.name : fallLeftAnimation.name;
		else if(right) anim = isBridge ? fallRightAnimationBridge.name : fallRightAnimation.name;
		else anim = isBridge ? fallAnimationBridge.name : fallAnimation.name;

		animatedVehicle.Play(anim);

		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + anim);
			animatedPuckShooter.Play(anim.Replace("Bike", "Puckshooter"));
			
			// Only a non-bridge fall ends in the pit death loop, started once the rider's fall
			// clip finishes.
			if(!isBridge) StartCoroutine(caseyDeathLoop(animatedCasey["Casey_" + anim].length, true));
		}
	}
	
	public void PlayToDrivingAnimation()
	{
		StartCoroutine(handlePlayToDrivingAnimation());
	}

	private IEnumerator handlePlayToDrivingAnimation() 
	{
		animatedVehicle.Play(toDrivingEndingAnimation.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + toDrivingEndingAnimation.name);
			animatedPuckShooter.Play(toDrivingEndingAnimation.name.Replace("Bike", "Puckshooter"));
		}

		yield return new WaitForSeconds(toDrivingEndingAnimation.length);

		animatedVehicle.Play(drivingAnimation.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			animatedCasey.Play("Casey_" + drivingAnimation.name);
			animatedPuckShooter.Play(drivingAnimation.name.Replace("Bike", "Puckshooter"));
		}
	}
	
	public void PlayToRooftopsAnimation() 
	{	
		animatedVehicle.Play(toRooftopsEndingAnimation.name);
		if(animatedCasey != null && animatedPuckShooter != null) {
			// The rider is switched on before his clip plays so that it is visible.
			VanController.Instance.turnCaseyOn(); //Casey's not here to plot with the player, so bring him onscreen.
			animatedCasey.Play("Casey_" + toRooftopsEndingAnimation.name);
			animatedPuckShooter.Play(toRooftopsEndingAnimation.name.Replace("Bike", "Puckshooter"));
		}
	}

	public void SetPauseEngineSound(bool isPausing)
	{
		AudioSource audiosrc = gameObject.GetComponent<AudioSource>();
		if(audiosrc != null)
		{
			if(isPausing)
				audiosrc.Stop();
			else
				audiosrc.Play();
		}
	}
}
