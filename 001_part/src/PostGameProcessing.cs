/*
 * Runs PostGameProcess once, on the first LateUpdate, to update post-game achievements. When
 * analytics exists, it also counts the run, saves the total as "Run Count" and sends post-game
 * data.
 */
using UnityEngine;

[System.Serializable]
public class PostGameProcessing : MonoBehaviour
{
    /// <summary>
    /// Keeps the processing to one call per component.
    /// </summary>
    bool processed = false;

    void LateUpdate()
    {
        if (!processed)
        {
            processed = true;
            PostGameProcess();
        }
    }

    /// <summary>
    /// Virtual, so a subclass can replace the post-game step while keeping the once-only trigger.
    /// </summary>
    public virtual void PostGameProcess()
    {
        Debug.LogError("DOES THIS EVEN GET CALLED? WHAT?");
        SOLRALIOAchievements achievements = SOLRALIOAchievements.GetInstance();

        if (achievements != null)
        {
            achievements.UpdatePostGameAchievements();
        }

        if (RezPicker.Instance.UsingAmazonDevice && AGSClient.IsServiceReady())
        {
            int distance = SaveDataManager.Instance.GetSavedInt("Distance");

        }

        Analytics analytics = Analytics.GetInstance();
        if (analytics != null)
        {
            Analytics.RunCount++;
            SaveDataManager.Instance.SetSavedInt("Run Count", Analytics.RunCount);
            Debug.LogError("Player has played : " + Analytics.RunCount + " times!");
            analytics.SendPostGameData();
        }


    }
}
