/*
 * Runs the post-run results screen. Start reads the finished run's coins, ooze and distance from
 * the score object, updates the saved high scores and moves the character model under mountPoint
 * before that score object is destroyed. It then saves account and challenge data and starts
 * DisplayChallengeProgress. That coroutine slides in one challenge bar per active challenge, runs
 * HandleAnimationOfEachBar for each, completes finished challenges and uses ApplyXp for XP,
 * level-ups and unlocked items before swapping to the stats panel. The shared flags skipClicked,
 * slideInFlag and each challenge's hasFinishedAnim coordinate these coroutines. Update shows the
 * high-score label and reveals the buttons 2 seconds after StartLoad or AsyncLevelLoadCallback,
 * while PlayClicked blocks repeat taps for 5 seconds and loads the next run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResultsUI : MonoBehaviour
{	
	/// <summary>
	/// Start turns every icon off and then turns on the one whose sprite name matches the character
	/// model's transform name.
	/// </summary>
	public GameObject[] playerIcons;
	/// <summary>
	/// Handled the same way as playerIcons, but matched against "Char - ..." object names.
	/// </summary>
	public GameObject[] playerBars;
	public GameObject newHighScoreLabel;
	public UITexture characterTexture;
	private Texture[] characterTextures;
	public PlayAgainButton playAgainButton;
	public BackToLairButton backToLairButton;
	public Material skybox;
	public bool isOnChallengesWindow;
	public GameObject scoreObject;
	public GameObject Turtle;
	public Animation TurtleAnimation;
	public GameObject mountPoint;
	public UILabel distanceRan;
	public UILabel coinsColected;
	public UILabel mutagenCollected;
	public UILabel highDistanceLabel;
	public UILabel highCoinsLabel;
	public GameObject gamecenterButton;
	public GameObject gamecircleButton;
	/// <summary>
	/// SetCharacterBar picks the first entry whose name equals ChallengingCharacter.ToString(), so
	/// entry names must match the enum names exactly.
	/// </summary>
	public List<CharacterUIElement> characterBars = new List<CharacterUIElement>();
	[HideInInspector]
	public GameObject characterBarGO;
	/// <summary>
	/// Reset to 0 when DisplayChallengeProgress starts and incremented once per completed challenge
	/// in HandleAnimationOfEachBar.
	/// </summary>
	public int challangesCompleted;
	/// <summary>
	/// Indexed in step with the active challenge list, so it needs at least as many entries as
	/// there are active challenges.
	/// </summary>
	public List<ChallengeBar> challengeBars = new List<ChallengeBar>();
	public AudioClip levelBarFillSound;
	public AudioClip levelBarDoneFillSound;
	public AudioClip levelUpSound;
	public GameObject levelUpGroup;
	public GameObject challengesGroup;
	public GameObject statsGroup;
	public Animation levelUpAnimation;
	public Animation challengesAnimation;
	public Animation statsAnimation;
	private GameObject new_scene = null;
    private GameObject old_scene = null;
    private bool game_loaded = false;
    private GameObject player_manager = null;
    /// <summary>
    /// Time.time at which StartLoad or AsyncLevelLoadCallback ran; Update reveals the buttons once
    /// more than 2 seconds have passed since it.
    /// </summary>
    private float button_timer = 0.0f;
    private bool button_flag = false;
    /// <summary>
    /// Set by a new record in Start or by ShowNewHighScore; while either is true, Update keeps
    /// newHighScoreLabel active.
    /// </summary>
    private bool high_distance = false;
    private bool high_coin = false;
    private bool load_in_progress = false;
	private bool animCheck = true;
    /// <summary>
    /// Set true by DisplayChallengeProgress's wait loop on its first pass; this releases completed
    /// bars waiting in HandleAnimationOfEachBar.
    /// </summary>
    private bool slideInFlag = false;
    /// <summary>
    /// Set by OnSkipClicked. It ends the waits in HandleAnimationOfEachBar and
    /// DisplayChallengeProgress, and it suppresses the XP animation and the replacement-challenge
    /// slide.
    /// </summary>
    private bool skipClicked = false;
    public UpgradeStoreListItem[] storeItems;
    /// <summary>
    /// Taken from the CharacterSelectScript's object in Start. It supplies the idle and victory
    /// animation names and the inventory used by OnBuyButtonClicked.
    /// </summary>
    public SOLRALIOCharacterInfo charInfo;
    /// <summary>
    /// Level captured at the end of Start; ApplyXp treats items with a requiredLevel above this and
    /// at or below the new level as newly unlocked.
    /// </summary>
    public int levelBeforeExp;
    public PlayerController playerController;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it refers to the live results screen only while
	/// this object exists.
	/// </summary>
	public static ResultsUI Instance = null;
	/// <summary>
	/// Copied from the player controller before its object is destroyed, so OnDestroy can release
	/// that bundle's assets.
	/// </summary>
	private string playerBundleName;
	/// <summary>
	/// Stays true for 5 seconds after HandlePlayOrStorePressed starts; PlayClicked ignores taps
	/// while it is set.
	/// </summary>
	private bool playOrStoreButtonPressed = false;
	
    public void Awake() {
		Instance = this;
	}
	
	/// <summary>
	/// Releases the player's bundle assets that were kept alive for the displayed model, then
	/// clears the static instance.
	/// </summary>
	public void OnDestroy() {
		BundleDownloader.ReleaseAssets( playerBundleName );
		Instance = null;
	}

	public TurtleImages TurtleScript; // need to get to the Turtle Images script on the SavedScoreManager
	public string[] sessionDiesList = new string[] {"PlayHavenRequester-dies-session-001", 
										"PlayHavenRequester-dies-session-005",
										"PlayHavenRequester-dies-session-010",
										"PlayHavenRequester-dies-session-015",
										"PlayHavenRequester-dies-session-020",
										"PlayHavenRequester-dies-session-025",
										"PlayHavenRequester-dies-session-030",
										"PlayHavenRequester-dies-session-035",
										"PlayHavenRequester-dies-session-040",
										"PlayHavenRequester-dies-session-045",
										"PlayHavenRequester-dies-session-050"};
	public string[] lifetimeDiesList = new string[] {"PlayHavenRequester-dies-lifetime-001", 
										"PlayHavenRequester-dies-lifetime-020",
										"PlayHavenRequester-dies-lifetime-040",
										"PlayHavenRequester-dies-lifetime-060",
										"PlayHavenRequester-dies-lifetime-080",
										"PlayHavenRequester-dies-lifetime-100",
										"PlayHavenRequester-dies-lifetime-120",
										"PlayHavenRequester-dies-lifetime-140",
										"PlayHavenRequester-dies-lifetime-160",
										"PlayHavenRequester-dies-lifetime-180",
										"PlayHavenRequester-dies-lifetime-200"};
	public int DISTANCE_SHORT = 200;
	public int DISTANCE_MEDIUM = 500;
	public int DISTANCE_LONG = 1000;

    public void Start()
    {
		// Both leaderboard buttons start hidden; only gamecircleButton comes back, and only when
		// RezPicker reports UsingAmazonDevice and AGSClient says the service is ready.
		gamecenterButton.SetActive(false);
		gamecircleButton.SetActive(false);
		if( RezPicker.Instance.UsingAmazonDevice && AGSClient.IsServiceReady() )
			gamecircleButton.SetActive(true);
		// Passing true first marks the current character as cleared, then the total across all
		// characters is reported.
		CheckRunClearAchievements(true); // if there is an academy run clear achievement, get it before we reset the score stuff

		// Empties both object recyclers before the results scene builds its own objects.
		ObjectRecycler.Instance.RemoveAll();
		TALROLORObjectRecycler.Instance.RemoveAll();
        // The buttons stay hidden until Update reveals them after the 2-second delay that
        // StartLoad begins.
        if (playAgainButton != null) NGUITools.SetActive(playAgainButton.gameObject, false);
        if (backToLairButton != null) NGUITools.SetActive(backToLairButton.gameObject, false);
        if (newHighScoreLabel != null) NGUITools.SetActive(newHighScoreLabel, false);
        
        // If no CharacterSelectScript is found, charInfo keeps its inspector value, which is still
        // used below for the idle animation.
        CharacterSelectScript character_select = FindObjectOfType(typeof(CharacterSelectScript)) as CharacterSelectScript;
        
        if (character_select != null)
        {
        	charInfo = character_select.gameObject.GetComponent<SOLRALIOCharacterInfo>();
        	if(charInfo != null)
        	{
        		SetCharacter(charInfo.characterMask);
		    }
        }
        // FadeTo calls StartLoad when the 2-second fade finishes; that hides the busy icon shown
        // next and starts the button timer.
        TSGame.GetInstance().FadeTo(0.0f, 2.0f, StartLoad);
    	TSGame.GetInstance().ShowBusyIcon(true);
        old_scene = ObjectRecycler.GOFind("PostGame_Scene_Root");
        
		scoreObject = GameObject.Find("SavedScoreManager"); // make sure to call this AFTER achievements check
		// The score object is searched in order: SavedScoreManager, then Player, then the
		// PlayerDataFunctions singleton's object.
		if( scoreObject == null )
			scoreObject = GameObject.Find("Player");
		if( scoreObject == null && PlayerDataFunctions.instance != null )
			scoreObject = PlayerDataFunctions.instance.gameObject;
        if (scoreObject != null)
       	{        	
	        playerController = scoreObject.GetComponent<PlayerController>();
	        Debug.Log("Player Controller is "+playerController);
	        if (playerController != null) 
	        {
	        	Turtle = playerController.animationTarget.gameObject;
	        	TurtleAnimation = playerController.animationTarget;
	    
	        	playerController.player_skin.enabled = true;
	       		TurtleAnimation.Play(charInfo.idleAnimation);
	        	coinsColected.text = scoreObject.GetComponent<ScoreManager>().coinCount.ToString();
	       		mutagenCollected.text = scoreObject.GetComponent<ScoreManager>().oozeCount.ToString();
	       		// Example: a run of 812.7 m against a saved 650 stores 812 (truncated), shows "812
	       		// m" and sets high_distance, so Update shows the new-high-score label.
	       		int highDistance = SaveDataManager.Instance.GetSavedInt("DistanceHighScore");
	        	if (DistanceTraveledScript.GetInstance().GetDistance() > highDistance)
	        	{
	        		SaveDataManager.Instance.SetSavedInt("DistanceHighScore", (int)DistanceTraveledScript.GetInstance().GetDistance());
	        		highDistance = (int)DistanceTraveledScript.GetInstance().GetDistance();
	        		high_distance = true;
	        	}
	        	highDistanceLabel.text = highDistance + " m";
	        	// The comparison is strict, so a coin count equal to the saved best does not count
	        	// as a new record.
	        	int highCoins = SaveDataManager.Instance.GetSavedInt("CoinHighScore");
	        	if (scoreObject.GetComponent<ScoreManager>().coinCount > highCoins)
	        	{
	        		SaveDataManager.Instance.SetSavedInt("CoinHighScore", scoreObject.GetComponent<ScoreManager>().coinCount);
	        		highCoins = scoreObject.GetComponent<ScoreManager>().coinCount;
	        		high_coin = true;
	        	}
	        	highCoinsLabel.text = "" + highCoins;
	            // Returning here leaves Start entirely, which skips the saves, the character bar
	            // and the challenge display below.
	            if (Turtle == null) return;
	            // Clearing the parent before attaching to mountPoint detaches the model from the
	            // score object's hierarchy first.
	            Turtle.transform.parent = null;
	            Turtle.transform.parent = mountPoint.transform;
				Turtle.SetActive(true);

				// save the bundle ref on this object for when we are destroyed, so that we keep the assets in memory only when we need them
				playerBundleName = playerController.bundleName;

	            // Turtle has already been re-parented under mountPoint, so destroying the score
	            // object does not take the model with it.
	            Destroy(scoreObject);
	            // Puts the model at mountPoint's origin at unit scale and copies mountPoint's
	            // world rotation angles.
	            Turtle.transform.localScale = Vector3.one;
	            Turtle.transform.localPosition = Vector3.zero;
	            Quaternion q = Turtle.transform.rotation;
	            q.eulerAngles = mountPoint.transform.rotation.eulerAngles;
	            Turtle.transform.rotation = q;
	            Turtle.GetComponent<Animation>().enabled = true;
	            // When the model has an EndOfGameIdle with a clip, that clip replaces the idle
	            // animation started earlier from charInfo.
	            if (Turtle.GetComponent<Animation>() != null && Turtle.GetComponent<EndOfGameIdle>() != null && 
	            	Turtle.GetComponent<EndOfGameIdle>().idleAnim != null)
	           		Turtle.GetComponent<Animation>().Play(Turtle.GetComponent<EndOfGameIdle>().idleAnim.name);
        		if( GameObject.Find("April") != null )
        		{
        			GameObject april = GameObject.Find("April");
        			Debug.Log("Positions  A: "+april.transform.position+" T : "+Turtle.transform.position);
        		}
	        	// Names are matched exactly, except Casey, which uses Contains so any model name
	        	// containing it matches. The DogPound model is halved in scale when its icon is
	        	// found, inside this loop.
	        	for (int i = 0; i < playerIcons.Length; ++i) 
	        	{ 
	        	   playerIcons[i].SetActive(false);
	        	   if (Turtle.transform.name ==  "April" && playerIcons[i].transform.name == "Sprite (Ico_Char_April)" ) playerIcons[i].SetActive(true);
	               if (Turtle.transform.name ==  "Leo"   && playerIcons[i].transform.name == "Sprite (Ico_Char_Leonardo)" ) playerIcons[i].SetActive(true);
	               if (Turtle.transform.name ==  "Raph"  && playerIcons[i].transform.name == "Sprite (Ico_Char_Raphael)" ) playerIcons[i].SetActive(true);
	               if (Turtle.transform.name ==  "Mike"  && playerIcons[i].transform.name == "Sprite (Ico_Char_Michaelangelo)" ) playerIcons[i].SetActive(true);
	               if (Turtle.transform.name ==  "DogPound"  && playerIcons[i].transform.name == "Sprite (Ico_Char_Dogpound)" ) 
	               {
	               	playerIcons[i].SetActive(true);
	               	Turtle.transform.localScale = Turtle.transform.localScale * 0.5f;
	               }
	               if (Turtle.transform.name ==  "Don"  && playerIcons[i].transform.name == "Sprite (Ico_Char_Donatello)" ) playerIcons[i].SetActive(true);
	               if (Turtle.transform.name.Contains( "Casey" )  && playerIcons[i].transform.name == "Sprite (Ico_Char_Casey)" ) playerIcons[i].SetActive(true);
	        	}
	        	for (int i = 0; i < playerBars.Length; ++i) 
	        	{ 
	        	   playerBars[i].SetActive(false);
	        	   if (Turtle.transform.name ==  "April" && playerBars[i].transform.name == "Char - April" ) playerBars[i].SetActive(true);
	               if (Turtle.transform.name ==  "Leo" && playerBars[i].transform.name == "Char - Leonardo" ) playerBars[i].SetActive(true);
	               if (Turtle.transform.name ==  "Raph" && playerBars[i].transform.name == "Char - Raphael" ) playerBars[i].SetActive(true);
	               if (Turtle.transform.name ==  "Mike" && playerBars[i].transform.name == "Char - Michelangelo" ) playerBars[i].SetActive(true);
	               if (Turtle.transform.name ==  "DogPound" && playerBars[i].transform.name == "Char - DogPound" ) playerBars[i].SetActive(true);
	               if (Turtle.transform.name ==  "Don" && playerBars[i].transform.name == "Char - Donatello" ) playerBars[i].SetActive(true);
	               if (Turtle.transform.name .Contains( "Casey" )&& playerBars[i].transform.name == "Char - Casey" ) playerBars[i].SetActive(true);
	        	}
				// The distance is shown with one decimal place, for example 812.7 becomes "812.7
				// M".
				distanceRan.text = DistanceTraveledScript.GetInstance().GetDistance().ToString("f1") + " M";
				Debug.LogWarning("Distance Ran IS : " + DistanceTraveledScript.GetInstance().GetDistance().ToString("f1"));
	        	
	        }
       	}
        // Stays false until the fade callback StartLoad sets it, which is what IsDoneLoading
        // reports.
        game_loaded = false;
        AccountManager.Instance().SaveToDisk();
        ChallengeManager.Instance().SaveToDisk();
        // Fixed mid-grey ambient light and this screen's skybox replace the render settings left
        // by the run.
        RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
        RenderSettings.skybox = skybox;
        // Must come before DisplayChallengeProgress, because ApplyXp depends on characterBarGO
        // being set. The challenge coroutine first waits for its slide-in animation, so
        // levelBeforeExp below is recorded before any challenge is completed.
        SetCharacterBar();
        StartCoroutine(DisplayChallengeProgress());
        Debug.LogWarning("TURTLE IS CURRENTLY "+Turtle); 
        
        AchievementManager.Instance().UpdateGameCenter();
        
        // Single-run achievements are reset only after UpdateGameCenter has reported the current
        // state.
        AchievementManager.Instance().ResetSingleRunAchievements();
        // set the level before challenges check to see if we level up.
        levelBeforeExp = AccountManager.Instance().GetCharacterLevel(ChallengeManager.Instance().ChallengingCharacter);
    }
    
    /// <summary>
    /// Each frame, copies april's parent, local scale and local position onto the Turtle model. It
    /// loops with no exit, so it runs until it is stopped or this object is destroyed.
    /// </summary>
    public IEnumerator LockTurtleToAprilTest( GameObject april )
    {
    	while( true )
    	{
			Turtle.transform.parent = april.transform.parent;
		    Turtle.transform.localScale = april.transform.localScale;
		    Turtle.transform.localPosition = april.transform.localPosition;
    		yield return new WaitForEndOfFrame();
    	}
    }

    /// <summary>
    /// Calls OnSkipClicked first so bar animations finish at once, then toggles between the
    /// challenges and stats panels. Each step waits 0.5 s and then the length of each clip;
    /// isOnChallengesWindow only flips after the last animation ends.
    /// </summary>
    public IEnumerator challengesButtonClicked()
    {
        OnSkipClicked();
        if (isOnChallengesWindow) 
        {
            yield return new WaitForSeconds(0.5f);
            challengesAnimation.Play("results_item_slide_out");
                   
            yield return new WaitForSeconds(challengesAnimation["results_item_slide_out"].length);
            
            challengesGroup.SetActive(false);
            statsGroup.SetActive(true);
            statsAnimation.Play("results_item_slide_in");
            
            yield return new WaitForSeconds(statsAnimation["results_item_slide_in"].length);            
            isOnChallengesWindow = false; 
        } 
        else if (!isOnChallengesWindow) 
        {                 
            yield return new WaitForSeconds(0.5f);
            challengesAnimation.Play("results_item_slide_in");
                   
            yield return new WaitForSeconds(challengesAnimation["results_item_slide_in"].length);
            
            challengesGroup.SetActive(true);
            statsGroup.SetActive(false);
            statsAnimation.Play("results_item_slide_out");
            
            yield return new WaitForSeconds(statsAnimation["results_item_slide_out"].length);
            isOnChallengesWindow = true;
        }
    }

    /// <summary>
    /// Takes the first characterBars entry named after ChallengingCharacter, then shows it and sets
    /// its level. With no matching entry, characterBarGO is left at whatever it held before.
    /// </summary>
    public void SetCharacterBar()
    {
        foreach (CharacterUIElement a in characterBars)
        {
            Debug.Log(a.name+" "+ChallengeManager.Instance().ChallengingCharacter);
            if (a.name == ChallengeManager.Instance().ChallengingCharacter.ToString())
            {
                characterBarGO = a.element;
                break;
            }
    	}
        characterBarGO.SetActive(true);
        characterBarGO.GetComponent<CharacterBar>().SetLevel(ChallengeManager.Instance().ChallengingCharacter);
    }

    /// <summary>
    /// Shows the challenges panel again, which is hidden when an unlock is shown, and hides
    /// levelUpGroup, which ends ApplyXp's final wait loop.
    /// </summary>
    public void OnFinishedLevelUp()
    {
        challengesGroup.SetActive(true);
        levelUpGroup.SetActive(false);
    }

    /// <summary>
    /// Animates the character bar from prevXp toward the current experience. baseXp is the XP for
    /// prevLevel and maxXp is the XP for the next level, capped at MaxLevel. When the saved level
    /// has risen past prevLevel, it plays the level-up sequence, lists newly unlocked character and
    /// skin items, and waits until levelUpGroup is closed.
    /// </summary>
    public IEnumerator ApplyXp(float prevXp, int prevLevel, ChallengeBar challengeBar)
    {
        SOLRALIOUpgradeStoreCharacterMask characterMask = ChallengeManager.Instance().ChallengingCharacter;
		float baseXp = AccountManager.Instance().GetXpForLevel(prevLevel);
		float targetXp = AccountManager.Instance().CurrentCharacterExperience;
		float maxXp = AccountManager.Instance().GetXpForLevel(Mathf.Min(prevLevel + 1, AccountManager.Instance().MaxLevel));
			
        if (challengeBar.experianceParticle != null)
        {
            challengeBar.experianceParticle.gameObject.SetActive(true);
            challengeBar.experianceParticle.Play();
        }

        yield return StartCoroutine(characterBarGO.GetComponent<CharacterBar>().AnimateXp(prevXp, baseXp, targetXp, maxXp));

        if (challengeBar.experianceParticle != null)
            challengeBar.experianceParticle.Stop();

        int currentLevel = AccountManager.Instance().GetCharacterLevel(characterMask);

        if (currentLevel > prevLevel)
        {

            // Runs in parallel with the level-up panel: the victory clip plays, then the model
            // crossfades back to idle.
            StartCoroutine(PlayAnimThenIdle(charInfo.victoryAnimation));

        	characterBarGO.GetComponent<CharacterBar>().SetLevel(ChallengeManager.Instance().ChallengingCharacter);
		    // Sampling frame 0 before activating the group makes the level-up animation start from
		    // its first pose.
		    levelUpAnimation.clip.SampleAnimation(levelUpAnimation.gameObject, 0);
		    levelUpGroup.SetActive(true);
		    levelUpAnimation.Play();
		    TSGame.GetInstance().PlayOneShot(levelUpSound, 1, 1);
		    
			UpgradeStoreDataSource dataSource = UpgradeStoreDataSource.GetInstance();
			UpgradeStoreItemData[] data = dataSource.GetStoreData();
			List<UpgradeStoreItemData> unlockedItems = new List<UpgradeStoreItemData>();
			for ( int i = 0; i < data.Length; ++i )
			{
				// An item counts when its character mask includes the challenging character and
				// levelBeforeExp < requiredLevel <= currentLevel. Example: going from level 3 to 5
				// picks items requiring level 4 or 5.
				if ( ( data[i].characters & ChallengeManager.Instance().ChallengingCharacter) != SOLRALIOUpgradeStoreCharacterMask.None &&
					  data[i].requiredLevel > levelBeforeExp &&
					 data[i].requiredLevel <= currentLevel )
				{
					if( data[i].itemType == SOLRALIOUpgradeStoreItemType.Character || 
						data[i].itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin )
					{
						NewNotificationsManager.Instance.ItemJustUnlocked( data[i] );
						unlockedItems.Add( data[i] );
						challengesGroup.SetActive( false ); // we will show the new button, hide this panel
					}
				}
			}
			
			// At most two unlocked items are shown, and never more than storeItems holds; each
			// item's setup finishes before the next begins.
			for ( int i = 0; i < 2; i++ )
			{
				if( i < storeItems.Length && i < unlockedItems.Count )
				{
					storeItems[i].gameObject.SetActive(true);
					yield return StartCoroutine( storeItems[i].SetupWithItem( unlockedItems[i] ) );
				}
			}
				// Blocks until levelUpGroup is deactivated, for example by OnFinishedLevelUp.
				while( levelUpGroup.active ) // let them click on the skins up button
					yield return null;
        }
    }

    /// <summary>
    /// Marks every bar as done so that HandleAnimationOfEachBar's wait ends. skipClicked is set
    /// inside the loop, so it stays false when challengeBars is empty.
    /// </summary>
    public void OnSkipClicked()
    {
        foreach (ChallengeBar a in challengeBars) 
        {
            a.isDoneAnimating = true;
            skipClicked = true;

        }
    }
    
    /// <summary>
    /// Crossfades back to the idle clip after 85% of the clip's length, for example after 1.7 s for
    /// a 2 s clip.
    /// </summary>
    public IEnumerator PlayAnimThenIdle(string animName)
    {
    	TurtleAnimation.CrossFade(animName);
    	
        yield return new WaitForSeconds(TurtleAnimation[animName].length * 0.85f);
        
        TurtleAnimation.CrossFade(charInfo.idleAnimation);
    	
    }
    
    /// <summary>
    /// Coin and ooze treasury items add their amount directly, with no price check. For other
    /// types, an achievement is sent by item type before the price is read.
    /// </summary>
    public void OnBuyButtonClicked(UpgradeStoreListItem listItem)
    {
    	UpgradeStoreItemData item = listItem.GetItem();
    	Debug.Log("Item is "+listItem.GetItem());
    	if ( item.itemType == SOLRALIOUpgradeStoreItemType.CoinTreasury )
    	{
    	    
    		AccountManager.Instance().Coins = AccountManager.Instance().Coins + item.amount;
    	} 
		else if( item.itemType == SOLRALIOUpgradeStoreItemType.OozeTreasury )
		{
			AccountManager.Instance().Ooze = AccountManager.Instance().Ooze + item.amount;
		}	
		else
		{
			if( item.itemType == SOLRALIOUpgradeStoreItemType.Gadget )
			{
				AchievementManager.Instance().Notify( AchievementTypes.Collection, "buyGadget" );
			}
			else if( item.itemType == SOLRALIOUpgradeStoreItemType.CharacterSkin )
			{
				AchievementManager.Instance().Notify( AchievementTypes.Collection, "buySkin" );
			}
			else if( item.itemType == SOLRALIOUpgradeStoreItemType.Enhancement )
			{
				AchievementManager.Instance().Notify( AchievementTypes.Collection, "buyEnhancement" );
			}
			
			// int.Parse throws on a non-numeric buyPrice. A negative price skips the purchase, and
			// a price above the current coins returns without buying.
			int itemCoinPrice = int.Parse( item.buyPrice );
			if ( itemCoinPrice >= 0 )
			{
				if ( (AccountManager.Instance().Coins < itemCoinPrice) )
					return;
	    	// Purchase via credits
				if(charInfo.HasItem(item.id))
				{
					if(charInfo.AddToStack(item.id,1) > 0 )
					{
						AccountManager.Instance().Coins = AccountManager.Instance().Coins - itemCoinPrice;
					}
				}
	            else if(charInfo.AddItemToInventory(item.id,true))
	            {
					AccountManager.Instance().Coins = AccountManager.Instance().Coins - itemCoinPrice;
				}
			}
    	}
    
    	
    }
    
    /// <summary>
    /// Links the bar to its challenge, which DisplayChallengeProgress later uses for XP and the
    /// slide-out. It then waits for the bar's animation or a skip, records a new single-run best,
    /// and runs the completion effect for completed challenges.
    /// </summary>
    public IEnumerator HandleAnimationOfEachBar(Challenge challenge, ChallengeBar challengeBar)
    {
        challenge.challengeBar = challengeBar;

        StartCoroutine(challengeBar.AnimateChallenge(challenge));
        
        while (!challengeBar.isDoneAnimating)
            yield return new WaitForEndOfFrame();
            
        // Only single-run challenges whose current progress beats their best attempt record a new
        // best.
        if( challenge.SingleRun && challenge.CurrentProgress > challenge.BestAttempt )
        	challenge.NewRecord();
        
        yield return new WaitForSeconds(0.5f);

        if (challenge.Completed)
        {
    		challangesCompleted++;
            yield return StartCoroutine(challengeBar.Complete());

			challenge.hasFinishedAnim = true;     
            
    		Debug.Log("Starting to wait for flag");
            // Completed bars hold here until DisplayChallengeProgress sets slideInFlag or the
            // player skips.
            while (!slideInFlag && !skipClicked)
                yield return new WaitForEndOfFrame();
        
            challenge.hasFinishedAnim = true;
           
        }
        // hasFinishedAnim ends true on every path; DisplayChallengeProgress's wait loop polls it.
        challenge.hasFinishedAnim = true;
         
    }
    
    /// <summary>
    /// Run-clear flags are stored per character as 0 or 1 under "RunClear_" plus the enum name.
    /// Example: with three characters flagged, 3 is passed to the "runClear" notification.
    /// </summary>
    public void CheckRunClearAchievements( bool updateCheck )
    {
        if( updateCheck )
        	SaveDataManager.Instance.SetSavedInt( "RunClear_" + ChallengeManager.Instance().ChallengingCharacter, 1 );
        
        int totalCharactersCompleted = 0;
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.Leo, 0 );
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.Mike, 0 );
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.Don, 0 );
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.Raph, 0 );
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.DogPound, 0 );
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.April, 0 );
        totalCharactersCompleted += SaveDataManager.Instance.GetSavedInt( "RunClear_" + SOLRALIOUpgradeStoreCharacterMask.Casey, 0 );
        AchievementManager.Instance().Notify(AchievementTypes.Collection, "runClear", totalCharactersCompleted, true );
    }

    /// <summary>
    /// The challenges panel slides in first and one bar appears per active challenge. Bar
    /// animations then run for up to 7 seconds, each completed challenge is finalized with XP and a
    /// replacement, and finally the stats panel replaces the challenges panel.
    /// </summary>
    public IEnumerator DisplayChallengeProgress()
    {
        challangesCompleted = 0;
        challengesAnimation.Play("results_item_slide_in");
        
        yield return new WaitForSeconds(challengesAnimation["results_item_slide_in"].length);

        SOLRALIOUpgradeStoreCharacterMask characterMask = ChallengeManager.Instance().ChallengingCharacter;
        // Copies the dictionary's values into a list; bar i always shows the challenge at position
        // i of this list.
        List<Challenge> activeChallenges = ChallengeManager.Instance().ActiveChallenges.Values.ToList();
        int challengeIndex = 0;
        
        while (challengeIndex < activeChallenges.Count)
        {
            Challenge currentChallenge = activeChallenges[challengeIndex];
            // Throws when there are more active challenges than challengeBars entries.
            challengeBars[challengeIndex].gameObject.SetActive(true);
            
            // Single-run challenges start the bar at their best attempt, so the bar shows progress
            // beyond that best. Cumulative ones start at the previous total.
            float prevProgress = !currentChallenge.SingleRun ? currentChallenge.PreviousProgress : currentChallenge.BestAttempt;
            challengeBars[challengeIndex].SetChallenge(currentChallenge.Title, currentChallenge.Description, prevProgress, currentChallenge.CurrentProgress, currentChallenge.MaxCount, currentChallenge.SingleRun);
            
            // Bars slide in 0.1 s apart without waiting for each slide to finish.
            StartCoroutine(challengeBars[challengeIndex].SlideIn());
            yield return new WaitForSeconds(0.1f);
                
            challengeIndex++;
        }
        
        // i and j always advance together. Challenges with MaxCount below 1 get no animation
        // coroutine, so their hasFinishedAnim is never set here and the wait below runs to its
        // timeout.
        for (int i = 0, j = 0; j < activeChallenges.Count; i++, j++)
        {
            if (activeChallenges[j].MaxCount >= 1)
            {
                if (j == activeChallenges.Count - 1)
                    StartCoroutine(HandleAnimationOfEachBar(activeChallenges[j], challengeBars[i]));
                else
                    StartCoroutine(HandleAnimationOfEachBar(activeChallenges[j], challengeBars[i]));
            }
        }

        bool allAnimsDone = false;
        float timeStarted = Time.realtimeSinceStartup;
        // Real time is used, so the 7-second limit holds even if Time.timeScale is changed. The
        // loop also ends early on a skip or once every challenge has finished animating.
        while (!allAnimsDone && Time.realtimeSinceStartup < (timeStarted + 7.0f))
        {
            if(skipClicked)
                break;

            animCheck = true;
            foreach (Challenge challenge in activeChallenges)
            {
                if (! challenge.hasFinishedAnim)
                    animCheck = false;
            }
            if(animCheck)
            {
                Debug.Log("Anim check is true");
                allAnimsDone = true;
            }

            // Setting this after the first check releases completed bars that wait in
            // HandleAnimationOfEachBar.
            slideInFlag = true;
            
            yield return new WaitForEndOfFrame();
        }

        foreach (Challenge challenge in activeChallenges)
        {
            // Experience and level are read before CompleteChallenge, so ApplyXp animates from the
            // old values to whatever the account holds afterwards.
            float prevXp = AccountManager.Instance().CurrentCharacterExperience;
            int currentLevel = AccountManager.Instance().GetCharacterLevel(characterMask);
            if (challenge.Completed)
            {
                Analytics analytics = Analytics.GetInstance();
                if (analytics != null)
                {
                    analytics.LogChallengeCompleted( challenge.ChallengeType.ToString(), challenge.id, currentLevel );
                }
                
				Challenge newChallenge = ChallengeManager.Instance().CompleteChallenge(challenge.id);

                // The XP animation needs an Analytics instance, a level below MaxLevel and no
                // skip; otherwise the challenge is completed without animation.
                if (analytics != null && currentLevel < AccountManager.Instance().MaxLevel && !skipClicked)
                {
                    yield return StartCoroutine(ApplyXp(prevXp, currentLevel, challenge.challengeBar));
                    if (challenge.challengeBar.experianceParticle != null)
                        challenge.challengeBar.experianceParticle.gameObject.SetActive(false);
                }
                
                // A replacement challenge slides into the same bar. Half a second after the
                // slide-out starts, the bar is refilled and then slides back in.
                if ((newChallenge != null) && challenge.challengeBar != null && !skipClicked)
                {
                    StartCoroutine( challenge.challengeBar.SlideOut() );
                    yield return new WaitForSeconds(0.5f);
                    challenge.challengeBar.SetChallenge(newChallenge, false);
                    yield return StartCoroutine(challenge.challengeBar.SlideIn());
                }
                
            }
        }

        Debug.LogWarning("TURTLE IS CURRENTLY "+Turtle); 
        yield return new WaitForSeconds(0.5f);

        // Finishes like challengesButtonClicked's first branch: the challenges panel slides out
        // and the stats panel slides in.
        challengesAnimation.Play("results_item_slide_out");
               
        yield return new WaitForSeconds(challengesAnimation["results_item_slide_out"].length);
        
        challengesGroup.SetActive(false);
        statsGroup.SetActive(true);
        statsAnimation.Play("results_item_slide_in");
        
        yield return new WaitForSeconds(statsAnimation["results_item_slide_in"].length);
    }           

	/// <summary>
	/// Passed to FadeTo in Start, so this runs once the fade has ended.
	/// </summary>
	public void StartLoad()
	{
		// allows the one-time game_done_loading notification to fire after we can see the loaded scene
		button_flag = true;
		button_timer = Time.time; 
		game_loaded = true;
        TSGame.GetInstance().ShowBusyIcon(false);
	}
	
	/// <summary>
	/// Finds the loaded game scene root and hides it. It then sets the same loaded, busy-icon and
	/// button-timer state as StartLoad, so the buttons appear 2 seconds later.
	/// </summary>
	public void AsyncLevelLoadCallback()
	{
        new_scene = ObjectRecycler.GOFind("Game_Scene_Root");
        player_manager = PlayerManager.GetInstance().gameObject;
        
		Debug.Log("PlayerManager : "+player_manager);
        new_scene.SetActive(false);
		game_loaded = true;
        TSGame.GetInstance().ShowBusyIcon(false);
		button_flag = true;
		button_timer = Time.time;
		
	}

	/// <summary>
	/// Unity passes true when the app is paused. During a load, the flag is cleared, every
	/// coroutine on this component stops and the Startup level loads.
	/// </summary>
	public void OnApplicationPause (bool focus)
	{
		if( focus && load_in_progress )
		{
			// app is being backgrounded in the middle of a load.
			// we need to kill the load operation. Prolly should move this into singleton code at some point
			// but we only care about the endless runner load
			load_in_progress = false;

			StopAllCoroutines();
		    RezPicker.LoadLevel("Startup");			
		}
	}

	public void Update()
	{
		// This only ever activates the label; clearing both flags later does not hide it.
		if (high_distance || high_coin) NGUITools.SetActive(newHighScoreLabel, true);
        // Runs once per load: button_flag is cleared after the buttons are shown, more than 2
        // seconds after button_timer.
        if ( button_flag && (Time.time - button_timer) > 2.0f ) // prevent double-clicks
        {
            if (playAgainButton != null) NGUITools.SetActive(playAgainButton.gameObject, true);
            if (backToLairButton != null) NGUITools.SetActive(backToLairButton.gameObject, true);
			button_flag = false;
        }
		// The hardware back button triggers the lair button only while that button is visible and
		// this component is active.
		if( enabled && gameObject.activeInHierarchy &&
			backToLairButton != null && 
 			backToLairButton.gameObject.active && 
 			TSGame.HandleBackButton() )
 		{
			backToLairButton.OnClick();
		}
	}
	
	public void SetCharacter(SOLRALIOUpgradeStoreCharacterMask mask)
	{ 
		if(characterTexture != null) 
			characterTexture.mainTexture = GetCharacterTexture(mask);
	}

	/// <summary>
	/// Looks up TurtleImages on every call and maps each single character flag to a fixed index
	/// from 0 to 6. Any other mask value returns null, and the log line needs at least one texture.
	/// </summary>
	public Texture GetCharacterTexture(SOLRALIOUpgradeStoreCharacterMask mask)
	{  
		TurtleScript = FindObjectOfType(typeof(TurtleImages)) as TurtleImages;
		print(" in Get Character - Turtle tex[0] is "+TurtleScript.characterTextures[0].name);
		
		switch(mask)
		{
			case SOLRALIOUpgradeStoreCharacterMask.Leo:
				return TurtleScript.characterTextures[0];
			case SOLRALIOUpgradeStoreCharacterMask.Mike:
				return TurtleScript.characterTextures[1];
			case SOLRALIOUpgradeStoreCharacterMask.Don:
				return TurtleScript.characterTextures[2];
			case SOLRALIOUpgradeStoreCharacterMask.Raph:
				return TurtleScript.characterTextures[3];
			case SOLRALIOUpgradeStoreCharacterMask.DogPound:
				return TurtleScript.characterTextures[4];
			case SOLRALIOUpgradeStoreCharacterMask.April:
				return TurtleScript.characterTextures[5];
			case SOLRALIOUpgradeStoreCharacterMask.Casey:
				return TurtleScript.characterTextures[6];
		}
		return null;
	}
	
	/// <summary>
	/// Setting a flag false does not hide a label that Update has already shown.
	/// </summary>
	public void ShowNewHighScore(bool show, int type)
	{ // 0 - distance  1 - coins
		if (type == 0) high_distance = show;
		if (type == 1) high_coin = show;
	}

	/// <summary>
	/// Started by name in PlayOrStorePressHandler, so StopCoroutine with the same string can cancel
	/// it early and leave the guard set.
	/// </summary>
	public IEnumerator HandlePlayOrStorePressed() {
		playOrStoreButtonPressed = true;
		yield return new WaitForSeconds( 5.0f );
		playOrStoreButtonPressed = false;
	}
	
	public void PlayOrStorePressHandler() {
		StartCoroutine("HandlePlayOrStorePressed");
	}

	/// <summary>
	/// Taps within 5 seconds of an accepted tap are ignored. Otherwise it logs the run-again click,
	/// resets run analytics, removes the saved score manager and loads the next run.
	/// </summary>
	public void PlayClicked()
	{
		if( playOrStoreButtonPressed ) // prevent double-tap disaster!
			return;
			
		PlayOrStorePressHandler();
				
		Analytics analytics = Analytics.GetInstance();
		if(analytics != null)
		{
			analytics.LogUserClickedRunAgainButton();

			// reset enemy and other stats for next run
			Analytics.ResetRunAnalytics();
		}
		else
			print(" WARNING !!   can't find analytics object");
		
		SOLRALIOAchievements mgr = SOLRALIOAchievements.GetInstance();
		if( mgr != null ) // manager will be null if we changed levels or exited.
			SOLRALIOAchievements.DestroySavedScoreManager();

		InitGameScene();
	}
	
	/// <summary>
	/// False from Start until StartLoad or AsyncLevelLoadCallback runs.
	/// </summary>
	public bool IsDoneLoading()
	{
		return game_loaded;
	}
	
	/// <summary>
	/// With bundles, the level loads through BundleDownloader with progress; without them,
	/// RezPicker loads EndlessRunner directly in a coroutine on this object.
	/// </summary>
	public void InitGameScene()
	{
		TSGame.GetInstance().ShowBusyIcon(true);

		string bundleName;
		string level;
		
		if ( BundleDownloader.UseBundles )
		{
			Analytics analytics = Analytics.GetInstance();
			if( analytics != null )
				Analytics.lastStageName = "SOLRALIO_Level1"; // used to set first level played name sets it to null - force it here, else it gets overwritten with last stage we played on the last run.
			bundleName = "EndlessRunner";
			level = "Postgame";
			BundleDownloader.LoadLevelWithProgress( bundleName, level );
		} else
			StartCoroutine( RezPicker.LoadLevelCoroutine( "EndlessRunner", null ) );
	}

	public void showPlayHavenDiesResults()
	{
	}

	public void showPlayHavenDiesSession()
	{
	}

	public void showPlayHavenDiesLifetime()
	{
	}

	public void showPlayHavenDiesDistance()
	{
	}

	/// <summary>
	/// Lets other controls read or clear the same repeat-tap guard that PlayClicked checks.
	/// </summary>
	public bool getPlayOrStoreButtonPressed() { return playOrStoreButtonPressed; }
	public void setPlayOrStoreButtonPressed( bool newValue ) { playOrStoreButtonPressed = newValue; }
}
