/*
 * Every frame, shows the saved "TimeSlices" count in CoinDisplay.
 */
using UnityEngine;

[System.Serializable]
public class PostgameTimeSliceDisplay : MonoBehaviour
{
    public UILabel CoinDisplay;

    void Update()
    {
        CoinDisplay.text = "" + SaveDataManager.Instance.GetSavedInt("TimeSlices");
    }
}
