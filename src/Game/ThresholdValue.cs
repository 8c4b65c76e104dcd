using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A value that applies from a threshold up; a list of them, ordered by threshold, splits a
	/// range into bands.
	/// </summary>
	[Serializable]
	public class ThresholdValue
	{
		public float Threshold;
		public float Value;

		/// <summary>
		/// The index of the last threshold the value reaches; 0 when it reaches none.
		/// </summary>
		public static int GetIndexForThreshold(IList<ThresholdValue> thresholds, float value)
		{
			int index = 0;
			if (thresholds == null)
			{
				return index;
			}
			for (int i = 0; i < thresholds.Count; i++)
			{
				if (thresholds[i] != null && value >= thresholds[i].Threshold)
				{
					index = i;
				}
			}
			return index;
		}
	}
}
