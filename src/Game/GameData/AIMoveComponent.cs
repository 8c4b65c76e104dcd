using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of a move state whose params do not say how to move.
	/// </summary>
	public class AIMoveComponent : GameDataComponent
	{
		public static AIMoveComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIMoveComponent();
				}
				return s_empty;
			}
		}

		public MovementType MovementType { get; private set; }
		public bool RequiresLOS { get; private set; }
		public bool ShowDestinationCircle { get; private set; }

		private static AIMoveComponent s_empty = null;
	}
}
