/*
 * Wraps one ChallengeData entry with a target count, current and best progress, and a required
 * character, each persisted in SaveDataManager under keys built from the challenge id plus a
 * suffix. The constructor restores or first generates the character and target, so reading the
 * properties right after construction reflects saved state. Progress calls persist the new count
 * together with the challenging character's name, and Reward later reads that name back to decide
 * who gets experience. Track snapshots progress before a run so PreviousProgress can be compared
 * with CurrentProgress afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Challenge {
	private ChallengeData data;
	/// <summary>
	/// Target that CurrentProgress must reach for Completed; rolled once and then reloaded from the
	/// "_COUNT" key.
	/// </summary>
	private int count = 0;
	private int bestCount = 0;
	private int currentCount = 0;
		
	/// <summary>
	/// Snapshot taken by Track; it is not saved, so it starts at zero in each new instance.
	/// </summary>
	private int previousCount = 0;

	public bool hasFinishedAnim = false;
	public ChallengeBar challengeBar = null;

	public Challenge() {}

	public Challenge (ChallengeData data) {
		this.data = data;
		// A stored value of -1 or a missing "_CHAR" key means no character has been chosen yet.
		if (SaveDataManager.Instance.GetSavedInt(data.id + "_CHAR", -1) == -1) {
			// Generate requiredCharacter
			if (data.isRandomCharacter && data.requiredCharacter == SOLRALIOUpgradeStoreCharacterMask.All) {
				GenerateValidRandomChar();
			} else {
				SaveDataManager.Instance.GetSavedInt(data.id + "_CHAR", (int)data.requiredCharacter);
			}
		} else {
			// Writes the saved character back into the shared data object, so every reader of data
			// sees the restored choice.
			data.requiredCharacter = (SOLRALIOUpgradeStoreCharacterMask)SaveDataManager.Instance.GetSavedInt(data.id + "_CHAR", 127);
		}
		// A missing "_COUNT" key becomes -1, which triggers the one-time roll below.
		count = (SaveDataManager.Instance.HasSavedInt(data.id + "_COUNT") == false) ? -1 : SaveDataManager.Instance.GetSavedInt(data.id + "_COUNT");
		if (count == -1) {
			float c = UnityEngine.Random.Range(data.minCount, data.maxCount);
			// A non-positive roundFactor turns rounding off; otherwise the roll snaps to the
			// nearest multiple, e.g. c=23, factor 5: remainder 3, 23/5=4.6 rounds to 5, giving 25.
			float leftOver = (data.roundFactor <= 0) ? 0 : c % data.roundFactor;
			if (leftOver > 0) {
				count = (int)(Mathf.RoundToInt(c / data.roundFactor) * data.roundFactor);
			} else {
				count = (int)c;
			}
			SaveDataManager.Instance.SetSavedInt(data.id + "_COUNT", count);
		}
		currentCount = SaveDataManager.Instance.GetSavedInt(data.id + "_CURRENT_COUNT", 0);
		// Best defaults to the saved current count and is then raised to at least current, so
		// BestAttempt is never below CurrentProgress after loading.
		bestCount = SaveDataManager.Instance.GetSavedInt(data.id + "_BEST_COUNT", currentCount);
		bestCount = Mathf.Max(bestCount, currentCount);
	}
	
	public virtual string id {
		get { return data.id; }
	}

	public virtual int MinCombinedLevel {
		get { return data.minCombinedLevel; }
	}

	public virtual float Weight {
		get { return data.weight; }
	}

	public virtual string Description {
		get {
			if (data == null || data.description == null || data.description.Length <= 0)
				return string.Empty;
			else {
				// For the All mask, YYY becomes "Any", while {1} still receives the enum name.
				if (data.requiredCharacter == SOLRALIOUpgradeStoreCharacterMask.All) { // Any
					return LORNETIALocalization.Get(data.description).Replace("XXX", count.ToString()).Replace("{0}", count.ToString()).Replace("YYY", "Any").Replace("{1}", data.requiredCharacter.ToString());
				} else {
					return LORNETIALocalization.Get(data.description).Replace("XXX", count.ToString()).Replace("{0}", count.ToString()).Replace("YYY", data.requiredCharacter.ToString()).Replace("{1}", data.requiredCharacter.ToString());
				}
			}
		}
	}

	public virtual string Title {
		get { return data.title; }
	}

	public virtual SOLRALIOUpgradeStoreCharacterMask RequiredCharacter {
		get { return data.requiredCharacter; }
	}

	public virtual bool SingleRun {
		get { return data.singleRun; }
	}

	public virtual bool OneTimeChallenge {
		get { return data.oneTimeChallenge; }
	}

	public virtual bool Completed {
		// Also true once progress overshoots the target, e.g. 27 of 25.
		get { return currentCount >= count; }
	}

	public virtual int CurrentProgress {
		get { return currentCount; }
	}

	public virtual int BestAttempt {
		get { return bestCount; }
	}

	public virtual int MaxCount {
		get { return count; }
	}
	public virtual int PreviousProgress {
		get { return previousCount; }
	}

	public virtual ChallengeTypes ChallengeType {
		get { return data.challengeType; }
	}
	public virtual string KeyValue {
		get { return data.keyValue; }
	}
	public virtual bool IsRandomChar {
		get { return data.isRandomCharacter; }
	}
	/// <summary>
	/// Clears current progress in memory and in storage; best is kept unless resetBest is set.
	/// </summary>
	public virtual void Reset(bool resetBest) {
		currentCount = 0;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", 0);
		if (resetBest) {
			bestCount = 0;
			SaveDataManager.Instance.SetSavedInt(data.id + "_BEST_COUNT", 0);
		}
	}

	// Used during random char creation in challenge setup 
	public virtual bool RandomCharSetup() {
		return (data.isRandomCharacter && data.requiredCharacter == SOLRALIOUpgradeStoreCharacterMask.All) ? GenerateValidRandomChar() : true;
	}

	// Returns false if no valid chars found in current account
	public virtual bool GenerateValidRandomChar() {
		// A character counts as valid only when its saved "_IsLocked" value is 0; a missing key
		// defaults to 1 and excludes it.
		List<SOLRALIOUpgradeStoreCharacterMask> validChars = new List<SOLRALIOUpgradeStoreCharacterMask>();
		if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Leo + "_IsLocked", 1) == 0) validChars.Add(SOLRALIOUpgradeStoreCharacterMask.Leo);
		if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Raph + "_IsLocked", 1) == 0) validChars.Add(SOLRALIOUpgradeStoreCharacterMask.Raph);
		if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Mike + "_IsLocked", 1) == 0) validChars.Add(SOLRALIOUpgradeStoreCharacterMask.Mike );
		if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Don + "_IsLocked", 1) == 0) validChars.Add(SOLRALIOUpgradeStoreCharacterMask.Don );
		if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.April + "_IsLocked", 1) == 0) validChars.Add(SOLRALIOUpgradeStoreCharacterMask.April);
		if (SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterInfo_" + SOLRALIOUpgradeStoreCharacterMask.Casey + "_IsLocked", 1) == 0) validChars.Add(SOLRALIOUpgradeStoreCharacterMask.Casey );

		// With an empty list the rolled index is ignored and the method returns false, leaving
		// requiredCharacter as it was.
		int r = UnityEngine.Random.Range(0, validChars.Count);
		if (validChars.Count != 0) {
			this.data.requiredCharacter = validChars[r];
			// Saving the pick under "_CHAR" makes later constructions take the restore branch
			// instead of rolling again.
			SaveDataManager.Instance.SetSavedInt(data.id + "_CHAR", (int)this.data.requiredCharacter);
			return true;
		} else {
			return false;
		}
	}

	public virtual void Track() {
		// Call before progress is applied so PreviousProgress holds the value from before the run.
		previousCount = currentCount;
	}

	public virtual void Progress() {
		currentCount++;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", currentCount);
		// Records who made the progress; Reward parses this name to choose the experience
		// recipient.
		SaveDataManager.Instance.SetSavedString(data.id + "_CHARACTER", ChallengeManager.Instance().ChallengingCharacter.ToString());
	}

	public virtual void Progress(int inputValue) {
		// Adds inputValue to the current count, so a negative input lowers progress.
		currentCount+=inputValue;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", currentCount);
		SaveDataManager.Instance.SetSavedString(data.id + "_CHARACTER", ChallengeManager.Instance().ChallengingCharacter.ToString());
	}
	
	public virtual void ProgressToValue(int inputValue) {
		currentCount = inputValue;
		SaveDataManager.Instance.SetSavedInt(data.id + "_CURRENT_COUNT", currentCount);
		SaveDataManager.Instance.SetSavedString(data.id + "_CHARACTER", ChallengeManager.Instance().ChallengingCharacter.ToString());
	}

	public virtual void NewRecord() {
		// Only raises the stored best; a lower current count leaves it unchanged but it is still
		// re-saved.
		bestCount = currentCount > bestCount ? currentCount : bestCount;
		SaveDataManager.Instance.SetSavedInt(data.id + "_BEST_COUNT", bestCount);
	}

	public virtual void Reward() {
		UnityEngine.Debug.Log(data.id + " is being rewarded coins = " + data.coinReward + " ooze = " + data.oozeReward + " xp = " + data.xpReward);
		if (data.coinReward > 0) {
			AccountManager.Instance().Coins = AccountManager.Instance().Coins + data.coinReward;
		}
		if (data.oozeReward > 0) {
			AccountManager.Instance().Ooze = AccountManager.Instance().Ooze + data.oozeReward;
		}
		if (data.xpReward > 0) {
			// With no "_CHARACTER" entry the default "None" parses to the None member and skips
			// experience entirely.
			SOLRALIOUpgradeStoreCharacterMask c = (SOLRALIOUpgradeStoreCharacterMask)System.Enum.Parse(typeof(SOLRALIOUpgradeStoreCharacterMask), SaveDataManager.Instance.GetSavedString(data.id + "_CHARACTER", "None"));
			if (c != SOLRALIOUpgradeStoreCharacterMask.None) {
				Debug.Log("CHARACTER RECEIVING XP: " + c.ToString() + " " + data.xpReward);
				if (AccountManager.Instance().CharacterExperience.ContainsKey(c.ToString())) {
					int xp = AccountManager.Instance().CharacterExperience[c.ToString()];
					Debug.Log(xp + " " + AccountManager.Instance().GetXpForLevel(AccountManager.Instance().MaxLevel) + " " + AccountManager.Instance().MaxLevel);

					// Experience is added only while the character is below the amount for
					// MaxLevel; a character already at or above it gets none.
					if (xp < AccountManager.Instance().GetXpForLevel(AccountManager.Instance().MaxLevel)) {
						AccountManager.Instance().CharacterExperience[c.ToString()] = AccountManager.Instance().CharacterExperience[c.ToString()] + data.xpReward;
					}
				} else {
					// A character with no experience entry gets the reward as its starting total,
					// with no level cap check.
					AccountManager.Instance().CharacterExperience[c.ToString()] = data.xpReward;
				}

				AccountManager.Instance().SaveExperience();
			}
		}
	}
}
