// Stand-in for the Unity engine's ParticleSystem (outside code, not rebuilt).
namespace UnityEngine
{
	/// <summary>
	/// Emission state only, no particles are drawn. A system that does not loop stops playing once
	/// its duration has passed (scaled game time).
	/// </summary>
	public class ParticleSystem : Component
	{
		bool playing;
		float startClock;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool enableEmission { get; set; } = true;

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Time.time - startClock >= duration) playing = false;
				return playing;
			}
		}

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren)) { if (!ps.isPlaying) { ps.playing = true; ps.startClock = Time.time; } }
		}

		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) ps.playing = false; }

		public void Clear() { }

		public void Emit(int count) { }

		ParticleSystem[] Targets(bool withChildren) => withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}
}
