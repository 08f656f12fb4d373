/*
 * Every frame, shows the saved "Coins" total in CoinDisplay.
 */
using UnityEngine;

[System.Serializable]
public class PostgameTotalCoinDisplay : MonoBehaviour
{
    public UILabel CoinDisplay;

    void Update()
    {
        CoinDisplay.text = "" + SaveDataManager.Instance.GetSavedInt("Coins");
    }
}
