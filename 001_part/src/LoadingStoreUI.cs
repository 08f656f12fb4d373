using System;
using UnityEngine;

/// <summary>
/// The "contacting the store" overlay ContinueUI shows while an in-app purchase is pending. It
/// blocks the screen from Open until the purchase answers and Close is called.
/// </summary>
[Serializable]
public class LoadingStoreUI : MonoBehaviour
{
	public LoadingSpinnerUI spinner;

	public virtual void Open()
	{
		NGUITools.SetActive(gameObject, true);
		if (spinner != null)
		{
			spinner.ShowAndSpin();
		}
	}

	public virtual void Close()
	{
		if (spinner != null)
		{
			spinner.spinning = false;
		}
		NGUITools.SetActive(gameObject, false);
	}
}
