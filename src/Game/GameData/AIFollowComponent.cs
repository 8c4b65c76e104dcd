using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the follow state. The speed limits are squared distances: beyond RunDistanceSq the follower runs, within WalkDistanceSq it walks.
	/// </summary>
	public class AIFollowComponent : GameDataComponent
	{
		public static AIFollowComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIFollowComponent();
				}
				return s_empty;
			}
		}

		public float ArrivalDistance { get; private set; }
		public float RunDistanceSq { get; private set; }
		public float WalkDistanceSq { get; private set; }

		private static AIFollowComponent s_empty = null;
	}
}
