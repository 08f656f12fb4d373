using System;
using UnityEngine;

/// <summary>
/// The volume a music source plays at while music is on, set on the source's game object. A
/// source without one plays at full volume.
/// </summary>
[Serializable]
public class TSMusicStateConfig : MonoBehaviour
{
	public float volume = 1f;

	public static float GetSourceVolume(AudioSource source)
	{
		TSMusicStateConfig config = (TSMusicStateConfig)source.gameObject.GetComponent(typeof(TSMusicStateConfig));
		if (config == null)
			return 1f;
		return config.volume;
	}
}
