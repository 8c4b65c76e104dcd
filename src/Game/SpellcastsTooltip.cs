/*
 * Builds a tooltip from a class, a character and a spell level: the name is the class's power pool
 * name with the level converted by RomanNumeral, the icon is the pool's icon, and the content is
 * the character's remaining casts at that level as localized text.
 */
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The tooltip of a character's spell casts of one level for one class: the casts left.
	/// </summary>
	public class SpellcastsTooltip : IAbilityTooltipContent
	{
		public CharacterClassGameData CharacterClass { get; private set; }

		public CharacterStats Character { get; private set; }

		public int SpellLevel { get; private set; }

		public SpellcastsTooltip(CharacterClassGameData characterClass, CharacterStats character, int spellLevel)
		{
			CharacterClass = characterClass;
			Character = character;
			SpellLevel = spellLevel;
		}

		public string GetName(Gender gender)
		{
			return CharacterClass.GetPowerPoolName(gender) + " " + RomanNumeral.Convert(SpellLevel);
		}

		public SpriteKey GetSpriteIcon()
		{
			return CharacterClass.GetPowerPoolIcon();
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			if (Character == null)
			{
				// With no character there is nothing to count, so the content is empty.
				return string.Empty;
			}
			return Character.GetSpellCastsRemaining(CharacterClass, SpellLevel).ToStringLocal();
		}
	}
}
