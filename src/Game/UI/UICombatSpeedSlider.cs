/*
 * Converts between a notched slider position and the combat speed option using a two-piece linear
 * scale: one half of the slider covers SlowTime up to 1.0 and the other half covers 1.0 up to
 * FastTime, with the slider direction inverted. The conversion needs the current TimeController,
 * so the saved value is loaded in Start and again whenever a TimeController instance is found.
 * Moving the slider writes the option and saves it. The speed-up and speed-down controls step the
 * slider, which takes the same path.
 */
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Syncs the UIPuckSlider with the combat speed setting.
    /// </summary>
    [UnityEngine.RequireComponent(typeof(UIPuckSlider))]
    [ClassTooltip("Syncs the attached UIPuckSlider with the combat speed setting.")]
    public class UICombatSpeedSlider : Onyx.OnyxBehavior 
    {
        private UIPuckSlider m_slider;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_slider = GetComponent<UIPuckSlider>();
            m_slider.OnChanged += OnSliderChanged;

            GameInput.Instance.OnHandleInput += OnHandleInput;
        }

        protected override void OnyxStart()
        {
            base.OnyxStart();

            SetFromPrefs();

            // The SetFromPrefs call above does nothing if no TimeController exists yet, so this
            // subscription re-syncs the slider once one is found.
            TimeController.OnInstanceFound.Subscribe(OnTimeControllerCreated);
        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            if(GameState.Instance)
            {
                GameInput.Instance.OnHandleInput -= OnHandleInput;
            }
            
            TimeController.OnInstanceFound.Unsubscribe(OnTimeControllerCreated);
        }

        private void OnTimeControllerCreated(TimeController instance)
        {
            SetFromPrefs();
        }

        private void OnSliderChanged(UIPuckSlider slider, int setting)
        {
            // Slider changes are treated as an error when there is no TimeController, because
            // FastTime and SlowTime cannot be read.
            if(TimeController.Instance == null)
                throw new System.InvalidOperationException();

            float fast = TimeController.Instance.FastTime;
            float slow = TimeController.Instance.SlowTime;
            // The ratio is flipped so that setting 0 is fastest. For example, with Range 5, slow
            // 0.5 and fast 2, setting 1 gives SettingRatio 0.25 and ratio 0.75, so the speed is 1
            // + 0.25*2*(2-1) = 1.5. Setting 4 gives ratio 0, which is slow.
            float ratio = 1.0f - slider.SettingRatio;

            if(ratio <= 0.5f)
            {
                GameState.Option.CombatSpeed = slow + ratio * 2.0f * (1.0f - slow);
            }
            else
            {
                GameState.Option.CombatSpeed = 1.0f + (ratio - 0.5f) * 2.0f * (fast - 1.0f);
            }
            
            GameState.Option.SaveToPrefs();
        }

        private void SetFromPrefs()
        {
            if(TimeController.Instance == null)
                return;
                
            float fast = TimeController.Instance.FastTime;
            float slow = TimeController.Instance.SlowTime;
            float combatSpeed = GameState.Option.CombatSpeed;
            float ratio;

            if(combatSpeed <= 1.0f)
            {
                // This is the inverse of OnSliderChanged. For example, with speed 1.5 and fast 2,
                // ratio is 0.5 + 0.5*0.5/1 = 0.75, and with Range 5 the setting is round(0.25*4) =
                // 1.
                ratio = 0.5f * (combatSpeed - slow) / (1.0f - slow);
            }
            else
            {
                ratio = 0.5f + 0.5f * (combatSpeed - 1.0f) / (fast - 1.0f);
            }

            // If this assignment changes the setting, OnChanged fires and writes back the speed of
            // the chosen notch. A saved speed between notches is therefore snapped and re-saved.
            m_slider.Setting = Mathf.RoundToInt((1.0f - ratio) * (m_slider.Range - 1));
        }

        private void OnHandleInput()
        {
            // Speed up decrements the setting because lower settings are faster.
            if(GameInput.GetControlUp(MappedControl.COMBAT_SPEED_UP, true))
            {
                m_slider.Setting--;
            }
            if(GameInput.GetControlUp(MappedControl.COMBAT_SPEED_DOWN, true))
            {
                m_slider.Setting++;
            }
        }
    }
}
