/*
 * Base for character creation buttons whose pressed look follows a GetIsSelected test supplied by
 * each subclass. After every value change or customization category change, the result is pushed
 * to a UIImageButtonRevised or UIMultiSpriteImageButton on the same GameObject. Either button type
 * may be absent, and both are set when both are present.
 */
using Game.GameData;
using Onyx;

namespace Game.UI
{
    public abstract class UICharacterCreationToggleSetter : UICharacterCreationElementSetter
    {
        protected abstract bool GetIsSelected();

        public override void SignalValueChanged(ValueType type)
        {
            base.SignalValueChanged(type);
            UpdateButtonVisuals();
        }

        public override void SignalCustomizationCategoryChanged(UICharacterCreationCustomizationCategory.CustomizationCategory category)
        {
            base.SignalCustomizationCategoryChanged(category);
            UpdateButtonVisuals();
        }

        protected virtual void UpdateButtonVisuals()
        {
            bool shouldSelect = GetIsSelected();
            UIImageButtonRevised button = GetComponent<UIImageButtonRevised>();
            if (button)
            {
                button.SetToggleState(shouldSelect);
            }
            UIMultiSpriteImageButton multiButton = GetComponent<UIMultiSpriteImageButton>();
            if (multiButton)
            {
                multiButton.SetToggleState(shouldSelect);
            }
        }
    }
}
