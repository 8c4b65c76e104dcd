using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// How many spells of a level a caster can cast between rests. A spell level opens at class
	/// level 2 × level − 1 with one cast, and gains a cast every CastsEveryLevels levels after,
	/// up to MaxCasts, and the caster's bonus casts of the level on top.
	/// </summary>
	public static class SpellMax
	{
		public const int CastsEveryLevels = 4;
		public const int MaxCasts = 4;

		public static OnyxInt GetSpellCastMax(CharacterStats stats, CharacterClassGameData spellClass, int spellLevel)
		{
			if (stats == null || spellLevel < 1)
			{
				return 0;
			}
			int classLevel = stats.GetClassLevel(spellClass);
			int openingLevel = 2 * spellLevel - 1;
			if (classLevel < openingLevel)
			{
				return 0;
			}
			return System.Math.Min(MaxCasts, 1 + (classLevel - openingLevel) / CastsEveryLevels) + stats.GetBonusSpellCasts(spellClass, spellLevel);
		}
	}
}
