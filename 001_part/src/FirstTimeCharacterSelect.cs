/*
 * Runs the first-time character pick screen, which stays hidden until Setup shows it and hides the
 * normal character select UI. The four selection handlers record an ID from 1 to 4, play a random
 * voice clip that differs from the last one, and highlight the matching button. The commit
 * coroutine locks every other character, grants enhancements, charges FIRST_CHARACTER_COST, saves
 * the choice and a first-time flag, then swaps back to the character select UI and starts
 * challenges. Update turns the back button into a quit confirmation while the screen is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class FirstTimeCharacterSelect : MonoBehaviour {
	
	public CharacterSelectUI characterSelectUI;
	public List<CharacterFirstSelectButton> characterSelectButtons;
	public GameObject unlockButton;
	public GameObject unlockButtonGrey;
	
	private SOLRALIOUpgradeStoreCharacterMask selectedCharacter;
	/// <summary>
	/// Starts at 0, which matches no character, so the first click on any of them is never ignored.
	/// </summary>
	private int selectedCharacterID;
	
	private Menu_VO_Manager VO_Manager;
	private AudioSource currentAudioSource;
	public AudioClip selectionSFX;
	/// <summary>
	/// Index of the voice clip last played; the handlers reset it to -1 when the character changes,
	/// so any clip may be picked.
	/// </summary>
	private int randomSound;

	public FirstTimeCharacterSelect() {
		characterSelectButtons = new List<CharacterFirstSelectButton>();
		selectedCharacter = SOLRALIOUpgradeStoreCharacterMask.Leo;
	}

	/// <summary>
	/// Kept hidden from the start; Setup is what makes it visible.
	/// </summary>
	public virtual void Awake() {
		NGUITools.SetActive(gameObject, false);
	}
	
	public virtual void Start () {
		VO_Manager = (Menu_VO_Manager)ObjectRecycler.GOFind("Menu_VO_Manager").GetComponent(typeof(Menu_VO_Manager));
	}

	public virtual void Setup() {
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(characterSelectUI.gameObject, false);
		
		if(FireTVControllerSupport.Instance != null)
			FireTVControllerSupport.Instance.CurrentPage = -1;
	}

	public virtual void OnLeoSelected() {
		// A repeated click on the already selected character returns early, so the voice line is
		// not restarted.
		if (selectedCharacterID == 1)
			return;
		
		randomSound = -1;
		selectedCharacter = SOLRALIOUpgradeStoreCharacterMask.Leo;
		selectedCharacterID = 1;
		
		PlayRandomSound(VO_Manager.vo_leo_character_selected);
		SelectedTurtle();
	}
	
	public virtual void OnRaphSelected() {
		if (selectedCharacterID == 2)
			return;
		
		randomSound = -1;
		selectedCharacter = SOLRALIOUpgradeStoreCharacterMask.Raph;
		selectedCharacterID = 2;
		
		PlayRandomSound(VO_Manager.vo_raph_character_selected);
		SelectedTurtle();
	}
	
	public virtual void OnDonSelected() {
		if (selectedCharacterID == 3)
			return;
		
		randomSound = -1;
		selectedCharacter = SOLRALIOUpgradeStoreCharacterMask.Don;
		selectedCharacterID = 3;
		
		PlayRandomSound(VO_Manager.vo_don_character_selected);
		SelectedTurtle();
	}
	
	public virtual void OnMikeSelected() {
		if (selectedCharacterID == 4)
			return;
		
		randomSound = -1;
		selectedCharacter = SOLRALIOUpgradeStoreCharacterMask.Mike;
		selectedCharacterID = 4;
		
		PlayRandomSound(VO_Manager.vo_mike_character_selected);
		SelectedTurtle();
	}
	
	private void OnCharacterSelected() {
		StartCoroutine("_OnCharacterSelected");
	}
	
	/// <summary>
	/// Everything runs in one frame, since the only yield is the final yield break.
	/// </summary>
	private IEnumerator _OnCharacterSelected() {
		TSGame.GetInstance().PlaySound(Camera.main.gameObject, selectionSFX, true, true, false);
		
		TurtleChange.Instance().CharacterID = selectedCharacterID;

		SOLRALIOCharacterInfo ftinfo = TurtleChange.Instance().GetCharacterInfo();
		// Other characters are locked only when the current info is found; enhancements are
		// granted and saved for each non-null entry either way.
		foreach(SOLRALIOCharacterInfo c in TurtleChange.Instance().CharacterInfoList) {
			if (ftinfo!=null && c!=null) {
				if (c != ftinfo) {
					c.SetLocked(true);
				}
			}
			if (c != null) {
				AccountManager.Instance().GiveAllEnhancements(c, false);
				AccountManager.Instance().GiveAllShellRaiserEnhancements(c, false);
				AccountManager.Instance().GiveAllCaseyBikeEnhancements(c, false);
				c.Serialize();
			}
		}
		ftinfo.SetLocked(false);
		ftinfo.Serialize();
		
		// Subtracts the cost straight from the balance; for example 1000 coins with a cost of 250
		// leaves 750.
		AccountManager.Instance().Coins = AccountManager.Instance().Coins - GameDataManager.Instance().integerConstants["FIRST_CHARACTER_COST"];
		
		SOLRALIOAchievements achievementMananger = SOLRALIOAchievements.GetInstance();
		if(achievementMananger != null)
			achievementMananger.UpdateUnlockCharactersAchievement();
		
		SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterSelection", selectedCharacterID);
		NGUITools.SetActive(CharacterSelectUI.Instance.gameObject, true);
		NGUITools.SetActive(gameObject, false);
		
		TurtleChange.Instance().SetCharacter(selectedCharacterID, true);
		// Must run before the analytics loop below, which reads ActiveChallenges to log each
		// started challenge.
		ChallengeManager.Instance().InitActiveChallenges();
		
		// Written after the selection so that the single Save call persists both values together.
		SaveDataManager.Instance.SetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 1);
		SaveDataManager.Instance.Save();
		AccountManager.Instance().UpdateCharacterUnlocks();

		var characterID = selectedCharacterID;
		// Replays the chosen character's voice line; an ID outside 1 to 4 plays nothing.
		switch(characterID) {
			case 1:
			PlayRandomSound(VO_Manager.vo_leo_character_selected);
			break;
			case 2:
			PlayRandomSound(VO_Manager.vo_raph_character_selected);
			break;
			case 3:
			PlayRandomSound(VO_Manager.vo_don_character_selected);
			break;
			case 4:
			PlayRandomSound(VO_Manager.vo_mike_character_selected);
			break;
		}
		
		characterSelectUI.PlayVictoryAnimation();

		Analytics analytics = Analytics.GetInstance();
		if (analytics != null) {
			foreach (Challenge challenge in ChallengeManager.Instance().ActiveChallenges.Values) {
				analytics.LogChallengeStarted(challenge.ChallengeType.ToString(), challenge.id, 1);
			}
		}
		
		yield break;
	}
	
	private void SelectedTurtle() {
		// On the first pick the grey unlock button is swapped for the active one.
		if(unlockButton.active == false)
		{
			unlockButton.SetActive(true);
			unlockButtonGrey.SetActive(false);
		}
		
		foreach(CharacterFirstSelectButton button in characterSelectButtons) {
			// The chosen button becomes fully opaque and plays its animation; the others drop to
			// half alpha and get their colliders back, while the chosen one's collider is left as
			// it is.
			button.selected.SetActive(button.characterID == selectedCharacterID);
			if (button.characterID == selectedCharacterID) {
				button.panel.alpha = 1f;
				button.selected.GetComponent<Animation>().Play();
			} else {
				Debug.Log("Re-enabling " + button.name);
				button.GetComponent<Collider>().enabled = true;
				button.panel.alpha = 0.5f;
			}
		}
	}
	
	/// <summary>
	/// Expects "clipNames" and "clipPaths" as parallel lists, so one index picks both the name and
	/// the path.
	/// </summary>
	private void PlayRandomSound(Dictionary<string, List<string>> clips) {
		if(clips == null)
			return;
		
		if(currentAudioSource != null)
			currentAudioSource.Stop();
		
		int newSound = -1;
		
		// Starting at -1 forces at least one draw; with 3 clips and 1 last played, a draw of 1
		// repeats the loop and a draw of 2 ends it, while with one clip the index is always 0.
		while ((newSound == randomSound && clips["clipNames"].Count > 1) || newSound == -1)
			newSound = UnityEngine.Random.Range(0, clips["clipNames"].Count);
		
		randomSound = newSound;
		
		currentAudioSource = TSGame.GetInstance().PlayVOSound(Camera.main.gameObject, clips["clipNames"][randomSound], clips["clipPaths"][randomSound], true, false, false, null);
	}
	
	public virtual void Update() {
		// Guards against handling the back button while this screen is disabled or hidden.
		if(!enabled || !gameObject.activeInHierarchy)
			return;

		if(TSGame.HandleBackButton())
			EtceteraAndroid.showAlert(LORNETIALocalization.Get("!!AB_QUIT_CONFIRMATION_TITLE"), LORNETIALocalization.Get("!!AB_QUIT_CONFIRMATION_MESSAGE"), LORNETIALocalization.Get("!!AB_YES"), LORNETIALocalization.Get("!!AB_NO"));
	}
}
