using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// One entry of a progression table: the ability or talent it gives, in which categories, how
	/// it is unlocked and what it requires. It describes itself as the ability it gives.
	/// </summary>
	[Serializable]
	public class UnlockableAbility : IAbilityTooltipContent
	{
		public ProgressionUnlockableGameData AddAbility;
		public ProgressionCategoryFlag Categories;
		public ProgressionUnlockStyle UnlockStyle;
		public UnlockPrerequisites Prerequisites;

		/// <summary>
		/// An unlock that only a subclass may take.
		/// </summary>
		public bool IsSubclassAbility
		{
			get { return Prerequisites != null && !DataObject.IsNullOrEmpty(Prerequisites.RequiresSubclass); }
		}

		/// <summary>
		/// Whether the unlock gives an ability of the class.
		/// </summary>
		public bool IsClassAbility(CharacterClassGameData characterClass)
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			return ability != null && !DataObject.IsNullOrEmpty(characterClass) && ability.AbilityClass == characterClass;
		}

		/// <summary>
		/// Whether a character with this core data meets the level and subclass the unlock asks
		/// for.
		/// </summary>
		public bool RequirementsMet(CharacterStats.CoreData character)
		{
			if (Prerequisites == null)
			{
				return true;
			}
			if (character.GetCharacterLevel() < Prerequisites.MinimumCharacterLevel)
			{
				return false;
			}
			if (IsSubclassAbility)
			{
				foreach (CharacterClassLevelData levelData in character.AllClassLevelData.Values)
				{
					if (levelData.HasClass() && levelData.CharacterSubClass == Prerequisites.RequiresSubclass)
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}

		public string GetName(Gender gender)
		{
			IDisplayName name = AddAbility as IDisplayName;
			return name != null ? name.GetName(gender) : string.Empty;
		}

		public SpriteKey GetSpriteIcon()
		{
			IIcon icon = AddAbility as IIcon;
			return icon != null ? icon.GetSpriteIcon() : SpriteKey.Empty;
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			return ability != null ? ability.GetTooltipContent(owner, advancedMode) : string.Empty;
		}

		/// <summary>
		/// The ability's description.
		/// </summary>
		public string GetFlavorText()
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			return ability != null ? ability.GetFullDescription() : string.Empty;
		}

		/// <summary>
		/// What the ability does, for the character.
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			return GetTooltipContent(owner, false);
		}
	}
}
