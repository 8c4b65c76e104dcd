/*
 * Hides m_target on awake and on disable, and shows it only while OnTooltip reports a hover and
 * this component is enabled.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Enables the specified object while the tooltip is active.
    /// </summary>
    [ClassTooltip("Enables the specified object while this one is tooltipped.")]
    public class UIObjectTooltipTrigger : Onyx.OnyxBehavior
    {
        [SerializeField]
        private GameObject m_target;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            m_target.SetActive(false);
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            m_target.SetActive(false);
        }

        void OnTooltip(bool over)
        {
            // When disabled, tooltip calls are ignored, so the target stays hidden.
            if (enabled)
                m_target.SetActive(over);
        }
    }
}
