/*
 * A toggle button for one subrace. Assigning Subrace sets its label. Set applies the subrace to
 * the owner's character and shows its description. The toggle lights when the character's subrace
 * equals this one.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationSubraceSetter : UICharacterCreationToggleSetter
    {
        [SerializeField]
        private TextMeshPro m_subraceLabel;
        private SubraceGameData m_selectedSubrace;

        public SubraceGameData Subrace
        {
            get
            {
                return m_selectedSubrace;
            }
            set
            {
                m_selectedSubrace = value;
                m_subraceLabel.text = m_selectedSubrace.GetDisplayName();
            }
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            SignalValueChanged(ValueType.Subrace);
        }

        protected override bool GetIsSelected()
        {
            return !DataObject.IsNullOrEmpty(Subrace) && m_character.Subrace == Subrace;
        }

        public override void Set()
        {
            UICharacterCreationEnumSetter.SetSubRace(Owner, Subrace);
            Owner.DescriptionWindow.Set(Subrace);
        }

        /// <summary>
        /// Value changes other than Subrace, Race or All are ignored, so the toggle visuals refresh
        /// only for those three.
        /// </summary>
        public override void SignalValueChanged(ValueType type)
        {
            if (type == ValueType.Subrace || type == ValueType.Race || type == ValueType.All)
            {
                base.SignalValueChanged(type);
            }
        }
    }
}
