// Stand-in for UnityEngine's Random (Unity engine not available here).
namespace UnityEngine
{
	// One seeded generator, so that runs repeat (PlayerLoop.Reset seeds it again).
	public static class Random
	{
		/// <summary>
		/// Fixed first seed; Unity seeds randomly at startup.
		/// </summary>
		internal const int DefaultSeed = 12345;
		static int s_Seed = DefaultSeed;
		static System.Random s_Random = new System.Random(DefaultSeed);

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Random = new System.Random(seed);
		}

		// In [0, 1], both inclusive.
		public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

		// min inclusive, max exclusive; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min < max) return s_Random.Next(min, max);
			if (min > max) return s_Random.Next(max + 1, min + 1);
			return min;
		}

		// Both inclusive.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
