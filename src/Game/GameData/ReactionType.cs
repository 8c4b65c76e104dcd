/*
 * Reaction kinds with fixed explicit numbers; None is zero and so the default.
 */
namespace Game.GameData
{
	public enum ReactionType
	{
		None = 0,
		Hit = 1,
		Stun = 2,
		Dead = 3,
		Standup = 4,
		Knockdown = 5,
		GroundImpact = 6,
		DeadProne = 7,
		KnockBack = 8,
		KnockForward = 9,
		Jump = 10,
		PickedUp = 11,
	}
}
