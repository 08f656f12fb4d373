#pragma warning disable 168
#pragma warning disable 414

[System.Serializable]
public class TurtleTimeTransitionPanel : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Parent of the results pieces; it stays hidden until the delayed reveal coroutine turns it
    /// on.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject resultsPiecesRoot;
    
    [UnityEngine.SerializeField]
    private UILabel coinLabel;
    
    /// <summary>
    /// One entry per grade, indexed from lowest (0) to perfect (3), so the array needs at least
    /// four elements or setToOutScreenState throws when it indexes it.
    /// </summary>
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject[] wordGroups;
    
    [UnityEngine.SerializeField]
    private UISprite turtleTimeLogo;
    
    /// <summary>
    /// Set in Awake; static, so it holds the last panel that woke.
    /// </summary>
    [System.NonSerialized]
    public static TurtleTimeTransitionPanel Instance;
    public UnityEngine.GameObject ninjas;
    
    /// <summary>
    /// The instance is stored before the object is deactivated, so callers can still reach the
    /// panel through Instance while it is hidden.
    /// </summary>
    public virtual void Awake()
    {
        TurtleTimeTransitionPanel.Instance = this;
        this.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// atlas must not be null, since its name is read for the log before anything else.
    /// </summary>
    public virtual void Init(UIAtlas atlas)
    {
        UnityEngine.Debug.Log("Setting Atlas to " + atlas.name);
        System.String currentLanguage = LORNETIALocalization.ReturnStringLang().ToUpper();
        // English uses the fixed sprite "turtletime_title"; any other language code is upper-cased
        // and prefixed, e.g. "fr" becomes "FR_TurtleTime", which must exist in the given atlas.
        System.String spriteName = (currentLanguage != "EN" ? currentLanguage + "_TurtleTime" : "turtletime_title");
        this.turtleTimeLogo.atlas = atlas;
        this.turtleTimeLogo.spriteName = spriteName;
    }
    
    public virtual void setToIntroScreenState()
    {
        this.resultsPiecesRoot.SetActive(false);
        this.ninjas.SetActive(true);
    }
    
    /// <summary>
    /// Marks the current challenging character as having cleared rooftops, then counts how many of
    /// the seven listed characters have that flag. This method only ever writes 1, so the total
    /// runs from 1 to 7 after the write.
    /// </summary>
    private void CheckEachPlayerTurtleTimeRooftops()
    {
        SaveDataManager.Instance.SetSavedInt("TTClear_" + ChallengeManager.Instance().ChallengingCharacter, 1);
        System.Int32 totalTTClears = 0;
        // Each key is the prefix plus the string form of a SOLRALIOUpgradeStoreCharacterMask value, so
        // these keys must match the string that ChallengingCharacter produces in the flag above. A
        // character whose value is not listed here is saved but never counted.
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.Don, 0);
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.Leo, 0);
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.Mike, 0);
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.Raph, 0);
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.DogPound, 0);
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.April, 0);
        totalTTClears += SaveDataManager.Instance.GetSavedInt("TTClear_" + SOLRALIOUpgradeStoreCharacterMask.Casey, 0);
        AchievementManager.Instance().Notify(AchievementTypes.Rating, "ttClear", totalTTClears, true);
    }
    
    private void CheckEachPlayerTurtleTimeStreets()
    {
        // Same key scheme as the rooftop count but with its own prefix, so street clears are
        // counted apart from rooftop clears.
        SaveDataManager.Instance.SetSavedInt("TTClearStreets_" + ChallengeManager.Instance().ChallengingCharacter, 1);
        System.Int32 totalTTClearStreets = 0;
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.Don, 0);
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.Leo, 0);
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.Mike, 0);
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.Raph, 0);
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.DogPound, 0);
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.April, 0);
        totalTTClearStreets += SaveDataManager.Instance.GetSavedInt("TTClearStreets_" + SOLRALIOUpgradeStoreCharacterMask.Casey, 0);
        UnityEngine.Debug.Log("ttClearStreets + " + totalTTClearStreets);
        AchievementManager.Instance().Notify(AchievementTypes.Rating, "ttClearStreets", totalTTClearStreets, true);
    }
    
    /// <summary>
    /// The rooftop grade is taken from performanceTotal, while the driving grade is taken from
    /// coinsGiven and ignores performanceTotal. The panel's GameObject must be active when this is
    /// called, because Unity will not start the coroutine at the end on an inactive object.
    /// </summary>
    public virtual void setToOutScreenState(System.Int32 coinsGiven, TurtleTimeType turtleTimeType, System.Int32 performanceTotal)
    {
        this.resultsPiecesRoot.SetActive(false);
        this.ninjas.SetActive(false);
        this.coinLabel.text = System.String.Empty + coinsGiven;
        {
            UnityEngine.GameObject[] groups = this.wordGroups;
            // Clears every word group first, so only the one chosen below is shown by the reveal
            // coroutine.
            for (System.Int32 index = 0; index < groups.Length; ++index)
            {
                UnityEngine.GameObject ui = groups[index];
                ui.SetActive(false);
            }
        }
        UnityEngine.GameObject objectToActivateMaybe = null;
        switch (turtleTimeType)
        {
        case TurtleTimeType.ROOFTOPS:
        {
            // Tiers are tested top down with strict greater-than. With a perfect constant of 100
            // and a great constant of 70, a total of exactly 100 lands in the great tier. The
            // checks assume perfect > great > good.
            if (performanceTotal > GameDataManager.Instance().integerConstants["PERFECT_TT_PERFORMANCE_ROOFTOPS"])
            {
                // A higher tier also sends every lower tier's notifications. A perfect run
                // therefore counts as great and good too.
                objectToActivateMaybe = this.wordGroups[3];
                ChallengeManager.Instance().Notify("turtleTimePerfectRooftops");
                ChallengeManager.Instance().Notify("turtleTimeGreatRooftops");
                ChallengeManager.Instance().Notify("turtleTimeGoodRooftops");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "perfectTTR");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "greatTTR");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodTTR");
            }
            else if (performanceTotal > GameDataManager.Instance().integerConstants["GREAT_TT_PERFORMANCE_ROOFTOPS"])
            {
                objectToActivateMaybe = this.wordGroups[2];
                ChallengeManager.Instance().Notify("turtleTimeGreatRooftops");
                ChallengeManager.Instance().Notify("turtleTimeGoodRooftops");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "greatTTR");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodTTR");
            }
            else if (performanceTotal > GameDataManager.Instance().integerConstants["GOOD_TT_PERFORMANCE_ROOFTOPS"])
            {
                objectToActivateMaybe = this.wordGroups[1];
                ChallengeManager.Instance().Notify("turtleTimeGoodRooftops");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodTTR");
            }
            else
            {
                objectToActivateMaybe = this.wordGroups[0];
            }
            // Runs after grading in every rooftop case, including the lowest tier, so any finished
            // rooftop round records a clear.
            this.CheckEachPlayerTurtleTimeRooftops();
            AchievementManager.Instance().Notify(AchievementTypes.Rating, "compleateTurtleTime");
            break;
        }
        case TurtleTimeType.DRIVING:
        {
            // The coin thresholds use the same strict comparison and top-down order as the rooftop
            // thresholds.
            if (coinsGiven > GameDataManager.Instance().integerConstants["PERFECT_TT_COIN_POINT"])
            {
                objectToActivateMaybe = this.wordGroups[3];
                ChallengeManager.Instance().Notify("turtleTimePerfectStreets");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "perfectTTS");
                ChallengeManager.Instance().Notify("turtleTimeGreatStreets");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "greatTTS");
                ChallengeManager.Instance().Notify("turtleTimeGoodStreets");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodTTS");
            }
            else if (coinsGiven > GameDataManager.Instance().integerConstants["GREAT_TT_COIN_POINT"])
            {
                // Only this tier advances matching challenges directly by id before the usual
                // Notify calls for the same key.
                objectToActivateMaybe = this.wordGroups[2];
                // This walks the active challenge list through the UnityScript runtime enumerator,
                // so the list does not need to be a typed collection. Matching SOLRALIO_BASIC
                // challenges are advanced directly by id.
                System.Collections.IEnumerator challenges = UnityScript.Lang.UnityRuntimeServices.GetEnumerator((System.Object)ChallengeManager.Instance().ActiveChallengeList);
                while (challenges.MoveNext())
                {
                    System.Object current = challenges.Current;
                    if (!(current is Challenge))
                    {
                        // Items that are not already a Challenge are converted, so the cast below
                        // does not fail on loosely typed list entries.
                        current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(Challenge));
                    }
                    Challenge possibleGreatTT = (Challenge)current;
                    if (possibleGreatTT.ChallengeType == ChallengeTypes.SOLRALIO_BASIC && possibleGreatTT.KeyValue == "turtleTimeGreatStreets")
                    {
                        ChallengeManager.Instance().Progress(possibleGreatTT.id);
                        // Writes the advanced challenge back into the list at the enumerator's
                        // current position.
                        UnityScript.Lang.UnityRuntimeServices.Update(challenges, possibleGreatTT);
                    }
                }
                ChallengeManager.Instance().Notify("turtleTimeGreatStreets");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "greatTTS");
                ChallengeManager.Instance().Notify("turtleTimeGoodStreets");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodTTS");
            }
            else if (coinsGiven > GameDataManager.Instance().integerConstants["GOOD_TT_COIN_POINT"])
            {
                objectToActivateMaybe = this.wordGroups[1];
                ChallengeManager.Instance().Notify("turtleTimeGoodStreets");
                AchievementManager.Instance().Notify(AchievementTypes.Rating, "goodTTS");
            }
            else
            {
                objectToActivateMaybe = this.wordGroups[0];
            }
            // Like the rooftop branch, this records a street clear for every grade.
            this.CheckEachPlayerTurtleTimeStreets();
            break;
        }
        }
        AchievementManager.Instance().Notify(AchievementTypes.Rating, "compleateTurtleTime");
        // The chosen word group is passed along so that it and the results root appear together
        // after the delay.
        this.StartCoroutine(this.turnOnWordsAfterAMoment(objectToActivateMaybe));
    }
    
    private System.Collections.IEnumerator turnOnWordsAfterAMoment(UnityEngine.GameObject wordsToTurnOn)
    {
        // WaitForSeconds runs on scaled game time, so the reveal waits as long as the time scale
        // stays at zero.
        yield return new UnityEngine.WaitForSeconds(1f);
        this.resultsPiecesRoot.SetActive(true);
        wordsToTurnOn.SetActive(true);
    }
    
    public virtual void Main()
    {
    }
}
