using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the pet follow state; beyond RunDistanceSq (a squared distance) from its summoner the pet runs.
	/// </summary>
	public class AIPetFollowComponent : GameDataComponent
	{
		public static AIPetFollowComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIPetFollowComponent();
				}
				return s_empty;
			}
		}

		public float ArrivalDistance { get; private set; }
		public float RunDistanceSq { get; private set; }

		private static AIPetFollowComponent s_empty = null;
	}
}
