/*
 * Increment or decrement button for a skill during character creation, where the character holds
 * at most one active and one passive skill selection. The skill follows the parent selector
 * through NotifySelectionChanged. OnClick fills the empty slot for the skill's kind, or clears it,
 * then signals a Skill change and shows the skill in the description window. SignalValueChanged
 * enables the button only while its direction is currently allowed.
 */
using Game.GameData;
using Onyx;
using UnityEngine;
namespace Game.UI {
    public class UICharacterCreationSkillAdjustment : UIParentSelectorListener<SkillGameData> {
        UIMultiSpriteImageButton m_button = null;

        // 1 for Inc, -1 for Dec
        public int Adjustment = 1;

        private SkillGameDataReference m_skill = new SkillGameDataReference();

        public SkillGameData Skill {
            get {
                return m_skill != null ? m_skill.Data : SkillGameData.Empty;
            }
            set {
                m_skill.Assign(value);
            }
        }
        
        public override void CacheComponents() {
            base.CacheComponents();
             if (m_button == null) {
                m_button = GetComponent<UIMultiSpriteImageButton>();
            }
        }

        protected override void NotifySelectionChanged(SkillGameData skill) {
            m_skill.Assign(skill);
        }

        private void OnClick() {
            // Any Adjustment that is not positive, zero included, is handled as a decrement here.
            bool increase = Adjustment > 0;
            if (increase && IncAllowed()) {
                if (m_skill.ActiveSkill) {
                    UICharacterCreationManager.Instance.ActiveCharacter.ActiveSkillSelection = Skill;
                } else if (!m_skill.ActiveSkill) {
                    UICharacterCreationManager.Instance.ActiveCharacter.PassiveSkillSelection = Skill;
                }
            } else if (!increase && DecAllowed()) {
                if (Skill.ActiveSkill) {
                    UICharacterCreationManager.Instance.ActiveCharacter.ActiveSkillSelection = SkillGameData.Empty;
                } else if (!Skill.ActiveSkill) {
                    UICharacterCreationManager.Instance.ActiveCharacter.PassiveSkillSelection = SkillGameData.Empty;
                }
            }
            // The signal and description update run on every click, even when neither the increase
            // nor the decrease was allowed.
            UICharacterCreationManager.Instance.SignalValueChanged(UICharacterCreationElement.ValueType.Skill);
            UICharacterCreationManager.Instance.GetCurrentController().DescriptionWindow.Set(Skill);
        }

        public void SignalValueChanged() {
            // Caching first ensures m_button is set even when nothing has cached the components
            // yet.
            CacheComponents();
            // An Adjustment of zero matches neither test, so such a button is always disabled.
            bool enabled = (Adjustment > 0 && IncAllowed()) || (Adjustment < 0 && DecAllowed());
            m_button.SetEnabled(enabled);
        }

        /// <summary>
        /// An increase is possible only while the slot for the skill's kind is empty: an active
        /// skill needs an empty active slot, a passive skill an empty passive slot.
        /// </summary>
        private bool IncAllowed() {
            if (UICharacterCreationManager.Instance.ActiveCharacter.ActiveSkillSelection.IsEmpty() && Skill.ActiveSkill) {
                return true;
            }
            if (UICharacterCreationManager.Instance.ActiveCharacter.PassiveSkillSelection.IsEmpty() && !Skill.ActiveSkill) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A decrease is possible only when the slot for the skill's kind holds this very skill, so
        /// one button cannot clear a different skill's pick.
        /// </summary>
        private bool DecAllowed() {
            if (Skill.ActiveSkill && UICharacterCreationManager.Instance.ActiveCharacter.ActiveSkillSelection == Skill) {
                return true;
            }
            if (!Skill.ActiveSkill && UICharacterCreationManager.Instance.ActiveCharacter.PassiveSkillSelection == Skill) {
                return true;
            }
            return false;
        }
    }
}
