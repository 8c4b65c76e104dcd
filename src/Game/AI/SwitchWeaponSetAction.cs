/*
 * Switches to a weapon set by index. An index of -1, the value after construction and after Reset,
 * means no set: the action is then invalid and has type None. It is always ready and never
 * hostile.
 */
using UnityEngine;

using Game.AI;
using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class SwitchWeaponSetAction : Action
    {
        public int WeaponSetIndex { get { return m_weaponSetIndex; } }

        private int m_weaponSetIndex = -1;

        public SwitchWeaponSetAction() { }

        public override Vector3 GetTargetPosition()
        {
            // Targets the owner's own position, so the target is wherever the owner already
            // stands.
            if (m_owner != null)
            {
                return m_owner.transform.position;
            }
            return m_targetPosition;
        }

        public override ActionType GetActionType()
        {
            if (m_weaponSetIndex >= 0)
            {
                return ActionType.SwitchWeaponSet;
            }
            return ActionType.None;
        }

        public override void Reset()
        {
            base.Reset();
            m_weaponSetIndex = -1;
        }

        public override bool IsReady()
        {
            return true;
        }

        public override bool IsHostileAction()
        {
            return false;
        }

        public override bool IsValid()
        {
            return m_weaponSetIndex >= 0;
        }

        public void SetWeaponSetIndex(int weaponSetIndex)
        {
            // No range check is made; any value of 0 or more counts as valid here.
            m_weaponSetIndex = weaponSetIndex;
        }

        // Debugging
        public override string GetDebugName()
        {
            return m_weaponSetIndex >= 0 ? "Weapon Set " + m_weaponSetIndex : "Invalid Weapon Set";
        }
        public override string GetDebugText()
        {
            return (m_weaponSetIndex >= 0 ? "Weapon Set - " + m_weaponSetIndex : "Weapon Set - Invalid") + "\n" + base.GetDebugText();
        }
    }
}
