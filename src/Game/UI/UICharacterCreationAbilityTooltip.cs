using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The tooltip of an ability tree node: the ability's own tooltip, for the character the tree
	/// shows, with a note when it is in the grimoire or upgraded by a node below it.
	/// </summary>
	public class UICharacterCreationAbilityTooltip : IAbilityTooltipContent
	{
		public UnlockableAbility Ability { get; private set; }

		public UICharacterCreationAbilityTreeNode Node { get; private set; }

		public CharacterStats Character { get; private set; }

		public CharacterCreationCharacter CreationCharacter { get; private set; }

		public bool FromGrimoire;

		public bool Upgraded;

		public UICharacterCreationAbilityTooltip(UnlockableAbility ability, UICharacterCreationAbilityTreeNode node, CharacterStats character, CharacterCreationCharacter creationCharacter)
		{
			Ability = ability;
			Node = node;
			Character = character;
			CreationCharacter = creationCharacter;
		}

		public string GetName(Gender gender)
		{
			return Ability != null ? Ability.GetName(gender) : string.Empty;
		}

		public SpriteKey GetSpriteIcon()
		{
			return Ability != null ? Ability.GetSpriteIcon() : SpriteKey.Empty;
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			if (Ability == null)
			{
				return string.Empty;
			}
			string content = Ability.GetTooltipContent(owner != null ? owner : (Character != null ? Character.gameObject : null), advancedMode);
			if (FromGrimoire)
			{
				content += "\n" + GuiStringTable.GetText(GuiStrings.ABILITY_IN_GRIMOIRE);
			}
			if (Upgraded)
			{
				content += "\n" + GuiStringTable.GetText(GuiStrings.ABILITY_UPGRADED);
			}
			return content;
		}
	}
}
