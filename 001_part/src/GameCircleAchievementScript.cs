/*
 * Waits one second, then opens the GameCircle achievements overlay, but only on Amazon devices and
 * only once the service is ready.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameCircleAchievementScript : MonoBehaviour
{
	public virtual IEnumerator OnClick ()
	{
		yield return new WaitForSeconds(1);
		// Lowercased so that "Amazon" in any letter case matches the search below.
		string deviceInfo = SystemInfo.deviceModel.ToLower();
	
		int iSubPos = deviceInfo.IndexOf("amazon");
		bool isAmazon = false;
	
		if (iSubPos >= 0)
			isAmazon = true;
		if(isAmazon)
		{
			// Exceptions from the GameCircle calls are swallowed, so a failure just leaves the
			// click showing nothing.
			try
			{
				if(AGSClient.IsServiceReady())
					 AGSAchievementsClient.ShowAchievementsOverlay();
			
			} catch(System.Exception) {  }
		}
			
	}
}
