/*
 * Runs one timed round of tap targets and turns the result into coins. DisplayTargets arms the
 * round, resets the counters through FullReset and Init, and reveals targets one after another
 * through an Invoke chain. While the round is active, Update waits until current_count and
 * TargetsTapped both reach target_count, grades Performance, pays coins for current_segment and,
 * after DelayTime, sets phase_passed and moves to the next segment. If the time limit runs out
 * first, DoFail takes back the round's coins. DisplayScore closes a run of segments with a combo
 * bonus and analytics. The class reaches itself through the static instance set in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SocialPlatforms.GameCenter;

[Serializable]
public class TargetEventManager : MonoBehaviour
{
    
    public GameObject[] target_list;
    public Material[] material_list;
    public GameObject BonusMarker;
    public GameObject FailMarker;

    public UILabel Total_Coins_Earned;
    public UILabel PerformanceLabel;
    public UILabel ComboLabel;
    public ParticleSystem ComboCoins1;
    public ParticleSystem ComboCoins2;
    public ParticleSystem TotalCoins;

    public ScoreManager ScoreManager;
	
    public TurtleTimeTargetScript Target1Script;
    public TurtleTimeTargetScript Target2Script;
    public TurtleTimeTargetScript Target3Script;
    public TurtleTimeTargetScript Target4Script;
    public TurtleTimeTargetScript Target5Script;
    
    private bool phase_passed;

    private int current_count = 0;
    private int target_count;
    
    private GameObject camObject;
    private int bonus_count = 0;
    private PlayerController player_script;
	
	private float start_time;
    private float delay_timer;
    private float score_timer;
    private bool display_score = false;
    private bool coin_effect = false;

    public int current_segment = 1;
    private int total_segment_coins = 0;
    private int coin_multiplier;
    
    public float time_limit = 5f;
	public float upgrade_multiplier = 1.0f; // 1.0 = no change, 2.0 = 2x bigger, etc
	public float duration_multiplier = 1.0f; // 1.0 = no change, 2.0 = 2x bigger
	public float score_display_duration = 3f;
	private float tt_level_bonus = 1f;

	public float tt_level_bonus_modifier = 1f;
	
	private bool activated = false;

    public int TargetsTapped = 0;
    public int Performance = 0;
    public int ComboTotal =0;
    public float DelayTime = 0.5f;

    private SpawnBuildings buildingScript;

    public int Difficulty_Level = 1;

    public int Segment1CoinReward = 2;
    public int Segment2CoinReward = 4;
    public int Segment3CoinReward = 6;
    public int Segment4CoinReward = 8;
    public int Segment5CoinReward = 10;
    public int FinisherCoinReward = 20;
    public int SequenceCoinReward = 50;

    public int PerfectCoinMultiplier = 4;
    public int GreatCoinMultiplier = 3;
    public int GoodCoinMultiplier = 2;
    public int OkayCoinMultiplier = 1;

    public int Number_of_Type_B_In_Level_1 = 1;
    public int Number_of_Type_B_In_Level_2 = 2;
    public int Number_of_Type_B_In_Level_3 = 3;
    public int Number_of_Type_B_In_Level_4 = 4;

    public float TypeBScaleFactor = 0.5f;
    public float TargetStartSize = 0.55f;
    public float TargetEndSize = 0.2f;

    public bool UpdateNow = false;

    public AudioClip turtle_time_recap_sting;
    public AudioClip boss_recap_sting;

    /// <summary>
    /// Performance ratio per segment, indexed by current_segment (1 to 6 in use).
    /// GetTurtleTimePerformance reads from index 1 upward, so index 0 stays unread.
    /// </summary>
    private float[] performancePerSegment = new float[7];

    [System.NonSerialized]
    public static TargetEventManager instance;

    public virtual void Awake()
    {
        instance = this;
    }

    public static TargetEventManager GetInstance()
    {
        return instance;
    }

	public virtual void Start()
	{
        // These game-data constants replace whatever time_limit and tt_level_bonus_modifier were
        // set to in the inspector, so the keys must exist when Start runs.
        time_limit = GameDataManager.Instance().floatConstants["OK_TIME_END"];
        tt_level_bonus_modifier = GameDataManager.Instance().floatConstants["STACKING_ROOFTOP_COMPLETION_BONUS_SCALING_FACTOR"];
	}
    
    public virtual void OnDestroy()
    {
        instance = null;
    }
    
    public virtual void Init()
    {
        foreach (GameObject target in target_list)
        {
            current_count = 0;
        }
        
        phase_passed = false;
        // Placeholder count. FullReset calls SetTargetCount after Init, so the count passed to
        // DisplayTargets replaces this 3.
        target_count = 3;

        GameObject button_marker = ComboLabelMarker.GetMarker();
        GameObject coins_marker = TotalCoinsMarker.GetMarker();
        GameObject performance_marker = PerformanceLabelMarker.GetMarker();
		
        // The side camera, the player object and the GlowStarFX object must exist in the scene,
        // because their components are read without null checks.
        camObject = SideCam.GetInstance().gameObject;
        player_script = (PlayerController) PlayerDataFunctions.GetPlayerObject().GetComponent(typeof(PlayerController));

        ComboLabel = (UILabel) button_marker.GetComponent(typeof(UILabel));
        ScoreManager = (ScoreManager)PlayerDataFunctions.GetPlayerObject().GetComponent("ScoreManager");
        ComboCoins2 = (ParticleSystem)GameObject.Find("GlowStarFX").GetComponent(typeof(ParticleSystem));

        ComboLabel.text = "";

        PerformanceLabel = (UILabel) performance_marker.GetComponent(typeof(UILabel));
        PerformanceLabel.text = "";
        
        Total_Coins_Earned = (UILabel) coins_marker.GetComponent(typeof(UILabel));
        TotalCoins = (ParticleSystem) coins_marker.GetComponent(typeof(ParticleSystem));
        Total_Coins_Earned.text = "";

        bonus_count = 0;
        // Starting point for the time_limit check in Update. Because DisplayTargets reaches Init,
        // each new round restarts the clock.
        start_time = Time.time;
        
        // UpdateVariables multiplies TransitionSpeed by duration_multiplier on each call, so
        // repeated Init calls compound the factor unless it is 1.
        UpdateVariables();
        buildingScript = SpawnBuildings.GetInstance();

        setupCheat();
    }

    /// <summary>
    /// If the cheat menu object exists and its easy mode is on, difficulty is forced to level 1
    /// through the cheat branch of SetLevelDifficulty.
    /// </summary>
    public virtual void setupCheat()
    {
        cheatGO = ObjectRecycler.GOFind("CheatMenuObject");
        if (cheatGO != null) 
        {
            cheat_script = (CheatMenuScript)cheatGO.GetComponent(typeof(CheatMenuScript));
            if(cheat_script && cheat_script.easyTurtleTimeActive())
            {
                SetLevelDifficulty(1);
            }
        }
    }

    public virtual void Update() {
        // While no round is active, Update only runs the score display timer and handles an
        // UpdateNow request from the inspector, then returns.
        if( activated == false )
        {
            if(display_score)
            {
                score_timer += Time.deltaTime;
                // DisplayScore starts this timer. When score_display_duration passes, the label
                // clears and ComboTotal returns to 0.
                if( score_timer > score_display_duration )
                {
                    Total_Coins_Earned.text = "";
                    display_score = false;
                    ComboTotal = 0;
                    score_timer = 0;
                }
            }

            if(UpdateNow)
            {
                UpdateNow = false;
                UpdateVariables();
            }

            return;
        }
        
        // The success check starts once DoMultiDisplay has shown target_count targets and enough
        // taps have been counted.
        if (current_count >= target_count )
        {

            if( TargetsTapped >= target_count )
			{

                // coin_effect makes the grading and payout run once per segment, even though this
                // branch repeats every frame until DelayTime passes.
                if(coin_effect == false)
                {
                    coin_effect = true;
                    ComboCoins2.Play();
                    TSGame.GetInstance().PlaySound(gameObject, GetComponent<AudioSource>().clip, true, false, false);

                    // Performance is compared against multiples of target_count. With 3 targets,
                    // 12 gives the perfect multiplier, 9 to 11 great, 6 to 8 good and 3 to 5 okay.
                    // Below 3 no branch matches, so coin_multiplier keeps its previous value (0
                    // before the first grading).
                    if( Performance == target_count*4 )
                    {
                        PerformanceLabel.text = LORNETIALocalization.Get("!!TT_PERFORM2");
                        coin_multiplier = PerfectCoinMultiplier;
                    }
                    else if ( Performance >= target_count*3 )
                    {
                        PerformanceLabel.text = LORNETIALocalization.Get("!!TT_PERFORM3");
                        // notPerfect counts segments graded below perfect. DisplayScore uses it to
                        // decide the all-perfect achievement, and the count resets there or on a
                        // timeout.
                        notPerfect++;
                        coin_multiplier = GreatCoinMultiplier;
                    }
                    else if ( Performance >= target_count*2 )
                    {
                        PerformanceLabel.text = LORNETIALocalization.Get("!!TT_PERFORM4");
                        notPerfect++;
                        coin_multiplier = GoodCoinMultiplier;
                    }
                    else if ( Performance >= target_count )
                    {
                        PerformanceLabel.text = LORNETIALocalization.Get("!!TT_PERFORM5");
                        notPerfect++;
                        coin_multiplier = OkayCoinMultiplier;
                    }

                    // ComboTotal adds up the multipliers across segments. It is shown as the combo
                    // and feeds the sequence bonus in DisplayScore.
                    ComboTotal += coin_multiplier;
                    ComboLabel.text = "x" + ComboTotal;
                    
                    int awarded_coins = 0;
                    // Example: segment 2 graded great gives 4 * 3 = 12 coins. With
                    // upgrade_multiplier 1.5, the cast below truncates 18.0 to 18. A segment past
                    // 6 awards 0.
                    if( current_segment == 1 )
                        awarded_coins = Segment1CoinReward * coin_multiplier;
                    else if (current_segment == 2 )
                        awarded_coins = Segment2CoinReward * coin_multiplier;
                    else if (current_segment == 3 )
                        awarded_coins = Segment3CoinReward * coin_multiplier;
                    else if (current_segment == 4 )
                        awarded_coins = Segment4CoinReward * coin_multiplier;
                    else if (current_segment == 5 )
                        awarded_coins = Segment5CoinReward * coin_multiplier;
                    else if (current_segment == 6 )
                        awarded_coins = FinisherCoinReward * coin_multiplier;
                    else
                    {
                    }
					awarded_coins = (int) (awarded_coins*upgrade_multiplier);
				
                    ScoreManager.instance.addCoin(awarded_coins);
                    // Kept so that DoFail can subtract the whole run's payout if a later segment
                    // times out.
                    total_segment_coins += awarded_coins;
                    
                    // The bounds check keeps the index inside the 7-entry array. Example:
                    // Performance 9 with 3 targets stores 9 / 12 = 0.75.
                    if ( current_segment < performancePerSegment.Length && current_segment >= 0 )
                        performancePerSegment[current_segment] = (float)Performance / (float)(target_count*4);                    
                }

                // DelayTime holds the grade labels on screen before the segment state resets.
                delay_timer += Time.deltaTime;
                if( delay_timer > DelayTime )
                {
                    // Callers read phase_passed through IsPhasePassed. Setting activated to false
                    // sends Update back to the idle branch on the next frame.
                    phase_passed = true;
                    activated = false;
				
                    player_script.RestoreBulletAnimTime();
                    TargetsTapped = 0;
                    delay_timer = 0;
                    Performance = 0;

                    PerformanceLabel.text ="";
                    ComboLabel.text = "";
                    coin_effect = false;
				
                    current_segment++;
                }
            }
        }
        else if( Time.time-start_time > time_limit )
        {
            phase_passed = false;
            DoFail();
            // Cleared after DoFail so that a failed run does not carry non-perfect marks into the
            // next achievement check.
            notPerfect = 0;
        }
    }

    /// <summary>
    /// Places target index at a random spot and retries until it is far enough from the other
    /// targets, with no cap on retries. With a VanController it uses local position (x 0.9, y in
    /// -0.28..0.18, z in -0.56..0.62) and a 0.1 gap. Otherwise it uses world position 1.1 left of
    /// the camera, with y within ±0.2 and z within ±0.3, and a 0.2 gap.
    /// </summary>
    public virtual void ShowIndexTarget(int index)
    {
        target_list[index].SetActive(true);

		if(VanController.Instance != null)
		{
			Transform targetTransform = target_list[index].transform;
			targetTransform.localPosition = new Vector3(0.9f, targetTransform.localPosition.y, targetTransform.localPosition.z);

            while(true)
			{
				targetTransform.localPosition = new Vector3(targetTransform.localPosition.x, UnityEngine.Random.Range(-0.28f, 0.18f), targetTransform.localPosition.z);
				targetTransform.localPosition = new Vector3(targetTransform.localPosition.x, targetTransform.localPosition.y, UnityEngine.Random.Range(-0.56f, 0.62f));

                if(CheckTargetDistance(index, 0.1f))
                {
                    break;
                }				
			}
		}
	    else
	    {
	        target_list[index].transform.position = new Vector3(camObject.transform.position.x - 1.1f,
	                camObject.transform.position.y - 0.2f + UnityEngine.Random.value * 0.4f,
	                camObject.transform.position.z - 0.3f + UnityEngine.Random.value * 0.6f);


	        while (!CheckTargetDistance(index, 0.2f))
	        {
	            target_list[index].transform.position = new Vector3(camObject.transform.position.x - 1.1f,
	                                                                camObject.transform.position.y - 0.2f + UnityEngine.Random.value * 0.4f,
	                                                                camObject.transform.position.z - 0.3f + UnityEngine.Random.value * 0.6f);
	        }
	    }
    }
    
    /// <summary>
    /// activated is set before FullReset, and FullReset's Init restarts start_time. Target 0
    /// appears at once and the Invoke chain reveals the rest.
    /// </summary>
    public virtual void DisplayTargets(int count)
    {
        activated = true;

        FullReset(count);
        
        ShowIndexTarget(current_count);
        Invoke("DoMultiDisplay" , 0.1f);
    }
    
    /// <summary>
    /// Invoked at 0.1 s steps. With count 3, targets 0, 1 and 2 appear at 0, 0.1 and 0.2 s, and at
    /// 0.3 s current_count is clamped to 3, which starts the success check in Update.
    /// </summary>
    public virtual void DoMultiDisplay()
    {
        current_count++;

        if( current_count >= target_count )
            current_count = target_count;	
        else
        {
            ShowIndexTarget(current_count);
            Invoke("DoMultiDisplay" , 0.1f);
        }
    }

    public virtual void SetBonusMaterial(GameObject bonus)
    {
        // bonus_count advances through material_list on each call and returns to 0 in Init, so
        // calls per round must not exceed the number of materials.
        bonus.GetComponent<Renderer>().material = material_list[bonus_count++];
    }
    
    public virtual void AdjustCount(int num) {
        current_count = current_count + num;
    }
    
    public virtual void ResetCount() {
        current_count = 0;
    }
    
    public virtual void SetTargetCount(int count) {
        target_count = count;
    }
    
    /// <summary>
    /// The order matters: Init resets target_count to 3, so SetTargetCount must come after it to
    /// apply count.
    /// </summary>
    public virtual void FullReset(int count) {
        ResetCount ();
        Init();
        SetTargetCount (count);
    }
    
    public virtual bool CheckTargets() {
        return false;
    }

    /// <summary>
    /// Returns false if another target among the first target_count lies closer than the threshold
    /// to target index. Positions of hidden targets in that range are included in the check.
    /// </summary>
    public virtual bool CheckTargetDistance(int index, float proximityThreshhold)
    {
        for (int i = 0; i < target_count; i ++)
        {
            if( Vector3.Distance(target_list[i].transform.position, target_list[index].transform.position) < proximityThreshhold && index != i)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Coins are taken back only while a round is active. In every case the segment, combo and
    /// performance history reset and all targets are hidden.
    /// </summary>
    public virtual void DoFail()
    {
        Debug.LogError("DoFail called");
        if (activated)
        {
            ScoreManager.instance.addCoin(-(total_segment_coins));
        }
        player_script.RestoreBulletAnimTime();
        TargetsTapped = 0;
        ComboTotal = 0;
        activated = false;
        current_segment = 1;
        total_segment_coins = 0;
        ClearPerformance();

        foreach (GameObject target in target_list)
        {
            target.SetActive(false);
        }

    }
    
    public virtual bool IsPhasePassed() {
        return phase_passed;
    }
	
	/// <summary>
	/// Each call raises tt_level_bonus by tt_level_bonus_modifier. DisplayScore subtracts one
	/// modifier, so the first call is the one that makes the sequence bonus nonzero.
	/// </summary>
	public virtual void AddToTTBonus()
	{
		tt_level_bonus += tt_level_bonus_modifier;
	}
	
    public virtual void DisplayScore() {
        int TTBonus = 0;
        if (total_segment_coins != 0) {
            // Example: with modifier 1 and one AddToTTBonus call, tt_level_bonus is 2. With
            // ComboTotal 10 this gives 50 * 10 * (2 - 1) = 500 coins. No bonus is paid when no
            // segment coins were earned.
            TTBonus = (int)(SequenceCoinReward * ComboTotal * (tt_level_bonus - tt_level_bonus_modifier));
            ScoreManager.instance.addCoin(TTBonus);
        }
        Total_Coins_Earned.text = "";

        // ComboTotal is passed to the panel here and is cleared later by the display timer in
        // Update, not by this method.
        TurtleTimeTransitionPanel.Instance.setToOutScreenState(total_segment_coins + TTBonus, TurtleTimeType.ROOFTOPS, ComboTotal);

        if (notPerfect == 0) {
            AchievementManager.Instance().Notify(AchievementTypes.Rating, "allPerfectsAllTheTime");
        }
        notPerfect = 0;

        Analytics analytics = Analytics.GetInstance();

        if (analytics != null) {
            Analytics.TurtleTimeCoinsEarned += total_segment_coins + TTBonus;

            int totalRun = total_segment_coins + TTBonus;
            print("  ++++   level loaded  is  " + buildingScript.level_load_count);
            // Only level_load_count values 1 to 3 have a per-run log, but the run total is still
            // recorded in the static counters.
            if (buildingScript.level_load_count == 1) {
                analytics.LogTurtleTime1ByRun(totalRun);
            } else if (buildingScript.level_load_count == 2) {
                analytics.LogTurtleTime2ByRun(totalRun);
            } else if (buildingScript.level_load_count == 3) {
                analytics.LogTurtleTime3ByRun(totalRun);
            }
            Analytics.coinsEarnedDuringTurtleTime = totalRun;
        }

        // Resets the segment state for the next run. display_score starts the timer in Update that
        // clears the label after score_display_duration.
        total_segment_coins = 0;
        current_segment = 1;
        display_score = true;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        TSGame.GetInstance().PlaySound(gameObject, turtle_time_recap_sting, true, false, false);
    }
    
    public virtual void DisplayAndAddToScore(int score){}
    
    public virtual void ClearPerformance()
    {
        for (int i = 0; i < performancePerSegment.Length; i++)
            performancePerSegment[i] = 0;
    }
    
    /// <summary>
    /// Averages the stored ratios for segments 1 to current_segment - 1. Example: ratios 1.0 and
    /// 0.75 with current_segment 3 give 0.875. Returns 0 when no segment has finished.
    /// </summary>
    public virtual float GetTurtleTimePerformance()
    {
        float avg = 0;
        int num = 0;

        for (int i = 1; i < current_segment; i++)
        {
            avg += performancePerSegment[i];
            num++;
        }
        
        return (num <= 0 ? 0 : (avg/(float)num));
    }

    /// <summary>
    /// The Number_of_Type_B value for the current difficulty selects which one of the five targets
    /// (1 to 5) becomes type B. A value of 0 or above 5 selects none. Example: 2 marks
    /// Target2Script only.
    /// </summary>
    public virtual void UpdateVariables()
    {
        Target1Script.TypeB = false;
        Target2Script.TypeB = false;
        Target3Script.TypeB = false;
        Target4Script.TypeB = false;
        Target5Script.TypeB = false;
        
        Target1Script.TransitionSpeed *= duration_multiplier;
        Target2Script.TransitionSpeed *= duration_multiplier;
        Target3Script.TransitionSpeed *= duration_multiplier;
        Target4Script.TransitionSpeed *= duration_multiplier;
        Target5Script.TransitionSpeed *= duration_multiplier;

        if (Difficulty_Level == 1)
        {
            if( Number_of_Type_B_In_Level_1 == 1 )
                Target1Script.TypeB = true;
            if( Number_of_Type_B_In_Level_1 == 2 )
                Target2Script.TypeB = true;
            if( Number_of_Type_B_In_Level_1 == 3 )
                Target3Script.TypeB = true;
            if( Number_of_Type_B_In_Level_1 == 4 )
                Target4Script.TypeB = true;
            if( Number_of_Type_B_In_Level_1 == 5 )
                Target5Script.TypeB = true;
        }
        else if (Difficulty_Level == 2)
        {
            if( Number_of_Type_B_In_Level_2 == 1 )
                Target1Script.TypeB = true;
            if( Number_of_Type_B_In_Level_2 == 2 )
                Target2Script.TypeB = true;
            if( Number_of_Type_B_In_Level_2 == 3 )
                Target3Script.TypeB = true;
            if( Number_of_Type_B_In_Level_2 == 4 )
                Target4Script.TypeB = true;
            if( Number_of_Type_B_In_Level_2 == 5 )
                Target5Script.TypeB = true;
        }
        else if (Difficulty_Level == 3)
        {
            if( Number_of_Type_B_In_Level_3 == 1 )
                Target1Script.TypeB = true;
            if( Number_of_Type_B_In_Level_3 == 2 )
                Target2Script.TypeB = true;
            if( Number_of_Type_B_In_Level_3 == 3 )
                Target3Script.TypeB = true;
            if( Number_of_Type_B_In_Level_3 == 4 )
                Target4Script.TypeB = true;
            if( Number_of_Type_B_In_Level_3 == 5 )
                Target5Script.TypeB = true;
        }
        else if (Difficulty_Level == 4 )
        {
            if( Number_of_Type_B_In_Level_4 == 1 )
                Target1Script.TypeB = true;
            if( Number_of_Type_B_In_Level_4 == 2 )
                Target2Script.TypeB = true;
            if( Number_of_Type_B_In_Level_4 == 3 )
                Target3Script.TypeB = true;
            if( Number_of_Type_B_In_Level_4 == 4 )
                Target4Script.TypeB = true;
            if( Number_of_Type_B_In_Level_4 == 5 )
                Target5Script.TypeB = true;
        }
        
        // A type B target gets the scaled sizes, for example 0.55 * 0.5 = 0.275 to start and 0.2 *
        // 0.5 = 0.1 to end. Sizes of the other targets are not reset here.
        if( Target1Script.TypeB )
        {
            Target1Script.StartSize = TargetStartSize*TypeBScaleFactor;
            Target1Script.EndSize = TargetEndSize*TypeBScaleFactor;
        }
        if( Target2Script.TypeB )
        {
            Target2Script.StartSize = TargetStartSize*TypeBScaleFactor;
            Target2Script.EndSize = TargetEndSize*TypeBScaleFactor;
        }
        if( Target3Script.TypeB )
        {
            Target3Script.StartSize = TargetStartSize*TypeBScaleFactor;
            Target3Script.EndSize = TargetEndSize*TypeBScaleFactor;
        }
        if( Target4Script.TypeB )
        {
            Target4Script.StartSize = TargetStartSize*TypeBScaleFactor;
            Target4Script.EndSize = TargetEndSize*TypeBScaleFactor;
        }
        if( Target5Script.TypeB )
        {
            Target5Script.StartSize = TargetStartSize*TypeBScaleFactor;
            Target5Script.EndSize = TargetEndSize*TypeBScaleFactor;
        }
    }

    public int notPerfect = 0;

    public GameObject cheatGO;
    public CheatMenuScript cheat_script;

    /// <summary>
    /// These arrays are indexed by level - 1 in SetLevelDifficulty, so level must be 1 to 3 to
    /// reach them.
    /// </summary>
    public float[] level_transition_speed = {1.3f, 1.7f, 2f};

    public float[] level_rotation_speed = {100f, 110f, 120f};

    public int[] level_b_target_count = {0, 1, 1};

    /// <summary>
    /// The cheat branch sets a slow, fixed transition and rotation speed and indexes by level - 1
    /// without a range check. The normal branch picks the transition speed from the turtleTimes
    /// count and increments it before checking level, so level 0 or above 3 still counts as a
    /// turtle time but leaves rotation and type B settings unchanged.
    /// </summary>
    public virtual void SetLevelDifficulty(int level)
    {
        if (cheat_script && cheat_script.easyTurtleTimeActive())
        {
            Number_of_Type_B_In_Level_1 = level_b_target_count[level - 1];
            Target1Script.TransitionSpeed = 0.1f;
            Target2Script.TransitionSpeed = 0.1f;
            Target3Script.TransitionSpeed = 0.1f;
            Target4Script.TransitionSpeed = 0.1f;
            Target5Script.TransitionSpeed = 0.1f;

            Target1Script.RotationSpeed = 100;
            Target2Script.RotationSpeed = 100;
            Target3Script.RotationSpeed = 100;
            Target4Script.RotationSpeed = 100;
            Target5Script.RotationSpeed = 100;
        }

        else
        {
            float speed = 1;
            if (GameSceneRoot.instance.turtleTimes == 0)
            {
                speed = 1;
            }
            else if (GameSceneRoot.instance.turtleTimes == 1)
            {
                speed = GameDataManager.Instance().floatConstants["TT_ROOFTOPS_TIME_MOD_FOR_SECOND"];
            }
            else if (GameSceneRoot.instance.turtleTimes >= 2)
            {
                speed = GameDataManager.Instance().floatConstants["TT_ROOFTOPS_TIME_MOD_FOR_THIRDPLUS"];
            }
            Target1Script.TransitionSpeed = speed;
            Target2Script.TransitionSpeed = speed;
            Target3Script.TransitionSpeed = speed;
            Target4Script.TransitionSpeed = speed;
            Target5Script.TransitionSpeed = speed;

            GameSceneRoot.instance.turtleTimes++;
            if (level > 3)
            {
                return;
            }
            if (level == 0)
            {
                return;
            }
            Number_of_Type_B_In_Level_1 = level_b_target_count[level - 1];
            Target1Script.RotationSpeed = level_rotation_speed[level - 1];
            Target2Script.RotationSpeed = level_rotation_speed[level - 1];
            Target3Script.RotationSpeed = level_rotation_speed[level - 1];
            Target4Script.RotationSpeed = level_rotation_speed[level - 1];
            Target5Script.RotationSpeed = level_rotation_speed[level - 1];
        }
    }

	
    /// <summary>
    /// Waits one second, then deactivates the direct children of this object.
    /// </summary>
    public virtual void waitThenDisableAllChildren()
    {
        StartCoroutine("handleWaitThenDisableAllChildren");
    }

    private IEnumerator handleWaitThenDisableAllChildren() {
        yield return new WaitForSeconds(1.0f);

        foreach (Transform curTransform in transform)
            curTransform.gameObject.SetActive(false);
    }

}
