using System.Collections.Generic;

namespace Game
{
	public static class IListUtils
	{
		/// <summary>
		/// A shuffled copy of the list; the list itself keeps its order. Uses the game's random
		/// source, so a seeded run shuffles the same way.
		/// </summary>
		public static IList<T> CloneShuffle<T>(this IList<T> list)
		{
			List<T> result = new List<T>(list);
			for (int i = result.Count - 1; i > 0; i--)
			{
				int j = OEIRandom.Index(i + 1);
				T swap = result[i];
				result[i] = result[j];
				result[j] = swap;
			}
			return result;
		}

		/// <summary>
		/// Shuffles the list in place with the game's random source.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = OEIRandom.Index(i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}
	}
}
