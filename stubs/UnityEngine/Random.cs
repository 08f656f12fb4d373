// Stand-in for the Unity engine's Random (outside code, not rebuilt).
namespace UnityEngine
{
	/// <summary>Random numbers from one seeded System.Random; set seed (or call InitState) to replay a sequence.</summary>
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed { get => s_Seed; set => InitState(value); }

		public static void InitState(int newSeed) { s_Seed = newSeed; s_Rng = new System.Random(newSeed); }

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>An int in [min, max): max is excluded; min when they are equal; (max, min] when max &lt; min.</summary>
		public static int Range(int min, int max) => max == min ? min : (max > min ? s_Rng.Next(min, max) : s_Rng.Next(max + 1, min + 1));

		public static int RandomRange(int min, int max) => Range(min, max);
	}
}
