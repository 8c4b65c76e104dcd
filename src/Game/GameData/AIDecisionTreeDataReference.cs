using System;

namespace Game.GameData
{
	/// <summary>
	/// A link to an AI decision tree by ID. The trees live in their own bundles, outside the game data
	/// records, so only the ID is kept here.
	/// </summary>
	[Serializable]
	public class AIDecisionTreeDataReference
	{
		public Guid ID;

		/// <summary>
		/// Nothing is looked up: the AI reads the trees from their bundles by this ID.
		/// </summary>
		public void AssignBaseReference()
		{
		}
	}
}
