using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One state of a behavior: its AIStateComponent, and the component holding the state's
	/// settings (such as an AIFollowComponent), if it has one.
	/// </summary>
	public class AIStateGameData : GameDataObject
	{
		public const string DataTypeID = "e70a72b2-0677-4f9f-97b4-a50397cd0962";
		public const string BundleName = "ai";

		public AIStateGameData() {}

		public static AIStateGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AIStateGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AIStateComponent AIStateComponent { get; private set; }

		public string StateType { get { return AIStateComponent.StateType; } }
		public AIStateCondition Condition { get { return AIStateComponent.Condition; } }

		/// <summary>
		/// The state's settings: the record's other component, or null.
		/// </summary>
		public GameDataComponent Settings { get; private set; }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AIStateComponent = GetComponent(typeof(AIStateComponent)) as AIStateComponent;
			if (AIStateComponent == null) AIStateComponent = Game.GameData.AIStateComponent.Empty;
			Settings = null;
			for (int i = 0; i < Components.Count; i++)
			{
				if (!(Components[i] is AIStateComponent))
				{
					Settings = Components[i];
					break;
				}
			}
		}

		private static AIStateGameData s_empty = null;
	}
}
