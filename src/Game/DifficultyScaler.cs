using System;

namespace Game
{
	/// <summary>
	/// The sets of difficulty scaling that content can take part in.
	/// </summary>
	[Flags]
	public enum DifficultyScaler
	{
		None = 0,
		Tier1 = 1,
		Tier2 = 2,
		Tier3 = 4,
	}
}
