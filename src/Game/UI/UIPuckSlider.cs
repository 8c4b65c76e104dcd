/*
 * Abstract base for notched UI sliders. Input from puck drags, track clicks and arrow clicks
 * becomes a new Setting. SetSetting clamps the value, raises OnChanged on a real change and always
 * repositions the puck. PlayAudio then compares the old and new settings to choose a sound.
 * Subclasses provide the mapping between notch index and local position. While the track is
 * hovered, the tooltip for the notch under the mouse is shown every frame.
 */
using UnityEngine.Serialization;
namespace Game.UI
{
    using Game.GameData;
    using Onyx;
    using UnityEngine;

    /// <summary>
    /// Common Ingame UI Slider
    /// </summary>
    public abstract class UIPuckSlider : OnyxBehavior
    {
        public delegate void OnSettingChanged(UIPuckSlider sender, int newSetting);

        /// <summary>
        /// Setting is only ever set through the clamping setter, so it stays non-negative.
        /// </summary>
        int m_setting = 1;

        /// <summary>
        /// The number of "notches" on this slider.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("Range")]
        [Tooltip("The number of \"notches\" on this slider.")]
        int m_range = 1;

        public UISprite Puck;
        public UISprite Track;
        public Collider DownArrow;
        public Collider UpArrow;

        public SliderAudioEventListGameDataReference AudioEventList;

        public GUIDatabaseString[] SpotTooltipStrings;

        public OnSettingChanged OnChanged;

        bool m_trackHovered;

        #region Public interface

        /// <summary>
        /// The user setting assigned to this slider.
        /// </summary>
        public virtual int Setting
        {
            get { return m_setting; }
            set { SetSetting(value); }
        }
        
        protected void SetSetting(int value)
        {
            // For example, with Range 5, a value of 7 becomes 4 and a value of -1 becomes 0.
            // Out-of-range mouse results are fixed here.
            value = Mathf.Clamp(value, 0, Range - 1);

            if(value != m_setting)
            {
                m_setting = value;
                // m_setting is updated before the event fires, so handlers that read Setting or
                // SettingRatio see the new value.
                if (OnChanged != null)
                    OnChanged(this, m_setting);
            }

            // The puck moves even when the value is unchanged, so after a drag it snaps back onto
            // its notch.
            SetPuckPosition(Setting);
        }

        /// <summary>
        /// Setting divided by Range - 1, for floating point math.
        /// </summary>
        public float SettingRatio { get { return Setting / (Range - 1f); } }

        /// <summary>
        /// The number of "notches" on this slider.
        /// </summary>
        public virtual int Range
        {
            get { return m_range; }
            // A minimum of 2 keeps Range - 1 at least 1, which SettingRatio and notch spacing
            // divide by.
            set { m_range = Mathf.Max(value, 2); }
        }

        #endregion
        
        #region OnyxBehavior
        
        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            // Child button components follow this component's enabled state.
            foreach (var isButton in GetComponentsInChildren<UIIsButton>())
            {
                isButton.SetEnabled(true);
            }
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            foreach (var isButton in GetComponentsInChildren<UIIsButton>())
            {
                isButton.SetEnabled(false);
            }
        }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            if(Puck)
            {
                UIEventListener.Get(Puck).onDrag += OnDrag;
                UIEventListener.Get(Puck).onHover += OnPuckHovered;
            }
            if(Track)
            {
                UIEventListener.Get(Track).onClick += OnClickTrack;
                UIEventListener.Get(Track).onHover += OnHoverTrack;
            }
            if(DownArrow)
            {
                UIEventListener.Get(DownArrow).onClick += OnDown;
            }
            if(UpArrow)
            {
                UIEventListener.Get(UpArrow).onClick += OnUp;
            }
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            if (m_trackHovered && SpotTooltipStrings != null && SpotTooltipStrings.Length > 0)
            {
                // The mouse-derived notch is not clamped, so the tooltip index is bounds-checked.
                int setting = GetSettingByMousePosition();
                if (setting >= 0 && setting < SpotTooltipStrings.Length)
                    UIOptionsTooltip.Show(SpotTooltipStrings[setting].GetText());
            }
        }

        #endregion
        
        #region Event handlers

        private void OnDrag(GameObject go, Vector2 delta)
        {
            if (!enabled)
                return;

            // The previous setting is captured so that PlayAudio can detect the direction; an
            // unchanged setting plays no sound.
            int oldsetting = Setting;
            MovePuckByMouse();
            PlayAudio(oldsetting, true);
        }

        private void OnClickTrack(GameObject go)
        {
            if (!enabled)
                return;

            int oldsetting = Setting;
            MovePuckByMouse();
            PlayAudio(oldsetting, false);
        }

        private void OnHoverTrack(GameObject go, bool over)
        {
            m_trackHovered = over;
        }

        private void OnPuckHovered(GameObject go, bool over)
        {
            if (over)
            {
                int setting = Setting;
                // Setting is never negative after clamping, so only the upper bound needs
                // checking.
                if(setting < SpotTooltipStrings.Length)
                    UIOptionsTooltip.Show(SpotTooltipStrings[setting].GetText());
            }
        }

        private void OnDown(GameObject sender)
        {
            if (!enabled)
                return;

            int oldsetting = Setting;
            // At 0 the clamp keeps the value, so no sound plays at the lower end.
            Setting--;
            PlayAudio(oldsetting, false);
        }

        private void OnUp(GameObject sender)
        {
            if (!enabled)
                return;

            int oldsetting = Setting;
            Setting++;
            PlayAudio(oldsetting, false);
        }
        #endregion

        #region Protected interface

        protected abstract int GetSettingByMousePosition();
        protected abstract Vector2 GetPuckPosition(int setting);

        #endregion

        #region Private methods

        void MovePuckByMouse()
        {
            // This goes through the virtual Setting property, so subclass overrides also apply to
            // mouse input.
            Setting = GetSettingByMousePosition();
        }

        protected virtual void SetPuckPosition (int setting)
        {
            Vector3 puckPos = GetPuckPosition(setting);
            // GetPuckPosition is 2D, so the puck keeps its current depth.
            puckPos.z = Puck.transform.localPosition.z;

            Puck.transform.localPosition = puckPos;
        }

        /// <summary>
        /// Chooses one of four events from the direction of change and whether a drag caused it.
        /// </summary>
        void PlayAudio(int oldsetting, bool isDragging)
        {
            if(oldsetting < Setting)
            {
                if(isDragging)
                {
                    UIAudioManager.Instance.Play(gameObject, AudioEventList, SliderEventType.IncrementDrag);
                }
                else
                {
                    UIAudioManager.Instance.Play(gameObject, AudioEventList, SliderEventType.Increment);
                }
            }
            else if(oldsetting > Setting)
            {
                if (isDragging)
                {
                    UIAudioManager.Instance.Play(gameObject, AudioEventList, SliderEventType.DecrementDrag);
                }
                else
                {
                    UIAudioManager.Instance.Play(gameObject, AudioEventList, SliderEventType.Decrement);
                }
            }
        }

        #endregion
    }
}
