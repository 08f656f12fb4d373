/*
 * Tells whether an AudioSource is one of musicAudioSources by storing it in the static
 * audiosourcetomatch for the length of an Array.Find whose predicate, MatchAudioSource, compares
 * each element against it.
 */
using System;
using UnityEngine;

[Serializable]
public class SOLRALIOMusic : MonoBehaviour
{
	public AudioSource[] musicAudioSources;

	[NonSerialized]
	public static AudioSource audiosourcetomatch;

	public static bool MatchAudioSource(AudioSource source)
	{
		return (UnityEngine.Object)source == (UnityEngine.Object)audiosourcetomatch;
	}

	public virtual bool FindAudioSource(AudioSource source)
	{
		audiosourcetomatch = source;
		bool result = Array.Find(musicAudioSources, MatchAudioSource) != null;
		audiosourcetomatch = null;
		return result;
	}

	public virtual void Main()
	{
	}
}
