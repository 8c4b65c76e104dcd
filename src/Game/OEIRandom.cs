using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The game's random rolls. They draw from the engine's generator, so seeding it with
	/// UnityEngine.Random.InitState makes a run repeat.
	/// </summary>
	public static class OEIRandom
	{
		/// <summary>
		/// A value in [0, 1).
		/// </summary>
		public static float FloatValue()
		{
			float value = UnityEngine.Random.value;
			return value >= 1f ? 0f : value;
		}

		/// <summary>
		/// True with the given probability: 0 never, 1 always.
		/// </summary>
		public static bool Chance(float probability)
		{
			return FloatValue() < probability;
		}

		/// <summary>
		/// A value in [min, max).
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + FloatValue() * (max - min);
		}

		/// <summary>
		/// An int in [min, max); min when the range is empty.
		/// </summary>
		public static int Range(int min, int max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		/// <summary>
		/// A value in [min, max], both ends included.
		/// </summary>
		public static float RangeInclusive(float min, float max)
		{
			if (max <= min)
			{
				return max;
			}
			float value = UnityEngine.Random.value;
			return value >= 1f ? max : min + value * (max - min);
		}

		/// <summary>
		/// A roll of one die with the given number of sides: 1 to sides.
		/// </summary>
		public static int DieRoll(int sides)
		{
			return Range(1, sides + 1);
		}

		/// <summary>
		/// A random index below count.
		/// </summary>
		public static int Index(int count)
		{
			return Range(0, count);
		}

		public static int Index<T>(IList<T> list)
		{
			return Index(list.Count);
		}

		/// <summary>
		/// A random element; the default value when the list is empty.
		/// </summary>
		public static T Element<T>(IList<T> list)
		{
			if (list == null || list.Count == 0)
			{
				return default(T);
			}
			return list[Index(list.Count)];
		}
	}
}
