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
		public float emissionRate { get; set; } = 10f;
		/// <summary>Particles emitted with Emit since the last Clear.</summary>
		public int particleCount { get; private set; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && Time.time - startClock >= duration) playing = false;
				return playing;
			}
		}

		public bool isStopped => !isPlaying;

		public void Play() => Play(true);
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren)) { if (!ps.isPlaying) { ps.playing = true; ps.startClock = Time.time; } }
		}

		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) ps.playing = false; }

		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { foreach (ParticleSystem ps in Targets(withChildren)) ps.particleCount = 0; }

		/// <summary>Emits count particles at once, playing or not.</summary>
		public void Emit(int count) { if (count > 0) particleCount += count; }

		ParticleSystem[] Targets(bool withChildren) => withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}
}
