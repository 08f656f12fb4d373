using System;
using UnityEngine;

/// <summary>
/// Where the game registers its one-shot player when it wakes (TSGame.PlayOneShot). Nothing
/// plays through it, so the player is not kept.
/// </summary>
public static class LORNETIASoundPlayer
{
	public delegate AudioSource PlayOneShotFunction(AudioClip clip, float volume, float pitch);

	public static void SetPlayOneShotFunction(PlayOneShotFunction function)
	{
	}
}
