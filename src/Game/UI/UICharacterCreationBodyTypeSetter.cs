/*
 * A toggle for one body type, keyed by a race. It shows the race name, counts as selected when the
 * character's RacialBodyType equals that race's Type, and hands the actual change to
 * UICharacterCreationEnumSetter.SetBodyType.
 */
using Onyx;
using UnityEngine;
using TMPro;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationBodyTypeSetter : UICharacterCreationToggleSetter
    {
        [SerializeField] TextMeshPro m_bodyTypeLabel;

        private RaceGameData m_selectedBodyType;
        public RaceGameData RacialBodyType
        {
            get
            {
                return m_selectedBodyType;
            }
            // Both the value and the serialized label are dereferenced here, so neither may be
            // null.
            set
            {
                m_selectedBodyType = value;
                m_bodyTypeLabel.text = m_selectedBodyType.GetDisplayName();
            }
        }

        protected override bool GetIsSelected()
        {
            return !DataObject.IsNullOrEmpty(RacialBodyType) && m_character.RacialBodyType == RacialBodyType.Type;
        }

        public override void Set()
        {
            UICharacterCreationEnumSetter.SetBodyType(Owner, RacialBodyType.Type);
        }

        /// <summary>
        /// Only BodyType, Race and All signals reach the base handler; every other signal is
        /// ignored.
        /// </summary>
        public override void SignalValueChanged(ValueType type)
        {
            switch (type)
            {
                case ValueType.BodyType:
                case ValueType.Race:
                case ValueType.All:
                    {
                        base.SignalValueChanged(type);
                        break;
                    }
            }
        }
    }
}
