using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// What an unlock of a progression table requires: a character level, and conditions for it
	/// to be shown at all.
	/// </summary>
	[Serializable]
	public class UnlockPrerequisites
	{
		public int MinimumCharacterLevel;
		public PrerequisiteData VisibilityConditional = new PrerequisiteData();
	}
}
