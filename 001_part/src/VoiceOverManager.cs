using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the characters' voice lines one at a time: a new line waits for none, but it is dropped
/// while another is still playing unless it overrides, which stops the one playing.
/// </summary>
[Serializable]
public class VoiceOverManager : MonoBehaviour
{
	[NonSerialized]
	private static VoiceOverManager instance;

	private AudioSource currentSource = null;

	public static VoiceOverManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (VoiceOverManager)UnityEngine.Object.FindObjectOfType(typeof(VoiceOverManager));
				if (instance == null)
					instance = new GameObject("VoiceOverManager").AddComponent<VoiceOverManager>();
			}
			return instance;
		}
	}

	public virtual void Awake()
	{
		if (instance == null)
			instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Plays one line picked at random from the table ({"clipNames": …, "clipPaths": …}).
	/// </summary>
	public virtual void PlayVO(Dictionary<string, List<string>> clips, bool overrideSound)
	{
		if (clips == null || !clips.ContainsKey("clipNames") || clips["clipNames"].Count == 0)
			return;
		if (currentSource != null && currentSource.isPlaying)
		{
			if (!overrideSound)
				return;
			currentSource.Stop();
		}
		currentSource = TSGame.PlayRandomVOSound(gameObject, clips, overrideSound);
	}
}
