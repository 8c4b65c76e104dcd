/*
 * Each frame, shows its widget at full alpha when there is more than one active primary party
 * member and hides it with alpha zero otherwise; the widget is fetched once in Start.
 */
using UnityEngine;

namespace Game.UI
{
    public class UIShowIfMultiplePartyMembers : MonoBehaviour
    {
        private UIWidget m_Widget = null;

        void Start ()
        {
            m_Widget = GetComponent<UIWidget>();
        }

        void Update()
        {
            if (m_Widget)
            {
                m_Widget.alpha = Onyx.SingletonBehavior<PartyManager>.Instance.GetActivePrimaryPartyMembers().Count > 1 ? 1 : 0;
            }
        }

        private void OnDestroy()
        {
            ComponentUtils.NullOutObjectReferences(this);
        }
    }
}
