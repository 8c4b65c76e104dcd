/*
 * Flag bits: Mechanics is 1 and Lore is 2, so both together are 3.
 */
using System;

namespace Game.GameData
{
	[Flags]
	public enum GlossaryMetaCategory
	{
		Mechanics = 1 << 0,
		Lore = 1 << 1,
	}
}
