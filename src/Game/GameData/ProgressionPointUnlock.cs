using System;

namespace Game.GameData
{
	/// <summary>
	/// A point a class progression table gives at a character level, to spend on an ability of
	/// the categories named.
	/// </summary>
	[Serializable]
	public class ProgressionPointUnlock
	{
		public int Level;
		public ProgressionCategoryFlag Categories;
	}
}
