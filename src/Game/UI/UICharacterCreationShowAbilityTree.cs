/*
 * While enabled, opens the ability selection window for the character being created and turns its
 * outcome into navigation. Enabling subscribes to the completion event, then shows the window with
 * the owner's stored ability selection states. Disabling unsubscribes and hides the window. The
 * result picks the step: Previous goes back, Exit cancels creation, and any other result moves
 * forward.
 */
using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game.UI
{
    public class UICharacterCreationShowAbilityTree : UICharacterCreationElement
    {
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            UIAbilitySelectionManager selectionManager = UIAbilitySelectionManager.Instance;
            selectionManager.OnAbilitySelectionsComplete.Subscribe(new Action<List<UnlockableAbility>, UIAbilitySelectionManager.AbilitySelectionResult>(OnAbilitySelectionClosed));
            selectionManager.ShowLevelUpSelectionWindow(UICharacterCreationManager.Instance.SelectedObject, Owner.SelectedObject.AbilitySelectionStates);
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            // A new delegate for the same method is used to unsubscribe; C# delegates compare
            // equal by target and method, so it matches the one added on enable.
            OnyxEventUtility.UnsubscribeSafe<Action<List<UnlockableAbility>, UIAbilitySelectionManager.AbilitySelectionResult>>(
                UIAbilitySelectionManager.Instance.OnAbilitySelectionsComplete,
                new Action<List<UnlockableAbility>, UIAbilitySelectionManager.AbilitySelectionResult>(OnAbilitySelectionClosed));
            UIAbilitySelectionManager.Instance.HideWindow(false);
        }

        private void OnAbilitySelectionClosed(List<UnlockableAbility> selectedAbilities, UIAbilitySelectionManager.AbilitySelectionResult result)
        {
            if (result == UIAbilitySelectionManager.AbilitySelectionResult.Previous)
            {
                UICharacterCreationManager.Instance.PreviousController();
            }
            else if (result == UIAbilitySelectionManager.AbilitySelectionResult.Exit)
            {
                UICharacterCreationManager.Instance.HandleCharacterCreationCancel();
            }
            else
            {
                // Every result other than Previous and Exit advances to the next controller.
                UICharacterCreationManager.Instance.NextController();
            }
        }
    }
}
