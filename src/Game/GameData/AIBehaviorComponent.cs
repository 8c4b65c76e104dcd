using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A behavior's definition: its type, the priority that keeps lesser behaviors from
	/// interrupting it, whether it starts over when its last state ends, and its states in order.
	/// </summary>
	public class AIBehaviorComponent : GameDataComponent
	{
		public static AIBehaviorComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIBehaviorComponent();
				}
				return s_empty;
			}
		}

		public AIBehaviorType BehaviorType { get; private set; }
		public int Priority { get; private set; }
		public bool Repeats { get; private set; }
		public List<AIStateGameData> States { get; private set; } = new List<AIStateGameData>();

		private static AIBehaviorComponent s_empty = null;
	}
}
