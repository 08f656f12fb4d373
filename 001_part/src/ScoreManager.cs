using System;
using UnityEngine;

/// <summary>
/// The counters of one run, on the player object: coins, ooze and pizza collected, enemies beaten
/// by kind, time pickups, the current kill streak and the run's time. Init starts them over.
/// </summary>
[Serializable]
public class ScoreManager : MonoBehaviour
{
	[NonSerialized]
	public static ScoreManager instance;

	/// <summary>
	/// The z position the run's distance is measured from.
	/// </summary>
	[NonSerialized]
	public static float distance_start = 0f;

	public int coinCount = 0;
	public int oozeCount = 0;
	public int foodCount = 0;

	public int mutantEnemyKills = 0;
	public int kraangWarShipKills = 0;
	public int baxterKills = 0;
	public int killStreak = 0;
	public int turtleTimeWinCount = 0;
	public int wheelOfPizzaSpinCount = 0;

	private int footSoldierKills = 0;
	private int kraangKills = 0;
	private int kraangEscapePodKills = 0;
	private int timeCount = 0;
	private float startTime = 0f;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public virtual void Init()
	{
		instance = this;
		coinCount = 0;
		oozeCount = 0;
		foodCount = 0;
		footSoldierKills = 0;
		kraangKills = 0;
		kraangEscapePodKills = 0;
		mutantEnemyKills = 0;
		kraangWarShipKills = 0;
		baxterKills = 0;
		killStreak = 0;
		timeCount = 0;
		turtleTimeWinCount = 0;
		wheelOfPizzaSpinCount = 0;
		startTime = Time.time;
	}

	/// <summary>
	/// Seconds of game time since Init.
	/// </summary>
	public virtual float ElapsedTime()
	{
		return Time.time - startTime;
	}

	public virtual void SetDistanceStart(float z)
	{
		distance_start = z;
	}

	/// <summary>
	/// Adds coins to the run's count; a negative amount takes them away again.
	/// </summary>
	public virtual void addCoin(int amount)
	{
		coinCount += amount;
	}

	public virtual void addOoze(int amount)
	{
		oozeCount += amount;
	}

	/// <summary>
	/// Adds to the current streak of kills; the player's mishaps reset it.
	/// </summary>
	public virtual void AdjustKillStreak(int amount)
	{
		killStreak += amount;
	}

	public virtual void ResetKillStreak()
	{
		killStreak = 0;
	}

	public virtual void IncrementFootSoldierKills()
	{
		footSoldierKills++;
	}

	public virtual int GetFootSoldierKills()
	{
		return footSoldierKills;
	}

	public virtual void IncrementKraangKills()
	{
		kraangKills++;
	}

	public virtual int GetKraangKills()
	{
		return kraangKills;
	}

	public virtual void IncrementKraangEscapePodKills()
	{
		kraangEscapePodKills++;
	}

	public virtual int GetKraangEscapePodKills()
	{
		return kraangEscapePodKills;
	}

	public virtual void IncrementMutantEnemyKills()
	{
		mutantEnemyKills++;
	}

	public virtual void IncrementKraangWarShipKills()
	{
		kraangWarShipKills++;
	}

	public virtual void IncrementBaxterKills()
	{
		baxterKills++;
	}

	/// <summary>
	/// Counts a time pickup collected.
	/// </summary>
	public virtual void IncrementTimeCount()
	{
		timeCount++;
	}

	public virtual int GetTimeCount()
	{
		return timeCount;
	}

	public virtual void IncrementTurtleTimeWinCount()
	{
		turtleTimeWinCount++;
	}

	public virtual void IncrementWheelOfPizzaSpinCount()
	{
		wheelOfPizzaSpinCount++;
	}
}
