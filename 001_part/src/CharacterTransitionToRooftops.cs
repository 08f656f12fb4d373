/*
 * Runs the hand-off from driving back to rooftop running. startJumpOutSequence mounts player and
 * camera on the jump piece and starts a timed coroutine that plays animations, music, a transition
 * backdrop and, after a boss, a coin recap. It then tears down the current level and loads the
 * next one additively. When loading ends, AsyncLevelLoadCallback restores the HUD, and a later
 * NewBuildingPosition message lerps the player onto the new building and returns control.
 * nextLevelInfo and ourTransform are set by startJumpOutSequence or loadRooftopLevelInstantly, and
 * the later callbacks read them.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class CharacterTransitionToRooftops : MonoBehaviour {
	private LevelInfo nextLevelInfo;
	[SerializeField] Animation animatedCharacter;
	[SerializeField] AnimationClip middleAnimation;
	[SerializeField] AnimationClip endAnimation;
	[SerializeField] Transform cameraTransitionPoint;
	[SerializeField] Transform cameraTransitionPoint2;
	[SerializeField] Transform drivingCameraRig;
	[SerializeField] Transform drivingCameraRigParent;
	JumpTransitionPiece jumpTransitionPiece;
	bool lastTransitionSequenceComplete = false;
	Transform ourTransform;
	

	/// <summary>
	/// The jump piece and the cached transform must be set before the coroutine starts, because its
	/// first step reads both.
	/// </summary>
	public virtual void startJumpOutSequence(JumpTransitionPiece jumpTransitionPiece) {
		enabled = true;
		this.jumpTransitionPiece = jumpTransitionPiece;
		ourTransform = transform;
		StartCoroutine(handleTransitionSequence());
	}
	
	public virtual IEnumerator handleTransitionSequence() {
		VanController.Instance.parentUsToObjectAndStartLerpingToZero(jumpTransitionPiece.vanMountPoint);
		SendMessage("reenableCharacter");
		CombatHUD.Instance().DisableGadgetButton();
		CombatHUD.Instance().DisablePauseButton();
		// The player snaps onto its mount through a zero local pose, while the camera keeps its
		// world pose and is lerped in by reparentCamera.
		ourTransform.parent = jumpTransitionPiece.playerMountPoint;
		ourTransform.localPosition = Vector3.zero;
		ourTransform.localRotation = Quaternion.identity;
		reparentCamera(jumpTransitionPiece.cameraMountPoint, 1f);
		
		Debug.Log("Back up to rooftops!");
		if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey){
			Debug.Log("BIKE!");
			jumpTransitionPiece.mainAnimation.Play("Transition_to_rooftops_animation_bike_unity");
		} else {
			Debug.Log("VAN!");
			jumpTransitionPiece.mainAnimation.Play("Transition_to_rooftops_animation_unity");
		}
		// The timeline before the backdrop is 0.5 s, then 0.7 s, then the middle clip's length.
		yield return new WaitForSeconds(0.5f);
		// Begin bad hack
		PlayerDataFunctions.instance.Play_VO(VO_Type.ToRooftop);
		//Begin ninja mod
		if(ShellRaiserController.instance != null)
			ShellRaiserController.instance.PlayToRooftopsAnimation();
		//End ninja mod
		MusicManager musicManager = (MusicManager) ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
		if(musicManager && !GameSceneRoot.instance.peekNextLevelInfo().isBoss)
			musicManager.PlayLevelTransition();
		// End bad hack
		yield return new WaitForSeconds(0.7f);
		// A missing clip is skipped both here and in the wait below.
		if(middleAnimation != null)
			animatedCharacter.Play(middleAnimation.name);
		yield return new WaitForSeconds(middleAnimation != null ? middleAnimation.length : 0f);
		animatedCharacter.enabled = false;
		Analytics analytics = Analytics.GetInstance();
		Transition_Manager transition_manager = (Transition_Manager) ObjectRecycler.GOFind("Transition_Manager").GetComponent(typeof(Transition_Manager));
		transition_manager.startTransitionCameraDisplayingTransition(true);
		// There are three cases: neither level is a boss, which waits on the street-to-rooftop
		// backdrop; the next level is a boss, which plays boss music and waits on the boss
		// backdrop; or the last level was a boss, which runs the coin recap.
		if(!GameSceneRoot.instance.getLastLevelInfo().isBoss && !GameSceneRoot.instance.peekNextLevelInfo().isBoss)
			yield return StartCoroutine(transition_manager.StartTransitionBackdrop(EventTransitionType.StreetToRooftopTransition));
		else if(GameSceneRoot.instance.peekNextLevelInfo().isBoss) {
			musicManager.PlayBoss_Trans();
			yield return StartCoroutine(transition_manager.StartTransitionBackdrop(EventTransitionType.Boss));
		}
		else {
			float currentHealthFrac = SpeedMeter.GetInstance().GetSpeedFrace();
			Debug.Log("currentHealthFrac = " + currentHealthFrac);
			// Coins are the basic amount plus the speed fraction times the maximum bonus, rounded.
			// For example, a basic amount of 100, a maximum of 200 and a fraction of 0.75 give 100
			// + 150 = 250.
			int coinsToGive = GameDataManager.Instance().integerConstants["BASIC_COINS_AMOUNT"] + Mathf.RoundToInt(currentHealthFrac*GameDataManager.Instance().integerConstants["MAX_PERFORMANCE_COINS_BONUS"]);
			Debug.Log("coinsToGive = " + coinsToGive);
			if(analytics != null)
				Analytics.stageCoins = coinsToGive;
			PlayerDataFunctions.instance.StartCoinMultiBonus(coinsToGive);
			BaxterTransitionPanel.Instance.setToOutScreenState(currentHealthFrac, coinsToGive);
			// This backdrop is started without yielding, so unlike the other two branches the
			// sequence carries on at once.
			StartCoroutine(transition_manager.StartTransitionBackdrop(EventTransitionType.DrivingBoss_Recap));
			float newEnergy = GameDataManager.Instance().floatConstants["POST_DRIVING_TURTLE_TIME_NEW_ENERGY"];
			SpeedMeter speedMeter = SpeedMeter.GetInstance();
			speedMeter.SetSpeed(newEnergy);
		}
		if(analytics != null) {
			LevelInfo lastLevelInfo = GameSceneRoot.instance.getLastLevelInfo();
			analytics.sendEndOfStageAnalytics(false, lastLevelInfo.isBoss, true);
		}
		// These two waits give 0.7 s before the run music and the level load.
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(0.5f);
		if(musicManager != null && !GameSceneRoot.instance.peekNextLevelInfo().isBoss)
			musicManager.PlayRun();
		// The earlier checks only peek, and this value is the one stored for the load and for the
		// callbacks that follow.
		nextLevelInfo = GameSceneRoot.instance.getNextLevelInfo();
		loadRooftopLevelInstantly(nextLevelInfo);
		((Camera)SideCam.GetInstance().GetComponent(typeof(Camera))).nearClipPlane = 0.3f;
		CombatInventoryUI.Instance.GadgetRoofTopTransition();
	}
	
	/// <summary>
	/// Waits for the duration returned by PlayLevelTransition plus 0.5 s, then switches to the run
	/// music. It does nothing when no MusicManager is found.
	/// </summary>
	private IEnumerator PlayMusicShort() {
		MusicManager musicManager = (MusicManager) ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
		if(musicManager){
			yield return new WaitForSeconds(musicManager.PlayLevelTransition() + 0.5f);
			musicManager.PlayRun();
		}
	}
	
	/// <summary>
	/// Storing nextLevelInfo here lets AsyncLevelLoadCallback and finishOffTransition read it even
	/// when this method is called directly.
	/// </summary>
	public virtual void loadRooftopLevelInstantly(LevelInfo levelInfo) {
		enabled = true;
		nextLevelInfo = levelInfo;
		ourTransform = transform;
		ourTransform.parent = null;
		Analytics a = Analytics.GetInstance();
		if(a != null)
			Analytics.clearAllStageData();
		ourTransform.parent = null;
	
		CombatHUD.Instance().HideCutSceneBars();
		CombatHUD.Instance().GoToNormalMode();
		GameObject healthBar = ObjectRecycler.GOFind("boss_health_bar_fill");
		if (healthBar != null) {
			BossMeterScript bossMeter = (BossMeterScript)healthBar.GetComponent(typeof(BossMeterScript));
			if(bossMeter != null){
				bossMeter.Display(false);
			}
		}
		// Parking the camera at a fixed point with a zero local pose keeps it steady while the
		// level objects are cleaned up and freed below.
		Transform cameraTransform = SideCam.instance.transform;
		cameraTransform.parent = cameraTransitionPoint;
		cameraTransform.localPosition = Vector3.zero;
		cameraTransform.localRotation = Quaternion.identity;
		LevelGenerator.instance.cleanUpLevel();
		ObjectRecycler.Instance.RemoveAll();
		TALROLORObjectRecycler.Instance.FreeLevelPools();
		if(jumpTransitionPiece != null)
			Destroy(jumpTransitionPiece.gameObject);
		if(VanController.Instance != null)
			Destroy(VanController.Instance.gameObject);
		if(a != null)
			Analytics.lastStageName = levelInfo.levelName;
		// AsyncLevelLoadCallback is passed as the completion callback for this additive load.
		StartCoroutine(RezPicker.LoadLevelAdditiveCoroutine(levelInfo.levelName, AsyncLevelLoadCallback, true));
	}
	
	/// <summary>
	/// Restoring the world position and rotation after reparenting stops the camera from jumping.
	/// StartZeroing is then sent with the speed so the camera can move toward its new parent, and
	/// SideCam is disabled so its own updates stop.
	/// </summary>
	private void reparentCamera(Transform newParent, float newCameraLerpSpeed) {
		Debug.Log("Reparenting Camera!");
		Transform cameraTransform = SideCam.GetInstance().transform;
		Vector3 oldPosition = cameraTransform.position;
		Quaternion oldRotation = cameraTransform.rotation;
		cameraTransform.parent = newParent;
		cameraTransform.position = oldPosition;
		cameraTransform.rotation = oldRotation;
		cameraTransform.SendMessage("StartZeroing", newCameraLerpSpeed);
		SideCam side_cam = (SideCam)cameraTransform.GetComponent(typeof(SideCam));
		side_cam.enabled = false;
	}
	
	/// <summary>
	/// Each leg starts from wherever the object currently is. For example, targets [A, B] with
	/// times [1, 0.5] move to A over 1 s and then to B over 0.5 s, and a zero time snaps straight
	/// there. Mismatched array lengths log an error and leave the flag unchanged.
	/// </summary>
	private IEnumerator playMovementTargetSeries(Transform[] transformTargets, float[] targetTimes) {
		if(transformTargets.Length != targetTimes.Length) {
			Debug.LogError("Um, the number of transform targets we were given doesn't match the number of target times we were given in playMovementTargetSeries");
			yield break;
		}
		lastTransitionSequenceComplete = false;
		Transform ourTransform = transform;
		for(int i = 0; i < transformTargets.Length; i++) {
			Vector3 startPosition = ourTransform.position;
			Transform currentTarget = transformTargets[i];
			float currentDuration = targetTimes[i];
			float timeElapsed = 0;
			while(timeElapsed < currentDuration) {
				ourTransform.position = ComplexGuiUtilities.LerpBetween(startPosition, currentTarget.position, timeElapsed, currentDuration);
				yield return null;
				timeElapsed += Time.deltaTime;
			}
			ourTransform.position = currentTarget.position;
		}
		lastTransitionSequenceComplete = true;
	}
	
	/// <summary>
	/// The gadget button and turtle time are turned back on only when the next level is not a boss,
	/// while the pause button is always restored.
	/// </summary>
	public virtual void  AsyncLevelLoadCallback() {
		Debug.Log("Level done loading!!!!!");
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		((Camera)SideCam.GetInstance().gameObject.GetComponent(typeof(Camera))).clearFlags = CameraClearFlags.Skybox;
		if(!nextLevelInfo.isBoss){
			Debug.Log("ENABLEING THE BUTTIN");
			CombatHUD.Instance().EnableGadgetButton();
		}
		CombatHUD.Instance().EnablePauseButton();
		SpeedMeter.instance.AllowTurtleTime(!nextLevelInfo.isBoss);
		SendMessage("GoBackToRooftopRunning", nextLevelInfo);
	}

	public virtual void  NewBuildingPosition(Vector3 newBuildingPosition) {
		Debug.Log("NewBuildingPosition received: " + newBuildingPosition);
		StartCoroutine(finishOffTransition(newBuildingPosition));
	}
	
	private IEnumerator finishOffTransition(Vector3 newBuildingPosition) {		
		Debug.Log("Starting finishOffTransition");
		// Turning the trigger off makes the collider solid again before the landing moves.
		GetComponent<Collider>().isTrigger = false;
		yield return new WaitForSeconds(0.1f);
		reparentCamera(cameraTransitionPoint2, 0.3f);
		Debug.Log("Settting camera back to normal position");
		((Camera)SideCam.GetInstance().gameObject.GetComponent(typeof(Camera))).clearFlags = CameraClearFlags.Skybox;
		// Gravity stays off during the scripted lerps below and is turned back on only after the
		// last one.
		GetComponent<Rigidbody>().useGravity = false;
		// Fix the possible screwed up state of the player
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		ourTransform.localScale = Vector3.one;
		SendMessage("reenableCharacter");
		Transition_Manager transition_manager = (Transition_Manager) ObjectRecycler.GOFind("Transition_Manager").GetComponent(typeof(Transition_Manager));
		if(!nextLevelInfo.isBoss)
			transition_manager.ExitTransitionBackdrop(EventTransitionType.StreetToRooftopTransition, 0);
		// There are three legs relative to the building. For example, a building at (10, 0, 0)
		// gives (10, 3, -3) over 0.4 s, then (10, 1.1, 2.5) over half the end clip, then (10, 1,
		// 3) over 0.4 s.
		yield return StartCoroutine(lerpToPosition(newBuildingPosition + new Vector3(0, 3, -3), 0.4f));
		animatedCharacter.enabled = true;
		animatedCharacter.Play(endAnimation.name);
		yield return StartCoroutine(lerpToPosition(newBuildingPosition + new Vector3(0, 1.1f, 2.5f), endAnimation.length/2));
		Debug.Log("Returning camera to its regularly scheduled program");
		Transform sideCameraTransform = SideCam.instance.transform;
		// The camera is handed back to the scene root before ReturnToNormalCamera is sent, so it
		// no longer follows the transition point.
		sideCameraTransform.parent = GameSceneRoot.instance.gameObject.transform;
		sideCameraTransform.SendMessage("ReturnToNormalCamera");
		FlashScreen.Flash(false);
		yield return StartCoroutine(lerpToPosition(newBuildingPosition + new Vector3(0, 1.0f, 3), 0.4f));
		GetComponent<Rigidbody>().useGravity = true;
		GetComponent<Collider>().enabled = true;
		PlayerController playerController = (PlayerController) GetComponent(typeof(PlayerController));
		playerController.enabled = true;
		playerController.SetState(1, false);
		BulletManager.GetInstance().Init();
		// hack
		if(LevelGenerator.instance.currentTutorialStep < 0)
			SpeedMeter.GetInstance().AllowDrain(true);
		// The component switches itself off once control has been returned to PlayerController.
		enabled = false;
	}

	/// <summary>
	/// The start position is captured once, and elapsed and total time are passed to LerpBetween.
	/// The final assignment lands exactly on the end position even when the last frame overshoots,
	/// and a time of zero or less sets it at once.
	/// </summary>
	private IEnumerator lerpToPosition(Vector3 endPosition, float timeToLerp) {
		Transform ourTransform = transform;
		Vector3 initialPosition = ourTransform.position;
		float elapsedTime = 0;
		while(elapsedTime < timeToLerp) {
			ourTransform.position = ComplexGuiUtilities.LerpBetween(initialPosition, endPosition, elapsedTime, timeToLerp);
			yield return null;
			elapsedTime += Time.deltaTime;
		}
		ourTransform.position = endPosition;
		
	}
	
}
