/*
 * Serializable holder for a single audio clip, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class AudioInfo
{
	public AudioClip clip;
}
