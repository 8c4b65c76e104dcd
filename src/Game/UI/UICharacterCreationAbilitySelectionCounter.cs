/*
 * On every value-change signal, counts the selected abilities of the character being created whose
 * category flags match AbilityCategory, and writes that number into the TextMeshPro on this
 * object. When there is no character, the text is left as it is.
 */
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows how many abilities of a category the character being created picked.
	/// </summary>
	[RequireComponent(typeof(TextMeshPro))]
	public class UICharacterCreationAbilitySelectionCounter : UICharacterCreationElement
	{
		public ProgressionCategoryFlag AbilityCategory;

		public override void SignalValueChanged(ValueType type)
		{
			base.SignalValueChanged(type);
			CharacterCreationCharacter character = m_character;
			if (character == null)
			{
				return;
			}
			int count = 0;
			foreach (UnlockableAbility ability in character.GetSelectedAbilities())
			{
				// Null entries are skipped. An ability that has several category bits counts once
				// if any of them is in AbilityCategory.
				if (ability != null && (ability.Categories & AbilityCategory) != 0)
				{
					count++;
				}
			}
			GetComponent<TextMeshPro>().text = IntUtils.ToStringLocal(count);
		}
	}
}
