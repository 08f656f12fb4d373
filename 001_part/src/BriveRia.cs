/*
 * Every public Log* method turns its arguments into alternating name and value objects and passes
 * them, with a fixed event name, to LogEvent. LogEvent builds a single line in a StringBuilder and
 * sends it to Debug.Log. The class holds no fields, so calls share no state and may come in any
 * order, and IsOffline is read fresh each time rather than cached. All members are virtual, so a
 * subclass can send events elsewhere by overriding LogEvent or single methods. The key names in
 * each line are the literal strings each method passes, and they match its parameter names.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The analytics sink Analytics hands its events to. No analytics service is named in the game, so
/// each event is written to the log as one line: "Analytics event: Name key=value …", with the
/// values as given.
/// </summary>
public class BriveRia
{
	/// <summary>
	/// True while the device has no network connection.
	/// </summary>
	public virtual bool IsOffline
	{
		// Only NotReachable counts as offline; carrier data and local network both count as
		// online. The value is asked of Unity on every access.
		get { return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	/// <summary>
	/// Writes one event: its name, then each parameter name followed by its value.
	/// </summary>
	protected virtual void LogEvent(string eventName, params object[] namesAndValues)
	{
		// For example, LogBossStart("X", 3) produces "Analytics event: BossStart boss=X
		// runCountBin=3".
		StringBuilder line = new StringBuilder("Analytics event: ");
		line.Append(eventName);
		// The loop walks the arguments two at a time. The i + 1 bound stops before a name that has
		// no value, so an odd trailing item is dropped, and an empty array yields the bare event
		// name.
		for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
		{
			// Append(object) writes each value through its ToString, so ints appear in decimal and
			// a null string leaves nothing after the equals sign, e.g. "turtle=".
			line.Append(' ').Append(namesAndValues[i]).Append('=').Append(namesAndValues[i + 1]);
		}
		// The line goes out as an ordinary log message, not as a warning or an error.
		Debug.Log(line.ToString());
	}

	/// <summary>
	/// count and runCountBin are written as the caller gives them; no counting or binning happens
	/// in this class, so the caller keeps the running totals.
	/// </summary>
	public virtual void LogBossDamaged(string boss, string attackType, int count, int runCountBin)
	{
		LogEvent("BossDamaged", "boss", boss, "attackType", attackType, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// seconds is written as the whole number the caller passes; the fight's time is neither
	/// measured nor rounded here.
	/// </summary>
	public virtual void LogBossFightLost(string boss, int seconds, int runCountBin)
	{
		LogEvent("BossFightLost", "boss", boss, "seconds", seconds, "runCountBin", runCountBin);
	}

	public virtual void LogBossFightWon(string boss, int seconds, int runCountBin)
	{
		LogEvent("BossFightWon", "boss", boss, "seconds", seconds, "runCountBin", runCountBin);
	}

	/// <summary>
	/// The turtle name comes last in this event, after the bin, unlike the boss events, which start
	/// with the boss name.
	/// </summary>
	public virtual void LogBossFightsLost(int fightsLost, int distance, int runCountBin, string turtle)
	{
		LogEvent("BossFightsLost", "fightsLost", fightsLost, "distance", distance, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogBossFightsWon(int fightsWon, int distance, int runCountBin, string turtle)
	{
		LogEvent("BossFightsWon", "fightsWon", fightsWon, "distance", distance, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// Same keys in the same order as LogBossDamaged, so the two events can be compared key by key.
	/// </summary>
	public virtual void LogBossHitsPlayer(string boss, string attackType, int count, int runCountBin)
	{
		LogEvent("BossHitsPlayer", "boss", boss, "attackType", attackType, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// Shares its key layout with LogBossHitsPlayer; only the event name tells a miss from a hit.
	/// </summary>
	public virtual void LogBossMissPlayer(string boss, string attackType, int count, int runCountBin)
	{
		LogEvent("BossMissPlayer", "boss", boss, "attackType", attackType, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// Only the boss and the bin are written, with no counts.
	/// </summary>
	public virtual void LogBossStart(string boss, int runCountBin)
	{
		LogEvent("BossStart", "boss", boss, "runCountBin", runCountBin);
	}

	/// <summary>
	/// Five pairs, the most any event here writes; completionLevel is the last key in the line.
	/// </summary>
	public virtual void LogChallengeCompleted(string category, string turtle, string challenge, int runCountBin, int completionLevel)
	{
		LogEvent("ChallengeCompleted", "category", category, "turtle", turtle, "challenge", challenge, "runCountBin", runCountBin, "completionLevel", completionLevel);
	}

	/// <summary>
	/// Same layout as LogChallengeCompleted, so the start and the completion of one challenge log
	/// identical keys.
	/// </summary>
	public virtual void LogChallengeStarted(string category, string turtle, string challenge, int runCountBin, int completionLevel)
	{
		LogEvent("ChallengeStarted", "category", category, "turtle", turtle, "challenge", challenge, "runCountBin", runCountBin, "completionLevel", completionLevel);
	}

	public virtual void LogCharacterRuns(int runs, int runCountBin, string turtle)
	{
		LogEvent("CharacterRuns", "runs", runs, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// coinsBin is passed separately from coins, so both the raw balance and its bin appear in the
	/// line; no bin is derived from coins here.
	/// </summary>
	public virtual void LogCoinsAtStart(int coins, int coinsBin, string turtle)
	{
		LogEvent("CoinsAtStart", "coins", coins, "coinsBin", coinsBin, "turtle", turtle);
	}

	public virtual void LogCoinsByCharacter(int coins, int runCountBin, string turtle)
	{
		LogEvent("CoinsByCharacter", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogCoinsByRuns(int coins, int runCountBin, string turtle)
	{
		LogEvent("CoinsByRuns", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// Keyed by distance instead of a run-count bin; distance is written as the int passed, with no
	/// units added.
	/// </summary>
	public virtual void LogCoinsEarnedByDist(int coins, int distance, string turtle)
	{
		LogEvent("CoinsEarnedByDist", "coins", coins, "distance", distance, "turtle", turtle);
	}

	public virtual void LogCoinsEarnedEnemies(int coins, int runCountBin, string turtle)
	{
		LogEvent("CoinsEarnedEnemies", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogCoinsEarnedPizzaWheel(int coins, int runCountBin, string turtle)
	{
		LogEvent("CoinsEarnedPizzaWheel", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogCoinsEarnedTurtleTime(int coins, int runCountBin, string turtle)
	{
		LogEvent("CoinsEarnedTurtleTime", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogCoinsEearnedBoss(int coins, int runCountBin, string turtle)
	{
		LogEvent("CoinsEearnedBoss", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// deaths is written as given, so a running total and a single death pass through alike.
	/// </summary>
	public virtual void LogDeathByCrash(string stage, int deaths, int runCountBin)
	{
		LogEvent("DeathByCrash", "stage", stage, "deaths", deaths, "runCountBin", runCountBin);
	}

	public virtual void LogDeathByFalling(string stage, int deaths, int runCountBin)
	{
		LogEvent("DeathByFalling", "stage", stage, "deaths", deaths, "runCountBin", runCountBin);
	}

	public virtual void LogDeathByScoutPod(string stage, int deaths, int runCountBin)
	{
		LogEvent("DeathByScoutPod", "stage", stage, "deaths", deaths, "runCountBin", runCountBin);
	}

	/// <summary>
	/// cause is a free string written as given; no fixed set of causes is enforced here.
	/// </summary>
	public virtual void LogDeathCause(string cause, int distance, int runCountBin, string turtle)
	{
		LogEvent("DeathCause", "cause", cause, "distance", distance, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// The economy events carry only the coin amount and the bin, with no character name.
	/// </summary>
	public virtual void LogEconomyBuysCoins(int coins, int runCountBin)
	{
		LogEvent("EconomyBuysCoins", "coins", coins, "runCountBin", runCountBin);
	}

	public virtual void LogEconomyEarnsCoins(int coins, int runCountBin)
	{
		LogEvent("EconomyEarnsCoins", "coins", coins, "runCountBin", runCountBin);
	}

	public virtual void LogEconomySpendsCoinsUpgrade(int coins, int runCountBin)
	{
		LogEvent("EconomySpendsCoinsUpgrade", "coins", coins, "runCountBin", runCountBin);
	}

	public virtual void LogEnemiesKilled(string enemy, int killed, int runCountBin, string turtle)
	{
		LogEvent("EnemiesKilled", "enemy", enemy, "killed", killed, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogEnemiesMissed(string enemy, int missed, int runCountBin, string turtle)
	{
		LogEvent("EnemiesMissed", "enemy", enemy, "missed", missed, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// In the enemy events, area takes the place of stage as the first key, followed by the enemy
	/// name.
	/// </summary>
	public virtual void LogEnemyBlast(string area, string enemy, int count, int runCountBin)
	{
		LogEvent("EnemyBlast", "area", area, "enemy", enemy, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogEnemyHit(string area, string enemy, int count, int runCountBin)
	{
		LogEvent("EnemyHit", "area", area, "enemy", enemy, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogEnemySpawn(string area, string enemy, int count, int runCountBin)
	{
		LogEvent("EnemySpawn", "area", area, "enemy", enemy, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogEnergyPickup(string stage, int count, int runCountBin)
	{
		LogEvent("EnergyPickup", "stage", stage, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogEnergySpawn(string stage, int count, int runCountBin)
	{
		LogEvent("EnergySpawn", "stage", stage, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogEnterBossFight(int fights, int distance, int runCountBin, string turtle)
	{
		LogEvent("EnterBossFight", "fights", fights, "distance", distance, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogGadgetUsed(string gadget, int count, int runCountBin)
	{
		LogEvent("GadgetUsed", "gadget", gadget, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// price is an int written as given; no currency sign or decimal places are added.
	/// </summary>
	public virtual void LogIAPByCoin(string product, int price, int totalCoinsBin, string packageType)
	{
		LogEvent("IAPByCoin", "product", product, "price", price, "totalCoinsBin", totalCoinsBin, "packageType", packageType);
	}

	public virtual void LogIAPByDistance(string product, int price, int totalDistanceBin, string packageType)
	{
		LogEvent("IAPByDistance", "product", product, "price", price, "totalDistanceBin", totalDistanceBin, "packageType", packageType);
	}

	public virtual void LogIAPByRun(string product, int price, int runCountBin, string packageType)
	{
		LogEvent("IAPByRun", "product", product, "price", price, "runCountBin", runCountBin, "packageType", packageType);
	}

	/// <summary>
	/// Uses turtleLevel where the other IAP events use a coin, distance or run bin, so it is the
	/// only IAP event with no bin key.
	/// </summary>
	public virtual void LogIAPFirst(string product, int price, string packageType, int turtleLevel)
	{
		LogEvent("IAPFirst", "product", product, "price", price, "packageType", packageType, "turtleLevel", turtleLevel);
	}

	public virtual void LogObstacleBlasted(string stage, string obstacle, int count, int runCountBin)
	{
		LogEvent("ObstacleBlasted", "stage", stage, "obstacle", obstacle, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogObstacleHit(string stage, string obstacle, int count, int runCountBin)
	{
		LogEvent("ObstacleHit", "stage", stage, "obstacle", obstacle, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogObstacleSpawned(string stage, string obstacle, int count, int runCountBin)
	{
		LogEvent("ObstacleSpawned", "stage", stage, "obstacle", obstacle, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogPizzaEarnedByDist(int pizza, int distance, string turtle)
	{
		LogEvent("PizzaEarnedByDist", "pizza", pizza, "distance", distance, "turtle", turtle);
	}

	public virtual void LogPizzaPickup(string stage, int count, int runCountBin)
	{
		LogEvent("PizzaPickup", "stage", stage, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// Carries no bin and no character, only the prize string and its count.
	/// </summary>
	public virtual void LogPizzaPrize(string prize, int count)
	{
		LogEvent("PizzaPrize", "prize", prize, "count", count);
	}

	public virtual void LogPizzaSpawn(string stage, int count, int runCountBin)
	{
		LogEvent("PizzaSpawn", "stage", stage, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// The three powerup events share category, powerup and price and differ only in their last
	/// key: distance bin, run bin or turtle level.
	/// </summary>
	public virtual void LogPowerupsByDistance(string category, string powerup, int price, int totalDistanceBin)
	{
		LogEvent("PowerupsByDistance", "category", category, "powerup", powerup, "price", price, "totalDistanceBin", totalDistanceBin);
	}

	public virtual void LogPowerupsByRun(string category, string powerup, int price, int runCountBin)
	{
		LogEvent("PowerupsByRun", "category", category, "powerup", powerup, "price", price, "runCountBin", runCountBin);
	}

	public virtual void LogPowerupsByTurtleLevel(string category, string powerup, int price, int turtleLevel)
	{
		LogEvent("PowerupsByTurtleLevel", "category", category, "powerup", powerup, "price", price, "turtleLevel", turtleLevel);
	}

	public virtual void LogPremiumPickup(string stage, int count, int runCountBin)
	{
		LogEvent("PremiumPickup", "stage", stage, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogPremiumSpawn(string stage, int count, int runCountBin)
	{
		LogEvent("PremiumSpawn", "stage", stage, "count", count, "runCountBin", runCountBin);
	}

	/// <summary>
	/// The jumped and spawned ramp events use the same layout, so their counts for one stage and
	/// ramp can be set side by side.
	/// </summary>
	public virtual void LogRampsJumped(string stage, string ramp, int count, int runCountBin)
	{
		LogEvent("RampsJumped", "stage", stage, "ramp", ramp, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogRampsSpawned(string stage, string ramp, int count, int runCountBin)
	{
		LogEvent("RampsSpawned", "stage", stage, "ramp", ramp, "count", count, "runCountBin", runCountBin);
	}

	public virtual void LogRunDistance(int distance, int runCountBin, string turtle)
	{
		LogEvent("RunDistance", "distance", distance, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogRunDistanceByRunNum(int distance, int runCountBin, string turtle)
	{
		LogEvent("RunDistanceByRunNum", "distance", distance, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogStageStart(string stage, int runCountBin)
	{
		LogEvent("StageStart", "stage", stage, "runCountBin", runCountBin);
	}

	/// <summary>
	/// Carries the stage and the bin only; LogStageTTWin adds the coins.
	/// </summary>
	public virtual void LogStageTT(string stage, int runCountBin)
	{
		LogEvent("StageTT", "stage", stage, "runCountBin", runCountBin);
	}

	public virtual void LogStageTTWin(string stage, int coins, int runCountBin)
	{
		LogEvent("StageTTWin", "stage", stage, "coins", coins, "runCountBin", runCountBin);
	}

	public virtual void LogStageWin(string stage, int coins, int runCountBin)
	{
		LogEvent("StageWin", "stage", stage, "coins", coins, "runCountBin", runCountBin);
	}

	/// <summary>
	/// performance is written as the int passed, with no scale applied here.
	/// </summary>
	public virtual void LogTurtleTime(int performance, string turtle)
	{
		LogEvent("TurtleTime", "performance", performance, "turtle", turtle);
	}

	/// <summary>
	/// The three numbered TurtleTime events share one layout; only the digit in the event name
	/// differs.
	/// </summary>
	public virtual void LogTurtleTime1ByRun(int coins, int runCountBin, string turtle)
	{
		LogEvent("TurtleTime1ByRun", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogTurtleTime2ByRun(int coins, int runCountBin, string turtle)
	{
		LogEvent("TurtleTime2ByRun", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogTurtleTime3ByRun(int coins, int runCountBin, string turtle)
	{
		LogEvent("TurtleTime3ByRun", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	public virtual void LogTurtleTimeByDistance(int coins, int distance, string turtle)
	{
		LogEvent("TurtleTimeByDistance", "coins", coins, "distance", distance, "turtle", turtle);
	}

	public virtual void LogTurtleTimeByRun(int coins, int runCountBin, string turtle)
	{
		LogEvent("TurtleTimeByRun", "coins", coins, "runCountBin", runCountBin, "turtle", turtle);
	}

	/// <summary>
	/// Among the button events, distance appears for the home and store buttons but not for run
	/// again or results.
	/// </summary>
	public virtual void LogUserClickedGameCenterButtonOnResults(int runCountBin)
	{
		LogEvent("UserClickedGameCenterButtonOnResults", "runCountBin", runCountBin);
	}

	public virtual void LogUserClickedGoHomeButton(int distance, int runCountBin)
	{
		LogEvent("UserClickedGoHomeButton", "distance", distance, "runCountBin", runCountBin);
	}

	public virtual void LogUserClickedGoToStoreButton(int distance, int runCountBin)
	{
		LogEvent("UserClickedGoToStoreButton", "distance", distance, "runCountBin", runCountBin);
	}

	public virtual void LogUserClickedRunAgainButton(int runCountBin)
	{
		LogEvent("UserClickedRunAgainButton", "runCountBin", runCountBin);
	}

	/// <summary>
	/// mutagenPaid is written as given, so zero is logged the same way as any other amount.
	/// </summary>
	public virtual void LogUserContinued(int mutagenPaid, int distance, int runCountBin)
	{
		LogEvent("UserContinued", "mutagenPaid", mutagenPaid, "distance", distance, "runCountBin", runCountBin);
	}

	/// <summary>
	/// Writes the amount not paid under the key mutagenNotPaid, with the same distance and bin keys
	/// as LogUserContinued.
	/// </summary>
	public virtual void LogUserDidntContinue(int mutagenNotPaid, int distance, int runCountBin)
	{
		LogEvent("UserDidntContinue", "mutagenNotPaid", mutagenNotPaid, "distance", distance, "runCountBin", runCountBin);
	}
}
