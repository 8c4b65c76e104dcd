/*
 * Shows the chosen unlockable ability's name, flavour text, stat block and an active or passive
 * icon. Setting SelectedObject fills the labels and icons and then fires the change event.
 * Disabling the pane hides the divider and both icons until the next selection.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{ 
    public class UIAbilityDescriptionPane : OnyxBehavior, ISelectAnObjectMutable<UnlockableAbility>
    {
        #region Fields
        public GameObject           ActiveAbilityIcon;
        public UIImageButtonRevised ActiveAbilitySprite;
        public GameObject           PassiveAbilityIcon;
        public UIImageButtonRevised PassiveAbilitySprite;
        public GameObject           SubheaderDivider;
        public TextMeshPro                  NameLabel;
        public TextMeshPro                  EffectLabel;
        public TextMeshPro                  DescriptionLabel;
        #endregion
        #region Properties
        public UnlockableAbility          SelectedObject
        {
            get
            {
                return m_selectedObject;
            }
            // The pane is filled before listeners are notified, so their handlers see the new
            // content.
            set
            {
                m_selectedObject = value;
                PopulateDescriptionPane(m_selectedObject);
                m_onSelectedObjectChanged.Trigger();
            }
        }
        OnyxEvent       ISelectAnObject<UnlockableAbility>.OnSelectedObjectChanged
        {

            get
            {
                return m_onSelectedObjectChanged;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Hides the divider and both icons so that a reopened pane shows none of them until
        /// something is selected.
        /// </summary>
        protected override void  OnyxDisable()
        {
            SubheaderDivider.SetActive(false);
            ActiveAbilityIcon.SetActive(false);
            PassiveAbilityIcon.SetActive(false);
            base.OnyxDisable();
        }
        private void                PopulateDescriptionPane(UnlockableAbility ability)
        {
            NameLabel.text      = IDisplayNameUtilities.GetName(ability);
            DescriptionLabel.text = ability.GetFlavorText();
            GameObject character = UISingletonHudWindow<UIAbilitySelectionManager>.Instance.Character;
            // The stat block needs the character held by the ability selection manager, and stays
            // empty when there is none.
            EffectLabel.text    = character == null ? string.Empty : ability.GetStatBlock(character);
            SubheaderDivider.SetActive(true);

            //  In order to fully handle this we need a real life example of an  UnlockableAbility that refers to a non-GenericAbilityGameData.    
            GenericAbilityGameData genericAbility = ability.AddAbility as GenericAbilityGameData;
            // Only GenericAbilityGameData abilities update the icon. Any other kind leaves the
            // icons as they were.
            if (genericAbility != null)
            {
                // Passive abilities use the passive sprite and all others the active one.
                // UpdateImage runs both before and after the icon is set.
                UIImageButtonRevised activeSprite = genericAbility.IsPassive ? PassiveAbilitySprite : ActiveAbilitySprite;
                activeSprite.UpdateImage();
                InGameHUD.SetWidgetIcon((UITexture)null, activeSprite.GetComponent<UISprite>(), ability);
                activeSprite.UpdateImage();
                // Exactly one of the two icon objects is left visible.
                ActiveAbilityIcon.SetActive(!genericAbility.IsPassive);
                PassiveAbilityIcon.SetActive(genericAbility.IsPassive);
            }


        }
        #endregion
        #region Data
        private UnlockableAbility                   m_selectedObject;
        private OnyxEvent                           m_onSelectedObjectChanged = new OnyxEvent();
        #endregion
    }
}
