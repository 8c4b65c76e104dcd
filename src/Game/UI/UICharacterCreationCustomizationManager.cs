/*
 * Customization manager whose first subcontroller is a serialized category. Each time it is
 * enabled, it shows or hides the face button according to the subrace's face customization and
 * makes the starting category current and visible.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
    public class UICharacterCreationCustomizationManager : UICharacterCreationSubcontrollerManager
    {
        public UICharacterCreationCustomizationCategory StartingSubcontroller;
        public GameObject FaceButton;

        public override ISubcontroller FirstSubcontroller
        {
            get
            {
                return StartingSubcontroller;
            }
            set
            {
                // A value that is not a customization category leaves StartingSubcontroller null.
                StartingSubcontroller = value as UICharacterCreationCustomizationCategory;
            }
        }


        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            if (FaceButton)
            {
                bool active = m_character.Subrace.HasFaceCustomization;
                FaceButton.SetActive(active);
            }
            StartingSubcontroller.Set();
            StartingSubcontroller.Show();
        }
    }
}
