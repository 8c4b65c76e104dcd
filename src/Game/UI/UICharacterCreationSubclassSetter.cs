/*
 * A toggle button that offers one subclass for the class in a fixed slot of the character being
 * created. SelectedObject holds the subclass this button offers and keeps its label in step.
 * CurrentSubclass reads and writes the subclass the character actually has for that slot. Set
 * writes the offered subclass into the character and tells the owning controller. When the first
 * slot changes, Set also deselects the second class and clears ability picks for the slot's class.
 * GetIsSelected drives the toggle state by comparing the offered subclass with the character's.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationSubclassSetter : UICharacterCreationToggleSetter, ISelectAnObjectMutable<CharacterSubClassGameData>, ISelectAnObject<CharacterSubClassGameData>, IMonoBehaviour
    {
        /// <summary>
        /// Index into the character's ClassSelections for the slot this button edits; 0 is the
        /// first class, which Set treats specially.
        /// </summary>
        [SerializeField]
        private int m_classIndex;
        [SerializeField]
        private TextMeshPro m_label;

        /// <summary>
        /// The subclass this button offers, as opposed to the one the character currently has.
        /// </summary>
        private CharacterSubClassGameData m_subclass;
        private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        /// <summary>
        /// The setter acts only when the value differs by DataObject comparison; it then fires
        /// OnSelectedObjectChanged and refreshes the label, so assigning the same subclass twice
        /// raises nothing.
        /// </summary>
        public CharacterSubClassGameData SelectedObject
        {
            get
            {
                return m_subclass;
            }
            set
            {
                if ((DataObject)m_subclass != (DataObject)value)
                {
                    m_subclass = value;
                    OnSelectedObjectChanged.Trigger();

                    NotifySelectionChanged(m_subclass);
                }
            }
        }

        public OnyxEvent OnSelectedObjectChanged
        {
            get
            {
                return m_onSelectedObjectChanged;
            }
        }

        /// <summary>
        /// With no character, or an index past the end (for example index 1 when ClassSelections
        /// has one entry), the getter yields Empty and the setter does nothing.
        /// </summary>
        private CharacterSubClassGameData CurrentSubclass
        {
            get
            {
                if (m_character != null && m_classIndex < m_character.ClassSelections.Length)
                {
                    CharacterClassGameData currentClass = m_character.ClassSelections[m_classIndex];
                    return m_character.GetSubClass(currentClass);
                }
                return CharacterSubClassGameData.Empty;
            }
            set
            {
                if (m_character != null && m_classIndex < m_character.ClassSelections.Length)
                {
                    CharacterClassGameData currentClass = m_character.ClassSelections[m_classIndex];
                    m_character.AllClassLevelData[currentClass].CharacterSubClass = value;
                }
            }
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            NotifySelectionChanged(SelectedObject);
        }

        protected override bool GetIsSelected()
        {
            return (DataObject)SelectedObject != (DataObject)null && (DataObject)CurrentSubclass == (DataObject)SelectedObject;
        }

        /// <summary>
        /// Applies this button's subclass only when the character has none yet for the slot, so an
        /// existing choice is kept.
        /// </summary>
        public override void SetIfUndefined()
        {
            if (DataObject.IsNullOrEmpty(CurrentSubclass))
            {
                Set();
            }
        }

        public override void Set()
        {
            if ((DataObject)CurrentSubclass != (DataObject)SelectedObject)
            {
                UICharacterCreationController controller = Owner;

                CurrentSubclass = SelectedObject;
                controller.SignalValueChanged(ValueType.Subclass);
                controller.DescriptionWindow.Set(SelectedObject);

                // Changing the first class's subclass deselects the second class and signals a
                // Class change.
                bool resetAbilityList = m_classIndex == 0;
                if (resetAbilityList)
                {
                    m_character.DeselectClass(1);
                    controller.SignalValueChanged(ValueType.Class);
                }

                // Every ability selection state tied to this slot's class loses its picks, so
                // abilities are chosen again after a subclass change.
                CharacterClassGameData selectedClass = m_character.ClassSelections[m_classIndex];
                if (DataObject.IsNullOrEmpty(selectedClass) == false)
                {
                    for (int i = 0; i < m_character.AbilitySelectionStates.Count; i++)
                    {
                        if ((DataObject)m_character.AbilitySelectionStates[i].CharacterClass == (DataObject)selectedClass)
                        {
                            m_character.AbilitySelectionStates[i].SelectedAbilities.Clear();
                        }
                    }
                }
            }
        }

        private void NotifySelectionChanged(CharacterSubClassGameData subclassData)
        {
            // A null or empty subclass shows a blank label.
            m_label.text = DataObject.IsNullOrEmpty(subclassData) ? string.Empty : subclassData.GetName();
        }
    }
}
