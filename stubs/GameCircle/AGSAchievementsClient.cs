// Stand-in for the GameCircle plug-in's AGSAchievementsClient: progress is recorded in memory (outside code, not rebuilt).
using System.Collections.Generic;
using UnityEngine;

public class AGSAchievementsClient
{
    // Last progress (percent) reported for each achievement id.
    public static readonly Dictionary<string, float> Progress = new Dictionary<string, float>();

    public static void UpdateAchievementProgress(string achievementId, float progress, int userData)
    {
        Progress[achievementId] = progress;
        Debug.Log("AGSAchievementsClient.UpdateAchievementProgress " + achievementId + " " + progress);
    }

    public static void ShowAchievementsOverlay() { Debug.Log("AGSAchievementsClient.ShowAchievementsOverlay"); }
}
