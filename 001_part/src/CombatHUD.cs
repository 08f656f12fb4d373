using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-run HUD. It owns the continue screen, switches the gadget and pause buttons on and off
/// as the run's events allow, shows the tutorial pointer, swaps to the boss layout and back,
/// shows cut-scene bars, and shows completed achievements and challenges one message at a time.
/// </summary>
[Serializable]
public class CombatHUD : MonoBehaviour
{
	[NonSerialized]
	private static CombatHUD instance;

	public static CombatHUD Instance()
	{
		return instance;
	}

	public ContinueUI continueUI;

	/// <summary>
	/// The button that opens the gadget panel (CombatInventoryUI closes its panel when this is
	/// hidden).
	/// </summary>
	public GameObject gadgetButton;
	public GameObject pauseButton;

	public TutorialPointerScript tutorialPointer;

	/// <summary>
	/// Parts shown in normal play and hidden in a boss fight.
	/// </summary>
	public GameObject[] normalModeElements = new GameObject[0];

	/// <summary>
	/// Parts shown in any boss fight.
	/// </summary>
	public GameObject[] bossModeElements = new GameObject[0];

	/// <summary>
	/// Parts shown only in a boss fight on the rooftops, not in the driving one.
	/// </summary>
	public GameObject[] rooftopBossElements = new GameObject[0];

	public GameObject[] cutSceneBars = new GameObject[0];

	public GameObject achievementPopup;
	public UILabel achievementTitleLabel;
	public UILabel achievementDescriptionLabel;

	public GameObject challengePopup;
	public UILabel challengeTitleLabel;
	public UILabel challengeDescriptionLabel;

	public float messageDisplayTime = 3f;

	/// <summary>
	/// True from DisplayTutorial until StopTutorial; the swipe pointer keeps looping while set.
	/// </summary>
	public bool tutorialActive;

	/// <summary>
	/// Set by CombatInventoryUI while its gadget panel holds the game paused.
	/// </summary>
	public bool GadgetPanelOpen;

	private bool pauseButtonEnabled = true;
	private bool inCutScene;
	private bool pauseEnabledBeforeCutScene;

	private class HudMessage
	{
		public GameObject popup;
		public UILabel titleLabel;
		public UILabel descriptionLabel;
		public string title;
		public string description;
	}

	private Queue<HudMessage> messages = new Queue<HudMessage>();
	private bool showingMessages;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Puts the HUD in its run-start state: normal layout, no bars, no messages, no tutorial.
	/// The buttons stay as the run has set them.
	/// </summary>
	public virtual void Init()
	{
		messages.Clear();
		showingMessages = false;
		StopCoroutine("ShowMessages");
		if (achievementPopup != null) NGUITools.SetActive(achievementPopup, false);
		if (challengePopup != null) NGUITools.SetActive(challengePopup, false);
		tutorialActive = false;
		GadgetPanelOpen = false;
		HideCutSceneBars();
		GoToNormalMode();
	}

	#region Buttons
	public virtual void EnableGadgetButton()
	{
		SetGadgetButton(true);
	}

	public virtual void DisableGadgetButton()
	{
		SetGadgetButton(false);
	}

	private void SetGadgetButton(bool enable)
	{
		if (gadgetButton != null)
		{
			NGUITools.SetActive(gadgetButton, enable);
		}
	}

	public virtual void EnablePauseButton()
	{
		SetPauseButton(true);
	}

	public virtual void DisablePauseButton()
	{
		SetPauseButton(false);
	}

	private void SetPauseButton(bool enable)
	{
		pauseButtonEnabled = enable;
		if (pauseButton != null)
		{
			NGUITools.SetActive(pauseButton, enable);
		}
	}

	public virtual bool IsPauseButtonEnabled()
	{
		return pauseButtonEnabled;
	}

	/// <summary>
	/// The pause button pauses only when the player may pause now (run started, not paused, not
	/// quitting) and the gadget panel is not holding the game.
	/// </summary>
	public virtual void PauseClicked()
	{
		if (!pauseButtonEnabled || GadgetPanelOpen)
		{
			return;
		}
		PlayerController player = PlayerController.Instance;
		if (player != null && player.CanPause())
		{
			player.PauseGame(true);
		}
	}

	/// <summary>
	/// Losing focus pauses the run as the pause button would, so the player comes back to the
	/// pause menu; a game already paused stays as it is.
	/// </summary>
	public virtual void PauseIfFocusLoss()
	{
		PauseClicked();
	}
	#endregion

