/*
 * Shared base for the attack actions. It reports ActionType.Attack, which AttackDestructibleAction
 * inherits unchanged, and it derives readiness, hostility and approach behaviour from whatever the
 * subclass's Attack property returns.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.AI;
using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class BaseAttackAction : Action
    {
        public BaseAttackAction() { }

        public override ActionType GetActionType()
        {
            return ActionType.Attack;
        }

        public override bool IsHostileAction()
        {
            // Requires Attack to be non-null.
            return Attack.IsHostile(m_target);
        }

        public override bool IsReady()
        {
            if (m_ownerAIController != null)
            {
                AttackBase attack = Attack;
                if (attack != null)
                {
                    // Firearms are tested with IsBaseReady instead of IsReady.
                    AttackFirearm af = attack as AttackFirearm;
                    if (af != null)
                    {
                        return af.IsBaseReady();
                    }
                    else
                    {
                        return attack.IsReady();
                    }
                }
            }
            return false;
        }

        public override bool GetAsCloseAsPossibleToTarget()
        {
            AttackBase attack = Attack;
            AttackRanged ar = attack as AttackRanged;
            // True for melee attacks and also when there is no attack; only an AttackRanged keeps
            // its distance.
            return ar == null;
        }
        
        public override bool Equals(Action other)
        {
            // Type and hostility are checked before the field-by-field comparison in
            // Action.Equals. Both actions need a non-null Attack for the hostility step.
            if (!GetActionType().Equals(other.GetActionType()))
            {
                return false;
            }

            if (!IsHostileAction().Equals(other.IsHostileAction()))
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            return true;
        }
    }
}
