/*
 * A Unity singleton component that builds Achievement objects from game data, keeps them in
 * dictionaries keyed by id and in lists by type, and saves the id sets as JSON strings. Init needs
 * GameDataManager's achievement data: it creates the achievements, restores the saved id lists,
 * migrates legacy counts once, fills the type lists and saves. Gameplay calls Notify with a type
 * and a key. Notify finds matching achievements in that type's list and routes to a Progress
 * variant, which updates counts, shows a completion box on whichever UI exists, marks the id
 * pending and calls CompleteAchievement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;


[Serializable]
public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; Instance() returns null until then.
    /// </summary>
    [NonSerialized]
    private static AchievementManager instance = null;
	
	public AGSAchievementsClient GCClient;

    [NonSerialized]
    private static string ACTIVE_ACHIEVEMENTS_KEY = "ACTIVE_ACHIEVEMENTS";
    [NonSerialized]
    private static string COMPLETED_ACHIEVEMENTS_KEY = "COMPLETED_ACHIEVEMENTS";
    [NonSerialized]
    private static string PENDING_ACHIEVEMENTS_KEY = "PENDING_ACHIEVEMENTS";

	/// <summary>
	/// Every progress call looks up this dictionary; after Init it is the same object as
	/// availableAchievements.
	/// </summary>
	private Dictionary<string, Achievement> activeAchievements = new Dictionary<string, Achievement>();

	private List<Achievement> activeAchievementsList = new List<Achievement>();

	private Dictionary<string, Achievement> availableAchievements = new Dictionary<string, Achievement>();

	private Dictionary<string, Achievement> completedAchievements = new Dictionary<string, Achievement>();

	private Dictionary<string, Achievement> allAchievements = new Dictionary<string, Achievement>();
	
	private List<Achievement> availableAchievementsList = new List<Achievement>();

	/// <summary>
	/// Maps each group to its highest tier; BuildAvailableList fills it and Achievement.Payout
	/// reads it.
	/// </summary>
	private Dictionary<string, int> topGroupTiers = new Dictionary<string, int>();
	
	private List<Achievement> collectionAchievementsList = new List<Achievement>();
	
	private List<Achievement> defeatAchievementsList = new List<Achievement>();

	private List<Achievement> actionAchievementsList = new List<Achievement>();

	private List<Achievement> ratingAchievementsList = new List<Achievement>();

	private List<Achievement> distanceAchievementsList = new List<Achievement>();

	private List<Achievement> allAchievementsList = new List<Achievement>();

	/// <summary>
	/// Ids already completed; all four Progress methods skip any id listed here, so counts stop
	/// moving after completion. Saved under the pending key.
	/// </summary>
	private List<string> pendingAchievements = new List<string>();


	private SOLRALIOGameCenter gamecenter;
	
	public AchievementManager()
	{
		
	}
	
	public static AchievementManager Instance()
	{
		return instance;
	}
	
	public SOLRALIOGameCenter GameCenter
	{
		get
		{
			return gamecenter;
		}
	}
	
	public Dictionary<string, Achievement> ActiveAchievements
	{
		get
		{
			return activeAchievements;
		}
	}

	public List<Achievement> ActiveAchievementList
	{
		get
		{
			return activeAchievementsList;
		}
	}

	public List<Achievement> AllAchievementsList
	{
		get
		{
			return allAchievementsList;
		}
	}

	public List<Achievement> AvailableAchievementsList
	{
		get
		{
			return availableAchievementsList;
		}
	}
	
	public Dictionary<string, int> TopGroupTiers
	{
		get
		{
			return topGroupTiers;
		}
	}
	
	public List<Achievement> CollectionAchievementsList
	{
		get
		{
			return collectionAchievementsList;
		}
	}
	
	public List<Achievement> DefeatAchievementsList
	{
		get
		{
			return defeatAchievementsList;
		}
	}

	public List<Achievement> ActionAchievementsList
	{
		get
		{
			return actionAchievementsList;
		}
	}

	public List<Achievement> RatingAchievementsList
	{
		get{
			return ratingAchievementsList;
		}
	}

	public List<Achievement> DistanceAchievementsList
	{
		get{
			return distanceAchievementsList;
		}
	}
	
	public void Awake()
	{
		// A later instance does not replace the first one.
		if(instance == null)
			instance = this;
		
	}
	
	public void Init()
	{
		foreach(AchievementData data in GameDataManager.Instance().achievementsData.Values)
		{
			// Entries with an empty key are left out, since Notify matches on the key. Two
			// separate objects are built per id, so allAchievements and availableAchievements keep
			// separate in-memory counts while sharing save keys.
			if(data.keyValue != null && data.keyValue != string.Empty)
			{
				allAchievements[data.id] = new Achievement(data);
				availableAchievements[data.id] = new Achievement(data);
			}
		}

		// These are the JSON arrays that Save writes.
		List<string> actives = JsonMapper.ToObject<List<string>>(SaveDataManager.Instance.GetSavedString(ACTIVE_ACHIEVEMENTS_KEY, "{}"));
		List<string> completed = JsonMapper.ToObject<List<string>>(SaveDataManager.Instance.GetSavedString(COMPLETED_ACHIEVEMENTS_KEY, "{}"));
		pendingAchievements = JsonMapper.ToObject<List<string>>(SaveDataManager.Instance.GetSavedString(PENDING_ACHIEVEMENTS_KEY, "{}"));
		
		foreach(string id in actives)
		{
			// Saved ids that are no longer in allAchievements are skipped.
			if(allAchievements.ContainsKey(id))
				activeAchievements[id] = allAchievements[id];
		}

		foreach(string id in completed)
		{
			if(allAchievements.ContainsKey(id))
				completedAchievements[id] = allAchievements[id];
		}

		activeAchievements = availableAchievements;

		int achievementsMangerRunOnce = SaveDataManager.Instance.GetSavedInt("achievementsMangerRunOnce",0);
		// The saved flag makes the legacy migration run once per save; it is set to 1 after the
		// loop.
		if(achievementsMangerRunOnce == 0)
		{
			foreach(Achievement ach in activeAchievements.Values)
			{
				// A positive legacy value replaces the current count, and an achievement that now
				// meets its goal is completed at once.
				int legacyBackup = SaveDataManager.Instance.GetSavedInt("LORNETIAAchievements_" + ach.id,0);
				if(legacyBackup > 0)
				{
					ach.SyncUpWithLegacyData(legacyBackup);
					if(ach.Completed && !ach.isComplete)
					{
						CompleteAchievement(ach.id);
					}
				}
			}

			SaveDataManager.Instance.SetSavedInt("achievementsMangerRunOnce", 1);
		}

		// Save stores the id lists, and SaveToDisk then flushes them.
		AddAchievementsToList();
		Save();
		SaveToDisk();
	}
	
	public void serviceReadyHandler()
	{
		
	}


	public void AddAchievementsToList()
	{
		activeAchievementsList.Clear();

		// Each active achievement goes into the active list and into at most one of the five type
		// lists; any other type lands only in the active list.
		foreach(Achievement a in activeAchievements.Values)
		{
			activeAchievementsList.Add(a);
			AchievementTypes type = a.Type;
			if(type == AchievementTypes.Collection)
			{
				collectionAchievementsList.Add(a);
			}
			else if(type == AchievementTypes.Defeat)
			{
				defeatAchievementsList.Add(a);
			}
			else if(type == AchievementTypes.Action)
			{
				actionAchievementsList.Add(a);
			}
			else if(type == AchievementTypes.Rating)
			{
				ratingAchievementsList.Add(a);
			}
			else if (type == AchievementTypes.Distance)
			{
				distanceAchievementsList.Add(a);
			}

		}
	}

	/// <summary>
	/// A grouped achievement is listed only when its tier equals the group's saved tier, while an
	/// ungrouped one is always listed. For example, group G with tiers 1 to 3 and saved tier 2
	/// lists only tier 2 and sets TopGroupTiers[G] to 3; a saved tier of 0 lists none of G.
	/// </summary>
	public void BuildAvailableList()
	{		
		AvailableAchievementsList.Clear();
		
		foreach(Achievement a in activeAchievements.Values)
		{
			if(a.GroupID != null && a.GroupID != string.Empty)
			{
				if(TopGroupTiers.ContainsKey(a.GroupID))
				{
					if(TopGroupTiers[a.GroupID] < a.Tier)
						TopGroupTiers[a.GroupID] = a.Tier;
				}
				else
				{
						TopGroupTiers[a.GroupID] = a.Tier;
				}
				
				int currentTeir = SaveDataManager.Instance.GetSavedInt("CURRENT_TEIR_" + a.GroupID ,0);
				
				if(currentTeir > 0 && a.Tier == currentTeir)
				{
					AvailableAchievementsList.Add(a);
					Debug.Log(a.id + " Added to tier list");
				}
			}
			else
			{
				AvailableAchievementsList.Add(a);
			}
		}
	}

	public void UpdateGameCenter()
	{
		// Pushes the percentage for every typed achievement, then stores the id lists without
		// flushing them to disk.
		foreach(Achievement a in collectionAchievementsList)
		{
			a.UpdateGameCenter();
		}

		foreach(Achievement a in defeatAchievementsList)
		{
			a.UpdateGameCenter();
		}

		foreach(Achievement a in actionAchievementsList)
		{
			a.UpdateGameCenter();
		}

		foreach(Achievement a in ratingAchievementsList)
		{
			a.UpdateGameCenter();
		}

		foreach(Achievement a in distanceAchievementsList)
		{
			a.UpdateGameCenter();
		}

		Save();
	}



	public void CompleteAchievement(string id)
	{
		//add to completed achievements
		if(!completedAchievements.ContainsKey(id))
			completedAchievements[id] = new Achievement(GameDataManager.Instance().achievementsData[id]);
		
		gamecenter = SOLRALIOGameCenter.GetInstance();
		activeAchievements[id].Reward();

		// Overwrites the "completeAllAchievements" collection count with the number completed, so
		// the tenth completion sets it to 10. That call can complete it in turn; the caller has
		// already marked its own id pending, so the same id is not entered again.
		Instance().Notify(AchievementTypes.Collection, "completeAllAchievements", completedAchievements.Keys.Count, true);

		NewNotificationsManager.Instance.SetGeneralNotification(NewNotificationsManager.MainNotificationArea.ACHIEVEMENTS);
	}

	public void Notify(AchievementTypes type, string key, int inputValue)
	{
		Notify(type, key, inputValue, false);
	}

	public void Notify(AchievementTypes type, string key)
	{
		Notify(type, key, 1, false);
	}
	
	public void Notify(AchievementTypes type, string key, int inputValue, bool overwrite)
	{
        // Any type outside the five leaves this list empty, so nothing happens.
        List<Achievement> listToSearch = new List<Achievement>();
        if (type == AchievementTypes.Collection)
            listToSearch = collectionAchievementsList;
        if (type == AchievementTypes.Defeat)
			listToSearch = defeatAchievementsList;
		if (type == AchievementTypes.Action)
			listToSearch = actionAchievementsList;
		if (type == AchievementTypes.Rating)
			listToSearch = ratingAchievementsList;
		if (type == AchievementTypes.Distance)
			listToSearch = distanceAchievementsList;
		
		foreach (Achievement a in listToSearch)
		{
			if(type == AchievementTypes.Defeat)
			{
				// Defeat keys are colon-separated lists, and matching any entry counts; for
				// example, "a:b" matches "b". Each match adds 1, whatever inputValue is.
				string[] values = a.KeyValue.Split(":"[0]);
				if(values.Contains(key))
				{
					Progress(a.id);
					
					//handle gamecenter
					if(CombatHUD.Instance() == null)
					{
						a.UpdateGameCenter();
					}
				}
			}
			else if (a.KeyValue == key)
			{
                if (overwrite == true)
                {
                    ProgressToValue(a.id, inputValue);

                    //handle gamecenter
                    if (CombatHUD.Instance() == null)
                    {
                        a.UpdateGameCenter();
                    }
                }
                else
                {
                    // An inputValue of 1 or less takes the single-step path, so 0 or a negative
                    // value still adds 1.
                    if (inputValue > 1)
                    {
                        ProgressWithValue(a.id, inputValue);

                        //handle gamecenter
                        if (CombatHUD.Instance() == null)
                        {
                            a.UpdateGameCenter();
                        }
                    }
                    else
                    {
                        Progress(a.id);

                        //handle gamecenter
                        if (CombatHUD.Instance() == null)
                        {
                            a.UpdateGameCenter();
                        }
                    }
                }
			}
		}
	}

	/// <summary>
	/// Calls the single-step Progress iterations times, so zero or a negative count adds nothing.
	/// Completion is handled here only while a CombatHUD exists.
	/// </summary>
	public void Progress(string id, int iterations)
	{
		if(activeAchievements.ContainsKey(id) && !pendingAchievements.Contains(id))
		{
			for(int i=0; i < iterations; i++)
				activeAchievements[id].Progress();
			
			if(activeAchievements[id].Completed && CombatHUD.Instance() != null)
			{
				pendingAchievements.Add(id);
				CompleteAchievement (id);
				CombatHUD.Instance().DisplayAchievementComplete(activeAchievements[id]);
			}
			
		}
	}

	public void Progress(string id)
	{
		if(activeAchievements.ContainsKey(id) && !pendingAchievements.Contains(id))
		{
			activeAchievements[id].Progress();
			
			// Show a box when an achievement is completed.
			if(activeAchievements[id].Completed && !activeAchievements[id].isComplete)
			{ 
				if(CombatHUD.Instance() != null)
					CombatHUD.Instance().DisplayAchievementComplete(activeAchievements[id]);
				else if(CharacterSelectUI.Instance != null)
					StartCoroutine(CharacterSelectUI.Instance.DisplayAchievementComplete(activeAchievements[id]));
				pendingAchievements.Add(id);
				CompleteAchievement (id);
			}
		}
	}
	
	public void ProgressWithValue(string id, int count)
	{
		if(activeAchievements.ContainsKey(id) && !pendingAchievements.Contains(id))
		{
			activeAchievements[id].Progress(count);
			
			// Show a box when an achievement is completed.
			if(activeAchievements[id].Completed && !activeAchievements[id].isComplete)
			{ 
				if(CombatHUD.Instance() != null)
					CombatHUD.Instance().DisplayAchievementComplete(activeAchievements[id]);
				else if(CharacterSelectUI.Instance != null)
					StartCoroutine(CharacterSelectUI.Instance.DisplayAchievementComplete(activeAchievements[id]));
				pendingAchievements.Add(id);
				CompleteAchievement(id);
			}
		}
	}

	public void ProgressToValue(string id, int count)
	{
		if(activeAchievements.ContainsKey(id) && !pendingAchievements.Contains(id))
		{
			activeAchievements[id].ProgressToValue(count);
			
			// Show a box when an achievement is completed.
			if(activeAchievements[id].Completed && !activeAchievements[id].isComplete)
			{ 
				if(CombatHUD.Instance() != null)
					CombatHUD.Instance().DisplayAchievementComplete(activeAchievements[id]);
				else if(CharacterSelectUI.Instance != null)
					StartCoroutine(CharacterSelectUI.Instance.DisplayAchievementComplete(activeAchievements[id]));
				pendingAchievements.Add(id);
				CompleteAchievement (id);
			}
		}
	}
	
	/// <summary>
	/// Checks only membership in the active dictionary.
	/// </summary>
	public bool IsAchievementActive(string id)
	{
		bool returnVal = false;
		if(activeAchievements.ContainsKey(id))
			returnVal = true;
		return returnVal;
	}
	
	/// <summary>
	/// Zeroes only the current count; the best count is kept, so Completed stays true.
	/// </summary>
	public void ResetSingleRunAchievements()
	{
		foreach(Achievement ach in activeAchievements.Values)
		{
			if(ach.SingleRun)
			{
				ach.Reset(false);
			}
		}
	}
	
	public void StartTrackingAchievements()
	{
		foreach(Achievement ach in activeAchievements.Values)
		{
			// Snapshots each active achievement's count.
			ach.Track();
		}
	}
	
	private void ResetAchievement(string id)
	{
		if(activeAchievements.ContainsKey(id))
			activeAchievements[id].Reset(false);
	}

	
	/// <summary>
	/// Flushes everything that SaveDataManager holds.
	/// </summary>
	public void SaveToDisk()
	{
		SaveDataManager.Instance.Save();
	}
	
	/// <summary>
	/// Stores the three id sets as JSON arrays but does not flush them to disk.
	/// </summary>
	private void Save()
	{
		SaveDataManager.Instance.SetSavedString(ACTIVE_ACHIEVEMENTS_KEY, JsonMapper.ToJson(activeAchievements.Keys.ToList()));
		SaveDataManager.Instance.SetSavedString(COMPLETED_ACHIEVEMENTS_KEY, JsonMapper.ToJson(completedAchievements.Keys.ToList()));
		Debug.Log(pendingAchievements + " PENDING ");
		SaveDataManager.Instance.SetSavedString(PENDING_ACHIEVEMENTS_KEY, JsonMapper.ToJson(pendingAchievements));
	}

    /// <summary>
    /// Flushes saved values when the app pauses.
    /// </summary>
    public void OnApplicationPause()
    {
        SaveToDisk();
    }
}
