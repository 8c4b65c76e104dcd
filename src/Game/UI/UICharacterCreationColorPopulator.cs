using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UIPopulator))]
    public class UICharacterCreationColorPopulator : UICharacterCreationElement
    {
        /// <summary>
        /// The picker type for the color options populated from this object.
        /// </summary>
        public CharacterColorType PickerType;
        /// <summary>
        /// The populator that the color options referenced by this color populator are spawned with.
        /// </summary>
        public UIPopulator Populator;
        [SerializeField] private GameObject m_label;

        private bool m_initialized;

        public override void SignalValueChanged(ValueType type)
        {
            // Any signal other than Subrace is ignored, including by the base class.
            if (type != ValueType.Subrace)
            {
                return;
            }
            base.SignalValueChanged(type);
            // Major and Minor do not depend on the subrace, so they are filled on the first signal
            // only.
            if (PickerType == CharacterColorType.Major || PickerType == CharacterColorType.Minor)
            {
                if (m_initialized)
                {
                    return;
                }
                m_initialized = true;
            }
            RefreshColorList();
        }

        private void RefreshColorList()
        {
            // Emptying the populator first stops the previous subrace's swatches from staying on
            // screen.
            Populator.Populate(0);

            var appearanceData =
                GameData.NPCAppearanceOptionsGameData.Instance.GetSubraceAppearanceData(m_character.Subrace);
            // If the subrace's appearance does not use this colour type, no swatches are added and
            // the label is hidden.
            bool hasColorRegion = appearanceData.UsesColorType(PickerType);

            if (hasColorRegion)
            {
                var list = ColorListManager.GetColorList(PickerType, m_character.Subrace);
                // A null list leaves the grid empty while the label stays visible.
                if (list != null)
                {
                    foreach (var col in list)
                    {
                        UICharacterCreationColorSetter setter = Populator.ActivateClone<UICharacterCreationColorSetter>();
                        // Clones without a colour setter are logged, once per colour, and left
                        // unconfigured.
                        if (setter)
                        {
                            setter.PickerType = PickerType;
                            setter.ColorSelection = col;
                        }
                        else
                        {
                            Debug.LogError("Error: RootPopulatedObject on populator " + Populator.gameObject.name + " has no UICharacterCreationColorSetter component!");
                        }
                    }
                }
            }
            if (m_label != null)
            {
                m_label.gameObject.SetActive(hasColorRegion);
            }
        }
    }
}
