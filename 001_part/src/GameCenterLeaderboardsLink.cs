using System.Collections;
using UnityEngine;

[System.Serializable]
public class GameCenterLeaderboardsLink : MonoBehaviour 
{
    /// <summary>
    /// Lock that makes clicks arriving within a second of an accepted click return at once.
    /// </summary>
    bool isOpening = false;
	
    public virtual IEnumerator OnClick()
    {
        if(isOpening)
            yield break;
		
        isOpening = true;

        // Analytics code, keep track of how many times user clicked on the gamecenter link to see leaderboards
        Analytics analytics = Analytics.GetInstance();
        // Analytics may be absent; the click is still locked and timed out without logging.
        if(analytics != null)
            analytics.LogUserClickedGameCenterButtonOnResults();
		
        // Give a decent time lapse before opening GameCenter again
        yield return new WaitForSeconds(1.0f);
        // Released only after the wait, so if the object is disabled mid-wait the coroutine stops
        // and the lock stays set.
        isOpening = false;
    }
	
    public virtual void Main() {
    }
}
