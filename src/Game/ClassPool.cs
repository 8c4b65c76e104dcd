using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The tooltip of a character's power pool for one class: the pool's name, and the points
	/// left out of the most it holds.
	/// </summary>
	public class ClassPool : IAbilityTooltipContent
	{
		public CharacterClassGameData CharacterClass { get; private set; }

		public CharacterStats Character { get; private set; }

		public ClassPool(CharacterClassGameData characterClass, CharacterStats character)
		{
			CharacterClass = characterClass;
			Character = character;
		}

		public string GetName(Gender gender)
		{
			return CharacterClass.GetPowerPoolName(gender);
		}

		public SpriteKey GetSpriteIcon()
		{
			return CharacterClass.GetPowerPoolIcon();
		}

		/// <summary>
		/// "3/5" for a character with 3 of its 5 points left; nothing without a character.
		/// </summary>
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			if (Character == null)
			{
				return string.Empty;
			}
			return Character.GetClassPowerPoolPointsAvailable(CharacterClass).ToStringLocal() + "/" + Character.GetMaxPowerPoolPoints(CharacterClass).ToStringLocal();
		}
	}
}
