/*
 * Tracks achievement progress for a table supplied by a subclass, indexing it by ID in Awake and
 * keeping progress from going backwards and within each target. Progress lives in the
 * LORNETIAAchievementInfo objects themselves. Lookups go through the dictionary, while Serialize,
 * Deserialize and ResetAllAchievements walk the table again, so the two agree only when
 * GetAchievementsTable returns the same instances on each call. Saved values use SaveDataManager
 * keys built from a fixed prefix plus the achievement ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class LORNETIAAchievementInfo
{
    public string achievementID;
    public string description;
    /// <summary>
    /// A target of zero or less means progress has no upper cap in Deserialize and
    /// UpdateAchievementProgress.
    /// </summary>
    public int targetProgress;
    public int currentProgress;

    public LORNETIAAchievementInfo(string id, string desc, int progress)
    {
        achievementID = id;
        description = desc;
        targetProgress = progress;
        currentProgress = 0;
    }
}

public abstract class LORNETIAAchievements : MonoBehaviour
{
    /// <summary>
    /// Called once in Awake to build the lookup dictionary, and again by each save, load and reset
    /// pass.
    /// </summary>
    public abstract LORNETIAAchievementInfo[] GetAchievementsTable();

    private Dictionary<string, LORNETIAAchievementInfo> achievementsDict = new Dictionary<string, LORNETIAAchievementInfo>();

    public virtual void Awake()
    {
        BuildDictionary();
    }

    public virtual void Start()
    {
    }

    private void BuildDictionary()
    {
        achievementsDict.Clear();
        LORNETIAAchievementInfo[] achTable = GetAchievementsTable();
        if(achTable != null)
        {
            foreach(LORNETIAAchievementInfo info in achTable)
            {
                if(info != null)
                {
                    // On duplicate IDs the first entry wins for lookups, but Serialize still
                    // writes the later ones under the same key, so the last one's progress is what
                    // gets saved.
                    if(achievementsDict.ContainsKey(info.achievementID))
                    {
                        continue;
                    }
                    achievementsDict[info.achievementID] = info;
                }
            }
        }
    }
    
    public void Serialize()
    {
        LORNETIAAchievementInfo[] achTable = GetAchievementsTable();
        if(achTable != null)
        {
            foreach(LORNETIAAchievementInfo info in achTable)
            {
                if(info != null)
                {
                    //For now, just serializing the current progress. No reason to save the target progress as that's determined at compile time. 
                    //      if that changes in the future, this all becomes more complicated
                    SaveDataManager.Instance.SetSavedInt("LORNETIAAchievements_" + info.achievementID, info.currentProgress);    
                }
            }
        }
    }
    
    public void Deserialize()
    {
        LORNETIAAchievementInfo[] achTable = GetAchievementsTable();
        if(achTable != null)
        {
            foreach(LORNETIAAchievementInfo info in achTable)
            {
                if(info != null)
                {
                    int value = SaveDataManager.Instance.GetSavedInt("LORNETIAAchievements_" + info.achievementID, 0);
                    
                    //sanity check
                    if(value < 0) 
                        value = 0;
                    // Example: a saved 12 with target 10 loads as 10, and a saved -3 loads as 0.
                    if(info.targetProgress > 0 && value > info.targetProgress) 
                        value = info.targetProgress;
                    
                    info.currentProgress = value;
                }
            }
        }
    }


    public LORNETIAAchievementInfo GetAchievementInfo(string achievementID)
    {
        if(achievementsDict.ContainsKey(achievementID))
            return achievementsDict[achievementID];
        else
            return null;
    }

    public int GetCurrentProgress(string achievementID)
    {
        if(achievementsDict.ContainsKey(achievementID))
            return achievementsDict[achievementID].currentProgress;
        else
            return 0;
    }

    public int GetTargetProgress(string achievementID)
    {
        if(achievementsDict.ContainsKey(achievementID))
            return achievementsDict[achievementID].targetProgress;
        else
            return 0;
    }

    //Updates the achievement progress. returns true if it's progress forward, false if it's rolling back or other failure.
    //      sanity checks progress against target and current progress
    public bool UpdateAchievementProgress(string achievementID, int newProgress)
    {
        // Unknown IDs fall through to false without changing anything.
        LORNETIAAchievementInfo info = GetAchievementInfo(achievementID);
        if(info != null)
        {
            //clamps new progress to never go over the target
            if(info.targetProgress > 0 && newProgress > info.targetProgress)
                newProgress = info.targetProgress;
                
            //clamps to the highest value reached. So you can't roll your progress backwards with this method
            if(newProgress > info.currentProgress)
            {
                // Example: with target 10 and current 7, a new value of 15 clamps to 10 and
                // returns true; calling again with 10 returns false because it is not above
                // current.
                info.currentProgress = newProgress;
                return true;
            }
        }

        return false;        
    }

    public bool IncrementAchievementProgress(string achievementID, int incAmount)
    {
        //Can't decrement progress this way
        if (incAmount <= 0)
            return false;
        
        // Builds on the current value, so an unknown ID starts from 0 but still fails in
        // UpdateAchievementProgress. With current 8, target 10 and an increment of 5, the sum 13
        // clamps to 10.
        return UpdateAchievementProgress(achievementID, GetCurrentProgress(achievementID) + incAmount);
    }

    //cheat method - for debug 
    public void ResetAllAchievements()
    {
        LORNETIAAchievementInfo[] achTable = GetAchievementsTable();
        if(achTable != null)
        {
            foreach(LORNETIAAchievementInfo info in achTable)
            {
                if(info != null)
                {
                    // Only the in-memory values are zeroed; saved data keeps the old progress
                    // until Serialize runs.
                    info.currentProgress = 0;
                }
            }
        }
    }
 
}
