using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character select screen: the play, unlock and store buttons of the shown character (which
/// TurtleChange switches), the coin count, the store and the achievements and challenges popups
/// it opens, and the stack of upgrade windows (UpgradeUIBase) open over it, where only the top
/// window answers the back button. A locked character is bought here with coins at its
/// unlockPrice.
/// </summary>
[Serializable]
public class CharacterSelectUI : MonoBehaviour
{
	[NonSerialized]
	private static CharacterSelectUI instance;

	public static CharacterSelectUI Instance
	{
		get { return instance; }
	}

	public TurtleChange CharacterManager;
	public Menu_VO_Manager VO_Manager;

	public StoreUI storeUI;
	public AchievementsUI achievementsUI;
	public ChallengesUI challengesUI;
	public FirstTimeCharacterSelect firstTimeCharacterSelect;
	public NotEnoughCoinsUI notEnoughCoinsUI;

	public GameObject playButton;
	public GameObject lockedButton;
	public UIButton storeButton;
	public UILabel storeButtonLabel;
	public UIWidget[] storeButtonElements = new UIWidget[0];

	public Animation playButtonLableAnim;
	public Animation storeButtonLableAnim;
	public Animation unlockButtonLabelAnim;
	public Animation playIconRootAnim;
	public Animation unlockIconRootAnim;

	/// <summary>
	/// The level bar of the shown character; TurtleChange sets it.
	/// </summary>
	public GameObject currentCharacterBar;

	public UILabel coinCountLabel;

	/// <summary>
	/// The screen's own buttons, hidden while the store or the load screen covers it.
	/// </summary>
	public GameObject[] controls = new GameObject[0];

	public GameObject loadScreen;

	/// <summary>
	/// Scaled out to nothing while a popup covers the screen and back to its size afterwards.
	/// </summary>
	public Transform scaleRoot;
	public float scaleTime = 0.25f;

	public GameObject achievementPopup;
	public UILabel achievementPopupTitle;
	public UILabel achievementPopupDescription;
	public float achievementPopupTime = 3f;

	private List<GameObject> windowStack = new List<GameObject>();

	private Vector3 fullScale = Vector3.one;
	private Vector3 barCenterPosition;
	private bool barCenterKnown;
	private int achievementPopupCount;

	public virtual void Awake()
	{
		instance = this;
		if (scaleRoot == null)
		{
			scaleRoot = transform;
		}
		fullScale = scaleRoot.localScale;
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// A player who has never picked a first hero gets the first-time picker instead of this
	/// screen.
	/// </summary>
	public virtual void Start()
	{
		if (CharacterManager == null)
		{
			CharacterManager = TurtleChange.Instance();
		}
		if (VO_Manager == null)
		{
			GameObject voObject = ObjectRecycler.GOFind("Menu_VO_Manager");
			if (voObject != null)
			{
				VO_Manager = (Menu_VO_Manager)voObject.GetComponent(typeof(Menu_VO_Manager));
			}
		}
		if (achievementPopup != null)
		{
			NGUITools.SetActive(achievementPopup, false);
		}
		if (loadScreen != null)
		{
			NGUITools.SetActive(loadScreen, false);
		}
		UpdateCoinCount();
		if (firstTimeCharacterSelect != null && SaveDataManager.Instance.GetSavedInt("SOLRALIOCharacterSelectedForFirstTime", 0) == 0)
		{
			firstTimeCharacterSelect.Setup();
		}
	}

	#region Window stack
	/// <summary>
	/// Puts the window on top; a window already in the stack moves to the top.
	/// </summary>
	public virtual void AddWindowToStack(GameObject window)
	{
		if (window == null)
		{
			return;
		}
		windowStack.Remove(window);
		windowStack.Add(window);
	}

	/// <summary>
	/// Drops windows that are gone or no longer shown.
	/// </summary>
	public virtual void UpdateWindowStack()
	{
		windowStack.RemoveAll(window => window == null || !window.activeInHierarchy);
	}

	public virtual GameObject GetTopmostWindow()
	{
		UpdateWindowStack();
		return windowStack.Count > 0 ? windowStack[windowStack.Count - 1] : null;
	}

	/// <summary>
	/// Closes every window stacked above this one, the top first. A window not in the stack closes
	/// nothing.
	/// </summary>
	public virtual void CloseWindowsAboveWindow(GameObject window)
	{
		int index = windowStack.IndexOf(window);
		if (index < 0)
		{
			return;
		}
		while (windowStack.Count > index + 1)
		{
			GameObject above = windowStack[windowStack.Count - 1];
			windowStack.RemoveAt(windowStack.Count - 1);
			if (above == null)
			{
				continue;
			}
			UpgradeUIBase upgradeWindow = above.GetComponent(typeof(UpgradeUIBase)) as UpgradeUIBase;
			if (upgradeWindow != null)
			{
				upgradeWindow.Close();
			}
			else
			{
				NGUITools.SetActive(above, false);
			}
		}
	}

	public virtual void UpgradeUIBaseClosed(UpgradeUIBase window)
	{
		if (window != null)
		{
			windowStack.Remove(window.gameObject);
		}
	}
	#endregion

	public virtual void UpdateCoinCount()
	{
		if (coinCountLabel != null && AccountManager.Instance() != null)
		{
			coinCountLabel.text = AccountManager.Instance().Coins.ToString();
		}
	}

	public virtual void ShowControls(bool show)
	{
		for (int i = 0; i < controls.Length; i++)
		{
			if (controls[i] != null && controls[i].activeSelf != show)
			{
				NGUITools.SetActive(controls[i], show);
			}
		}
	}

	#region Store
	/// <summary>
	/// Opens the store on the shown character: the camera goes to the store unless it is already
	/// there, the screen's buttons hide, and the store's character bar slides out from this
	/// screen's bar.
	/// </summary>
	public virtual void InventoryClicked()
	{
		if (storeUI == null || CharacterManager == null)
		{
			return;
		}
		SOLRALIOCharacterInfo info = CharacterManager.GetCharacterInfo();
		if (info == null || info.IsLocked())
		{
			return;
		}
		if (CameraMovement.Instance != null && CameraMovement.Instance.Destination != 4)
		{
			CameraMovement.Instance.MoveToNewPosition(4);
		}
		ShowControls(false);
		NGUITools.SetActive(storeUI.gameObject, true);
		storeUI.characterInfo = info;
		storeUI.Setup(false);
		if (currentCharacterBar != null)
		{
			barCenterPosition = currentCharacterBar.transform.localPosition;
			barCenterKnown = true;
			storeUI.SetCharacterBar(info.characterMask, currentCharacterBar);
			currentCharacterBar.SetActive(false);
		}
	}

	/// <summary>
	/// The store calls this when its list is rebuilt and when it closes, so balances spent or
	/// bought there show here.
	/// </summary>
	public virtual void StoreOpened()
	{
		UpdateCoinCount();
	}

	/// <summary>
	/// Brings this screen's bar back from where the store's bar stands and slides it to the centre
	/// it had when the store opened.
	/// </summary>
	public virtual void AnimtateBarBackToCenter(GameObject storeBar)
	{
		if (currentCharacterBar == null)
		{
			return;
		}
		currentCharacterBar.SetActive(true);
		if (!barCenterKnown)
		{
			return;
		}
		if (storeBar != null)
		{
			Vector3 position = currentCharacterBar.transform.position;
			position.x = storeBar.transform.position.x;
			position.y = storeBar.transform.position.y;
			currentCharacterBar.transform.position = position;
		}
		StopCoroutine("AnimateBarToCenter");
		StartCoroutine("AnimateBarToCenter", currentCharacterBar);
	}

	public virtual IEnumerator AnimateBarToCenter(GameObject bar)
	{
		// Vector3 equality allows a small tolerance, so the lerp ends; the last step snaps.
		while (bar != null && bar.transform.localPosition != barCenterPosition)
		{
			bar.transform.localPosition = Vector3.Lerp(bar.transform.localPosition, barCenterPosition, Time.deltaTime * 3.5f);
			yield return new WaitForEndOfFrame();
		}
		if (bar != null)
		{
			bar.transform.localPosition = barCenterPosition;
		}
	}
	#endregion

	#region Unlocking
	/// <summary>
	/// Buys the shown locked character for its unlockPrice in coins. Without enough coins the
	/// not-enough-coins window opens on the stack instead and nothing is spent.
	/// </summary>
	public virtual void UnlockClicked()
	{
		if (CharacterManager == null)
		{
			return;
		}
		SOLRALIOCharacterInfo info = CharacterManager.GetCharacterInfo();
		if (info == null || !info.IsLocked() || info.coming_soon)
		{
			return;
		}
		AccountManager account = AccountManager.Instance();
		if (account.Coins < info.unlockPrice)
		{
			if (notEnoughCoinsUI != null)
			{
				AddWindowToStack(notEnoughCoinsUI.gameObject);
				notEnoughCoinsUI.Open();
			}
			return;
		}
		account.Coins = account.Coins - info.unlockPrice;
		info.SetLocked(false);
		info.Serialize();
		account.UnlockCharacter(info.characterMask);
		SaveDataManager.Instance.Save();

		// Re-showing the same character swaps the unlock button for play and enables the store.
		CharacterManager.SetCharacter(CharacterManager.CharacterID, true);
		UpdateCoinCount();
		PlayBuyAnimation();
	}
	#endregion

	#region Animations
	/// <summary>
	/// The shown character plays its buy clip and returns to idle.
	/// </summary>
	public virtual void PlayBuyAnimation()
	{
		if (CharacterManager == null)
		{
			return;
		}
		SOLRALIOCharacterInfo info = CharacterManager.GetCharacterInfo();
		if (info != null && info.anim != null)
		{
			info.PlayEquipAnim();
		}
	}

	/// <summary>
	/// The shown character plays its victory clip and returns to idle.
	/// </summary>
	public virtual void PlayVictoryAnimation()
	{
		if (CharacterManager == null)
		{
			return;
		}
		SOLRALIOCharacterInfo info = CharacterManager.GetCharacterInfo();
		if (info != null && info.anim != null && !string.IsNullOrEmpty(info.victoryAnimation))
		{
			StartCoroutine(PlayAnimThenIdle(info));
		}
	}

	private IEnumerator PlayAnimThenIdle(SOLRALIOCharacterInfo info)
	{
		info.anim.Play(info.victoryAnimation);
		yield return new WaitForSeconds(info.anim[info.victoryAnimation].length);
		if (!string.IsNullOrEmpty(info.idleAnimation))
		{
			info.anim.Play(info.idleAnimation);
		}
	}

	public virtual void ScaleIn()
	{
		StopCoroutine("ScaleTo");
		StartCoroutine("ScaleTo", fullScale);
	}

	public virtual void ScaleOut()
	{
		StopCoroutine("ScaleTo");
		StartCoroutine("ScaleTo", Vector3.zero);
	}

	public virtual IEnumerator ScaleTo(Vector3 destination)
	{
		Vector3 from = scaleRoot.localScale;
		float elapsed = 0f;
		while (elapsed < scaleTime)
		{
			scaleRoot.localScale = Vector3.Lerp(from, destination, elapsed / scaleTime);
			yield return null;
			elapsed += Time.deltaTime;
		}
		scaleRoot.localScale = destination;
	}
	#endregion

	#region Popups
	public virtual void AchievementsClicked()
	{
		if (achievementsUI == null)
		{
			return;
		}
		NGUITools.SetActive(achievementsUI.gameObject, true);
		achievementsUI.characterSelectUI = this;
		achievementsUI.Setup();
	}

	public virtual void ChallengesClicked()
	{
		if (challengesUI == null)
		{
			return;
		}
		NGUITools.SetActive(challengesUI.gameObject, true);
		challengesUI.Setup(this);
	}

	/// <summary>
	/// Shows the completed achievement for achievementPopupTime seconds. A newer popup replaces
	/// the text, and only the newest one hides the popup when its time is up.
	/// </summary>
	public virtual IEnumerator DisplayAchievementComplete(Achievement achievement)
	{
		if (achievementPopup == null || achievement == null)
		{
			yield break;
		}
		achievementPopupCount++;
		int shown = achievementPopupCount;
		if (achievementPopupTitle != null)
		{
			achievementPopupTitle.text = LORNETIALocalization.Get(achievement.Title);
		}
		if (achievementPopupDescription != null)
		{
			achievementPopupDescription.text = LORNETIALocalization.Get(achievement.Description);
		}
		NGUITools.SetActive(achievementPopup, true);
		Animation popupAnimation = achievementPopup.GetComponent<Animation>();
		if (popupAnimation != null)
		{
			popupAnimation.Play();
		}
		yield return new WaitForSeconds(achievementPopupTime);
		if (shown == achievementPopupCount && achievementPopup != null)
		{
			NGUITools.SetActive(achievementPopup, false);
		}
	}
	#endregion

	/// <summary>
	/// Covers the screen with the load screen while the run loads.
	/// </summary>
	public virtual void SetupLoadScreen()
	{
		ShowControls(false);
		if (loadScreen != null)
		{
			NGUITools.SetActive(loadScreen, true);
		}
	}
}
