// Stand-in for the Unity engine's audio: AudioSource, AudioClip, AudioListener (outside code, not rebuilt).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>Length in seconds (the asset's; settable here since no sound is loaded).</summary>
		public float length { get; set; }
	}

	public class AudioListener : Behaviour { }

	/// <summary>
	/// Playback state only, no sound. A playing source counts as playing until its clip's length has
	/// passed (real time, scaled by pitch) unless it loops.
	/// </summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		float startClock, offset;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		float Elapsed => offset + (Time.realtimeSinceStartup - startClock) * System.Math.Abs(pitch);

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && (clip == null || Elapsed >= clip.length)) { playing = false; offset = 0f; }
				return playing;
			}
		}

		/// <summary>Plays the clip from its start.</summary>
		public void Play()
		{
			if (clip == null) return;
			offset = 0f;
			startClock = Time.realtimeSinceStartup;
			playing = true;
		}

		public void Pause() { if (!isPlaying) return; offset = Elapsed; playing = false; }

		public void Stop() { playing = false; offset = 0f; }

		/// <summary>The stand-in's record of the last clip fired with PlayOneShot (not the engine's API).</summary>
		public AudioClip oneShotClip { get; private set; }

		/// <summary>Fires a clip without touching this source's own clip or playing state.</summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShotClip = clip; }

		/// <summary>Plays a clip at a point: a temporary "One shot audio" object that goes when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}
}
