using System;
using UnityEngine;

/// <summary>
/// The busy icon on the game object: TSGame shows it with ShowAndSpin and stops it by clearing
/// spinning. While spinning the icon turns at a steady rate in real time, so it keeps turning
/// when the game is paused (timeScale 0); once spinning is cleared the icon is hidden.
/// </summary>
[Serializable]
public class LoadingSpinnerUI : MonoBehaviour
{
	public GameObject spinner;

	/// <summary>
	/// Turn rate in degrees per second; negative turns clockwise.
	/// </summary>
	public float degreesPerSecond = -360f;

	public bool spinning;

	private float lastRealTime;

	public virtual void Start()
	{
		if (spinner != null && !spinning)
		{
			NGUITools.SetActive(spinner, false);
		}
	}

	public virtual void ShowAndSpin()
	{
		spinning = true;
		lastRealTime = Time.realtimeSinceStartup;
		if (spinner != null)
		{
			NGUITools.SetActive(spinner, true);
		}
	}

	public virtual void Update()
	{
		if (spinner == null)
		{
			return;
		}
		if (!spinning)
		{
			if (spinner.activeSelf)
			{
				NGUITools.SetActive(spinner, false);
			}
			return;
		}
		float now = Time.realtimeSinceStartup;
		float elapsed = now - lastRealTime;
		lastRealTime = now;
		Vector3 angles = spinner.transform.localEulerAngles;
		angles.z = Mathf.Repeat(angles.z + degreesPerSecond * elapsed, 360f);
		spinner.transform.localEulerAngles = angles;
	}
}
