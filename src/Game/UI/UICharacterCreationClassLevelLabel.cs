/*
 * Sets the attached TextMeshPro to string 2904 followed by "N-1 > N", where N is the selected
 * character's level, and clears it when nothing is selected.
 */
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Populates the attached label with the pending character level of this character.
    /// </summary>
    [RequireComponent(typeof(TextMeshPro))]
    [ClassTooltip("Populates the attached label with the pending character level of this character.")]
    public class UICharacterCreationClassLevelLabel : UIParentSelectorListener<CharacterCreationCharacter>
    {
        private TextMeshPro m_label;
        protected override void NotifySelectionChanged(CharacterCreationCharacter selection)
        {
            base.NotifySelectionChanged(selection);

            // The label is fetched lazily on the first notification; RequireComponent ensures it
            // exists.
            if (m_label == null)
            {
                m_label = GetComponent<TextMeshPro>();
            }
            if (selection != null)
            {
                int targetLevel = selection.GetCharacterLevel();
                // For example, a character level of 3 displays "… 2 > 3".
                int currentLevel = targetLevel - 1;
                m_label.text = GuiStringTable.GetText(2904) + " " + currentLevel + " > " + targetLevel;
            }
            else
            {
                m_label.text = string.Empty;
            }
        }
    }
}
