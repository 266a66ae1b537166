// Stand-in for the Unity engine: Random, one seedable generator (seed 0 at start) so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		private static int s_seed;
		private static System.Random s_rng = new System.Random(0);

		public static int seed
		{
			get { return s_seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			s_seed = seed;
			s_rng = new System.Random(seed);
		}

		/// <summary>A float in 0..1, both ends included.</summary>
		public static float value
		{
			get { return s_rng.Next(0, 16777217) / 16777216f; }
		}

		/// <summary>A float in min..max, both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in min..max-1 (min when they are equal).</summary>
		public static int Range(int min, int max)
		{
			if (min < max)
				return s_rng.Next(min, max);
			if (min == max)
				return min;
			return min - s_rng.Next(0, min - max);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}
	}
}
