/*
 * Gathers gameplay statistics for the current run and stage in static fields and forwards them,
 * mostly bucketed, to the BriveRia instance that Start creates. ResetRunAnalytics zeroes the run
 * counters and records the starting coin balance. Game code then raises counters through the
 * Record and New methods. sendEndOfStageAnalytics reports the stage counters and clears them, and
 * SendPostGameData closes the run by updating saved totals, binning values and calling the Log
 * methods. Every Log method sends nothing while _analytics is null, and many reuse the cached
 * BinRunCount, so what they send depends on which method last refreshed it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gameplay code writes into static fields without needing a reference, while the single component
/// instance, kept across scene loads, owns the sender and the binned values.
/// </summary>
public class Analytics: MonoBehaviour
{
	/// <summary>
	/// Sent with most events as the character label.
	/// </summary>
	static public string TurtleName;
	static public int TurtleID = 1;
	/// <summary>
	/// Loaded by Init from saved data; every run bucket is derived from it with a bucket size of
	/// 10.
	/// </summary>
	static public int RunCount;
	static public bool TurtleTimeComplete;
	static public int TurtleTimePerformance;

	static public int TurtleTimeCoinsEarned;
	/// <summary>
	/// Default cause sent by LogDeathCause; ResetRunAnalytics restores it at each run start, so a
	/// run whose cause is never changed reports this value.
	/// </summary>
	static public string DeathCause = "death_by_scoutpod";
	
	/// <summary>
	/// Raw distance of the current run; SendPostGameData adds it to TotalDistanceRun and bins it in
	/// steps of 100.
	/// </summary>
	static public int Distance ;
	/// <summary>
	/// Lifetime totals loaded by Init from saved data, then added to and saved again by
	/// SendPostGameData.
	/// </summary>
	static public int TotalDistanceRun;
	static public int TotalCoinsEarned;
	/// <summary>
	/// Null until InitGadgetsUsed or InitPizzaPrizes builds them in Start or ResetRunAnalytics;
	/// each then holds a fixed key set with zero counts.
	/// </summary>
	static public Dictionary<string, int> gadgetsUsed;
	static public Dictionary<string, int> pizzaPrizes;
	
	/// <summary>
	/// Saved coin balance read at run start; SendPostGameData subtracts it from the balance at run
	/// end to get CoinsEarnedOnRun.
	/// </summary>
	static public int CoinsAtStart;
	static public int CoinsEarnedBoss;
	static public int CoinsEarnedEnemies;
	static public int CoinsEarnedPizzaWheel;
	static public int CoinsEarnedOnRun;

	static public int EnemiesKilled;
	static public int EnemiesMissed;
	static public int EnterBossFight;
	static public int BossFightsWon;
	static public int BossFightsLost;
	static public int PizzaEarnedDuringRun;
	
	static public BriveRia _analytics;	//the Analytics component holds the BriveRia instance that actually sends analytics data
	
	static private Analytics the_instance;	//singleton instance
	/// <summary>
	/// Bucket indexes computed by BinData. BinRunCount is refreshed by several Log methods and read
	/// unchanged by others, such as LogRunDistance and LogCoinsEarnedBoss.
	/// </summary>
	private int BinRunCount;
	private int BinRunDistance;
	private int BinCoins;
	private int BinTotalDistance;
	private int BinTotalCoins;
	/// <summary>
	/// Keys under which the lifetime totals are stored; Init reads them and SendPostGameData writes
	/// them, so both sides must use the same string.
	/// </summary>
	private string TOTAL_DISTANCE_STR = "TOTAL_DISTANCE";		//Save data strings
	private string TOTAL_COINS_EARNED_STR = "TOTAL_COINS_EARNED";
	
	/// <summary>
	/// Highest bucket index BinData can return; any input at or above bucketSize times this value
	/// lands in it.
	/// </summary>
	private int NUM_BUCKETS = 255;
	private int RUN_COUNT_BUCKET_SIZE = 10; 	//what number of run count each bucket should represent
	private int RUN_DISTANCE_BUCKET_SIZE = 100; //what number of run distance each bucket should represent
	private int COINS_BUCKET_SIZE = 100000; 		//what number of coins collected each bucket should represent
	private int TOTAL_DISTANCE_BUCKET_SIZE = 10000; 		//what total number of distance each bucket should represent
	private int TOTAL_COINS_BUCKET_SIZE = 1000; 		//what total number of coins collected each bucket should represent
	
	/// <summary>
	/// Per-stage counters filled during play and reported by sendEndOfStageAnalytics;
	/// clearAllStageData resets every one of them.
	/// </summary>
	static public string lastStageName = string.Empty;
	static public int stageCoins = 0;	
	static public int energySpawned = 0;
	static public int energyPickedUp = 0;
	static public int pizzaSpawned = 0;
	static public int pizzaPickedUp = 0;
	static public int mutagenSpawned = 0;
	static public int mutagenPickedUp = 0; 
	/// <summary>
	/// Keyed by type name after incDictionaryOrAddEntry trims any suffix starting at "["; a type
	/// only appears once it has been counted.
	/// </summary>
	static public Dictionary<string, int> enemiesSpawnedByType = new Dictionary<string, int>();
	static public Dictionary<string, int> enemiesBlastedByType = new Dictionary<string, int>();
	static public Dictionary<string, int> enemiesHitPlayerByType = new Dictionary<string, int>();
	static public bool enteredTTDuringStage = false;
	static public int coinsEarnedDuringTurtleTime = 0;

	static public Dictionary<string, int> rampsSpawnedByType = new Dictionary<string, int>();
	static public Dictionary<string, int> rampsJumpedByType = new Dictionary<string, int>();
	static public Dictionary<string, int> obstaclesSpawnedByType = new Dictionary<string, int>();
	static public Dictionary<string, int> obstaclesBlastedByType = new Dictionary<string, int>();
	static public Dictionary<string, int> obstaclesHitPlayerByType = new Dictionary<string, int>();
		
	static public int playerDiedByFalling = 0;
	static public int playerDiedByOutOfEnergy = 0;
	static public int playerDiedByCrashing = 0;


	static public string bossStartedDuringLevel;
	/// <summary>
	/// These add the amount passed to the boss methods per attack type, not a count of one per
	/// event.
	/// </summary>
	static public Dictionary<string, int> bossHitPlayerByAttackType = new Dictionary<string, int>();
	static public Dictionary<string, int> bossMissedPlayerByAttackType = new Dictionary<string, int>();
	static public Dictionary<string, int> bossDamagedByAttackType = new Dictionary<string, int>();
	
	/// <summary>
	/// Reported only when above zero, so zero means the fight did not end that way in this stage.
	/// </summary>
	static public int bossFightWonSeconds = 0;
	static public int bossFightLostSeconds = 0;
	
	/// <summary>
	/// Returns the instance cached by Awake, or else searches the loaded scenes for one. The result
	/// is null when no Analytics component exists, and callers such as ResetRunAnalytics then throw
	/// on the member call.
	/// </summary>
	public static Analytics GetInstance()
	{
		if (the_instance == null)
		{
			the_instance = (Analytics) Object.FindObjectOfType(typeof (Analytics));  
		}
		return the_instance;
	}
	
	/// <summary>
	/// Called when a run is started.
	/// </summary>
	public static void ResetRunAnalytics()
	{
		// Read before the counters are zeroed, so LogCoinsAtStart, called next, can report it.
		CoinsAtStart = SaveDataManager.Instance.GetSavedInt("Coins");
		
		Analytics.GetInstance().LogCoinsAtStart();
		
		
		TurtleTimeCoinsEarned = 0;
		CoinsEarnedBoss = 0;
		CoinsEarnedEnemies = 0;
		CoinsEarnedPizzaWheel = 0;
		CoinsEarnedOnRun = 0;

		EnemiesKilled = 0;
		EnemiesMissed = 0;
		EnterBossFight = 0;
		BossFightsWon = 0;
		BossFightsLost = 0;
		PizzaEarnedDuringRun = 0;

// Maybe default death is by Scoutpod unless otherwise noted.
		DeathCause = "death_by_scoutpod";

		// Replaces the dictionaries with new zeroed ones, so counts from the previous run are
		// dropped, not carried over.
		Analytics.GetInstance().InitGadgetsUsed();
		Analytics.GetInstance().InitPizzaPrizes();
				
		// Also wipes any stage counters left over when the last stage was never reported.
		clearAllStageData();
	}
		
	/// <summary>
	/// Counts only names already present from InitGadgetsUsed; an unknown name or a dictionary not
	/// yet built is ignored. Example: "GADGET_SHIELD" used twice gives a count of 2.
	/// </summary>
	static public void RecordGadgetUsed(string name)
	{
		if (gadgetsUsed != null)
		{
			if (gadgetsUsed.ContainsKey(name))
			{	
				gadgetsUsed[name] = gadgetsUsed[name] + 1; 
			}
		}	
	}
	
	/// <summary>
	/// Counts only keys set by InitPizzaPrizes and ignores other names; pizzaPrizes has to be built
	/// first.
	/// </summary>
	static public void RecordPizzaPrize(string name)
	{
		if (pizzaPrizes.ContainsKey(name))
		{	
			pizzaPrizes[name]++; 
		}
	}
	
	/// <summary>
	/// Kept across scene loads and registered as the instance GetInstance returns, so static
	/// callers reach this component from any scene.
	/// </summary>
	public void Awake()
	{	
		GameObject.DontDestroyOnLoad(gameObject);
		
		the_instance = this;	
	}
	
	/// <summary>
	/// Loads lifetime totals and run count from saved data and zeroes the saved session death
	/// count. It must run before the first SendPostGameData, or the totals start at zero and the
	/// sums written back replace the saved ones.
	/// </summary>
	public void Init()
	{
		TotalDistanceRun = SaveDataManager.Instance.GetSavedInt(TOTAL_DISTANCE_STR);
		TotalCoinsEarned = SaveDataManager.Instance.GetSavedInt(TOTAL_COINS_EARNED_STR);
		RunCount = SaveDataManager.Instance.GetSavedInt("Run Count");	
		
		Debug.Log("Run Count = "+RunCount+" in  Analytics Start() ");

		SaveDataManager.Instance.SetSavedInt("PLAYER_SESSION_DEATHS", 0);
	}
	
	public void Start () 
	{
		if (RezPicker.Instance.UsingNabi == false)
		{
		}
		
		// Creates the sender that every Log method checks; until Start has run, every logging call
		// returns without sending.
		_analytics = new BriveRia();
		
		if(_analytics == null) {
			return;
		}
		
		Debug.Log(" offline = "+_analytics.IsOffline);
		
		
		// Builds the dictionaries here too, so Record calls made before the first run start find
		// their keys.
		InitGadgetsUsed();
		InitPizzaPrizes();
	}
	
	
	public void OnApplicationPause(bool pause)
    {
		if (RezPicker.Instance.UsingNabi == false && !pause)
		{

		}
	}
	
	public void InitGadgetsUsed()
	{	
		gadgetsUsed = new Dictionary<string, int>();
		gadgetsUsed["GADGET_LASER"] = 0;
		gadgetsUsed["GADGET_SHIELD"] = 0;
		gadgetsUsed["GADGET_PIZZACATCHER"] = 0;
		gadgetsUsed["GADGET_HEADSTART"] = 0;
		gadgetsUsed["GADGET_COINMULTIPLIER"] = 0;
		gadgetsUsed["GADGET_TURTLESAVER"] = 0;
	}
	
	public void InitPizzaPrizes()
	{	
		pizzaPrizes = new Dictionary<string, int>();
		pizzaPrizes["COIN_PRIZE"]=0;
		pizzaPrizes["FREE_SPIN"]=0;
		pizzaPrizes["ESCAPE"]=0;
		pizzaPrizes["GADGET_LASER"]=0;
		pizzaPrizes["GADGET_SHIELD"]=0;
		pizzaPrizes["GADGET_PIZZACATCHER"]=0;
		pizzaPrizes["GADGET_HEADSTART"]=0;
		pizzaPrizes["GADGET_COINMULTIPLIER"]=0;
		pizzaPrizes["GADGET_TURTLESAVER"]=0;
	}
	
	/// <summary>
	/// Maps an input onto a bucket index by dividing by bucketSize and truncating, with everything
	/// at or above bucketSize * NUM_BUCKETS put in bucket NUM_BUCKETS. Example with bucketSize 100:
	/// 2345 gives 23.45, cast to 23; 25500 and 30000 both give 255.
	/// </summary>
	public int BinData(int input, int bucketSize)
	{
		int max = bucketSize*NUM_BUCKETS;
		float actualBin;
		float floatBinSize = bucketSize;
		int returnBin;
		//Figure out how much to bin each data point by
		actualBin = input/floatBinSize;
		// Checked after the division so an input at or above max overrides the quotient; with
		// bucketSize 100, max is 25500.
		if (input >= max)
		{
			actualBin = NUM_BUCKETS; 			//If the input is over the max value, lump it into the final bucket
		}
		// The cast truncates toward zero, so a negative input such as -50 with bucketSize 100
		// gives 0.
		returnBin = (int) actualBin; // cast as int
		return returnBin;
	}
	
	
	/// <summary>
	/// Run-end report. It derives coins earned from the saved balance, adds this run's coins and
	/// Distance to the saved lifetime totals, computes the bucket indexes and sends every per-run
	/// metric. Each call adds to the saved totals again, so calling it twice for one run counts
	/// that run twice.
	/// </summary>
	public void SendPostGameData()
	{
		//This should get called after changing any run-specific variable that we need, but before resetting those variables for the next run
		
		int coin = SaveDataManager.Instance.GetSavedInt("Coins");
		
		// Net change in the saved balance, which is negative when coins were spent during the run.
		// Example: 1200 at start and 1500 now gives 300.
		CoinsEarnedOnRun = coin - CoinsAtStart;
		
		Debug.Log("Coins earned on run = "+CoinsEarnedOnRun);
		
		Debug.Log("Coins collected  = "+SaveDataManager.Instance.GetSavedInt("CoinsCollected"));
		
		//update and save total coins earned
		TotalCoinsEarned += CoinsEarnedOnRun;
		SaveDataManager.Instance.SetSavedInt(TOTAL_COINS_EARNED_STR, TotalCoinsEarned);

		//update and save total distance run
		TotalDistanceRun += Distance;
		SaveDataManager.Instance.SetSavedInt(TOTAL_DISTANCE_STR, TotalDistanceRun);

		//bin the data before sending it off
		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		Debug.LogError("In SendPostGameData Distance = "+Distance);
		BinRunDistance = BinData(Distance, RUN_DISTANCE_BUCKET_SIZE);
		BinCoins = BinData(coin, COINS_BUCKET_SIZE);
		BinTotalDistance = BinData(TotalDistanceRun, TOTAL_DISTANCE_BUCKET_SIZE);
		BinTotalCoins = BinData(TotalCoinsEarned, TOTAL_COINS_BUCKET_SIZE);
		
		Debug.Log(" Run Count = "+RunCount+", BinRun Count  = "+BinRunCount);
		
		
		//Log the data
		LogRunDistance(Distance);		//number of runs at this distance
		LogCharacterRuns(RunCount);
		LogRunDistanceByRunNum(Distance);	//distance for run # n
		
		
		Debug.Log(" TurtleTime flag = "+TurtleTimeComplete);
		
		// Sent only when the flag was set during the run; the flag is cleared afterwards so the
		// next run does not send it again.
		if (TurtleTimeComplete)
		{
			LogTurtleTime();

			LogTurtleTimeByRun();
			// Passes the binned distance, not the raw one.
			LogTurtleTimeByDistance(BinRunDistance);
			TurtleTimeComplete = false;
		}
		
		LogCoinsEarnedByDist(CoinsEarnedOnRun, BinRunDistance);
		
		// Skipped when no pizza was earned, so a zero value is never sent.
		if (PizzaEarnedDuringRun > 0)
		{
			LogPizzaEarnedByDist(PizzaEarnedDuringRun, BinRunDistance);
		}
		
		LogCoinsByRuns(CoinsEarnedOnRun);
		LogCoinsByCharacter(CoinsEarnedOnRun);
		LogEconomyEarnsCoins(SaveDataManager.Instance.GetSavedInt("CoinsCollected"));
		LogHitCounts();
		LogDeathCause();
		LogEnemiesKilled("enemies_killed");
		LogEnemiesMissed("enemies_missed");
		LogEnterBossFight();
		LogBossFightsWon();
		LogBossFightsLost();
		LogCoinsEarnedBoss();
		LogCoinsEarnedEnemies();
		LogCoinsEarnedTurtleTime();
		LogCoinsEarnedPizzaWheel();
		LogGadgetUsed();
	}
	
	/// <summary>
	/// Forwards the value with the cached BinRunCount and TurtleName; the bucket is current when
	/// called from SendPostGameData, which sets it first.
	/// </summary>
	public void LogRunDistance(int dist)
	{
		if(_analytics == null) return;

		_analytics.LogRunDistance(dist, BinRunCount, TurtleName);
	}
	
	public void LogCharacterRuns(int runcount)
	{
		if(_analytics == null) return;

		_analytics.LogCharacterRuns(runcount, BinRunCount, TurtleName);
	}
	
	public void LogTurtleTime()
	{
		if(_analytics == null) return;

		Debug.Log("  Log Turtle Time By Character:   char is "+TurtleName+", Performance is "+TurtleTimePerformance);

		_analytics.LogTurtleTime(TurtleTimePerformance, TurtleName);
	}
	
	public void LogTurtleTimeByRun()
	{
		if(_analytics == null) return;

		_analytics.LogTurtleTimeByRun(TurtleTimeCoinsEarned, BinRunCount, TurtleName);
	}
	
	public void LogTurtleTimeByDistance(int dist)
	{
		if(_analytics == null) return;
		
		_analytics.LogTurtleTimeByDistance(TurtleTimeCoinsEarned, dist, TurtleName);
	}
	
	/// <summary>
	/// Recomputes BinRunCount from RunCount first, so the bucket is current even when called
	/// outside SendPostGameData.
	/// </summary>
	public void LogTurtleTime1ByRun(int coins_earned)
	{
		if(_analytics == null) return;
		
		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		_analytics.LogTurtleTime1ByRun(coins_earned, BinRunCount, TurtleName);
	}
	
	public void LogTurtleTime2ByRun(int coins_earned)
	{
		if(_analytics == null) return;
		
		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		_analytics.LogTurtleTime2ByRun(coins_earned, BinRunCount, TurtleName);
	}
	
	public void LogTurtleTime3ByRun(int coins_earned)
	{
		if(_analytics == null) return;
		
		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		_analytics.LogTurtleTime3ByRun(coins_earned, BinRunCount, TurtleName);
	}
	
	public void LogRunDistanceByRunNum(int dist)
	{
		if(_analytics == null) return;

		_analytics.LogRunDistanceByRunNum(dist, BinRunCount, TurtleName);
	}
	
	public void LogCoinsEarnedByDist(int coin, int dist)
	{
		if(_analytics == null) return;

		_analytics.LogCoinsEarnedByDist(coin, dist, TurtleName);
	}
	
	public void LogPizzaEarnedByDist(int pizza, int dist)
	{
		if(_analytics == null) return;
		
		Debug.Log("  Log Pizza By Dist:  pizza = "+pizza);
		
		_analytics.LogPizzaEarnedByDist(pizza, dist, TurtleName);
	}
	
	public void LogCoinsByRuns(int coin)
	{
		if(_analytics == null) return;

		_analytics.LogCoinsByRuns(coin, BinRunCount, TurtleName);
	}
	
	public void LogCoinsByCharacter(int coin)
	{
		if(_analytics == null) return;

		_analytics.LogCoinsByCharacter(coin, BinRunCount, TurtleName);
	}
	
	public void LogPowerupsByRun(string category, string name, int buyPrice)
	{
		if(_analytics == null) return;

		Debug.Log("  Log PowerupsBy Run: cat= "+category+"  name = "+name+"  price = "+buyPrice);

		_analytics.LogPowerupsByRun(category, name, buyPrice, BinRunCount);
	}
	
	/// <summary>
	/// Bins the in-memory lifetime distance at call time with a bucket size of 10000.
	/// </summary>
	public void LogPowerupsByTotalDistance(string category, string name, int buyPrice)
	{
		if(_analytics == null) return;

		BinTotalDistance = BinData(TotalDistanceRun, TOTAL_DISTANCE_BUCKET_SIZE);

		_analytics.LogPowerupsByDistance(category, name, buyPrice, BinTotalDistance);
	}
	
	public void LogPowerupsByTurtleLevel(string category, string name, int buyPrice, int turtleLevel)
	{
		if(_analytics == null) return;

		BinTotalDistance = BinData(TotalDistanceRun, TOTAL_DISTANCE_BUCKET_SIZE);

		_analytics.LogPowerupsByTurtleLevel(category, name, buyPrice, turtleLevel);
	}
	

	
	public void LogIAPByRun(string name, int buyPrice, string packageType)
	{
		if(_analytics == null) return;

		Debug.Log("LogIAPByRun called, name = "+name+", buyPrice = "+buyPrice+", packageType = "+packageType);

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		_analytics.LogIAPByRun(name, buyPrice, BinRunCount, packageType);
	}
	
	public void LogIAPByDistance(string name, int buyPrice, string packageType)
	{
		if(_analytics == null) return;

		Debug.Log("LogIAPByDistance called, name = "+name+", buyPrice = "+buyPrice+", packageType = "+packageType);

		// Reads the saved total directly rather than TotalDistanceRun; SendPostGameData keeps the
		// two equal after each run.
		BinTotalDistance = BinData(SaveDataManager.Instance.GetSavedInt(TOTAL_DISTANCE_STR), TOTAL_DISTANCE_BUCKET_SIZE);
		_analytics.LogIAPByDistance(name, buyPrice, BinTotalDistance, packageType);		
	}
	
	public void LogIAPByCoins(string name, int buyPrice, string packageType)
	{
		if(_analytics == null) return;

		Debug.Log("LogIAPByCoins called, name = "+name+", buyPrice = "+buyPrice+", packageType = "+packageType);

		BinTotalCoins = BinData(TotalCoinsEarned, TOTAL_COINS_BUCKET_SIZE);
		_analytics.LogIAPByCoin(name, buyPrice, BinTotalCoins, packageType);
	}
	
	public void LogIAPFirst(string name, int buyPrice, int turtleLevel, string packageType)
	{
		if(_analytics == null) return;

		Debug.Log("LogIAPFirst called, name = "+name+", buyPrice = "+buyPrice+", turtleLevel = "+turtleLevel+", packageType = "+packageType);

		_analytics.LogIAPFirst(name, buyPrice, packageType, turtleLevel);
	}
	
	public void LogEconomyEarnsCoins(int coin)
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		_analytics.LogEconomyEarnsCoins(coin, BinRunCount);
	}

	public void LogEconomyBuysCoins(int coin)
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		_analytics.LogEconomyBuysCoins(coin, BinRunCount);
	}
	
	public void LogEconomySpendsCoinsUpgrade(int coin)
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		// The amount is negated before sending, so 500 coins spent go out as -500.
		_analytics.LogEconomySpendsCoinsUpgrade(-coin, BinRunCount);
	}
		
	public void LogHitCounts()
	{
		if(_analytics == null) {
			return;
		}		
	}
	
	public void LogDeathCause()
	{
		if(_analytics == null) return;

		_analytics.LogDeathCause(DeathCause, Distance, BinRunCount, TurtleName);
	}
	
	public void LogEnemiesKilled(string name)
	{
		if(_analytics == null) return;

		_analytics.LogEnemiesKilled(name, EnemiesKilled, BinRunCount, TurtleName);
	}
	
	public void LogEnemiesMissed(string name)
	{
		if(_analytics == null) return;

		_analytics.LogEnemiesMissed(name, EnemiesMissed, BinRunCount, TurtleName);
	}
	
	/// <summary>
	/// Recomputes BinRunCount, then sends only when at least one boss fight was entered this run;
	/// LogBossFightsWon and LogBossFightsLost follow the same pattern.
	/// </summary>
	public void LogEnterBossFight()
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		if (EnterBossFight > 0)
		{
			_analytics.LogEnterBossFight(EnterBossFight, Distance, BinRunCount, TurtleName);
		}
	}
	
	public void LogBossFightsWon()
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		if (BossFightsWon > 0)
		{
			_analytics.LogBossFightsWon(BossFightsWon, Distance, BinRunCount, TurtleName);
		}
	}
	
	public void LogBossFightsLost()
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
	
		if (BossFightsLost > 0)
		{
			_analytics.LogBossFightsLost(BossFightsLost, Distance, BinRunCount, TurtleName);
		}

	}
	/// <summary>
	/// Piecewise bucketing that keeps full resolution for small values and coarser steps for larger
	/// ones: 0 to 100 map to themselves, 101 to 350 step by 5, 351 to 1600 by 25, 1601 to 4300 by
	/// 50, and anything larger goes to 255. Examples: 200 gives 120, 1000 gives 176, 3000 gives
	/// 228. The ranges join without gaps, since 350 gives 150, 1600 gives 200 and 4300 gives 254.
	/// Negative inputs are returned unchanged.
	/// </summary>
	public int BinData2(int input)
	{
		int returnBin;
		if(input <= 100)
		{
			returnBin = input;
		}
		else if(input > 100 && input <=350)
		{
			returnBin = 100 + (input - 100) /5;
		}
		else if (input > 350 && input <=1600)
		{
			returnBin = 150+ (input - 350)/25;
		}
		else if (input > 1600 && input <=4300)
		{
			returnBin = 200+ (input - 1600)/50;
		}
		else
		{
			returnBin = 255;
		}
		
		return returnBin;
		
	}
	
	public void LogCoinsAtStart()
	{
		if(_analytics == null) return;

		int binCoinsAtStart = BinData2(RunCount);

		_analytics.LogCoinsAtStart(CoinsAtStart, binCoinsAtStart, TurtleName);
	}
	
	/// <summary>
	/// These coin source methods send their counters with the BinRunCount left by the last binning,
	/// which SendPostGameData refreshes before calling them.
	/// </summary>
	public void LogCoinsEarnedBoss()
	{
		if(_analytics == null) return;

		_analytics.LogCoinsEearnedBoss(CoinsEarnedBoss, BinRunCount, TurtleName);
	}
	
	public void LogCoinsEarnedEnemies()
	{
		if(_analytics == null) return;

		_analytics.LogCoinsEarnedEnemies(CoinsEarnedEnemies, BinRunCount, TurtleName);
	}
	
	public void LogCoinsEarnedTurtleTime()
	{
		if(_analytics == null) return;

		_analytics.LogCoinsEarnedTurtleTime(TurtleTimeCoinsEarned, BinRunCount, TurtleName);
	}
	
	public void LogCoinsEarnedPizzaWheel()
	{
		if(_analytics == null) return;
		
		Debug.Log("CoinsEarnedPizzaWheel = "+CoinsEarnedPizzaWheel+", BinRunCount = "+BinRunCount+", TurtleName = "+TurtleName);
		
		_analytics.LogCoinsEarnedPizzaWheel(CoinsEarnedPizzaWheel, BinRunCount, TurtleName);
	}
	
	public void LogPizzaPrizes()
	{
		if(_analytics == null) return;

		// Sends one event per prize key, including prizes never won, whose count is zero.
		foreach (KeyValuePair<string, int> entry in pizzaPrizes)
		{
			_analytics.LogPizzaPrize(entry.Key, entry.Value);
		}	
	}
	
	public void LogGadgetUsed()
	{
		if(_analytics == null) return;

		// Sends one event per gadget key, zero counts included; gadgetsUsed must already be built,
		// as Start and ResetRunAnalytics do.
		foreach (KeyValuePair<string, int> entry in gadgetsUsed)
		{
			_analytics.LogGadgetUsed(entry.Key, entry.Value, BinRunCount);
		}	
	}
	
	/// <summary>
	/// The button methods use the cached BinRunCount without recomputing it, so it reflects the
	/// last binning done.
	/// </summary>
	public void LogUserClickedGoToStoreButton()
	{
		if(_analytics == null) return;

		_analytics.LogUserClickedGoToStoreButton(Distance, BinRunCount);
	}
	
	public void LogUserClickedGoHomeButton()
	{
		if(_analytics == null) return;

		_analytics.LogUserClickedGoHomeButton(Distance, BinRunCount);
	}
	
	public void LogUserClickedRunAgainButton()
	{
		if(_analytics == null) return;

		_analytics.LogUserClickedRunAgainButton(BinRunCount);
	}
	
	public void LogUserClickedGameCenterButtonOnResults()
	{
		if(_analytics == null) return;

		_analytics.LogUserClickedGameCenterButtonOnResults(BinRunCount);
	}
	
	/// <summary>
	/// Recomputes BinRunCount first so the bucket matches the current RunCount rather than the last
	/// cached value.
	/// </summary>
	public void LogUserContinued(int mutagenPaid)
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		_analytics.LogUserContinued(mutagenPaid, Distance, BinRunCount);
	}
	
	public void LogUserDidntContinue(int mutagenNotPaid)
	{
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		_analytics.LogUserDidntContinue(mutagenNotPaid, Distance, BinRunCount);
	}
	
	public void LogChallengeCompleted(string challengeCategory, string challengeName, int completionLevel)
	{
		// The debug line is written before the null check, so it appears even when no sender
		// exists.
		Debug.Log("LogChallengeCompleted called, challengeCategory = "+challengeCategory+", challengeName = "+challengeName+", completionLevel = "+completionLevel);
		
		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		_analytics.LogChallengeCompleted(challengeCategory, TurtleName, challengeName, BinRunCount, completionLevel);
	}
	
	public void LogChallengeStarted(string challengeCategory, string challengeName, int completionLevel)
	{
		Debug.Log("LogChallengeStarted called, challengeCategory = "+challengeCategory+", challengeName = "+challengeName+", completionLevel = "+completionLevel);

		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		_analytics.LogChallengeStarted(challengeCategory, TurtleName, challengeName, BinRunCount, completionLevel);
	}
	
	/// <summary>
	/// Reports the stage just finished, then clears the stage counters. The two flags pick one of
	/// four branches: rooftop stage, surface stage, and a boss stage in each setting; every branch
	/// ends with clearAllStageData. When _analytics is null the method returns before that, so the
	/// counters stay until ResetRunAnalytics clears them.
	/// </summary>
	public void sendEndOfStageAnalytics(bool wasRooftops, bool wasBoss, bool wonLevel)
	{
		Debug.Log("sendEndOfStageAnalytics called, wasRooftops = "+wasRooftops+", wasBoss = "+wasBoss+", wonLevel = "+wonLevel+", lastStageName = "+lastStageName);

		if(_analytics == null) return;

		BinRunCount = BinData(RunCount, RUN_COUNT_BUCKET_SIZE);
		
		// Every stage report starts with a stage start event, whether or not the stage was won.
		_analytics.LogStageStart(lastStageName, BinRunCount);
		
		if (wonLevel)
		{
			_analytics.LogStageWin(lastStageName, stageCoins, BinRunCount);
		}
		
		// Rooftop stages send enemies under the fixed category "EnemyRooftop". They skip ramps,
		// premium pickups, obstacles blasted and crash deaths, which only the surface branch
		// sends.
		if (wasRooftops && !wasBoss)
		{
			_analytics.LogEnergySpawn(lastStageName, energySpawned, BinRunCount);
			_analytics.LogEnergyPickup(lastStageName, energyPickedUp, BinRunCount);
			
			_analytics.LogPizzaSpawn(lastStageName, pizzaSpawned, BinRunCount);
			_analytics.LogPizzaPickup(lastStageName, pizzaPickedUp, BinRunCount);
			
			foreach (string s in enemiesSpawnedByType.Keys)
			{
				_analytics.LogEnemySpawn("EnemyRooftop", s, enemiesSpawnedByType[s], BinRunCount);
			}
			
			foreach (string s in enemiesBlastedByType.Keys)
			{
				_analytics.LogEnemyBlast("EnemyRooftop", s, enemiesBlastedByType[s], BinRunCount);
			}
			
			foreach (string s in enemiesHitPlayerByType.Keys)
			{
				_analytics.LogEnemyHit("EnemyRooftop", s, enemiesHitPlayerByType[s], BinRunCount);
			}
			
			foreach (string s in obstaclesSpawnedByType.Keys)
			{
				_analytics.LogObstacleSpawned(lastStageName, s, obstaclesSpawnedByType[s], BinRunCount);
			}
			
			foreach (string s in obstaclesHitPlayerByType.Keys)
			{
				_analytics.LogObstacleHit(lastStageName, s, obstaclesHitPlayerByType[s], BinRunCount);
			}
			
			if (playerDiedByFalling > 0)
			{
				_analytics.LogDeathByFalling(lastStageName, playerDiedByFalling, BinRunCount);
			}
			
			if (playerDiedByOutOfEnergy > 0)
			{
				_analytics.LogDeathByScoutPod(lastStageName, playerDiedByOutOfEnergy, BinRunCount);
			}
			
			// These stage events go out only when it was entered during this stage, together with
			// the coins earned during it.
			if (enteredTTDuringStage)
			{
				_analytics.LogStageTT(lastStageName, BinRunCount);
				_analytics.LogStageTTWin(lastStageName, coinsEarnedDuringTurtleTime, BinRunCount);
			}
			
			//Remember to reset all analytics objects here!
			clearAllStageData();
		}
		else if (!wasRooftops && !wasBoss)
		{
			// Surface stages send every stage counter, with enemies under the category
			// "EnemySurface".
			foreach (string s in rampsSpawnedByType.Keys)
			{
				_analytics.LogRampsSpawned(lastStageName, s, rampsSpawnedByType[s], BinRunCount);
			}
			
			foreach (string s in rampsJumpedByType.Keys)
			{
				_analytics.LogRampsJumped(lastStageName, s, rampsJumpedByType[s], BinRunCount);
			}
			
			foreach (string s in obstaclesSpawnedByType.Keys)
			{
				_analytics.LogObstacleSpawned(lastStageName, s, obstaclesSpawnedByType[s], BinRunCount);
			}
			
			foreach (string s in obstaclesBlastedByType.Keys)
			{
				_analytics.LogObstacleBlasted(lastStageName, s, obstaclesBlastedByType[s], BinRunCount);
			}
			
			foreach (string s in obstaclesHitPlayerByType.Keys)
			{
				_analytics.LogObstacleHit(lastStageName, s, obstaclesHitPlayerByType[s], BinRunCount);
			}
			// Energy, pizza and premium counts are sent even when zero, unlike the death counts
			// below, which go out only when positive.
			_analytics.LogEnergySpawn(lastStageName, energySpawned, BinRunCount);
			_analytics.LogEnergyPickup(lastStageName, energyPickedUp, BinRunCount);
			
			_analytics.LogPizzaSpawn(lastStageName, pizzaSpawned, BinRunCount);
			_analytics.LogPizzaPickup(lastStageName, pizzaPickedUp, BinRunCount);
			
			_analytics.LogPremiumSpawn(lastStageName, mutagenSpawned, BinRunCount);
			_analytics.LogPremiumPickup(lastStageName, mutagenPickedUp, BinRunCount);

			if (playerDiedByFalling > 0)
			{
				_analytics.LogDeathByFalling(lastStageName, playerDiedByFalling, BinRunCount);
			}
			
			if (playerDiedByOutOfEnergy > 0)
			{
				_analytics.LogDeathByScoutPod(lastStageName, playerDiedByOutOfEnergy, BinRunCount);
			}

			if (playerDiedByCrashing > 0)
			{
				_analytics.LogDeathByCrash(lastStageName, playerDiedByCrashing, BinRunCount);
			}
			
			foreach (string s in enemiesSpawnedByType.Keys)
			{
				_analytics.LogEnemySpawn("EnemySurface", s, enemiesSpawnedByType[s], BinRunCount);
			}
			
			foreach (string s in enemiesBlastedByType.Keys)
			{
				_analytics.LogEnemyBlast("EnemySurface", s, enemiesBlastedByType[s], BinRunCount);
			}
			
			foreach (string s in enemiesHitPlayerByType.Keys)
			{
				_analytics.LogEnemyHit("EnemySurface", s, enemiesHitPlayerByType[s], BinRunCount);
			}
			
			if (enteredTTDuringStage)
			{
				_analytics.LogStageTT(lastStageName, BinRunCount);
				_analytics.LogStageTTWin(lastStageName, coinsEarnedDuringTurtleTime, BinRunCount);
			}
			
			clearAllStageData();
		}
		else if (wasRooftops && wasBoss)
		{
			// The two boss branches differ only in the fixed boss name sent with every event; the
			// per attack dictionaries hold summed amounts from the boss methods.
			string bossName = "KrangShip";		
			_analytics.LogBossStart(bossName, BinRunCount);
			
			foreach (string s in bossHitPlayerByAttackType.Keys)
			{
				_analytics.LogBossHitsPlayer(bossName, s, bossHitPlayerByAttackType[s], BinRunCount);
			}
			
			foreach (string s in bossMissedPlayerByAttackType.Keys)
			{
				_analytics.LogBossMissPlayer(bossName, s, bossMissedPlayerByAttackType[s], BinRunCount);
			}
			
			foreach (string s in bossDamagedByAttackType.Keys)
			{
				_analytics.LogBossDamaged(bossName, s, bossDamagedByAttackType[s], BinRunCount);
			}
			
			// Won and lost durations are each sent only when positive.
			if (bossFightWonSeconds > 0)
			{
				_analytics.LogBossFightWon(bossName, bossFightWonSeconds, BinRunCount);
			}
			
			if (bossFightLostSeconds > 0)
			{
				_analytics.LogBossFightLost(bossName, bossFightLostSeconds, BinRunCount);
			}
			
			clearAllStageData();
		}
		else if (!wasRooftops && wasBoss)
		{
			string bossName = "Baxter";		
			_analytics.LogBossStart(bossName, BinRunCount);
			
			foreach (string s in bossHitPlayerByAttackType.Keys)
			{
				_analytics.LogBossHitsPlayer(bossName, s, bossHitPlayerByAttackType[s], BinRunCount);
			}
			
			foreach (string s in bossMissedPlayerByAttackType.Keys)
			{
				_analytics.LogBossMissPlayer(bossName, s, bossMissedPlayerByAttackType[s], BinRunCount);
			}
			
			foreach (string s in bossDamagedByAttackType.Keys)
			{
				_analytics.LogBossDamaged(bossName, s, bossDamagedByAttackType[s], BinRunCount);
			}
			
			if (bossFightWonSeconds > 0)
			{
				_analytics.LogBossFightWon(bossName, bossFightWonSeconds, BinRunCount);
			}
			
			if (bossFightLostSeconds > 0)
			{
				_analytics.LogBossFightLost(bossName, bossFightLostSeconds, BinRunCount);
			}
			
			clearAllStageData();
		}
	}
	
	/// <summary>
	/// Resets every per-stage field and empties each per-stage dictionary. The dictionaries are
	/// cleared in place, not replaced, so any reference to them stays valid. Run-level counters
	/// such as CoinsEarnedBoss are left untouched.
	/// </summary>
	public static void clearAllStageData()
	{
		Debug.Log("clearAllStageData() called");
		
		lastStageName = string.Empty;
		stageCoins = 0;	
		energySpawned = 0;
		energyPickedUp = 0;
		pizzaSpawned = 0;
		pizzaPickedUp = 0;
		mutagenSpawned = 0;
		mutagenPickedUp = 0;
		enemiesSpawnedByType.Clear();
		enemiesBlastedByType.Clear();
		enemiesHitPlayerByType.Clear();
		enteredTTDuringStage = false;
		coinsEarnedDuringTurtleTime = 0;
		
		rampsSpawnedByType.Clear();
		rampsJumpedByType.Clear();
		obstaclesSpawnedByType.Clear();
		obstaclesBlastedByType.Clear();
		obstaclesHitPlayerByType.Clear();
		
		playerDiedByFalling = 0;
		playerDiedByOutOfEnergy = 0;
		playerDiedByCrashing = 0;
		
		bossStartedDuringLevel = null;
		bossHitPlayerByAttackType.Clear();
		bossMissedPlayerByAttackType.Clear();
		bossDamagedByAttackType.Clear();
		bossFightWonSeconds = 0;
		bossFightLostSeconds = 0;
		
		Debug.Log("clearAllStageData() finished");
	}
	
	/// <summary>
	/// Adds newAmount to the entry for name, creating the entry on first use. name must not be
	/// null, since IndexOf is called on it.
	/// </summary>
	private static void incDictionaryOrAddEntry(Dictionary<string, int> dict, string name, int newAmount)
	{
		//insert any prepping we want to do on the string here
		string s = name;
		// Everything from the first "[" on is cut off, so "Drone[2]" and "Drone[7]" share the key
		// "Drone".
		if (s.IndexOf("[") >= 0)
			s = s.Substring(0, s.IndexOf("["));
		
		if (dict.ContainsKey(s))
			dict[s] = dict[s] + newAmount;
		else
			dict.Add(s, newAmount);
	}
	
	/// <summary>
	/// Each spawn, blast, hit, ramp and obstacle method adds one to its stage dictionary;
	/// sendEndOfStageAnalytics sends the results and clears them.
	/// </summary>
	public static void NewEnemySpawned(string name)
	{
		incDictionaryOrAddEntry(enemiesSpawnedByType, name, 1);
	}
	
	public static void NewEnemyBlasted(string name)
	{
		incDictionaryOrAddEntry(enemiesBlastedByType, name, 1);
	}
	
	public static void NewEnemyHitPlayer(string name)
	{
		incDictionaryOrAddEntry(enemiesHitPlayerByType, name, 1);
	}
	
	public static void NewRampSpawned(string name)
	{
		incDictionaryOrAddEntry(rampsSpawnedByType, name, 1);
	}
	
	public static void NewRampJumped(string name)
	{
		incDictionaryOrAddEntry(rampsJumpedByType, name, 1);
	}
	
	public static void NewObstacleSpawned(string name)
	{
		incDictionaryOrAddEntry(obstaclesSpawnedByType, name, 1);
	}
	
	public static void NewObstacleBlasted(string name)
	{
		incDictionaryOrAddEntry(obstaclesBlastedByType, name, 1);
	}
	
	public static void NewObstacleHitPlayer(string name)
	{
		incDictionaryOrAddEntry(obstaclesHitPlayerByType, name, 1);
	}
	
	/// <summary>
	/// The boss methods add the given damage amount instead of one, so their dictionaries hold
	/// totals per attack type. Example: hits of 3 and 5 from one attack type give 8.
	/// </summary>
	public static void NewBossHitPlayer(string name, int damage)
	{
		incDictionaryOrAddEntry(bossHitPlayerByAttackType, name, damage);
	}
	
	public static void NewBossMissedPlayer(string name, int damage)
	{
		incDictionaryOrAddEntry(bossMissedPlayerByAttackType, name, damage);
	}
	
	public static void NewBossHitByPlayer(string name, int damage)
	{
		incDictionaryOrAddEntry(bossDamagedByAttackType, name, damage);
	}
}
