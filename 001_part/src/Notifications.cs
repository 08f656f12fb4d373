/*
 * Loads localized notification texts in Start. On app pause it records the time and fills the
 * comeback day offsets, and on resume it measures the time away. Its text and day arrays are
 * static, so every instance shares them.
 */
using UnityEngine;
using System;

[Serializable]
public class Notifications : MonoBehaviour
{		
		
		DateTime lastTime;
		DateTime nowTime;



		[NonSerialized]static int mikeyMomentNum = 9;
		[NonSerialized]static string[] mikeyMomentsList = new String[mikeyMomentNum];

		
		/// <summary>
		/// 86400 is the number of seconds in a day; testComeback drops it to 1 so each day offset
		/// counts as one second.
		/// </summary>
		[NonSerialized]static int SecToDays = 86400;
		
		[NonSerialized]static int comeBackNum = 9;
		
		[NonSerialized]static int[] comeBackDays = new int[comeBackNum];
		
		[NonSerialized]static object comeBackMsg;

		private bool testComeback = false;
		
		public void Start ()
		{
					//moved some code to Start(), otherwise it tries to call a localization string too early and its null.  Gotta be careful...
					mikeyMomentsList = new String[]{
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT01"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT02"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT03"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT04"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT05"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT06"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT07"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT08"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT09"),
LORNETIALocalization.Get("!!NOTIFY_MIKEY_MOMENT10")};
comeBackMsg = LORNETIALocalization.Get("!!NOTIFY_COME_BACK"); //added a spot into the localization sheet - need these to be loaded in Start().
		}
		
		

		/// <summary>
		/// Unity calls this with true when the app goes to the background and with false when it
		/// returns.
		/// </summary>
		public void OnApplicationPause (bool pause)
		{
			if (pause) 
			{
				lastTime = DateTime.Now;
				
				
				scheduleComeBackNotifications ();		
			}

			else 
			{
				nowTime = DateTime.Now;
				TimeSpan timeDiff = nowTime.Subtract (lastTime);
				
				// The cast truncates, so 2 hours 59 minutes away gives 2.
				int hourDiff = (int)timeDiff.TotalHours;
				
				Int32 daysDiff = 24;
			}
		}
		
		
		public void scheduleMikeyNotifications ()
		{	
		}
		
		public void scheduleComeBackNotifications ()
		{
			if (testComeback) SecToDays = 1;
			
			comeBackDays = new int[]{1, 5, 10, 15, 20, 25, 30, 60, 90};

		}
}
