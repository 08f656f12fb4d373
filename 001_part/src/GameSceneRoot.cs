/*
 * Holds the run's level order and difficulty as a static singleton. Awake publishes the instance
 * and seeds the last-level record with a non-boss "EndlessRunner". Start fills parallel arrays of
 * level names and boss flags from comma-separated GameDataManager constants. getNextLevelInfo
 * hands entries out in order and wraps, peekNextLevelInfo reads the same entry without advancing,
 * and the last entry handed out or set is kept for getLastLevelInfo. Both arrays are indexed by
 * nextLevelToLoad, so they must have the same length.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSceneRoot : MonoBehaviour
{
	[NonSerialized]
	public static GameSceneRoot instance;
	public string[] levelLoadSequenceNames;
	public bool[] levelBossSequenceStates;
		public int gameDifficultyLevel = 1;
	public int nextLevelToLoad;
		
		private LevelInfo currentLevelInfo;
		public int turtleTimes;
		
	public void Awake()
	{
		instance = this;
		currentLevelInfo = new LevelInfo();
		currentLevelInfo.levelName = "EndlessRunner"; //first
		currentLevelInfo.isBoss = false;
	}

	public void OnDestroy()
	{
		GameSceneRoot.instance = null;
	}

	public void Start()
	{
		String levelString = GameDataManager.Instance().stringConstants["LEVEL_LOAD_SEQUENCE"] as String;
		String bossLevelString = GameDataManager.Instance().stringConstants["BOSS_LEVEL_SEQUENCE"] as String;
		levelLoadSequenceNames = levelString.Split(","[0]);
		String[] bossLevelSplit = bossLevelString.Split(","[0]);
		levelBossSequenceStates = new bool[bossLevelSplit.Length];
		for(int i = 0; i< levelBossSequenceStates.Length;i++)
		{
			// A flag is true only for the exact, case-sensitive text TRUE; lowercase or padded
			// text gives false.
			levelBossSequenceStates[i] = string.Equals(bossLevelSplit[i], "TRUE");
		}
		ChallengeManager.Instance().ResetSingleRunChallenges();		
		ChallengeManager.Instance().StartTrackingChallenges();		
		if(levelLoadSequenceNames.Length != levelBossSequenceStates.Length)
		{
			Debug.LogError("HEY! The level name series and the level is boss series don't match! What gives!");
		}
	}

	public void incGameDifficulty()
	{
		gameDifficultyLevel++;
		// Clamps at the configured maximum, so repeated calls stop raising the level there.
		if(gameDifficultyLevel > GameDataManager.Instance().integerConstants["MAX_GAME_DIFFICULTY_LEVEL"])
			gameDifficultyLevel = GameDataManager.Instance().integerConstants["MAX_GAME_DIFFICULTY_LEVEL"];
	}

	public LevelInfo getNextLevelInfo()
	{
		currentLevelInfo = new LevelInfo();
		currentLevelInfo.levelName = this.levelLoadSequenceNames[this.nextLevelToLoad];
		currentLevelInfo.isBoss = this.levelBossSequenceStates[this.nextLevelToLoad];
		// Example: with three names and nextLevelToLoad 2, entry 2 is returned and the index goes
		// to 3, which wraps to 0.
		this.nextLevelToLoad += 1;
		if(this.nextLevelToLoad >= this.levelLoadSequenceNames.Length)
		{
			this.nextLevelToLoad = 0;//Start back at the beginning
		}
		return currentLevelInfo;
	}
	public LevelInfo peekNextLevelInfo()
	{
		LevelInfo temp = new LevelInfo();
		temp.levelName = this.levelLoadSequenceNames[this.nextLevelToLoad];
		temp.isBoss = this.levelBossSequenceStates[this.nextLevelToLoad];
		return temp;
	}

	public LevelInfo getLastLevelInfo()
	{
		return currentLevelInfo;
	}

	public void setLastLevelInfo(LevelInfo levelInfo)
	{
		this.currentLevelInfo = levelInfo;
	}
		
	public void Main () {
		
	}
}
