using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Which state class a state runs (its name in Game.AI) and when it runs.
	/// </summary>
	public class AIStateComponent : GameDataComponent
	{
		public static AIStateComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIStateComponent();
				}
				return s_empty;
			}
		}

		public string StateType { get; private set; } = string.Empty;
		public AIStateCondition Condition { get; private set; }

		private static AIStateComponent s_empty = null;
	}
}
