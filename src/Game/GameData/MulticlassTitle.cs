using System;

namespace Game.GameData
{
	/// <summary>
	/// The class title of a character with both classes.
	/// </summary>
	[Serializable]
	public class MulticlassTitle
	{
		public CharacterClassGameData FirstClass { get; private set; }
		public CharacterClassGameData SecondClass { get; private set; }
		public int Title { get; private set; } = -1;
	}
}
