/*
 * On Start, writes one saved stat into Label, picked by DisplayType: 0 coins, 1 distance in
 * metres, 2 coins collected, 3 pizza, 4 best distance, 5 best coin count. For 4 and 5 it also
 * tells ResultsUI whether this run set a record and saves the new best. Any other value leaves
 * Label unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class PostgameTextDisplay : MonoBehaviour
{
    public UILabel Label = null;
    public int DisplayType = 0; 
    
    bool distance_highscore = false;
    bool coin_highscore = false;
    
    void Start()
    {		
        Analytics analytics = Analytics.GetInstance();
        
        if (analytics != null)
        {
            // Refreshes the analytics distance from the saved run distance before any label work.
            Analytics.Distance = SaveDataManager.Instance.GetSavedInt("Distance");
            print("Saved distance  = " + Analytics.Distance);
        }

        if (DisplayType == 0)
        {
            Label.text = "" + SaveDataManager.Instance.GetSavedInt("Coins");
        }
        else if (DisplayType == 1)
        {
            Label.text = "" + SaveDataManager.Instance.GetSavedInt("Distance") + " m";
        }
        else if (DisplayType == 2)
        {
            Label.text = "" + SaveDataManager.Instance.GetSavedInt("CoinsCollected");
        }
        else if (DisplayType == 3)
        {
            Label.text = "" + SaveDataManager.Instance.GetSavedInt("Pizza"); 
        }
        else if (DisplayType == 4)
        {
            int distance = SaveDataManager.Instance.GetSavedInt("Distance");
            int highScore = SaveDataManager.Instance.GetSavedInt("DistanceHighScore");
            
            ResultsUI ui = FindObjectOfType(typeof(ResultsUI)) as ResultsUI;
            if (ui != null)
            {
                // The comparison runs before saving, so the flag uses the old best, and only a
                // strictly greater value counts. For example, 1200 against 1000 flags a record,
                // saves 1200 and shows "1200 m", while a tie shows the old best unflagged.
                ui.ShowNewHighScore(distance > highScore, 0 /* distance */);
            }

            if (distance > highScore)
            {
                SaveDataManager.Instance.SetSavedInt("DistanceHighScore", distance);
                highScore = distance;
            }

            Label.text = "" + highScore + " m";
        }
        else if (DisplayType == 5)
        {
            int distance = SaveDataManager.Instance.GetSavedInt("CoinsCollected");
            int highScore = SaveDataManager.Instance.GetSavedInt("CoinHighScore");
            
            // A second type-5 display starting later would read the already-raised best and report
            // no record.
            ResultsUI ui = FindObjectOfType(typeof(ResultsUI)) as ResultsUI;
            if (ui != null)
            {
                ui.ShowNewHighScore(distance > highScore, 1 /* coins */);
            }

            if (distance > highScore)
            {
                SaveDataManager.Instance.SetSavedInt("CoinHighScore", distance);
                highScore = distance;
            }

            Label.text = "" + highScore;						
        }
    }
}
