/*
 * Gives store windows their shared behaviour: Open and Close toggle the GameObject and hide the
 * window collider, and Close and disabling report back to the scene's CharacterSelectUI window
 * stack. Each frame, Update runs HandleBackButton, which closes the window only after Start has
 * run and while it is the topmost window. The other virtual methods are empty hooks for subclasses
 * to override.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class UpgradeUIBase : MonoBehaviour
{
	public UpgradeUIBase()
	{
	}

	public virtual void Start()
	{
		started = true;
	}

	public virtual UpgradeStoreItemData Item
	{
		get
		{
			return null;
		}
	}

	public virtual void Awake()
	{
	}

	public virtual void Setup(UpgradeStoreItemData itm, int buyprice, int upgradeprice, int lvl, int stackcount)
	{
	}

	public virtual void SetupPanel()
	{
	}

	public virtual void BuyClicked()
	{
	}

	public virtual IEnumerator BuyItem()
	{
		yield break;
	}

	public virtual void UpgradeClicked()
	{
	}

	public virtual void CancelClicked()
	{
	}

	public virtual void IconAnimationFinished()
	{
	}

	public virtual void ShowDimmer(bool show)
	{
	}

	public virtual void Open()
	{
		NGUITools.SetActive(gameObject, true);
		ShowWindowCollider(false);
	}

	public virtual void Close()
	{
		NGUITools.SetActive(gameObject, false);
		ShowWindowCollider(false);
		// Closing asks CharacterSelectUI to update its window stack after this window has been
		// hidden.
		CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
		if (characterSelectUI != null)
		{
			characterSelectUI.UpdateWindowStack();
		}
	}

	public virtual void WindowColliderClicked()
	{
		CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
		if (characterSelectUI != null)
		{
			// A click on the collider closes every window stacked above this one, then hides the
			// collider.
			characterSelectUI.CloseWindowsAboveWindow(gameObject);
		}
		ShowWindowCollider(false);
	}

	public virtual void ShowWindowCollider(bool show)
	{
		if (windowCollider != null)
		{
			NGUITools.SetActive(windowCollider, show);
		}
	}

	public virtual void OnDisable()
	{
		CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
		if (characterSelectUI != null)
		{
			characterSelectUI.UpgradeUIBaseClosed(this);
		}
	}

	public virtual void Update()
	{
		HandleBackButton();
	}

	public virtual void HandleBackButton()
	{
		// Start has to have run and the window has to be the topmost one before the back button
		// closes it.
		if (enabled && gameObject.activeInHierarchy && started && IsTopMost() && TSGame.HandleBackButton())
		{
			Close();
		}
	}

	public virtual bool IsTopMost()
	{
		CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
		// The window counts as topmost only when CharacterSelectUI exists and reports this
		// GameObject as its top window.
		return characterSelectUI != null && characterSelectUI.GetTopmostWindow() == gameObject;
	}

	public GameObject windowCollider;
    bool started;
}
