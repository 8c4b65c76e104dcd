using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of the combat move state: whether the move is a retreat rather than a run at the target.
	/// </summary>
	public class AICombatMoveComponent : GameDataComponent
	{
		public static AICombatMoveComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AICombatMoveComponent();
				}
				return s_empty;
			}
		}

		public bool Retreating { get; private set; }

		private static AICombatMoveComponent s_empty = null;
	}
}
