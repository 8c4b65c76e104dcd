/*
 * Hosts a colour grid for one CharacterColorType. It fills a populator with the colour list, and
 * when a colour is picked it writes that colour to the character and signals Color. Major and
 * Minor use a subrace-independent list, while other types follow the current subrace and are
 * rebuilt on each Subrace signal.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
    /// <summary>
    /// Hosts a grid of color selection options.
    /// </summary>
    public class UICharacterCreationColorGrid : UICharacterCreationElement
    {
        [SerializeField] private UIColorListPopulator m_colorPopulator;
        public CharacterColorType m_pickerType;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            // The list is filled before the visuals are refreshed and before the change handler is
            // subscribed.
            RefreshColorList();

            m_colorPopulator.RefreshVisuals();
            m_colorPopulator.OnColorChanged.Subscribe(HandleColorChanged);
        }

        protected override void OnyxDestroy()
        {
            // Unsubscribes on destroy so that the populator no longer calls into this grid.
            m_colorPopulator.OnColorChanged.UnsubscribeSafe<System.Action<Color>>(HandleColorChanged);
            base.OnyxDestroy();
        }

        public override void SignalValueChanged(ValueType type)
        {
            base.SignalValueChanged(type);
            // Only a Subrace change can alter the colour list, so only that signal rebuilds it.
            if (type == ValueType.Subrace)
            {
                RefreshColorList();
            }
        }

        private void RefreshColorList()
        {
            switch (m_pickerType)
            {
                case CharacterColorType.Major:
                case CharacterColorType.Minor:
                    {
                        // Major and Minor look up their list with an empty subrace, so they never
                        // depend on the character's subrace.
                        m_colorPopulator.Set(ColorListManager.GetColorList(m_pickerType, GameData.SubraceGameData.Empty));
                        break;
                    }
                default:
                    {
                        // We've hit a custom color, so don't use a priority-based list.
                        var list = ColorListManager.GetColorList(m_pickerType, m_character.Subrace);
                        // With no list defined, a design warning stays on screen for 10 seconds
                        // and the grid keeps its previous colours.
                        if (list == null)
                        {
                            UIDebug.LogOnScreenWarning(
                                "Subrace " +
                                m_character.Subrace +
                                " does not have any " + m_pickerType.ToString() + " colors defined!", UIDebug.Department.Design, 10f);
                        }
                        else
                        {
                            m_colorPopulator.Set(list);
                        }
                        break;
                    }
            }
        }

        private void HandleColorChanged(Color color)
        {
            // Stores the picked colour under this grid's type, then signals Color so the other
            // elements refresh.
            m_character.SetColor(m_pickerType, color);
            Owner.SignalValueChanged(ValueType.Color);
        }
    }
}
