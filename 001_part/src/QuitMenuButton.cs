using System;
using UnityEngine;

/// <summary>
/// The pause menu's quit button: leaves the run for the main menu. clicked stays set from the
/// press until a new quit button starts, so PlayerController refuses to pause while the game is
/// fading out.
/// </summary>
[Serializable]
public class QuitMenuButton : MonoBehaviour
{
	[NonSerialized]
	public static bool clicked;

	public virtual void Start()
	{
		clicked = false;
	}

	/// <summary>
	/// Only the first press counts. Time runs again before the fade, since the pause stopped it
	/// and the fade would never finish at timeScale 0.
	/// </summary>
	public virtual void OnClick()
	{
		if (clicked)
		{
			return;
		}
		clicked = true;
		Time.timeScale = 1f;
		SaveDataManager.Instance.Save();
		TSGame.GetInstance().ShowBusyIcon(true);
		TSGame.GetInstance().FadeOut(LoadMainMenu);
	}

	public virtual void LoadMainMenu()
	{
		RezPicker.LoadLevel("SOLRALIO_Main_Menu");
	}
}
