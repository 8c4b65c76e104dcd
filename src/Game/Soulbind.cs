using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The bond of a soulbound item with its wielder: progress towards each of the item's unlocks.
	/// </summary>
	[Serializable]
	public class Soulbind
	{
		private readonly Dictionary<int, float> m_unlockProgress = new Dictionary<int, float>();

		/// <summary>
		/// Adds progress towards the unlock with this index.
		/// </summary>
		public void AddUnlockProgress(float value, int unlockIndex)
		{
			float progress;
			m_unlockProgress.TryGetValue(unlockIndex, out progress);
			m_unlockProgress[unlockIndex] = progress + value;
		}
	}
}
