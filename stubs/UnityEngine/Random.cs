// Stand-in for the engine's UnityEngine.Random: seedable with InitState so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_random = new System.Random(0);

		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		public static float value
		{
			get { return (float)s_random.NextDouble(); }
		}

		public static float Range(float min, float max)
		{
			// NextDouble excludes 1, so max is left out up to float rounding; Unity's float Range
			// includes max.
			return min + (float)s_random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}
	}
}
