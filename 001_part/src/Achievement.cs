/*
 * Wraps one achievement's data record and mirrors its progress in SaveDataManager under keys made
 * from the data id plus a suffix. The constructor loads the current and best counts and the
 * complete and rewarded flags, and it seeds a tiered group's saved tier to 1. Each Progress
 * variant changes the current count, raises the best count when it is passed, and writes both back
 * at once. Reward marks completion through the Amazon achievements client, and Payout grants coins
 * and ooze and moves the group's saved tier forward.
 */
using UnityEngine;
using System;

[Serializable]
public class Achievement
{

	/// <summary>
	/// Set only by the constructor that takes data; Description is the one getter that checks it
	/// for null.
	/// </summary>
	private AchievementData data;
	
	/// <summary>
	/// Highest current count reached; the Progress methods never lower it, and only Reset(true)
	/// clears it.
	/// </summary>
	private int bestCount;
	
	private int previousCount;
	
	private int currentCount;

	/// <summary>
	/// Set true only by Reward and saved as _isComplete = 1; the manager checks it so that an
	/// achievement is not completed twice.
	/// </summary>
	public bool isComplete;

	private bool rewarded;

	public Achievement() {}
	
	public Achievement(AchievementData data)
	{
		this.data = data;
		// Keys missing from the save read as 0, so a new achievement starts with current, best and
		// both flags at zero or false.
		currentCount = SaveDataManager.Instance.GetSavedInt(data.id + "_CURRENT_COUNT", 0);
		bestCount = SaveDataManager.Instance.GetSavedInt(data.id + "_BEST_COUNT", 0);
		if(SaveDataManager.Instance.GetSavedInt(data.id + "_isComplete", 0) == 1)
			isComplete = true;
		else
			isComplete = false;
		if (SaveDataManager.Instance.GetSavedInt(data.id + "_rewarded", 0) == 1)
			rewarded = true;
		else
			rewarded = false;

		// A Tier of -1 marks an achievement with no tier. A group with no saved tier is seeded to
		// 1, so its first tier can be listed by BuildAvailableList.
		int currentTeir = SaveDataManager.Instance.GetSavedInt("CURRENT_TEIR_" + GroupID ,0);
		if( currentTeir == 0 && Tier != -1 && GroupID != null && GroupID != string.Empty)
		{
			SaveDataManager.Instance.SetSavedInt("CURRENT_TEIR_" + GroupID, 1);
		}
	}

	public virtual string id
	{
		get
		{
			return data.id;
		}
	}
	
	public virtual string Description
	{
		get
		{
			// The XXX placeholder becomes countNeeded; for example, "Reach XXX" with countNeeded
			// 10 reads "Reach 10".
			if(data != null && data.description != null && data.description.Length > 0)
				return data.description.Replace("XXX", data.countNeeded.ToString());
			else
				return string.Empty;
		}
	}

	public virtual string Title
	{
		get
		{
			return data.title;
		}
	}

	public virtual bool SingleRun
	{
		get
		{
			return data.singleRun;
		}
	}

	public virtual bool Completed
	{
		get
		{ 
			// Either count can satisfy the goal, so a single-run achievement stays complete after
			// Reset(false). For example, with countNeeded 5, current 0 and best 7, the result is
			// true.
			bool completed = currentCount >= data.countNeeded;
			if(!completed)
			{
				completed = bestCount >= data.countNeeded;
			}
			return completed;
		}
	}
	
	public virtual int CurrentProgress
	{
		get
		{
			return currentCount;
		}
	}
	
	public virtual int BestProgress
	{
		get
		{
			return bestCount;
		}
	}

	public virtual string KeyValue
	{ 
		get
		{
			return data.keyValue;
		}
	}

    public virtual AchievementTypes Type
    {
        get
        {
            return data.achievementType;
        }
    }

	public virtual string GroupID
	{
		get
		{
			return data.groupID;
		}
	}

	public virtual int Tier
	{
		get
		{
			return data.tier;
		}
	}

	public virtual int CountNeeded
	{
		get
		{
			return data.countNeeded;
		}
	}

    public virtual int CoinReward
    {
        get
        {
            return data.coinReward;
        }
    }

    public virtual int MutagenReward
    {
        get
        {
            return data.oozeReward;
        }
    }

