using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The difficulty scaling sets that are switched on, and what each adds to scaled creatures.
	/// </summary>
	public class DifficultyScaling
	{
		/// <summary>
		/// What one scaling set adds to the creatures that take part in it.
		/// </summary>
		public class ScaleData
		{
			public int CreatureAttributeBonus;
		}

		private static readonly DifficultyScaling s_instance = new DifficultyScaling();

		private readonly Dictionary<DifficultyScaler, ScaleData> m_scaleData = new Dictionary<DifficultyScaler, ScaleData>();

		private DifficultyScaler m_activeScalers = DifficultyScaler.None;

		public static DifficultyScaling Instance
		{
			get { return s_instance; }
		}

		/// <summary>
		/// The sum of the value over the active sets the content takes part in.
		/// </summary>
		public int GetScaleAdditive(DifficultyScaler contentScalers, Func<ScaleData, int> value, StatBreakdown breakdown)
		{
			int result = 0;
			foreach (KeyValuePair<DifficultyScaler, ScaleData> pair in m_scaleData)
			{
				if ((contentScalers & pair.Key & m_activeScalers) != 0)
				{
					result += value(pair.Value);
				}
			}
			return result;
		}
	}
}
