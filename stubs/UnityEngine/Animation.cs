// Stand-in for the Unity engine's legacy animation: Animation, AnimationClip, AnimationState, WrapMode, PlayMode (outside code, not rebuilt).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		/// <summary>Length in seconds (the asset's; settable here since no asset is loaded).</summary>
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }

		/// <summary>Poses the object at the given time; nothing is posed in the stand-in.</summary>
		public void SampleAnimation(GameObject go, float time) { }
	}

	/// <summary>
	/// One clip's playback on an Animation. Time runs with the scaled game clock while the state is
	/// playing; a clip that neither loops nor clamps forever stops (and rewinds) once it reaches its length.
	/// </summary>
	public class AnimationState
	{
		internal readonly Animation owner;
		bool playing;
		float baseTime, startClock, stateSpeed = 1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name) { this.owner = owner; this.clip = clip; this.name = name; }

		public string name { get; set; }
		public AnimationClip clip { get; }
		public float length => clip != null ? clip.length : 0f;
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		/// <summary>Playing a state stops the others of its layer (PlayMode.StopSameLayer).</summary>
		public int layer { get; set; }

		WrapMode EffectiveWrap => wrapMode != WrapMode.Default ? wrapMode : (clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode);
		bool Ends => EffectiveWrap != WrapMode.Loop && EffectiveWrap != WrapMode.PingPong && EffectiveWrap != WrapMode.ClampForever;
		float Raw => playing ? baseTime + (Time.time - startClock) * stateSpeed : baseTime;

		public float time
		{
			get { Settle(); return Raw; }
			set { baseTime = value; startClock = Time.time; }
		}

		public float speed
		{
			get => stateSpeed;
			set { baseTime = Raw; startClock = Time.time; stateSpeed = value; }
		}

		public bool enabled
		{
			get { Settle(); return playing; }
			set { if (value == playing) return; baseTime = Raw; startClock = Time.time; playing = value; }
		}

		void Settle()
		{
			if (playing && Ends && (stateSpeed >= 0f ? Raw >= length : Raw <= 0f)) { playing = false; baseTime = 0f; }
		}

		/// <summary>The same clip, name and settings on another Animation (an instantiated copy), not playing.</summary>
		internal AnimationState CopyFor(Animation newOwner) =>
			new AnimationState(newOwner, clip, name) { wrapMode = wrapMode, weight = weight, layer = layer, stateSpeed = stateSpeed };

		internal void Start(bool rewind) { if (rewind || !enabled) time = 0f; enabled = true; }
		internal void Stop() { playing = false; baseTime = 0f; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> stateList = new List<AnimationState>();
		AnimationClip defaultClip;

		/// <summary>This Animation's states; an instantiated copy first gets states of its own.</summary>
		List<AnimationState> states
		{
			get
			{
				if (stateList.Count > 0 && stateList[0].owner != this) stateList = stateList.ConvertAll(s => s.CopyFor(this));
				return stateList;
			}
		}

		public WrapMode wrapMode { get; set; }

		/// <summary>The default clip; setting it also adds it to the clips when missing.</summary>
		public AnimationClip clip
		{
			get => defaultClip;
			set { defaultClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); }
		}

		public AnimationState this[string name] => states.Find(s => s.name == name);

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name) => this[name]?.clip;
		public int GetClipCount() => states.Count;

		public bool Play() => Play(PlayMode.StopSameLayer);
		public bool Play(PlayMode mode) => defaultClip != null && Play(defaultClip.name, mode);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

		/// <summary>Plays the named clip from its start (or keeps it going if it already plays) and stops the others of its layer, or all others.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + animation + "' to this animation.");
				return false;
			}
			foreach (AnimationState s in states) if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer)) s.Stop();
			target.Start(false);
			return true;
		}

		/// <summary>No blending is computed: the target plays at once and the others (of its layer, or all) stop.</summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) => Play(animation, mode);

		public void Stop() { foreach (AnimationState s in states) s.Stop(); }

		public IEnumerator GetEnumerator() => new List<AnimationState>(states).GetEnumerator();
	}
}
