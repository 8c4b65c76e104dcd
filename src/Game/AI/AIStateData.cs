using System;
using Game.GameData;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// One entry of a behavior's definition: which state class runs, the game data component
	/// holding that state's settings (null for states that have none), and when the state runs.
	/// </summary>
	public class AIStateData
	{
		public AIStateData(Type stateType, GameDataComponent component)
			: this(stateType, component, AIStateCondition.Always)
		{
		}

		public AIStateData(Type stateType, GameDataComponent component, AIStateCondition condition)
		{
			StateType = stateType;
			Component = component;
			Condition = condition;
		}

		public Type StateType { get; private set; }

		public GameDataComponent Component { get; private set; }

		public AIStateCondition Condition { get; private set; }
	}
}
