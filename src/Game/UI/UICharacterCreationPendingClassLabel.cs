/*
 * Keeps a database string label showing the display name of the class in the parent-selected
 * character's LastClassSelection, worded for that character's gender. The label is cleared when no
 * character or class is picked.
 */
using Game.GameData;
using Onyx;

namespace Game.UI
{
	[ClassTooltip("Populates the attached label with the name of the pending character creation class.")]
	[UnityEngine.RequireComponent(typeof(DatabaseStringLabel))]
	public class UICharacterCreationPendingClassLabel : UIParentSelectorListener<CharacterCreationCharacter>
	{
		private DatabaseStringLabel m_label;

		protected override void NotifySelectionChanged(CharacterCreationCharacter selection)
		{
			base.NotifySelectionChanged(selection);

			// The label component is looked up on the first selection change and cached for later
			// calls.
			if (m_label == null)
			{
				m_label = GetComponent<DatabaseStringLabel>();
			}

			// With no selection or no class picked the label is cleared, so no earlier class name
			// stays shown.
			if (selection == null || DataObject.IsNullOrEmpty(selection.LastClassSelection))
			{
				m_label.Clear();
				return;
			}
			CharacterClassGameData pendingClass = selection.LastClassSelection;
			m_label.SetString(pendingClass.CharacterClassComponent.DisplayNameStringTable, pendingClass.DisplayName, (Gender)selection.Gender);
		}
	}
}
