/*
 * Keeps a static table of achievements with their target counts and moves each entry's progress
 * forward from run results, store purchases and character unlocks. setupText builds the table on
 * first request, and InitializeAchievements then overwrites several targets with values worked out
 * from the character masks, the store's gadget items and the table itself. Each Update method
 * wraps its work between CreateLocalCharacterInfo and DestroyLocalCharacterInfo, which load each
 * character's saved state into temporary objects held in localCharInfo. Each then ends by calling
 * Serialize and reporting percentages to the Game Center wrapper. A ScoreManager found in the
 * scene can also be kept by reparenting it under this object.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SOLRALIOAchievements : LORNETIAAchievements
{
	[System.NonSerialized]
	private static ScoreManager savedScoreManager;
	[System.NonSerialized]
	private static SOLRALIOAchievements the_instance;
	
	/// <summary>
	/// Holds one temporary component per playable character. It is filled by
	/// CreateLocalCharacterInfo and set back to null by DestroyLocalCharacterInfo, so any code that
	/// reads it must run between those two calls.
	/// </summary>
	private SOLRALIOCharacterInfo[] localCharInfo;
	[System.NonSerialized]
	private static LORNETIAAchievementInfo[] achievementsTable;
	/// <summary>
	/// Builds the table the first time it is asked for. Later calls return the same array,
	/// including any targets InitializeAchievements has overwritten since.
	/// </summary>
	public override LORNETIAAchievementInfo[] GetAchievementsTable()
	{
		if (achievementsTable == null)
		{
			setupText();
		}
		return achievementsTable;
	}
	
	
	/// <summary>
	/// Searches the scene for an existing component. While playing, if none is found, it creates a
	/// hidden carrier object that survives scene loads. Whatever the search finds, it then logs a
	/// warning and returns null.
	/// </summary>
	public static SOLRALIOAchievements GetInstance()
	{
		// Unity's bool conversion also treats a destroyed object as missing, so a cached reference
		// to a destroyed object triggers a fresh search.
		if(!the_instance)
		{
			the_instance = (SOLRALIOAchievements)GameObject.FindObjectOfType(typeof(SOLRALIOAchievements));
		}
		 
		//Still can't find the instance?  We may need to make one (which should only happen when playing in-editor)
		if(UnityEngine.Application.isPlaying && the_instance == null)
		{
			//We will first search for the TSGame, as we may need it to create SOLRALIOAchievements
			TSGame tsGame = TSGame.GetInstance();
			// The scene is searched again after TSGame.GetInstance has run, before a new object is
			// made.
			the_instance = (SOLRALIOAchievements)GameObject.FindObjectOfType(typeof(SOLRALIOAchievements));
			if (the_instance == null)
			{
				//Create a new game object that holds SOLRALIOAchievements
				GameObject gameObjectToUseAsParent = new GameObject();
				if (gameObjectToUseAsParent != null)
				{
					//Add the SOLRALIOAchievements script as a component to this new game object and get a reference to it
					the_instance = (SOLRALIOAchievements)gameObjectToUseAsParent.AddComponent(typeof(SOLRALIOAchievements));

					
					//Since we cannot overwrite the Reset function, we will instead manually initialize the variables normally in there
					gameObjectToUseAsParent.transform.position = new Vector3(999999, 999999, 999999);
					
					//Name our parent object so we, and (more importantly?) the developers, know what this object is
					gameObjectToUseAsParent.name = "AutomaticallyCreatedSOLRALIOAchievements";
					// Keeps the created carrier, and the component on it, alive when the scene
					// changes.
					GameObject.DontDestroyOnLoad( gameObjectToUseAsParent );
				}
			}
		}

		// Reached on every path, including right after an instance was found or created.
		Debug.LogWarning("Something has called the old achevements system. This shouldnt happen, returning null");
		return null;
	}
	
	
	/// <summary>
	/// Rebuilds the static table with new entry objects, dropping any progress or targets held in
	/// the old array. Entries given a target of 0 here (every gadget, every character unlocked, a
	/// run with every character, all achievements) get their real targets from
	/// InitializeAchievements.
	/// </summary>
	public void setupText()
	{
		// Each entry pairs an ID, a display string and a target count. The ID's ToString form is
		// the key the lookup and progress calls below use.
		achievementsTable = new SOLRALIOAchievementInfo[]
		{
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN1,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_RUN1"),						250	),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN2,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_RUN2"),						500 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN3,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_RUN3"),						1000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN4,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_RUN4"),						2000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_ENTERALLZONES,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_ENTERALLZONES"),			3 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FALLWITHIN,					LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_FALLWITHIN"),				1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FALLINGAP,					LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_FALLINGAP"),				1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_DEFEATKRAANGWARSHIP,		LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_DEFEATKRAANGWARSHIP"),		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETEALLSEQUENCESINTURTLETIME,	LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COMPLETEALLSEQUENCESINTURTLETIME"),	1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIME,			LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIME"),		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIMEALLCHARACTERS,	LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIMEALLCHARACTERS"),	25 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYGADGET,					LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_BUYGADGET"),				1), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYEVERYGADGET,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_BUYEVERYGADGET"),			0), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYCHARACTERSKIN,			LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_BUYCHARACTERSKIN"),			1), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYENHANCEMENT,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_BUYENHANCEMENT"),			1), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_MAXOUTCHARACTERENHANCEMENTS,	LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_MAXOUTCHARACTERENHANCEMENTS"),			1), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_UNLOCKEVERYCHARACTER,		LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_UNLOCKEVERYCHARACTER"),		0), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETERUNWITHEVERYCHARACTER,	LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COMPLETERUNWITHEVERYCHARACTER"),		0), 
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FOOT1,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_FOOT1"),					100 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FOOT2,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_FOOT2"),					500 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FOOT3,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_FOOT3"),					1000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANG1,					LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_KRAANG1"),					300 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANG2,					LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_KRAANG2"),					1000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA1,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_PIZZA1"),					5 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA2,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_PIZZA2"),					20 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA3,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_PIZZA3"),					100 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA4,						LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_PIZZA4"),					1000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEEDTIMED1,			LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COLLECTSPEEDTIMED1"),		50 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEED1,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COLLECTSPEED1"),			100 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEED2,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COLLECTSPEED2"),			1000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEED3,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COLLECTSPEED3"),			10000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS1,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COLLECTCOINS1"),			250 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS2,				LORNETIALocalization.Get("!!SOLRALIO_ACHIEVEMENT_COLLECTCOINS2"),			2500 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS3,				"!!SOLRALIO_ACHIEVEMENT_COLLECTCOINS3",			25000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS1,				"!!SOLRALIO_ACHIEVEMENT_SPENDCOINS1",			10000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SPENDCOINS2,				"!!SOLRALIO_ACHIEVEMENT_SPENDCOINS2",			50000 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANGDESTROYER,			"!!SOLRALIO_ACHIEVEMENT_KRAANGDESTROYER",		3 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANGCONQUEROR,			"!!SOLRALIO_ACHIEVEMENT_KRAANGCONQUEROR",		6 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANGDOMINATOR,			"!!SOLRALIO_ACHIEVEMENT_KRAANGDOMINATOR",		12 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_AROUNDTHEBLOCK,				"!!SOLRALIO_ACHIEVEMENT_AROUNDTHEBLOCK",		10 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_AROUNDNEWYORK,				"!!SOLRALIO_ACHIEVEMENT_AROUNDNEWYORK",		50 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_GRANDTOUR,					"!!SOLRALIO_ACHIEVEMENT_GRANDTOUR",		100 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_THATWASCLOSE,				"!!SOLRALIO_ACHIEVEMENT_THATWASCLOSE",		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SURVIVOR,					"!!SOLRALIO_ACHIEVEMENT_SURVIVOR",		3 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_ESCAPEARTIST,				"!!SOLRALIO_ACHIEVEMENT_ESCAPEARTIST",		10 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_WHOWANTSOMLETS,				"!!SOLRALIO_ACHIEVEMENT_WHOWANTSOMLETS",		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_MUTANTAMBUSH,				"!!SOLRALIO_ACHIEVEMENT_MUTANTAMBUSH",		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BRINGITKRAANG,				"!!SOLRALIO_ACHIEVEMENT_BRINGITKRAANG",		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_NINJAVANISH,				"!!SOLRALIO_ACHIEVEMENT_NINJAVANISH",		10 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_THINKNINJATHINKNINJA,		"!!SOLRALIO_ACHIEVEMENT_THINKNINJATHINKNINJA",		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_IMREALLYGOODATTHIS,			"!!SOLRALIO_ACHIEVEMENT_IMREALLYGOODATTHIS",		1 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_CUTEBUTDANGEROUS,			"!!SOLRALIO_ACHIEVEMENT_CUTEBUTDANGEROUS",		3 ),
			new SOLRALIOAchievementInfo( SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETEALLACHIEVEMENTS,	"!!SOLRALIO_ACHIEVEMENT_COMPLETEALLACHIEVEMENTS",		0 ),
		};
	}
	
	
	/// <summary>
	/// Sets targets that depend on data read at runtime. It does nothing unless the upgrade store
	/// source and its item list both exist. It reads the static table directly, so setupText or
	/// GetAchievementsTable must already have built it.
	/// </summary>
	public void InitializeAchievements()
	{
		SOLRALIOAchievements achieve = this;
		
		UpgradeStoreDataSource upgradeStoreDataSource = UpgradeStoreDataSource.GetInstance();
		if (upgradeStoreDataSource != null)
		{
			UpgradeStoreItemData[] storeData = upgradeStoreDataSource.GetStoreData();
			if (storeData != null)
			{
				LORNETIAAchievementInfo achievementInfo = null;
			
				// The target becomes the sum of every character bit. Progress for this entry is
				// therefore a mask, and it is complete only once all bits are set.
				achievementInfo = GetAchievementInfo(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PERFECTTURTLETIMEALLCHARACTERS.ToString());
				if (achievementInfo != null)
				{
					achievementInfo.targetProgress = 0;
					// For example, with character masks 1, 2, 4 and 8, the loop skips None and All
					// and adds 1+2+4+8, giving a target of 15.
					foreach (SOLRALIOUpgradeStoreCharacterMask character in System.Enum.GetValues(typeof(SOLRALIOUpgradeStoreCharacterMask)))
					{
						switch(character)//only user characters count
						{
							case SOLRALIOUpgradeStoreCharacterMask.None:{
								break;
							}
							case SOLRALIOUpgradeStoreCharacterMask.All:{
								break;
							}
							default:{
								// Adding works here as a bitwise OR only because every other mask
								// value is a separate single bit.
								achievementInfo.targetProgress += (int)character;//add the bitmask for each character
								break;
							}
						}
					}
				}
			
				//character gadgets
				achievementInfo = GetAchievementInfo(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_BUYEVERYGADGET.ToString());
				if (achievementInfo != null)
				{
					achievementInfo.targetProgress = 0;
					// Null items and items of any type other than Gadget add nothing to the
					// target.
					foreach (UpgradeStoreItemData item in storeData)
					{
						if (item != null && item.itemType == SOLRALIOUpgradeStoreItemType.Gadget)
						{
							// The gadget's index is limited to 0 to 31 so the shift stays inside
							// an int. Index 3 adds 8, and index 33 wraps to 1 and adds 2.
							achievementInfo.targetProgress += 1 << (UpgradeStore.GetGadgetIndex(item.id) & 31);//add the bitmask for each gadget
						}
					}
				}
			
				//character survival
				achievementInfo = GetAchievementInfo(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETERUNWITHEVERYCHARACTER.ToString());
				if (achievementInfo != null)
				{
					achievementInfo.targetProgress = 0;
					foreach (SOLRALIOUpgradeStoreCharacterMask character in System.Enum.GetValues(typeof(SOLRALIOUpgradeStoreCharacterMask)))
					{
						switch(character)//only user characters count
						{
							case SOLRALIOUpgradeStoreCharacterMask.None:{
								break;
							}
							case SOLRALIOUpgradeStoreCharacterMask.All:{
								break;
							}
							default:{
								achievementInfo.targetProgress += (int)character;//add the bitmask for each character
								break;
							}
						}
					}
				}
				
				//Complete all achievements
				achievementInfo = GetAchievementInfo(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETEALLACHIEVEMENTS.ToString());
				// This must run after the gadget and character-mask targets above are set, so that
				// those entries count if their targets are now above zero.
				if (achievementInfo != null)
				{
					achievementInfo.targetProgress = 0;
					// The target is the number of other entries in the table whose target is above 0.
					foreach (LORNETIAAchievementInfo achievement in achievementsTable)
					{
						// Skips this entry itself, along with any entry whose target is 0 or less,
						// since such an entry can never be completed.
						if (achievement.achievementID == achievementInfo.achievementID || achievement.targetProgress <= 0)
							continue;
						achievementInfo.targetProgress += 1;
					}
				}
				
				// The temporary character objects exist only for reading localCharInfo.Length,
				// which gives the number of playable characters.
				achieve.CreateLocalCharacterInfo();
				
				//Unlock all characters
				achievementInfo = GetAchievementInfo(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_UNLOCKEVERYCHARACTER.ToString());
				// Set after the complete-all count above, so this target is not part of that
				// count.
				if (achievementInfo != null)
					achievementInfo.targetProgress = localCharInfo.Length;
				
				achieve.DestroyLocalCharacterInfo();
			}
		}
	}
	
	/// <summary>
	/// Called after a run ends. It applies run stats from the scene's ScoreManager and marks the
	/// selected character as having finished a run, then saves and reports. If no ScoreManager is
	/// present, only the character mask step runs.
	/// </summary>
	public void UpdatePostGameAchievements()
	{
		SOLRALIOAchievements achieve = this;
		
		//Get the score manager
		var scoreManager = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		
		// Paired with DestroyLocalCharacterInfo at the end of the method, which also makes every
		// scene character reload its saved state.
		achieve.CreateLocalCharacterInfo();
		var distance = 0;
		var timeCount = 0;
		
		if(scoreManager != null)
		{
			// The distance comes from save data rather than the ScoreManager. The run tiers use
			// UpdateAchievementProgress, which takes a per-run value, while the stats below use
			// Increment to build running totals.
			distance = SaveDataManager.Instance.GetSavedInt("Distance");
			UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN1.ToString(), distance);
			UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN2.ToString(), distance);
			UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN3.ToString(), distance);
			UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_RUN4.ToString(), distance);
			
			//TotalSpeed
			timeCount = scoreManager.GetTimeCount();
			// The same run value is added to each tier, so one run moves all three totals forward
			// together.
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEED1.ToString(), timeCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEED2.ToString(), timeCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTSPEED3.ToString(), timeCount);
			
			//Total Coins
			var coinCount = scoreManager.coinCount;
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS1.ToString(), coinCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS2.ToString(), coinCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COLLECTCOINS3.ToString(), coinCount);
			
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA1.ToString(), scoreManager.foodCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA2.ToString(), scoreManager.foodCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA3.ToString(), scoreManager.foodCount);
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_PIZZA4.ToString(), scoreManager.foodCount);
			
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANG1.ToString(), scoreManager.GetKraangKills());
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_KRAANG2.ToString(), scoreManager.GetKraangKills());
			
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FOOT1.ToString(), scoreManager.GetFootSoldierKills());
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FOOT2.ToString(), scoreManager.GetFootSoldierKills());
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_FOOT3.ToString(), scoreManager.GetFootSoldierKills());
			
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_THATWASCLOSE.ToString(), scoreManager.GetKraangEscapePodKills());
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_SURVIVOR.ToString(), scoreManager.GetKraangEscapePodKills());
			IncrementAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_ESCAPEARTIST.ToString(), scoreManager.GetKraangEscapePodKills());
		}
		
		var characterSelectScript = FindObjectOfType(typeof(CharacterSelectScript)) as CharacterSelectScript;
		if(characterSelectScript != null)
		{
			var characterInfo = characterSelectScript.GetSelectedCharacterInfo();
			if(characterInfo != null)
			{
				//Complete 1 run with each character
				int charMask = GetCurrentProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETERUNWITHEVERYCHARACTER.ToString());
				// OR keeps characters already recorded. For example, a stored mask of 5 (0b0101)
				// and a character mask of 2 gives 7 (0b0111).
				charMask = charMask | (int)characterInfo.characterMask;
				UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETERUNWITHEVERYCHARACTER.ToString(), charMask);
			}
		}
		
		// Saves before reporting, so the reported percentages match what is stored.
		achieve.Serialize();
		achieve.UpdateGameCenterAchievements();
		
		achieve.DestroyLocalCharacterInfo();
	}
	
	/// <summary>
	/// Works out, per character, how many Character-type store items apply to it and how many it
	/// owns. It then sets the max-out flag and recounts finished achievements before saving and
	/// reporting.
	/// </summary>
	public void UpdateUpgradeAchievements()
	{
		SOLRALIOAchievements achieve = this;
		
		achieve.CreateLocalCharacterInfo();
		
		var upgradeStoreDataSource = UpgradeStoreDataSource.GetInstance();
		UpgradeStoreItemData[] storeData = null;
		// Maps each character mask to a pair where x counts the applicable upgrade items and y
		// counts the ones that character owns.
		var progress = new Dictionary<SOLRALIOUpgradeStoreCharacterMask, Vector2>();
		
		//Fill the "progress" Dictionary
		if (upgradeStoreDataSource != null)
		{
			storeData = upgradeStoreDataSource.GetStoreData();
			if (storeData != null)
			{
				// Reads localCharInfo, which CreateLocalCharacterInfo above has just filled; the
				// dictionary stays empty if the store or its data is missing.
				foreach (SOLRALIOCharacterInfo character in localCharInfo)
				{
					if (character != null)
					{
						Vector2 temp;
						if (progress.ContainsKey(character.characterMask))
							temp = progress[character.characterMask];
						else
							temp = new Vector2(0, 0);
						
						foreach (UpgradeStoreItemData item in storeData)
						{
							if (item != null && item.itemType == SOLRALIOUpgradeStoreItemType.Character)
							{
								// Skips items whose character bits don't include this character at
								// all.
								if ((item.characters & character.characterMask) == SOLRALIOUpgradeStoreCharacterMask.None)
									continue;
								
								// For example, 4 matching items with 4 owned gives (4, 4), which
								// counts as maxed out below. A result of (4, 3) does not.
								temp.x = temp.x + 1;
								
								if (character.HasItem(item.id))
									temp.y = temp.y + 1;
							}
						}
						
						progress[character.characterMask] = temp;
					}
				}
			}
		}
		
		//Try to find a character with all their abilities
		foreach (SOLRALIOUpgradeStoreCharacterMask character in progress.Keys)
		{
			Vector2 temp = progress[character];
			
			// Requiring x above 0 stops a character with no applicable items from counting as
			// maxed out.
			if ((temp.x) > 0 && (temp.x) == (temp.y))
			{
				//Found a character who has all their abilities...
				UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_MAXOUTCHARACTERENHANCEMENTS.ToString(), 1);
				break; // Break so it doesn't double-add achievements (since several characters can be loaded at this point)
			}
		}
		
		//Complete All Achievements
		
		var completeAchievements = 0;
		// Reads current and target through the lookup calls rather than the entry fields, and
		// counts every entry whose target is above zero and that is already met.
		foreach (LORNETIAAchievementInfo achievement in achievementsTable)
		{
			float current = GetCurrentProgress(achievement.achievementID.ToString());
			float target = GetTargetProgress(achievement.achievementID.ToString());
			
			// Entries with no target can't be completed and are left out of the count.
			if (target <= 0)
				continue;
			
			if (current < target)
				continue;
			
			completeAchievements += 1;
		}
		// Sets the total outright rather than adding, so calling this again never counts the same
		// achievement twice.
		UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_COMPLETEALLACHIEVEMENTS.ToString(), completeAchievements);
		
		achieve.Serialize();
		achieve.UpdateGameCenterAchievements();
		
		achieve.DestroyLocalCharacterInfo();
	}
	
	
	/// <summary>
	/// Counts the unlocked characters and sets the unlock-all progress to that number. It also
	/// flags one achievement when the Casey character is unlocked.
	/// </summary>
	public void UpdateUnlockCharactersAchievement()
	{
		SOLRALIOAchievements achieve = this;
		
		achieve.CreateLocalCharacterInfo();

		// A missing key reads as 0, so until that saved flag is set to something other than 0,
		// justUnlocked is true and no character is counted.
		var justUnlocked = (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0);
		
		//Unlock All Character achievement
		var charactersUnlocked = 0;
		
		foreach (SOLRALIOCharacterInfo i in localCharInfo)
		{
			// When justUnlocked is true, the progress is set to 0 below even if characters are
			// unlocked.
			if (!justUnlocked && !i.IsLocked())
			{
				charactersUnlocked += 1;
				
				// This is set to 1 whenever Casey is unlocked, so it can repeat on later calls
				// without changing the stored value.
				if (i.characterMask == SOLRALIOUpgradeStoreCharacterMask.Casey)
					UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_THINKNINJATHINKNINJA.ToString(), 1);
			}
		}
		// Overwrites the count each time, so characters that become locked again would lower it.
		UpdateAchievementProgress(SOLRALIOAchievementID.SOLRALIO_ACHIEVEMENT_UNLOCKEVERYCHARACTER.ToString(), charactersUnlocked);
		
		achieve.Serialize();
		achieve.UpdateGameCenterAchievements();
		
		achieve.DestroyLocalCharacterInfo();
	}
	
	
	/// <summary>
	/// Reports each started achievement as a percentage. For example, 125 of 250 reports 50, and
	/// 300 of 250 works out to 120 and is clamped to 100.
	/// </summary>
	public void UpdateGameCenterAchievements()
	{
		var gameCenter = SOLRALIOGameCenter.GetInstance();
		if (gameCenter != null)
		{
			var achievementInfoArray = GetAchievementsTable();
			if (achievementInfoArray != null)
			{
				// Entries with a target of 0 or no progress are skipped; this also keeps the
				// division from using a zero target.
				for(var i = 0; i < achievementInfoArray.Length; i++)
				{
					//Don't bother to report zero achievement progress
					if (achievementInfoArray[i] != null && achievementInfoArray[i].targetProgress > 0 && achievementInfoArray[i].currentProgress > 0)
						gameCenter.ReportAchievement(achievementInfoArray[i].achievementID, Mathf.Clamp(((achievementInfoArray[i].currentProgress) * 100f) / (achievementInfoArray[i].targetProgress), 0f, 100f));
				}
				
				// Called once after all reports rather than after each one.
				gameCenter.Serialize();
			}
		}
		
	}
	
	/// <summary>
	/// Replaces the kept ScoreManager with the one currently in the scene and moves it under this
	/// object, so it lives or dies along with this object.
	/// </summary>
	public void SaveScoreManager()
	{
		//Get rid of an old saved score manager if we still have one
		DestroySavedScoreManager();
		
		//Save reference to score manager
		savedScoreManager = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		if (savedScoreManager != null)
		{
			// Turning the object off and on again makes Unity run the component's OnDisable and
			// OnEnable.
			savedScoreManager.gameObject.SetActive(false);
			savedScoreManager.gameObject.SetActive(true);
			savedScoreManager.gameObject.name = "SavedScoreManager";
			// Reparents under this component's object. The kept object then goes wherever this
			// object goes.
			savedScoreManager.gameObject.transform.parent = gameObject.transform;
		}
	}
	
	/// <summary>
	/// Static, so it can be called without an instance. Nothing happens unless a ScoreManager is
	/// currently kept.
	/// </summary>
	public static void DestroySavedScoreManager()
	{
		if (savedScoreManager != null)
		{
			if(PlayerDataFunctions.instance != null)
			{
				Debug.Log("PLAYER DOES EXIST");
				// Moves the player data object back to the scene root before the reference is
				// dropped.
				PlayerDataFunctions.instance.gameObject.transform.parent = null;
			}
			// Only the static reference is cleared here; the ScoreManager's GameObject itself is
			// not destroyed by this method.
			savedScoreManager = null;
		}
	}
	
	/// <summary>
	/// Makes one new GameObject with a SOLRALIOCharacterInfo for each mask value except None and
	/// All. Each loads that character's saved state, and together they replace localCharInfo.
	/// </summary>
	private void CreateLocalCharacterInfo()
	{
		var charInfo = new List<SOLRALIOCharacterInfo>();
		foreach (SOLRALIOUpgradeStoreCharacterMask character in System.Enum.GetValues(typeof(SOLRALIOUpgradeStoreCharacterMask)))
		{
			// None and All are combined values rather than single characters, so they get no
			// object.
			switch(character)//only user characters count
			{
				case SOLRALIOUpgradeStoreCharacterMask.None:{
					break;
				}
				case SOLRALIOUpgradeStoreCharacterMask.All:{
					break;
				}
				default:{
					var tempObject = new GameObject();
					if (tempObject != null)
					{
						// Placed under this object's parent rather than under this object itself.
						tempObject.transform.parent = transform.parent;
						var component = tempObject.AddComponent(typeof(SOLRALIOCharacterInfo)) as SOLRALIOCharacterInfo;
						if (component != null)
						{
							// Loads the saved data for this one character mask into the new
							// component.
							component.Deserialize(character);
							charInfo.Add(component);
						}
					}
					break;
				}
			}
		}
		// Order follows the enum's value order, with None and All left out.
		localCharInfo = charInfo.ToArray();
	}
	
	/// <summary>
	/// Destroys the temporary objects and clears localCharInfo. It expects CreateLocalCharacterInfo
	/// to have run first, since it loops over that array.
	/// </summary>
	private void DestroyLocalCharacterInfo()
	{
		SOLRALIOCharacterInfo character = null;
		
		// Entries that are already null or destroyed are skipped by the check below.
		foreach (SOLRALIOCharacterInfo localCharacter in localCharInfo)
		{
			character = localCharacter;
		
			if (character != null)
			{
				Destroy(character.gameObject);
			}
		}
		// Clearing the array here means a later read of localCharInfo needs another
		// CreateLocalCharacterInfo call first.
		localCharInfo = null;
		
		// Unity's Destroy is deferred to the end of the frame, so the temporary objects can still
		// be found here alongside any other SOLRALIOCharacterInfo in the scene. Every one found
		// reloads its saved state, so they pick up changes made during the update.
		var characters = (SOLRALIOCharacterInfo[])FindObjectsOfType(typeof(SOLRALIOCharacterInfo));
		if (characters != null)
		{
			foreach (SOLRALIOCharacterInfo foundCharacter in characters)
			{
				character = foundCharacter as SOLRALIOCharacterInfo;
				if (character != null)
					character.Deserialize();
			}
		}
	}
	
	/// <summary>
	/// Returns true if any character loaded into localCharInfo owns the item, so it works only
	/// between the create and destroy calls.
	/// </summary>
	private bool HaveItem(string itemID)
	{
		foreach (SOLRALIOCharacterInfo character in localCharInfo)
		{
			if (character != null && character.HasItem(itemID))
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// True when the loaded character with this exact mask owns at least one Character-type item. A
	/// combined mask such as All matches no loaded character.
	/// </summary>
	private bool IsCharacterEnhanced(SOLRALIOUpgradeStoreCharacterMask mask)
	{
		foreach (SOLRALIOCharacterInfo character in localCharInfo)
		{
			if (character != null && character.characterMask == mask && character.HasItemOfType(SOLRALIOUpgradeStoreItemType.Character))
				return true;
		}
		return false;
	}
}
