/*
 * Swaps a material's main texture between open-eye and blinking-eye images on a countdown, so the
 * eyes blink at randomized intervals.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class BlinkingTexture : MonoBehaviour
{
	public Texture2D normalEyes;

	public Texture2D blinkyEyes;

	public Material eyeMaterial;

	public float eyeTimer;

	public float blinkTimer;

	public bool blinking;

	private float currTime;

	public float randomFactor;

	public virtual void Start()
	{
		// Random.value lies between 0 and 1, so with eyeTimer 3 and randomFactor 1 the eyes stay
		// open for 3 to 4 seconds.
		currTime = eyeTimer + UnityEngine.Random.value * randomFactor;
		if (eyeMaterial != null && normalEyes != null)
		{
			eyeMaterial.mainTexture = normalEyes;
		}
		blinking = false;
	}

	public virtual void Update()
	{
		// Once the countdown runs out, the state toggles and the timer restarts with the duration
		// for the new state.
		if (!(currTime <= 0))
		{
			currTime -= Time.deltaTime;
		}
		else if (blinking)
		{
			currTime = eyeTimer + UnityEngine.Random.value * randomFactor;
			if (eyeMaterial != null && normalEyes != null)
			{
				eyeMaterial.mainTexture = normalEyes;
			}
			blinking = false;
		}
		else
		{
			currTime = blinkTimer + UnityEngine.Random.value * randomFactor;
			if (eyeMaterial != null && blinkyEyes != null)
			{
				eyeMaterial.mainTexture = blinkyEyes;
			}
			blinking = true;
		}
	}

	public virtual void Main()
	{
	}
}