	#region Tutorial
	/// <summary>
	/// Shows or hides the tutorial pointer for the stretch that starts; leaving the tutorial also
	/// ends a prompt still showing.
	/// </summary>
	public virtual void InTutorial(bool tutorial)
	{
		if (!tutorial)
		{
			StopTutorial();
		}
		if (tutorialPointer != null)
		{
			NGUITools.SetActive(tutorialPointer.gameObject, tutorial);
		}
	}

	public virtual void DisplayTutorial(TutorialType pointerType)
	{
		tutorialActive = true;
		if (tutorialPointer != null)
		{
			if (!tutorialPointer.gameObject.activeSelf)
			{
				NGUITools.SetActive(tutorialPointer.gameObject, true);
			}
			tutorialPointer.DoPointer(pointerType);
		}
	}

	public virtual void StopTutorial()
	{
		tutorialActive = false;
		if (tutorialPointer != null && tutorialPointer.gameObject.activeInHierarchy)
		{
			tutorialPointer.StartFade();
		}
	}
	#endregion

	#region Boss mode and cut scenes
	public virtual void GoToBossMode(bool onRooftops)
	{
		SetAll(normalModeElements, false);
		SetAll(bossModeElements, true);
		SetAll(rooftopBossElements, onRooftops);
	}

	public virtual void GoToNormalMode()
	{
		SetAll(bossModeElements, false);
		SetAll(rooftopBossElements, false);
		SetAll(normalModeElements, true);
	}

	/// <summary>
	/// Shows the bars and holds the pause button off while the scene plays; OnCutSceneEnd puts
	/// the button back as it was.
	/// </summary>
	public virtual void OnCutSceneStart()
	{
		if (!inCutScene)
		{
			pauseEnabledBeforeCutScene = pauseButtonEnabled;
		}
		inCutScene = true;
		SetAll(cutSceneBars, true);
		DisablePauseButton();
	}

	public virtual void OnCutSceneEnd()
	{
		if (!inCutScene)
		{
			return;
		}
		inCutScene = false;
		SetAll(cutSceneBars, false);
		if (pauseEnabledBeforeCutScene)
		{
			EnablePauseButton();
		}
	}

	/// <summary>
	/// Takes the bars away at once, without touching the buttons.
	/// </summary>
	public virtual void HideCutSceneBars()
	{
		inCutScene = false;
		SetAll(cutSceneBars, false);
	}

	private void SetAll(GameObject[] objects, bool active)
	{
		if (objects == null)
		{
			return;
		}
		for (int i = 0; i < objects.Length; i++)
		{
			if (objects[i] != null)
			{
				NGUITools.SetActive(objects[i], active);
			}
		}
	}
	#endregion

	#region Messages
	public virtual void DisplayAchievementComplete(Achievement achievement)
	{
		if (achievement == null)
		{
			return;
		}
		QueueMessage(achievementPopup, achievementTitleLabel, achievementDescriptionLabel, LORNETIALocalization.Get(achievement.Title), LORNETIALocalization.Get(achievement.Description));
	}

	/// <summary>
	/// A challenge's Description is already localized, with its counts filled in.
	/// </summary>
	public virtual void DisplayChallengeComplete(Challenge challenge)
	{
		if (challenge == null)
		{
			return;
		}
		QueueMessage(challengePopup, challengeTitleLabel, challengeDescriptionLabel, LORNETIALocalization.Get(challenge.Title), challenge.Description);
	}

	private void QueueMessage(GameObject popup, UILabel titleLabel, UILabel descriptionLabel, string title, string description)
	{
		if (popup == null)
		{
			return;
		}
		HudMessage message = new HudMessage();
		message.popup = popup;
		message.titleLabel = titleLabel;
		message.descriptionLabel = descriptionLabel;
		message.title = title;
		message.description = description;
		messages.Enqueue(message);
		if (!showingMessages && gameObject.activeInHierarchy)
		{
			showingMessages = true;
			StartCoroutine("ShowMessages");
		}
	}

	/// <summary>
	/// Shows each queued message for messageDisplayTime seconds, in the order they came.
	/// </summary>
	public virtual IEnumerator ShowMessages()
	{
		while (messages.Count > 0)
		{
			HudMessage message = messages.Dequeue();
			if (message.titleLabel != null)
			{
				message.titleLabel.text = message.title;
			}
			if (message.descriptionLabel != null)
			{
				message.descriptionLabel.text = message.description;
			}
			NGUITools.SetActive(message.popup, true);
			Animation popupAnimation = message.popup.GetComponent<Animation>();
			if (popupAnimation != null)
			{
				popupAnimation.Play();
			}
			yield return new WaitForSeconds(messageDisplayTime);
			NGUITools.SetActive(message.popup, false);
		}
		showingMessages = false;
	}
	#endregion
}
