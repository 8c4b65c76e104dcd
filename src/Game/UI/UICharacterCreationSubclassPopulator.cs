using UnityEngine;
using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
    [RequireComponent(typeof(UICharacterClassSubclassPopulator))]
    public class UICharacterCreationSubclassPopulator : UICharacterCreationElement
    {
        /// <summary>
        /// The class override is only set when this index is within the character's class
        /// selections; otherwise the previous override stays.
        /// </summary>
        [Tooltip("Which class this populator should look at - the first class (0), or the second (1).")]
        [SerializeField]
        private int m_classIndex;

        private UICharacterClassSubclassPopulator m_subclassPopulator;

        /// <summary>
        /// This populator's bans, cleared on every Subclass signal.
        /// </summary>
        private List<CharacterSubClassGameData> m_banList = new List<CharacterSubClassGameData>();

        public override void SignalValueChanged(UICharacterCreationElement.ValueType type)
        {
            base.SignalValueChanged(type);

            if (m_subclassPopulator == null)
            {
                m_subclassPopulator = GetComponent<UICharacterClassSubclassPopulator>();
            }

            if (type == UICharacterCreationElement.ValueType.Class && m_classIndex < Owner.SelectedObject.ClassSelections.Length)
            {
                // OverrideClass isn't saved off in the controller class, we only use it to allow this populator to get the correct subclass list for this character creation window.
                m_subclassPopulator.OverrideClass = Owner.SelectedObject.ClassSelections[m_classIndex];
            }

            if (type == UICharacterCreationElement.ValueType.Subclass)
            {
                // if our index is the second class index (1), we ban the subclass from the first class.
                m_banList.Clear();
                // For index 0 the list stays empty.
                if (m_classIndex == 1)
                {
                    // Every subclass already picked contributes its banned subclasses to the list.
                    for (int i = 0; i < m_character.SubclassSelections.Count; i++)
                    {
                        m_banList.AddRange(CharacterSubClassGameData.GetBannedSubclasses(m_character.SubclassSelections[i]));
                    }
                }
                m_subclassPopulator.BannedSubclasses = m_banList;
            }
        }
    }
}
