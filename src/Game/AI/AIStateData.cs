using System;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// One entry of a behavior's definition: which state class runs, and the game data component
	/// holding that state's settings (null for states that have none).
	/// </summary>
	public class AIStateData
	{
		public AIStateData(Type stateType, GameDataComponent component)
		{
			StateType = stateType;
			Component = component;
		}

		public Type StateType { get; private set; }

		public GameDataComponent Component { get; private set; }
	}
}
