using System;

namespace Game
{
	/// <summary>
	/// The power level a character's class must reach for an unlock.
	/// </summary>
	[Serializable]
	public class PowerLevelRequirement
	{
		public int MinimumPowerLevel;
	}
}
