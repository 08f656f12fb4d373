using System;
using UnityEngine;

/// <summary>
/// Where code outside the game object plays interface sounds: the game registers its one-shot
/// player here when it wakes (TSGame.PlayOneShot).
/// </summary>
public static class LORNETIASoundPlayer
{
	public delegate AudioSource PlayOneShotFunction(AudioClip clip, float volume, float pitch);

	private static PlayOneShotFunction playOneShotFunction;

	public static void SetPlayOneShotFunction(PlayOneShotFunction function)
	{
		playOneShotFunction = function;
	}

	/// <summary>
	/// Plays the clip once through the registered player; null while none is registered.
	/// </summary>
	public static AudioSource PlayOneShot(AudioClip clip, float volume, float pitch)
	{
		if (playOneShotFunction == null)
			return null;
		return playOneShotFunction(clip, volume, pitch);
	}
}
