/*
 * Lists the achievement stats that are tracked. Count comes last, so its value equals the number
 * of stats.
 */
namespace Game
{
	public enum TrackedAchievementStat
	{
		MaxLevelReached,
		Count,
	}
}
