using System;

namespace Game.GameData
{
	/// <summary>
	/// One decision tree in a character's list of AI decision trees.
	/// </summary>
	[Serializable]
	public class AIDecisionTreeCollectionItem
	{
		public AIDecisionTreeDataReference AIDecisionTree { get; private set; } = new AIDecisionTreeDataReference();
	}
}
