/*
 * Shows the parent-selected character's pending active and passive skill names on two lines of the
 * attached TextMeshPro. The text is emptied when no character is selected.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
	[ClassTooltip("Populates the attached label with the names of the pending character creation skills.")]
	[RequireComponent(typeof(TMPro.TextMeshPro))]
	public class UICharacterCreationPendingSkillsLabel : UIParentSelectorListener<CharacterCreationCharacter>
	{
		private TMPro.TextMeshPro m_label;

		protected override void NotifySelectionChanged(CharacterCreationCharacter selection)
		{
			base.NotifySelectionChanged(selection);

			// The TextMeshPro is looked up on the first notification and cached afterwards.
			if (m_label == null)
			{
				m_label = GetComponent<TMPro.TextMeshPro>();
			}

			if (selection == null)
			{
				m_label.text = string.Empty;
				return;
			}

			m_label.text = selection.ActiveSkillSelection.GetDisplayName() + "\n" +
			selection.PassiveSkillSelection.GetDisplayName();
		}
	}
}
