using System;
using UnityEngine;

/// <summary>
/// Holds the objects of the run's opening scene (the "IntroObjects" object). PlayerController
/// starts them with DoIntro when the intro sequence begins.
/// </summary>
[Serializable]
public class IntroManager : MonoBehaviour
{
	/// <summary>
	/// Objects shown only for the intro.
	/// </summary>
	public GameObject[] introObjects;

	/// <summary>
	/// Animations played from their start when the intro begins.
	/// </summary>
	public Animation[] introAnimations;

	public virtual void DoIntro()
	{
		if (introObjects != null)
		{
			for (int i = 0; i < introObjects.Length; i++)
			{
				if (introObjects[i] != null)
				{
					introObjects[i].SetActive(true);
				}
			}
		}
		if (introAnimations != null)
		{
			for (int i = 0; i < introAnimations.Length; i++)
			{
				if (introAnimations[i] != null)
				{
					introAnimations[i].Stop();
					introAnimations[i].Play();
				}
			}
		}
	}
}
