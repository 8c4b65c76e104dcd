/*
 * Bit flags for extra attacks; combine values with the | operator.
 */
using System;

namespace Game.GameData
{
	[Flags]
	public enum AdditionalAttacksFlags
	{
		None = 0,
		Tooltip = 1,
		ExcludeStatusEffects = 2,
	}
}
