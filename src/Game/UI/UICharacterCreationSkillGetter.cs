/*
 * Displays a skill's value for the character being created or levelled up. FindParent subscribes
 * to the parent skill selector, so a new skill choice reloads the label. With no skill chosen the
 * label shows dashes. During level up it shows the stored value, plus one when the skill is the
 * active or passive selection, in bold when positive. Otherwise it asks the selected character
 * instance to calculate the skill.
 */
using UnityEngine;
using System;
using Game.GameData;
using Onyx;

namespace Game.UI
{
    public class UICharacterCreationSkillGetter : UIParentCharacterSelectorListener
    {
        private TMPro.TextMeshPro m_label;
        private ISelectAnObject<SkillGameData> m_skillParent;

        public override void FindParent()
        {
            UIParentSelectorListener<SkillGameData>.FindAndSubscribe(ref m_skillParent, transform, OnSelectedSkillChanged, false);
            base.FindParent();
        }

        private void OnSelectedSkillChanged()
        {
            ReloadCharacter();
        }

        protected override void ReloadCharacter()
        {
            base.ReloadCharacter();
            CheckFindParent();

            if (m_label == null)
            {
                m_label = GetComponent<TMPro.TextMeshPro>();
            }

            // Dashes appear when there is no parent skill selector or it has nothing selected.
            if (m_skillParent == null || DataObject.IsNullOrEmpty(m_skillParent.SelectedObject))
            {
                m_label.text = "--";
            }
            else if (UICharacterCreationManager.Instance.CreationType == UICharacterCreationManager.CharacterCreationType.LevelUp)
            {
                // During level up with no active character, the label keeps its previous text.
                if (UICharacterCreationManager.Instance.ActiveCharacter != null)
                {
                    CharacterCreationCharacter activeCharacter = UICharacterCreationManager.Instance.ActiveCharacter;
                    int value = activeCharacter.SkillValues[m_skillParent.SelectedObject];

                    // A picked skill counts one extra point, so a stored 2 shows as a bold 3.
                    if (activeCharacter.ActiveSkillSelection.Equals(m_skillParent.SelectedObject) ||
                        activeCharacter.PassiveSkillSelection.Equals(m_skillParent.SelectedObject))
                    {
                        value += 1;
                    }

                    // Positive values are wrapped in bold tags; zero and negative values stay
                    // plain.
                    if (value > 0)
                    {
                        m_label.text = "<b>" + IntUtils.ToStringLocal(value) + "</b>";
                    }
                    else
                    {
                        m_label.text = IntUtils.ToStringLocal(value);
                    }
                }
            }
            else if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
            {
                m_label.text = IntUtils.ToStringLocal(ParentInstanceSelector.SelectedObject.CalculateSkill(m_skillParent.SelectedObject, null));
            }
        }
    }
}
