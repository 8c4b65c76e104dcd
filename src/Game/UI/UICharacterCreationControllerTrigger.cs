/*
 * Moves the character creation manager to the linked controller on click, unless the controller is
 * unset, says it should be skipped, or is already current; Trigger makes the same move without the
 * skip check.
 */
using UnityEngine;
using Onyx;

namespace Game.UI
{
    public class UICharacterCreationControllerTrigger : UICharacterCreationElement
    {
        public UICharacterCreationController Controller;

        private void OnClick()
        {
            if (Controller && !Controller.ShouldSkip() && UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentController() != Controller)
            {
                Trigger();
            }
        }
        public void Trigger()
        {
            if (UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentController() != Controller)
            {
                UISingletonHudWindow<UICharacterCreationManager>.Instance.MoveToController(Controller);
            }
        }
    }
}
