using System;

/// <summary>
/// One challenge from the Challenges set, keyed by id. A challenge's target is drawn between
/// minCount and maxCount and rounded to roundFactor; keyValue is what Notify and the trackers
/// match.
/// </summary>
[Serializable]
public class ChallengeData
{
    public string id;
    public string title;
    public string description;
    public ChallengeTypes challengeType;
    public string keyValue;
    public float minCount;
    public float maxCount;
    public float roundFactor;
    /// <summary>Lowest combined character level at which the challenge may be drawn.</summary>
    public int minCombinedLevel;
    public float weight;
    public SOLRALIOUpgradeStoreCharacterMask requiredCharacter;
    /// <summary>With requiredCharacter All, a random unlocked character is chosen instead.</summary>
    public bool isRandomCharacter;
    public bool singleRun;
    public bool oneTimeChallenge;
    public int coinReward;
    public int oozeReward;
    public int xpReward;
}
