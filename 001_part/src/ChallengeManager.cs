/*
 * Tracks player challenges. Definitions from GameDataManager fill a pool, and saved id lists
 * restore which challenges are active, completed and pending; weighted draws then refill the
 * active set. Game code reports events through Notify, which routes them to the Progress methods.
 * A challenge that reaches Completed is queued as pending, and CompleteChallenge later rewards it,
 * returns a repeatable one to the pool and draws a replacement. Init must run before
 * InitActiveChallenges, and both end by writing the id lists through SaveDataManager;
 * ActiveChallengeList is a copy rebuilt only by AddChallengesToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

[Serializable]
public class ChallengeManager : MonoBehaviour
{
    /// <summary>
    /// Save keys for the three JSON id lists that Save writes and Init reads back.
    /// </summary>
    [NonSerialized]
    private static string ACTIVE_CHALLENGES_KEY = "ACTIVE_CHALLENGES";
    [NonSerialized]
    private static string COMPLETED_CHALLENGES_KEY = "COMPLETED_CHALLENGES";
    [NonSerialized]
    private static string PENDING_CHALLENGES_KEY = "PENDING_CHALLENGES";
    [NonSerialized]
    private static ChallengeManager instance;

    /// <summary>
    /// Challenges in play, keyed by id; entries restored in Init share objects with allChallenges,
    /// while drawn ones are new instances.
    /// </summary>
    private Dictionary<string, Challenge> activeChallenges = new Dictionary<string, Challenge>();

    /// <summary>
    /// Copy of the activeChallenges values that Notify iterates; it goes stale until
    /// AddChallengesToList runs after a change to the dictionary.
    /// </summary>
    private List<Challenge> activeChallengesList = new List<Challenge>();

    /// <summary>
    /// Pool that GetNextChallenge draws from; a drawn id is removed whether or not the caller
    /// activates it.
    /// </summary>
    private Dictionary<string, Challenge> availableChallenges = new Dictionary<string, Challenge>();

    /// <summary>
    /// Ids whose rewards were given; Init keeps the one-time ones here out of the pool.
    /// </summary>
    private Dictionary<string, Challenge> completedChallenges = new Dictionary<string, Challenge>();

    /// <summary>
    /// One instance per definition, used only inside Init to check and resolve saved ids.
    /// </summary>
    private Dictionary<string, Challenge> allChallenges = new Dictionary<string, Challenge>();

    /// <summary>
    /// Ids that reached Completed but have not yet gone through CompleteChallenge; the Progress
    /// methods skip these, so each id is queued once.
    /// </summary>
    private List<string> pendingChallenges = new List<string>();
    /// <summary>
    /// Compared by bitwise AND with each challenge's RequiredCharacter; while it is None, no
    /// Progress call advances anything.
    /// </summary>
    public SOLRALIOUpgradeStoreCharacterMask ChallengingCharacter = SOLRALIOUpgradeStoreCharacterMask.None;

    public ChallengeManager() { }

    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static ChallengeManager Instance()
    {
        return instance;
    }

    public Dictionary<string, Challenge> ActiveChallenges
    {
        get { return activeChallenges; }
    }

    public List<Challenge> ActiveChallengeList
    {
        get { return activeChallengesList; }
    }

    public virtual void Awake()
    {
        // Only the first instance to wake becomes the singleton; later ones are left unregistered.
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// The order matters. All definitions must load before the saved ids are looked up, and
    /// available must be pruned before pending ones are completed, so that replacement draws skip
    /// ids that are already taken. Saved ids that are missing from challengesData are skipped.
    /// </summary>
    public virtual void Init()
    {
        // Two separate objects per definition, so the pool copy and the copy restored into the
        // active or completed set are independent.
        foreach (ChallengeData challengeData in GameDataManager.Instance().challengesData.Values)
        {
            allChallenges[challengeData.id] = new Challenge(challengeData);
            availableChallenges[challengeData.id] = new Challenge(challengeData);
        }

        List<String>
            activeChallengesSaveString =
                JsonMapper.ToObject<List<String>>(
                    SaveDataManager.Instance.GetSavedString(ACTIVE_CHALLENGES_KEY, "{}"));
        List<String>
            completedChallengesSaveString =
                JsonMapper.ToObject<List<String>>(
                    SaveDataManager.Instance.GetSavedString(COMPLETED_CHALLENGES_KEY, "{}"));
        pendingChallenges = JsonMapper.ToObject<List<String>>(
                SaveDataManager.Instance.GetSavedString(PENDING_CHALLENGES_KEY, "{}"));
        // Drops pending ids whose definitions no longer exist, since CompleteChallenge indexes
        // challengesData with each pending id.
        pendingChallenges.RemoveAll(id => !allChallenges.ContainsKey(id));

        foreach (string activeChallengeKey in activeChallengesSaveString)
        {
            if (allChallenges.ContainsKey(activeChallengeKey))
                activeChallenges[activeChallengeKey] = allChallenges[activeChallengeKey];
        }

        foreach (string completedChallengeKey in completedChallengesSaveString)
        {
            if (allChallenges.ContainsKey(completedChallengeKey))
                completedChallenges[completedChallengeKey] = allChallenges[completedChallengeKey];
        }

        // Ids are collected first and removed after the loops because a Dictionary cannot be
        // modified while it is being enumerated.
        List<string> idsToRemove = new List<string>();

        foreach (KeyValuePair<string, Challenge> availableChallengePair in availableChallenges)
        {
            foreach (KeyValuePair<string, Challenge> completedChallengePair in completedChallenges)
            {
                // A repeatable challenge that was completed stays in the pool; only one-time ones
                // are pruned.
                if (availableChallengePair.Value.id == completedChallengePair.Value.id &&
                    completedChallengePair.Value.OneTimeChallenge)
                {
                    idsToRemove.Add(availableChallengePair.Key);
                    break;
                }
            }

            foreach (KeyValuePair<string, Challenge> activeChallengePair in activeChallenges)
            {
                // Every active id is pruned so the same challenge cannot be drawn a second time.
                if (availableChallengePair.Value.id == activeChallengePair.Value.id)
                {
                    idsToRemove.Add(availableChallengePair.Key);
                    break;
                }
            }
        }

        foreach (string idToRemove in idsToRemove)
        {
            availableChallenges.Remove(idToRemove);
        }

        if (pendingChallenges.Count > 0)
        {
            // Walking from the end keeps lower indices valid, since each CompleteChallenge call
            // removes its id from this list; each call also draws a replacement into the active
            // set.
            for (int i = pendingChallenges.Count - 1; i >= 0; --i)
            {
                CompleteChallenge(pendingChallenges[i]);
            }
        }

        // Persists the pruned lists so the dropped ids are not read again on the next launch.
        Save();
        SaveToDisk();
    }

    public virtual void InitActiveChallenges()
    {
        // Captured before the loop so the target stays fixed while activeChallenges grows; for
        // example, a limit of 3 with 1 saved active challenge asks for 2 activations.
        int numCurrentActiveChallenges = activeChallenges.Count;
        int teamSelected = SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0);

        if (activeChallenges.Count < GameDataManager.Instance().integerConstants["MAX_ACTIVE_CHALLENGES"])
        {
            // i counts only successful activations, so a refused draw does not use up a slot; the
            // loop ends when the pool empties or a draw returns null.
            for (int i = 0;
                i < GameDataManager.Instance().integerConstants["MAX_ACTIVE_CHALLENGES"] - numCurrentActiveChallenges;
                )
            {
                if (availableChallenges.Count <= 0)
                {
                    break;
                }

                Challenge challenge = GetNextChallenge();

                if (challenge != null)
                {
                    // A challenge that CanActivate refuses is dropped from the pool.
                    if (CanActivate(challenge))
                    {
                        activeChallenges[challenge.id] = challenge;
                        i++;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        // Runs even when nothing was added, so that ActiveChallengeList matches the dictionary
        // restored by Init.
        AddChallengesToList();
        Save();
        SaveToDisk();
    }

    /// <summary>
    /// All matches every character. A challenge tied to specific characters is taken only when at
    /// least two characters are unlocked, and a random-character one only when a character can be
    /// picked for it.
    /// </summary>
    bool CanActivate(Challenge challenge)
    {
        // Because && short-circuits, RandomCharSetup is called only after the character check has
        // passed.
        return (challenge.RequiredCharacter == SOLRALIOUpgradeStoreCharacterMask.All || MoreThanOneUnlocked()) &&
               challenge.RandomCharSetup();
    }

    public virtual void AddChallengesToList()
    {
        activeChallengesList.Clear();

        foreach (Challenge challenge in activeChallenges.Values)
        {
            activeChallengesList.Add(challenge);
        }
    }

    public virtual bool MoreThanOneUnlocked()
    {
        int count = 0;

        // A missing key defaults to 1, so a character counts as unlocked only when its flag is
        // saved as 0; the key embeds the enum name, as in SOLRALIOCharacterInfo_Leo_IsLocked.
        if (SaveDataManager.Instance.GetSavedInt(
                "SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Leo + "_IsLocked", 1)
            == 0)
        {
            count++;
        }
        if (SaveDataManager.Instance.GetSavedInt(
                "SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Raph + "_IsLocked", 1)
            == 0)
        {
            count++;
        }
        if (SaveDataManager.Instance.GetSavedInt(
                "SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Don + "_IsLocked", 1)
            == 0)
        {
            count++;
        }
        if (SaveDataManager.Instance.GetSavedInt(
                "SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Mike + "_IsLocked", 1)
            == 0)
        {
            count++;
        }


        // Two of the four characters are enough; for example, Leo and Don unlocked gives a count
        // of 2 and true.
        if (count >= 2)
        {
            return true;
        }

        return false;
    }

    public virtual void Notify(string key, int inputValue)
    {
        Notify(key, inputValue, false);
    }

    /// <summary>
    /// A bare event counts as a single step without overwrite.
    /// </summary>
    public virtual void Notify(string key)
    {
        Notify(key, 1, false);
    }

    public virtual void Notify(string key, int inputValue, bool overwrite)
    {
        // Compared against overwrite, so passing true selects absolute progress.
        bool overwriteBool = true;
        // Iterates the list copy; a challenge completed during this loop is only queued as
        // pending, so the list is not changed mid-iteration.
        foreach (Challenge challenge in ActiveChallengeList)
        {
            if (challenge.ChallengeType == ChallengeTypes.GENERAL)
            {
                // GENERAL challenges hold several keys joined by ':', and any matching segment
                // advances one step, ignoring inputValue and overwrite; for example, KeyValue
                // "a:b" with key "b" progresses.
                String[] arrayCharNames = challenge.KeyValue.Split(":"[0]);
                if (arrayCharNames.Contains(key))
                {
                    Progress(challenge.id);
                }
            }
            else if (challenge.KeyValue == key)
            {
                // Other types need an exact key match: overwrite sets progress to inputValue,
                // values above 1 add that amount, and anything else, including 0 or negative
                // values, counts as one step.
                if (overwrite == overwriteBool)
                {
                    ProgressToValue(challenge.id, inputValue);
                }
                else if (inputValue > 1)
                {
                    ProgressWithValue(challenge.id, inputValue);
                }
                else
                {
                    Progress(challenge.id);
                }
            }
        }
    }


    public virtual Challenge CompleteChallenge(String id)
    {
        // Only ids queued by a Progress method can complete; any other id is logged and null is
        // returned.
        if (pendingChallenges.Contains(id))
        {
            if (!completedChallenges.ContainsKey(id))
            {
                // Stores a fresh object built from the definition, not the active instance.
                completedChallenges[id] = new Challenge(GameDataManager.Instance().challengesData[id]);
            }
            else
            {
                Debug.LogWarning("Challenge with ID: " + id +
                                 " could not be completed because it's already in completed challenges!");
            }

            // Removes only the first occurrence of the id.
            int pendingIndex = pendingChallenges.FindIndex(p => p == id);
            if (pendingIndex >= 0)
            {
                pendingChallenges.RemoveAt(pendingIndex);
            }

            if (activeChallenges.ContainsKey(id))
            {
                // The reward is given only while the id is still active; a repeatable challenge
                // goes back to the pool after Reset(true), and a one-time one is dropped.
                activeChallenges[id].Reward();

                if (!activeChallenges[id].OneTimeChallenge)
                {
                    availableChallenges[id] = activeChallenges[id];
                    availableChallenges[id].Reset(true);
                }

                activeChallenges.Remove(id);
            }

            // A draw that CanActivate refuses is lost, since GetNextChallenge has already taken it
            // out of the pool.
            Challenge nextChallenge = this.GetNextChallenge();

            if (nextChallenge != null && !CanActivate(nextChallenge))
            {
                nextChallenge = null;
            }

            if (nextChallenge != null)
            {
                activeChallenges[nextChallenge.id] = nextChallenge;
            }

            // Refreshes the list that Notify reads; the caller receives the new challenge or null.
            AddChallengesToList();
            return nextChallenge;
        }
        else
        {
            Debug.LogError("Challenge with ID: " + id + " could not be completed because it is not in pending challenges");
            return null;
        }
    }

    public virtual void Progress(String id, int iterations)
    {
        // Guard shared by every Progress variant: the id must be active, not already pending, and
        // require a character that overlaps ChallengingCharacter.
        if (activeChallenges.ContainsKey(id) && !(pendingChallenges.Contains(id)) &&
            (activeChallenges[id].RequiredCharacter & ChallengingCharacter) != SOLRALIOUpgradeStoreCharacterMask.None)
        {
            // Steps one at a time; zero or negative iterations do nothing, yet Completed is still
            // checked.
            for (int i = 0; i < iterations; ++i)
            {
                activeChallenges[id].Progress();
            }

            if (activeChallenges[id].Completed)
            {
                if (CombatHUD.Instance() != null)
                {
                    CombatHUD.Instance().DisplayChallengeComplete(activeChallenges[id]);
                }

                // Queued for CompleteChallenge; the pending check in the guard stops further
                // progress and duplicate entries.
                pendingChallenges.Add(id);
            }
        }
    }

    public virtual void Progress(String id)
    {
        if (activeChallenges.ContainsKey(id) && !(pendingChallenges.Contains(id)) &&
            (activeChallenges[id].RequiredCharacter & ChallengingCharacter) != SOLRALIOUpgradeStoreCharacterMask.None)
        {
            activeChallenges[id].Progress();

            if (activeChallenges[id].Completed)
            {
                if (CombatHUD.Instance() != null)
                {
                    CombatHUD.Instance().DisplayChallengeComplete(activeChallenges[id]);
                }

                pendingChallenges.Add(id);
            }
        }
    }

    public virtual void ProgressWithValue(String id, int count)
    {
        if (activeChallenges.ContainsKey(id) && !(pendingChallenges.Contains(id)) &&
            (activeChallenges[id].RequiredCharacter & ChallengingCharacter) != SOLRALIOUpgradeStoreCharacterMask.None)
        {
            // Notify uses this path for amounts above 1.
            activeChallenges[id].Progress(count);

            if (activeChallenges[id].Completed)
            {
                if (CombatHUD.Instance() != null)
                {
                    CombatHUD.Instance().DisplayChallengeComplete(activeChallenges[id]);
                }

                pendingChallenges.Add(id);
            }
        }
    }


    public virtual void ProgressToValue(String id, int count)
    {
        if (activeChallenges.ContainsKey(id) && !(pendingChallenges.Contains(id)) &&
            (activeChallenges[id].RequiredCharacter & ChallengingCharacter) != SOLRALIOUpgradeStoreCharacterMask.None)
        {
            // Notify uses this path when overwrite is true, passing its inputValue as the target.
            activeChallenges[id].ProgressToValue(count);

            if (activeChallenges[id].Completed)
            {
                if (CombatHUD.Instance() != null)
                {
                    CombatHUD.Instance().DisplayChallengeComplete(activeChallenges[id]);
                }

                pendingChallenges.Add(id);
            }
        }
    }

    public virtual bool IsChallengeActive(String id)
    {
        return activeChallenges.ContainsKey(id);
    }

    public virtual void ResetSingleRunChallenges()
    {
        foreach (Challenge challenge in activeChallenges.Values)
        {
            // Only SingleRun challenges are reset; the others keep their progress.
            if (challenge.SingleRun)
            {
                challenge.Reset(false);
            }
        }
    }

    public virtual void StartTrackingChallenges()
    {
        foreach (Challenge challenge in activeChallenges.Values)
        {
            // Track is called on every active challenge, including ones the current
            // ChallengingCharacter cannot progress.
            challenge.Track();
        }
    }


    void ResetChallenge(String id)
    {
        if (activeChallenges.ContainsKey(id))
        {
            activeChallenges[id].Reset(false);
        }
    }

    Challenge GetNextChallenge()
    {
        try
        {
            Challenge retval = null;

            if (availableChallenges.Count > 0)
            {
                // Only challenges whose MinCombinedLevel is at or below the account's combined
                // level are candidates.
                int levelToUse = AccountManager.Instance().CombinedLevel;
                List<Challenge> tempListChallenges =
                    availableChallenges.Values.Where(c => levelToUse >= c.MinCombinedLevel)
                        .ToList<Challenge>();

                if (tempListChallenges != null)
                {
                    Debug.Log(tempListChallenges.Count + " challenges in level range");
                }

                // Weights follow the filtered list's order so that GetWeightedSelection can pair
                // each weight with its challenge.
                List<float> probabilities = tempListChallenges.Select(c => c.Weight).ToList<float>();

                List<object> tempObject = new List<object>();
                foreach (Challenge c in tempListChallenges)
                {
                    if (c != null)
                    {
                        tempObject.Add(c);
                    }
                }

                Challenge selectedChallenge =
                    ComplexGuiUtilities.GetWeightedSelection(probabilities, tempObject) as Challenge;

                if (selectedChallenge != null)
                {
                    Debug.Log("Got chall");
                    string tempId = selectedChallenge.id;
                    Debug.Log("Trying to create Challenge is GameDataManager null? - " +
                              (GameDataManager.Instance() == null));
                    // Builds a new object from the definition rather than returning the pooled
                    // one, and removes the id so it cannot be drawn again until CompleteChallenge
                    // returns it.
                    retval = new Challenge(GameDataManager.Instance().challengesData[tempId]);
                    Debug.Log("Trying to remove Challenge id");
                    availableChallenges.Remove(retval.id);
                }
                else
                {
                    return null;
                }
            }

            return retval;
        }
        catch (Exception e)
        {
            // Any exception, not only a null reference, ends the draw with null, which callers
            // treat like an empty pool.
            Debug.LogError("Caught null reference exception in ChallengeManager.GetNextChallenge msg" + e.Message);
            return null;
        }
    }

    public virtual void SaveToDisk()
    {
        SaveDataManager.Instance.Save();
    }

    void Save()
    {
        // Stores only ids, as JSON string arrays; the progress inside each Challenge is not part
        // of these lists.
        SaveDataManager.Instance.SetSavedString(ACTIVE_CHALLENGES_KEY,
            JsonMapper.ToJson(activeChallenges.Keys.ToList<String>()));
        SaveDataManager.Instance.SetSavedString(COMPLETED_CHALLENGES_KEY,
            JsonMapper.ToJson(completedChallenges.Keys.ToList<String>()));
        SaveDataManager.Instance.SetSavedString(PENDING_CHALLENGES_KEY,
            JsonMapper.ToJson(pendingChallenges));
    }

    /// <summary>
    /// Writes the ids and flushes them to disk when the app is paused, since mobile apps may be
    /// stopped without further notice.
    /// </summary>
    public virtual void OnApplicationPause()
    {
        Save();
        SaveToDisk();
    }
}
