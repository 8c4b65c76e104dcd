using System;

namespace Game.GameData
{
	/// <summary>
	/// How many kills of a creature reveal one of its stats in the bestiary.
	/// </summary>
	[Serializable]
	public class BestiaryRevealPointOverride
	{
		public IndexableStat Stat { get; private set; }
		public int Kills { get; private set; }
	}
}
