using System;
using UnityEngine;

/// <summary>
/// Switches a whole NGUI button group on or off at once: every UIButton under this object and the
/// colliders that take its touches. StoreUI uses it on each store tab to grey out tabs with
/// nothing to show.
/// </summary>
[Serializable]
public class ComplexNGUIBridge : MonoBehaviour
{
	public bool isEnabled = true;

	public virtual void Enable()
	{
		SetEnabled(true);
	}

	public virtual void Disable()
	{
		SetEnabled(false);
	}

	/// <summary>
	/// isEnabled is set first, so it reads the new state even when the group has no buttons.
	/// </summary>
	public virtual void SetEnabled(bool enable)
	{
		isEnabled = enable;
		UIButton[] buttons = gameObject.GetComponentsInChildren<UIButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].isEnabled = enable;
		}
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			colliders[i].enabled = enable;
		}
	}
}
