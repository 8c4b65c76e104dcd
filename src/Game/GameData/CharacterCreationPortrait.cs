using System;

namespace Game.GameData
{
	/// <summary>
	/// A portrait offered in character creation, with the race and gender it is the default for.
	/// </summary>
	[Serializable]
	public class CharacterCreationPortrait
	{
		public string SmallPath = string.Empty;
		public Race Race;
		public Gender Gender;
	}
}
