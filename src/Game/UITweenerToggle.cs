/*
 * A two-state toggle that plays a UITweener in the direction of its state and can mirror a
 * transform vertically while active. Awake applies the default state and snaps the tween to the
 * matching end. Clicks and Toggle flip the state.
 */
using UnityEngine;

namespace Game
{
    public class UITweenerToggle:  MonoBehaviour
    {
        [Tooltip("The state this toggle should start in.")]
        [SerializeField] private bool m_defaultState = false;

        [Tooltip("The tweener to toggle.")]
        [SerializeField] private UITweener m_tweener;

        [Tooltip("If set, the transform will flip vertically to signify its active state.")]
        [SerializeField] private Transform m_verticalFlipOnActive;

        private bool m_state;
        public bool State 
        { 
            get { return m_state; }
            private set
            {
                m_state = value;
                m_tweener.Play(State);
                if(m_verticalFlipOnActive)
                    m_verticalFlipOnActive.localScale = new Vector3(m_verticalFlipOnActive.localScale.x, 
                                                                    Mathf.Abs(m_verticalFlipOnActive.localScale.y) * (!m_state ? 1f : -1f),
                                                                    m_verticalFlipOnActive.localScale.z);
            }
        }
        
        void Awake()
        {
            State = m_defaultState;
            // After Play is started, the tween is snapped to factor 1 for an active default or 0
            // otherwise, so it begins at its resting end.
            m_tweener.ResetTo(!m_defaultState ? 0f : 1f);
        }

        void OnClick()
        {
            Toggle();
        }

        public void Toggle()
        {
            State = !State;
        }
    }
}
