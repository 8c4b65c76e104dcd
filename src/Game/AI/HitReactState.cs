/*
 * Plays the hit reaction a single time and leaves everything else to PlayReactionState.
 */
using Game.GameData;

namespace Game.AI
{
	public class HitReactState : PlayReactionState
	{
		public HitReactState()
			: base()
		{
		}

		protected override Game.GameData.ReactionType GetReactionType()
		{
			return Game.GameData.ReactionType.Hit;
		}

		protected override bool GetPlayOnce()
		{
			return true;
		}
	}
}
