/*
 * One customization tab that the customization manager moves between. The tabs are chained through
 * m_nextSubController, and TryGetNext walks that chain. Set asks the manager to make this tab
 * current and reports the category to the owner. Show activates the tab's content and picks a
 * default when the personality or voice is still empty.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
    public class UICharacterCreationCustomizationCategory : UICharacterCreationToggleSetter, ISubcontroller
    {
        [SerializeField]
        private UICharacterCreationCustomizationManager m_customizationManager;
        [SerializeField]
        private UICharacterCreationCustomizationCategory m_nextSubController;
        public GameObject CategoryParent;

        public enum CustomizationCategory { None, Portrait, Colors, Face, Voice, Personality, Count };
        public CustomizationCategory Category = CustomizationCategory.Portrait;

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // Re-applies the selection on enable, so the owner hears the category again when this
            // tab was already current.
            if (GetIsSelected())
            {
                Set();
            }
        }

        public override void SignalCustomizationCategoryChanged(CustomizationCategory category)
        {
            base.SignalCustomizationCategoryChanged(category);
        }
        public override void Set()
        {
            m_customizationManager.MoveTo(this);
            Owner.SignalCustomizationCategoryChanged(Category);
        }
        protected override bool GetIsSelected()
        {
            return m_customizationManager.GetCurrentSubcontroller().Equals(this);
        }
        /// <summary>
        /// When the next category is Face and the subrace has no face customization, Face is
        /// skipped and the one after it is returned. The result tells whether there is a next
        /// category.
        /// </summary>
        public bool TryGetNext(out ISubcontroller nextSubController)
        {
            // Example: with a chain Colors, Face, Voice and a subrace without face customization,
            // Colors yields Voice. Only one Face link is skipped, and a null link after Face
            // returns false.
            if (m_nextSubController != null && m_nextSubController.Category == CustomizationCategory.Face && !m_character.Subrace.HasFaceCustomization)
            {
                nextSubController = m_nextSubController.m_nextSubController;
            }
            else
            {
                nextSubController = m_nextSubController;
            }
            return nextSubController != null;
        }
        public void Show()
        {
            CategoryParent.SetActive(true);
            // With no personality chosen yet, the first active pose setter that has a pose is
            // applied and the search stops; hidden or empty poses are passed over.
            if (Category == CustomizationCategory.Personality && DataObject.IsNullOrEmpty(m_character.Personality))
            {
                var poses = CategoryParent.GetComponentsInChildren<UICharacterCreationPoseSetter>();
                foreach(var pose in poses)
                {
                    if(pose.gameObject.activeSelf && !DataObject.IsNullOrEmpty(pose.Pose))
                    {
                        pose.Set();
                        return;
                    }
                }
            }
            else if(Category == CustomizationCategory.Voice && DataObject.IsNullOrEmpty(m_character.Speaker))
            {
                // With no speaker yet, the manager picks the initial voice.
                UISingletonHudWindow<UICharacterCreationManager>.Instance.InitializeVoice();
            }
            
        }
        public void Hide()
        {
            CategoryParent.SetActive(false);
        }
    }
}
