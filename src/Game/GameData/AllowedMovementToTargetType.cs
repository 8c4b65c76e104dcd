/*
 * Movement allowed when closing on a target; BreakEngagement is the only value.
 */
namespace Game.GameData
{
	public enum AllowedMovementToTargetType
	{
		BreakEngagement,
	}
}
