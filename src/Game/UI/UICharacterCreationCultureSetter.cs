/*
 * Toggle that shows one culture's name and icon. When set, it writes that culture to the character
 * being created, clears the background, and updates the owner and the description window.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationCultureSetter : UICharacterCreationToggleSetter
    {
        [SerializeField]
        private DatabaseStringLabel m_label;
        [SerializeField]
        private UISprite m_icon;

        private CultureGameData m_culture;
        public CultureGameData Culture
        {
            get { return m_culture; }
            set
            {
                m_culture = value;
                // Each assignment appends to the GameObject name, so setting Culture twice leaves
                // both suffixes.
                name += "_" + m_culture.GetDisplayName();
                if (m_label)
                {
                    m_label.DatabaseString.StringID = m_culture.DisplayName;
                    m_label.RefreshText();
                }
                if (m_icon)
                {
                    m_culture.GetSpriteIcon().CopyDataToSprite(m_icon);
                }
            }
        }

        private OnyxEvent<UICharacterCreationCultureSetter> m_onCultureSelect = new OnyxEvent<UICharacterCreationCultureSetter>();
        public OnyxEvent<UICharacterCreationCultureSetter> OnCultureSelect
        {
            get { return m_onCultureSelect; }
        }

        public override void Set()
        {
            m_character.Culture = m_culture;
            OnCultureSelect.Trigger(this);
            Owner.SignalValueChanged(ValueType.Culture);

            // The background is reset to empty whenever a culture is chosen, and a second change
            // signal follows the culture one.
            m_character.Background = BackgroundGameData.Empty;
            Owner.SignalValueChanged(ValueType.Background);

            Owner.DescriptionWindow.Set(m_culture);
        }

        protected override bool GetIsSelected()
        {
            // False while no culture has been assigned.
            return m_culture != null && m_character.Culture.Equals(m_culture);
        }
    }
}
