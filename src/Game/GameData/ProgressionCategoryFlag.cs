/*
 * Bit flags, so one mask can combine the ability, talent and racial categories.
 */
using System;

namespace Game.GameData
{
	[Flags]
	public enum ProgressionCategoryFlag
	{
		None = 0,
		Ability = 1 << 0,
		Talent = 1 << 1,
		Racial = 1 << 2,
	}
}