	public virtual bool Rewarded
	{
		get
		{
			return rewarded;
		}
	}

	public virtual void Reset(bool resetBest)
	{
		currentCount = 0;
		// Both the _COUNT and _CURRENT_COUNT keys are zeroed; the constructor reads only
		// _CURRENT_COUNT. The best count and its saved value stay as they are unless resetBest is set.
		SaveDataManager.Instance.SetSavedInt(data.id + "_COUNT", currentCount);
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", 0);
		if(resetBest)
		{
			bestCount = 0;
			SaveDataManager.Instance.SetSavedInt(data.id + "_BEST_COUNT", 0);
		}
	}

	public virtual void Track()
	{
		// Keeps a snapshot of the current count.
		previousCount = currentCount;
	}
	
	public virtual void Progress()
	{
		currentCount++;
		// The best count takes the larger of the two values; both counts are saved on every call.
		bestCount = currentCount <= bestCount ? bestCount : currentCount;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", currentCount);
		SaveDataManager.Instance.SetSavedInt(data.id + "_BEST_COUNT", bestCount);
	}

	public virtual void Progress(int inputValue)
	{
		// The value is added as given: a negative value lowers the current count, but the best
		// count keeps its maximum.
		currentCount += inputValue;
		bestCount = currentCount <= bestCount ? bestCount : currentCount;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", currentCount);
		SaveDataManager.Instance.SetSavedInt(data.id + "_BEST_COUNT", bestCount);
	}

	public virtual void ProgressToValue(int inputValue)
	{
		// Replaces the current count outright; lowering it leaves the best count unchanged.
		currentCount = inputValue;
		bestCount = currentCount <= bestCount ? bestCount : currentCount;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", currentCount);
		SaveDataManager.Instance.SetSavedInt(data.id + "_BEST_COUNT", bestCount);
	}

	//If we add values to the achievement in the future this will allow us to make migrate
	// the legacy values to the new achievements
	public virtual void SyncUpWithLegacyData(int existingValue)
	{
		// Changes only the in-memory count: nothing is saved and the best count is not raised, but
		// Completed reads the new value right away.
		currentCount = existingValue;
	}

	public virtual void UpdateGameCenter()
	{
		float currentValue = (float)currentCount;
		float totalValue = (float)data.countNeeded;

		if(RezPicker.Instance.UsingAmazonDevice)
		{
			if(AGSClient.IsServiceReady())
			{	
				// Progress is sent as a percentage capped at 100; 3 of 4 sends 75, and 6 of 4
				// sends 100.
				if((currentValue/(float)data.countNeeded) * 100 < 100)
				AGSAchievementsClient.UpdateAchievementProgress( data.id, ( currentValue/(float)data.countNeeded ) * 100, 0 );
				else
					AGSAchievementsClient.UpdateAchievementProgress( data.id, 100, 0 );
			}
		}
	}

	public virtual void Payout()
	{
		// When the group has a higher tier, the saved tier moves to Tier + 1, so the next
		// BuildAvailableList lists the next tier. For example, with tiers 1 to 3, paying tier 2
		// saves 3, and paying tier 3 changes nothing.
		if(GroupID != null && AchievementManager.Instance().TopGroupTiers[GroupID] > Tier)
			SaveDataManager.Instance.SetSavedInt("CURRENT_TEIR_" + GroupID ,Tier + 1);
		if (data.coinReward > 0)
			AccountManager.Instance().Coins = AccountManager.Instance().Coins + data.coinReward;
		if (data.oozeReward > 0)
			AccountManager.Instance().Ooze = AccountManager.Instance().Ooze + data.oozeReward;
		rewarded = true;
		// Saved so that the constructor restores the rewarded flag on the next load.
		SaveDataManager.Instance.SetSavedInt(data.id + "_rewarded", 1);
	}

	public virtual void Reward()
	{
		// Completion is recorded only when running on an Amazon device with the service ready;
		// otherwise nothing changes and isComplete stays false.
		if(RezPicker.Instance.UsingAmazonDevice)
		{
			if(AGSClient.IsServiceReady())
			{
				AGSAchievementsClient.UpdateAchievementProgress( data.id, 100, 0 );
				isComplete = true;
				SaveDataManager.Instance.SetSavedInt(data.id + "_isComplete", 1);
			}
		}
	}
}
