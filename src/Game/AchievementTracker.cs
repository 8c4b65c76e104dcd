using Onyx;

namespace Game
{
	/// <summary>
	/// Keeps the statistics the achievements are earned by.
	/// </summary>
	public class AchievementTracker : SingletonBehavior<AchievementTracker>
	{
		private readonly int[] m_trackedStats = new int[(int)TrackedAchievementStat.Count];

		/// <summary>
		/// Raises the statistic to the value, never lowering it.
		/// </summary>
		public void ForceSetTrackedStatIfLarger(TrackedAchievementStat stat, int value)
		{
			if (value > m_trackedStats[(int)stat])
			{
				m_trackedStats[(int)stat] = value;
			}
		}
	}
}
