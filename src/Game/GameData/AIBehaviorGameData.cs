/*
 * Wraps an AIBehaviorComponent and forwards its behavior type, priority, repeat flag and state
 * list. AssignComponentLinks must run before those getters are read, because until then the
 * component property is null. Afterwards the property holds either the attached component or the
 * shared empty one.
 */
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The definition AIBehaviorManager builds behaviors of one type from.
	/// </summary>
	public class AIBehaviorGameData : GameDataObject
	{
		public const string DataTypeID = "6f126220-68a3-4b66-850d-563dc211d0cf";
		public const string BundleName = "ai";

		public AIBehaviorGameData() {}

		public static AIBehaviorGameData Empty
		{
			get
			{
				// The placeholder is built on first read and then reused, so every caller shares
				// one instance that InitEmptyGameDataObject has prepared once.
				if (s_empty == null)
				{
					s_empty = new AIBehaviorGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AIBehaviorComponent AIBehaviorComponent { get; private set; }

		public AIBehaviorType BehaviorType { get { return AIBehaviorComponent.BehaviorType; } }
		public int Priority { get { return AIBehaviorComponent.Priority; } }
		public bool Repeats { get { return AIBehaviorComponent.Repeats; } }
		public List<AIStateGameData> States { get { return AIBehaviorComponent.States; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AIBehaviorComponent = GetComponent(typeof(AIBehaviorComponent)) as AIBehaviorComponent;
			// A missing component, or one the as cast rejects, falls back to the shared empty
			// component, so the forwarding getters never dereference null.
			if (AIBehaviorComponent == null) AIBehaviorComponent = Game.GameData.AIBehaviorComponent.Empty;
		}

		private static AIBehaviorGameData s_empty = null;
	}
}
