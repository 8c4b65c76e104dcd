/*
 * A character creation entry for one skill that serves as the selected-object source for child
 * widgets. Assigning SelectedObject stores the skill and fires the change event that listeners
 * subscribe to. Set signals a Skill change to the owner and shows the skill's description. A Skill
 * or All signal then makes each active child adjustment button refresh its enabled state.
 */
using System;
using Game.GameData;
using Onyx;

namespace Game.UI
{
    public class UICharacterCreationSkillSetter : UICharacterCreationElementSetter, ISelectAnObjectMutable<SkillGameData>
    {
        private SkillGameDataReference m_skill = new SkillGameDataReference();

        private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        public SkillGameData SelectedObject
        {
            get
            {
                return m_skill != null ? m_skill.Data : SkillGameData.Empty;
            }
            set
            {
                m_skill.Assign(value);
                m_onSelectedObjectChanged.Trigger();
            }
        }
        /// <summary>
        /// Explicit interface implementation, so the change event is reachable only through an
        /// ISelectAnObject reference.
        /// </summary>
        OnyxEvent ISelectAnObject<SkillGameData>.OnSelectedObjectChanged
        {
            get
            {
                return m_onSelectedObjectChanged;
            }
        }

        private void NotifySelectionChanged(SkillGameData skill)
        {
            m_skill.Assign(skill);
        }

        public override void Set()
        {
            Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Skill);
            Owner.DescriptionWindow.Set(SelectedObject);
        }

        public override void SignalValueChanged(UICharacterCreationElement.ValueType type)
        {
            base.SignalValueChanged(type);
            if (type == UICharacterCreationElement.ValueType.Skill || type == UICharacterCreationElement.ValueType.All)
            {
                // Searches the whole child hierarchy on each signal; this overload of
                // GetComponentsInChildren skips inactive objects.
                UICharacterCreationSkillAdjustment[] adjustments = GetComponentsInChildren<UICharacterCreationSkillAdjustment>();
                for (int i = 0; i < adjustments.Length; i++)
                {
                    adjustments[i].SignalValueChanged();
                }
            }
        }
    }
}
