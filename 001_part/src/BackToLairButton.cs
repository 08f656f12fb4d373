/*
 * On click, a results-screen button removes the character-select object and logs a store or home
 * analytics event picked by Destination. It then fades out and loads the main menu, saving
 * Destination as "CameraDestination". Clicks return early while ResultsUI reports an earlier press
 * or is still loading.
 */
using System;
using UnityEngine;

[Serializable]
public class BackToLairButton : MonoBehaviour
{
		private ResultsUI resultsUI = null;
		
		private static int STORE_DESTINATION_ID = 9;
		private static int LAIR_DESTINATION_ID = 6;
		
		public int Destination;
		
		public GameObject CS;
		
		public void Start ()
		{
			resultsUI = FindObjectOfType(typeof(ResultsUI)) as ResultsUI;
			
			CS = ObjectRecycler.GOFind ("CharacterSelect");
			
		}
		
		public void OnClick ()
		{
			if (resultsUI.getPlayOrStoreButtonPressed ()) {
				return;
			}
			resultsUI.PlayOrStorePressHandler ();
			
			if (resultsUI != null && !resultsUI.IsDoneLoading ()) {
				return;
			}
			
			if (CS != null) {
				Destroy (CS);
			}
			
			Analytics analytics = Analytics.GetInstance ();
			if (analytics != null) {
				if (Destination == STORE_DESTINATION_ID)
					analytics.LogUserClickedGoToStoreButton ();				
				else if (Destination == LAIR_DESTINATION_ID)
					analytics.LogUserClickedGoHomeButton ();
			} else {
				Debug.LogError ("Analytics is null... guess these null checks are important.");
			}

			TSGame.GetInstance ().ShowBusyIcon (true);
			// LoadMainMenu runs as the fade-out callback, after the busy icon is shown.
			TSGame.GetInstance ().FadeOut (LoadMainMenu);
		}

		public void LoadMainMenu() {
			RezPicker.LoadLevel ("SOLRALIO_Main_Menu");
			SaveDataManager.Instance.SetSavedInt ("CameraDestination", Destination);
		}
}
