/*
 * A single toggle in the background list: it holds one background, shows that background's name
 * and icon, and writes it to the character when chosen.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationBackgroundSetter : UICharacterCreationToggleSetter
    {
        [SerializeField] private DatabaseStringLabel m_label;

        [SerializeField]
        private UISprite m_icon;

        private BackgroundGameData m_background;
        public BackgroundGameData Background
        {
            get
            {
                return m_background;
            }
            // Renames the GameObject and refreshes the optional label and icon. The value must not
            // be null, because its display name is read straight away.
            set
            {
                m_background = value;
                name = m_background.GetDisplayName();
                if (m_label)
                {
                    m_label.DatabaseString.StringID = m_background.DisplayName;
                    m_label.RefreshText();
                }
                if (m_icon)
                {
                    m_background.GetSpriteIcon().CopyDataToSprite(m_icon);
                }
            }
        }

        protected override bool GetIsSelected()
        {
            // A null background never counts as selected, even when the character's background is
            // also null.
            return m_background != null && m_character.Background == m_background;
        }

        public override void Set()
        {
            // The background is assigned first and Background is then signalled, so other elements
            // refresh against the new value before the description window shows it.
            m_character.Background = m_background;
            Owner.SignalValueChanged(ValueType.Background);
            Owner.DescriptionWindow.Set(m_background);
        }
    }
}
