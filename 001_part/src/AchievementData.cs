using System;

/// <summary>
/// One achievement from the Achievements set, keyed by id. keyValue is what
/// AchievementManager.Notify matches; countNeeded completes it ("XXX" in the description).
/// </summary>
[Serializable]
public class AchievementData
{
    public string id;
    public string title;
    public string description;
    public AchievementTypes achievementType;
    public string keyValue;
    public int countNeeded;
    public bool singleRun;
    public string groupID;
    public int tier;
    public int coinReward;
    public int oozeReward;
}
