/*
 * Carries the player character from a rooftop zipline into a driving level, then hands control to
 * the van or bike. startLevelTransitionFromRooftopsToStreet stores the wire piece and starts
 * handleTransitionSequence, which slides the character along intro targets via
 * playMovementTargetSeries and polls lastTransitionSequenceComplete until that finishes. It then
 * shows a transition backdrop and calls loadNextLevel, which loads the level asynchronously and
 * spawns the vehicle; the load callback runs DrivingSetup, which mounts the character on the
 * generated wireToVanPiece and starts finishTransitionToStreets to put van and camera in place and
 * start driving. showExitBossTransition and wireToVanPiece are shared state written by the earlier
 * stages and read by finishTransitionToStreets.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class CharacterTransitionToDriving : MonoBehaviour
{
    // This class moves the character (or audience member) in cinematic drives

    // seperate configuration
    [SerializeField] private string characterName;

    // animation resources
    [SerializeField] private Animation animationTarget;
    /// <summary>
    /// Played at the start of handleTransitionSequence; outAnimation is played in
    /// finishTransitionToStreets, and each is skipped when unassigned.
    /// </summary>
    [SerializeField] private AnimationClip introAnimation;

    [SerializeField] private AnimationClip loopAnimation;

    [SerializeField] private AnimationClip outAnimation;

    // reparenting configuration
    [SerializeField] private Transform transitionCameraRig;
    /// <summary>
    /// Camera rigs in order of use: the first at lerp speed 0.3 in transitionToStreetsBeginning,
    /// rig2 when the zipline starts, rig3 when the wire-to-van scene begins, then drivingCameraRig
    /// once the character is handed to the van.
    /// </summary>
    [SerializeField] private Transform transitionCameraRig2;
    [SerializeField] private Transform transitionCameraRig3;
    [SerializeField] private Transform drivingCameraRig;

	
	/// <summary>
	/// Played after MoveToVanRiding and before the van is released to drive, only when assigned.
	/// </summary>
	[SerializeField] private AnimationClip animationToPlayAfterDrivingHasStarted;

    // handled by room generation
    WireTransitionPiece wireTransitionPiece;
    /// <summary>
    /// Assigned in DrivingSetup from LevelGenerator, so it must be set before
    /// finishTransitionToStreets runs; wireTransitionPiece is set by
    /// startLevelTransitionFromRooftopsToStreet.
    /// </summary>
    WireToVanPiece wireToVanPiece;

    /// <summary>
    /// False while playMovementTargetSeries is moving the character and true once every leg has
    /// finished; handleTransitionSequence checks it once per frame.
    /// </summary>
    bool lastTransitionSequenceComplete;
    /// <summary>
    /// Set by instantlyLoadNextLevel and cleared at the end of DrivingSetup.
    /// </summary>
    bool instantlyLoaded;
    /// <summary>
    /// Taken from the last level info before loadNextLevel replaces it, so
    /// finishTransitionToStreets can still tell that the level just left was a boss.
    /// </summary>
    bool showExitBossTransition;
    /// <summary>
    /// Recomputed in loadNextLevel from the challenging character, so the constructor's true is
    /// overwritten before the vehicle prefab is chosen.
    /// </summary>
    public bool useBike;

    /// <summary>
    /// Gadget and pause buttons stay off until near the end of finishTransitionToStreets, where
    /// pause returns and the gadget button returns only for non-boss levels.
    /// </summary>
    void transitionToStreetsBeginning()
    {
        CombatHUD.Instance().DisableGadgetButton();
        CombatHUD.Instance().DisablePauseButton();
        reparentCamera(transitionCameraRig, .3f);
    }
	
    /// <summary>
    /// The character is parented to the wire piece first so the sequence that follows moves it
    /// relative to that piece.
    /// </summary>
    void InitGame()
    {
        reparentUs();
        StartCoroutine("handleTransitionSequence");
    }

    /// <summary>
    /// The world pose is saved and restored around the parent change so the camera does not jump.
    /// The speed is then passed on through the StartZeroing message.
    /// </summary>
    public virtual void reparentCamera(Transform newParent, float newLerpSpeed)
    {
		
        Transform cameraTransform = SideCam.GetInstance().transform;

        // store our current position and rotation
        Vector3 ourPosition = cameraTransform.position;
        Quaternion ourRotation = cameraTransform.rotation;

        // reparent camera
        cameraTransform.parent = newParent;

        // set position and rotation to current (eliminating snapping)
        cameraTransform.position = ourPosition;
        cameraTransform.rotation = ourRotation;

        // SendMessage calls StartZeroing on every component of the camera object that has it;
        // callers here pass 0.3 or 1.
        cameraTransform.SendMessage("StartZeroing", newLerpSpeed);
        SideCam sideCam = (SideCam)cameraTransform.GetComponent(typeof(SideCam));
        // The SideCam component is switched off on every reparent; no shown code switches it back
        // on.
        sideCam.enabled = false;

    }

    void reparentUs()
    {
        // store our current position
        Transform ourTransform = transform;
        Vector3 ourPosition = ourTransform.position;

        // when we reparent, we lose our position. Maintain it manually
        ourTransform.parent = wireTransitionPiece.transform;
        ourTransform.position = ourPosition;
    }

    public virtual void startLevelTransitionFromRooftopsToStreet(WireTransitionPiece wireTransitionPiece)
    {
        // activate the script, initialize with provided WireTransitionPiece values
        enabled = true;
        // Stored before InitGame because both reparentUs and handleTransitionSequence read this
        // field.
        this.wireTransitionPiece = wireTransitionPiece;

        InitGame();
    }
    
    public virtual void playRandomZiplineSound()
    {
        Debug.Log("Playing zipline Sound");
        // pick and play a random sound 
        PlayerDataFunctions.instance.Play_VO(VO_Type.ToStreets);
    }
    
    public virtual void playRandomShellraiserSounds()
    {
        Debug.Log("Playing Shellraiser Sound");
        PlayerDataFunctions.instance.Play_VO(VO_Type.EnterShellRaiser);
    }
    
    /// <summary>
    /// Waits 0.75 seconds, plays the voice line, then starts PlayMusicShort.
    /// </summary>
    public virtual IEnumerator HandleZipLineAudioDelay() {
        yield return new WaitForSeconds(0.75f);
        playRandomZiplineSound();
        StartCoroutine(PlayMusicShort());
    }
    
	
    IEnumerator handleTransitionSequence()
    {
        // Gravity is turned off and velocity zeroed so the rigidbody does not pull against the
        // position being set directly each frame; the same is done again after the movement.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        TerrorPod.Instance.stopTerrorizing(true);
        Debug.Log("Playing character intro animation: " + introAnimation);
        if (introAnimation != null)
            animationTarget.Play(introAnimation.name);
        Debug.Log("Starting to play intro movement target series");
        // Target positions depend on characterName, but one list of times is shared by all
        // characters, so each character's array must have the same length as introTargetTimes.
        StartCoroutine(playMovementTargetSeries(wireTransitionPiece.getIntroTargetsByCharacterName(characterName), wireTransitionPiece.introTargetTimes));

        reparentCamera(transitionCameraRig2, 1);

        // try to play zipline 
        playRandomZiplineSound();
        MusicManager soundMan = (MusicManager)ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
        // A SoundBank without a MusicManager gives null here, and every music call in this
        // coroutine is then skipped.
        if (soundMan)
            soundMan.PlayLevelTransition();

        // wait for movement to complete

        while (!lastTransitionSequenceComplete)
            yield return null;

        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;

        Debug.Log("Finished playing into movement target series");

        Analytics analytics = Analytics.GetInstance();

        if (analytics != null)
        {
			// getLastLevelInfo still describes the finished stage at this point, because
			// loadNextLevel only records the new level later on.
			LevelInfo lastLevelInfo = GameSceneRoot.instance.getLastLevelInfo();
            analytics.sendEndOfStageAnalytics(true, lastLevelInfo.isBoss, true);
        }
		
        showExitBossTransition = GameSceneRoot.instance.getLastLevelInfo().isBoss;

        LevelInfo nextLevelInfo = GameSceneRoot.instance.getNextLevelInfo();

        Transition_Manager transitionManager = (Transition_Manager)ObjectRecycler.GOFind("Transition_Manager").GetComponent(typeof(Transition_Manager));

        // Three outcomes: leaving a boss shows the recap and adds 2500 points after 1 second (2
        // seconds in all); a boss coming next shows the boss intro panel with boss music for 2
        // seconds; anything else shows the street backdrop for 2 seconds.
        transitionManager.startTransitionCameraDisplayingTransition(true);		
        if(showExitBossTransition){		
            StartCoroutine_Auto(transitionManager.StartTransitionBackdrop(EventTransitionType.Boss_Recap));

            yield return new WaitForSeconds(1.0f);

            TargetEventManager.GetInstance().DisplayAndAddToScore(2500);

            yield return new WaitForSeconds(1.0f);		    
		} else if (nextLevelInfo.isBoss) {
			BaxterTransitionPanel.Instance.setToIntroScreenState();

			MusicManager tempMusicManager = (MusicManager)ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
			tempMusicManager.PlayDriveBoss_Trans();
			
            StartCoroutine_Auto(transitionManager.StartTransitionBackdrop(EventTransitionType.DrivingBoss));

            yield return new WaitForSeconds(2.0f);

		} else {
            StartCoroutine_Auto(transitionManager.StartTransitionBackdrop(EventTransitionType.RooftopToStreetTransition));

            yield return new WaitForSeconds(2.0f);
		}

		if (analytics != null)
			Analytics.lastStageName = nextLevelInfo.levelName;
		
        // set near clip plane
        ((Camera)((SideCam.GetInstance()).GetComponent(typeof(Camera)))).nearClipPlane = 3;        

        // This starts an asynchronous load and returns at once, so the music code below runs while
        // the level is still loading.
        loadNextLevel(nextLevelInfo);
        
        if ( soundMan ) {
            // Boss driving music starts 4.3 seconds after the load begins; normal driving music
            // starts at once.
            if (nextLevelInfo.isBoss) {
                yield return new WaitForSeconds(4.3f);
                soundMan.PlayDriveBoss_Music();
            } else {
                soundMan.PlayDrive();
            }            
        }
    }
    
    /// <summary>
    /// Started by DrivingSetup once the new level is generated, so wireToVanPiece is already set.
    /// </summary>
    IEnumerator finishTransitionToStreets()
    {
        // mount vehicle in wire to van level (on mount point)
        // mount player (or audience member) to wire to van level
        // mount ourselves to wire to van level
        // mount camera to wire to van level
        // animate in the van from off screen
        // dismount everything
        // drive

        yield return null;

        FlashScreen.Flash(false);
		
        Transition_Manager transitionManager = (Transition_Manager)ObjectRecycler.GOFind("Transition_Manager").GetComponent(typeof(Transition_Manager));

        // loadNextLevel has already stored the incoming level as the last level, so this is the
        // level being entered.
        LevelInfo nextLevelInfo = GameSceneRoot.instance.getLastLevelInfo();

        // set power up controller state to gadget van
        CombatInventoryUI.Instance.GadgetVanTransition();

        reparentCamera(transitionCameraRig3, 1.0f);
        // Each branch closes the backdrop type that handleTransitionSequence opened. Only the boss
        // recap also ends the transition camera display.
        if(showExitBossTransition){
            Debug.Log("EXITING THE KRANG TRANS PANAL");
            transitionManager.endTransitionCameraDisplayingTransition();
            transitionManager.ExitTransitionBackdrop(EventTransitionType.Boss_Recap, 0);
        } else if (nextLevelInfo.isBoss) {
            transitionManager.ExitTransitionBackdrop(EventTransitionType.DrivingBoss, 0);
        } else {
            transitionManager.ExitTransitionBackdrop(EventTransitionType.RooftopToStreetTransition, 0);
        }
        

        // Move Van to wire2van van mount point
        Transform vanTransform = VanController.Instance.transform;
        // Van and camera are snapped to a zero local pose on their mounts so the mount animation
        // carries them.
        vanTransform.parent = wireToVanPiece.transitionVanMount;
        vanTransform.localPosition = Vector3.zero;
        vanTransform.localRotation = Quaternion.identity;

        // Move camera to wire2van camera mount point
        Transform sideCameraTransform = SideCam.GetInstance().transform;
        // Set directly with no lerp, unlike reparentCamera, so the camera lines up exactly with
        // the mount.
        sideCameraTransform.parent = wireToVanPiece.transitionCameraMount;
        sideCameraTransform.localPosition = Vector3.zero;
        sideCameraTransform.localRotation = Quaternion.identity;

        ((Camera)SideCam.GetInstance().gameObject.GetComponent(typeof(Camera))).clearFlags = CameraClearFlags.Depth;

        // This moves the mount point, and the van and camera now parented under it move with it.
        wireToVanPiece.mainMountPointMovingAnimation.Play();

        // play character out animation
        // move character model to out position
        Debug.Log("Playing out animation: " + outAnimation);
        // The Animation component is re-enabled before the out clip so the clip actually plays.
        animationTarget.enabled = true;

        if (outAnimation != null)
            animationTarget.Play(outAnimation.name);

        // Timeline: 1.5 seconds of out animation, then a culling mask of 0 so Player_Camera
        // renders nothing, then 2.1 seconds of the ShellRaiser animation before the voice line.
        yield return new WaitForSeconds(1.5f);
        
        GameObject cameraObject = ObjectRecycler.GOFind("Player_Camera");
        Camera camera = cameraObject.GetComponent<Camera>();
        camera.cullingMask = 0;
        ShellRaiserController.instance.PlayToDrivingAnimation();

        yield return new WaitForSeconds(2.0f);
        
        yield return new WaitForSeconds(0.1f);
        playRandomShellraiserSounds();
        // "dismount" the character (just hide the model)
        // do "drive in" + pause animation

        SendMessage("MoveToVanRiding", VanController.Instance);
        // Reached only after MoveToVanRiding has disabled this component; the coroutine keeps
        // running because Unity stops coroutines on deactivation of the GameObject, not on
        // disabling the component.
        reparentCamera(drivingCameraRig, 1.0f);

        // Boss levels get a fixed speed of 100 with drain off, tutorial levels advance the
        // tutorial, and other levels resume energy drain after the BLANK_START number of rows.
        if (nextLevelInfo.isBoss) {
            SpeedMeter.instance.AllowDrain( false );
            SpeedMeter.instance.SetSpeed( 100 );
        } else if (LevelGenerator.instance.NeedsDrivingTutorial()) {
            LevelGenerator.instance.AdvanceTutorial();
        } else {
            VanController.Instance.resumeEnergyDrainAfterSecondsGivenRows(
                    GameDataManager.Instance().integerConstants["BLANK_START"]);
        }
		
		if (animationToPlayAfterDrivingHasStarted != null)
            animationTarget.Play(animationToPlayAfterDrivingHasStarted.name);

        // dismount van (engage power!)
        vanTransform.parent = null;
        // The van is unparented first so it drives free of the mount animation.
        vanTransform.SendMessage("startDriving");

        if ( !nextLevelInfo.isBoss ) CombatHUD.Instance().EnableGadgetButton();
        CombatHUD.Instance().EnablePauseButton();
        LevelGenerator.instance.setPauseStateOnCars(false);
		
        // Boss driving setup runs after the van has started driving and the HUD buttons are back.
        if ( nextLevelInfo.isBoss ) VanController.Instance.drivingBossSetup();

        // totally disable character (would have performance implications to keep existing)
        SendMessage("fullyDisableCharacterDisplay");

        // Destroy on a component removes only the WireToVanPiece component, 4 seconds after
        // driving begins.
        yield return new WaitForSeconds(4);

        Destroy(wireToVanPiece);
    }
    
    
    
    
    /// <summary>
    /// PlayLevelTransition's return value plus 0.5 is the wait; for example, a return of 3 gives
    /// 3.5 seconds before the driving music.
    /// </summary>
    IEnumerator PlayMusicShort() {
        MusicManager soundMan = (MusicManager)ObjectRecycler.GOFind("SoundBank").GetComponent(typeof(MusicManager));
        if ( soundMan ) {
            yield return new WaitForSeconds(soundMan.PlayLevelTransition() + 0.5f);
            soundMan.PlayDrive();
        }
    }

    /// <summary>
    /// Each leg starts from wherever the character is, so legs chain; with times {1, 2} the first
    /// target is reached after about 1 second and the second after about 3. When the array lengths
    /// differ, an error is logged and nothing moves.
    /// </summary>
    IEnumerator playMovementTargetSeries(Transform[] transformTargets, float[] targetTimes)
    {
        if (transformTargets.Length != targetTimes.Length)
        {
            Debug.LogError("Um, the number of transform targets we were given doesn't match the number of target times we were given in playMovementTargetSeries");
            yield break;
        }

        lastTransitionSequenceComplete = false;
        Transform ourTransform = transform;
        for (int i = 0; i < transformTargets.Length; i++)
        {
            Vector3 startPosition = ourTransform.position;
            Transform currentTarget = transformTargets[i];
            float currentDuration = targetTimes[i];

            float timeElapsed = 0;

            while (timeElapsed < currentDuration)
            {
                ourTransform.position = ComplexGuiUtilities.LerpBetween(startPosition, currentTarget.position, timeElapsed, currentDuration);
                yield return null;
                // Elapsed time grows only after the yield, so each leg's first frame uses 0 and
                // starts at the leg's start position.
                timeElapsed += Time.deltaTime;
            }

            // Snaps to the exact target, since the last frame can stop short; a leg with a
            // duration of 0 or less jumps straight here.
            ourTransform.position = currentTarget.position;
        }
        lastTransitionSequenceComplete = true;
    }

    /// <summary>
    /// Skips the zipline sequence and clears all stage analytics before loading.
    /// </summary>
    public virtual void instantlyLoadNextLevel(LevelInfo levelInfo)
    {
        instantlyLoaded = true;

        Analytics analytics = Analytics.GetInstance();

        if (analytics != null)
        {
            Analytics.clearAllStageData();
            Analytics.lastStageName = levelInfo.levelName;
        }

        loadNextLevel(levelInfo);
    }

    /// <summary>
    /// Order matters: the level info is recorded before the asynchronous load so later reads of
    /// getLastLevelInfo see the new level. Pools are freed before the load starts. The vehicle is
    /// spawned right after the load begins without waiting for it.
    /// </summary>
    public virtual void loadNextLevel(LevelInfo levelInfo)
    {
        // make sure the combat hud goes to normal mode
        CombatHUD.Instance().GoToNormalMode();

        // inform our spawn buildings singleton that we need to go to another level
        SpawnBuildings.GetInstance().getReadyToLoadNextLevel();
        if ( BossEventManager.GetInstance() != null )
            BossEventManager.GetInstance().DisposeBossAreas();

        SpeedMeter speedMeter = SpeedMeter.GetInstance();
        speedMeter.AllowDrain(false);
        speedMeter.SetMaxCap(0);
        // Turtle time is allowed only on non-boss levels; drain stays off and the cap stays at 0
        // until driving setup changes them.
        speedMeter.AllowTurtleTime(!levelInfo.isBoss);
		GameSceneRoot.instance.setLastLevelInfo(levelInfo);

        ObjectRecycler.Instance.RemoveAll();
        TALROLORObjectRecycler.Instance.FreeLevelPools();
		
        StartCoroutine(RezPicker.LoadLevelAdditiveCoroutine(levelInfo.levelName, AsyncLevelLoadCallback, true));

        //  ====================================
        //  ========= SPAWN THE VEHICLE ========
        //  ====================================
        
        if(ChallengeManager.Instance().ChallengingCharacter == SOLRALIOUpgradeStoreCharacterMask.Casey) {
            Debug.Log("Using Bike");
            useBike = true;
        } else {
            Debug.Log("Dont use Bike");
            useBike = false;
        }
		
        if ( useBike ) {
            // RezPicker.IsLowRez picks the low or high resolution prefab folder for either
            // vehicle.
            if ( RezPicker.IsLowRez ) { 
                Instantiate(Resources.Load("Prefabs/_lowrez/BikeSystem")); 
            } else {
                Instantiate(Resources.Load("Prefabs/_hirez/BikeSystem")); 
            } 
        } else {
            if ( RezPicker.IsLowRez ) { 
                Instantiate(Resources.Load("Prefabs/_lowrez/VanSystem")); 
            } else {
                Instantiate(Resources.Load("Prefabs/_hirez/VanSystem")); 
            } 
        }
    }

    /// <summary>
    /// Runs when the additive load finishes. Earlier levels are unloaded only when bundles are in
    /// use.
    /// </summary>
    public virtual void AsyncLevelLoadCallback()
    {        
        if(BundleDownloader.UseBundles)
        {
            Debug.Log("Unloading Last Level");
            SpawnBuildings.UnloadLevels();
        }
        StartCoroutine( DrivingSetup() );
    }

    public virtual IEnumerator DrivingSetup()
    {
        Debug.Log("Asking LevelGenerator to set up level useObstacles = " + !GameSceneRoot.instance.getLastLevelInfo().isBoss);

        if (VanController.Instance != null)
            VanController.Instance.Setup();

        // Waits for level generation to finish, since wireToVanPiece comes from the generated
        // level.
        yield return StartCoroutine(LevelGenerator.instance.StartGeneration());

        // IMPORTANT!  - set flag on camera
        ((Camera)SideCam.GetInstance().gameObject.GetComponent(typeof(Camera))).clearFlags = CameraClearFlags.Depth;

        wireToVanPiece = LevelGenerator.instance.wireToVanPiece;

        // mount the player character in the wire-to-van level from wire
        transform.parent = wireToVanPiece.transitionPlayerMount;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        // Scale is reset as well, so any scale picked up from earlier parents does not carry into
        // the new mount.
        transform.localScale = Vector3.one;

        SpawnBuildings.GetInstance().AsyncLevelLoadCallback();
        // Started without waiting, so DrivingSetup ends while the van sequence is still running.
        StartCoroutine(finishTransitionToStreets());

        if (instantlyLoaded)
            instantlyLoaded = false;
    }

    /// <summary>
    /// Called by SendMessage in finishTransitionToStreets.
    /// </summary>
    public virtual void MoveToVanRiding(VanController vanController)
    {
      enabled = false;
    }

    public CharacterTransitionToDriving()
    {
       // loadNextLevel overwrites this before the vehicle prefab is chosen.
       useBike=true;
    }
}
