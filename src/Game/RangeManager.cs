using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Finds what is near a spot quickly: the factions and the movers of the level, each list kept
	/// sorted by x position and refreshed once a frame. A query hands back the index range of the
	/// entries whose x lies within a distance of the given x; callers check the rest themselves.
	/// </summary>
	public class RangeManager : SingletonBehavior<RangeManager>
	{
		public struct Data
		{
			public int m_start;
			public int m_end;
		}

		/// <summary>
		/// The farthest any character perceives others, so a faction query with it misses nobody.
		/// </summary>
		public float LargestPerceptionDistance = 20f;

		private readonly List<Faction> m_factions = new List<Faction>();
		private readonly List<Mover> m_movers = new List<Mover>();
		private int m_refreshedFrame = -1;

		public Data GetFactionRange(float x, float distance)
		{
			Refresh();
			return GetRange(m_factions, x, distance);
		}

		public Data GetMoverRange(float x, float distance)
		{
			Refresh();
			return GetRange(m_movers, x, distance);
		}

		public Faction GetFaction(int index)
		{
			return m_factions[index];
		}

		public Mover GetMover(int index)
		{
			return m_movers[index];
		}

		private void Refresh()
		{
			if (m_refreshedFrame == Time.frameCount)
			{
				return;
			}
			m_refreshedFrame = Time.frameCount;
			Collect(m_factions);
			Collect(m_movers);
		}

		private static void Collect<T>(List<T> list) where T : Component
		{
			list.Clear();
			list.AddRange(FindObjectsOfType<T>());
			list.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		}

		private static Data GetRange<T>(List<T> list, float x, float distance) where T : Component
		{
			Data data;
			data.m_start = LowerBound(list, x - distance);
			data.m_end = LowerBound(list, x + distance);
			while (data.m_end < list.Count && list[data.m_end].transform.position.x <= x + distance)
			{
				data.m_end++;
			}
			return data;
		}

		/// <summary>
		/// The first index whose x is not below the value.
		/// </summary>
		private static int LowerBound<T>(List<T> list, float value) where T : Component
		{
			int low = 0;
			int high = list.Count;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (list[mid].transform.position.x < value)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			return low;
		}
	}
}
