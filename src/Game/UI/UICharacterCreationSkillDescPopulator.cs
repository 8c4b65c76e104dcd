/*
 * Shows a skill's description while the pointer hovers over this object in character creation. The
 * skill follows the parent selector's choice through NotifySelectionChanged. The hover handler
 * registered in OnyxStart sends it to the current controller's description window.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationSkillDescPopulator : UIParentSelectorListener<SkillGameData>
    {
        private SkillGameDataReference m_skill = new SkillGameDataReference();

        protected override void OnyxStart()
        {
            base.OnyxStart();
            UIEventListener.Get(gameObject).onHover += OnHoverOver;
        }

        public SkillGameData Skill
        {
            get
            {
                return m_skill != null ? m_skill.Data : SkillGameData.Empty;
            }
            set
            {
                m_skill.Assign(value);
            }
        }

        protected override void NotifySelectionChanged(SkillGameData skill)
        {
            m_skill.Assign(skill);
        }
        
        private void OnHoverOver(UnityEngine.GameObject go, bool over)
    	{
    		// Only the start of a hover updates the window; moving off does not clear it.
    		if (over)
    		{
    			UICharacterCreationManager.Instance.GetCurrentController().DescriptionWindow.Set(Skill);
    		}
    	}
    }
}
