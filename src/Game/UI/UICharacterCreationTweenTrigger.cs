using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationTweenTrigger : UICharacterCreationElement
    {
        public UITweener Tween; // The UI item to trigger
        public ValueType TriggerEvent = ValueType.All; // When the trigger should notify the tween to play
        public bool PlayOnce; // Allows to play the tween only when the values change for the first time
        private bool m_alreadyPlayed;

        public override void SignalValueChanged(ValueType type)
        {
            base.SignalValueChanged(type);

            // Matches the exact value type only, so an All signal plays only when TriggerEvent is
            // All.
            if (type == TriggerEvent)
            {
                // With PlayOnce, later matching signals are ignored until the played flag is
                // reset.
                if (!PlayOnce || !m_alreadyPlayed)
                {
                    Tween.Play(true);
                    m_alreadyPlayed = true;
                }
            }
        }

        /// <summary>
        /// Plays backwards; the once-only flag stays set unless allowPlayAgain is true.
        /// </summary>
        public void ResetTween(bool allowPlayAgain = false)
        {
            Tween.Play(false);

            if (allowPlayAgain)
            {
                m_alreadyPlayed = false;
            }
        }

        public void ResetPlayed()
        {
            m_alreadyPlayed = false;
        }

        /// <summary>
        /// Both resets clear the played flag, so a PlayOnce tween can run again afterwards.
        /// </summary>
        public void ResetToStart()
        {
            ResetPlayed();
            Tween.ResetToStart();
        }

        public void ResetToEnd()
        {
            ResetPlayed();
            Tween.ResetTo(1.0f);
        }
    }
}
