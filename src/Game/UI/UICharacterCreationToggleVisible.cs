/*
 * Shows or hides ShowElement to match a button's toggle state. The handler is subscribed when the
 * object wakes and removed when it is destroyed, so m_button must be assigned before Awake.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationToggleVisible : OnyxBehavior
    {
        [SerializeField, Tooltip("The button that triggers the dropdown to expand when clicked.")]
        private UIMultiSpriteImageButton m_button;

        public GameObject ShowElement;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            m_button.OnToggleStateChanged.Subscribe((System.Action<UIMultiSpriteImageButton, bool>)ToggleDropdown);
        }

        protected override void OnyxDestroy()
        {
            OnyxEventUtility.UnsubscribeSafe(m_button.OnToggleStateChanged, (System.Action<UIMultiSpriteImageButton, bool>)ToggleDropdown);
            base.OnyxDestroy();
        }

        private void ToggleDropdown(UIMultiSpriteImageButton button, bool toggleState)
        {
            ShowElement.SetActive(toggleState);
        }
    }
}
