using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the pet fidget state: the animation it plays.
	/// </summary>
	public class AIPetFidgetComponent : GameDataComponent
	{
		public static AIPetFidgetComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIPetFidgetComponent();
				}
				return s_empty;
			}
		}

		public AnimationType AnimationType { get; private set; }
		public int Variation { get; private set; }

		private static AIPetFidgetComponent s_empty = null;
	}
}
