/*
 * Weapon attack against a character. The attack is not stored: each access fetches it from the
 * owner's AIController through GetDesiredAttack for the current target, so it can change between
 * calls, and methods that need it more than once copy it to a local first. Every Init starts a
 * battlecry chatter event for the owner.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.AI;
using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class AttackAction : BaseAttackAction
    {
        public override AttackBase Attack { get { return m_ownerAIController.GetDesiredAttack(m_target); } }

        public override void Init(GameObject owner, GameObject target)
        {
            base.Init(owner, target);

            ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.Battlecry, owner);
        }

        public override bool IsValid()
        {
            // A target must have both an AIController and a Faction, unlike
            // AttackDestructibleAction, which needs only a Destructible.
            if (m_target != null && m_targetAIController != null && m_targetFaction != null)
            {
                AttackBase attack = Attack;
                if (attack != null && m_targetFaction.Health.DecisionTreeIsTargetable() && attack.AttackData.DecisionTreeIsValidTarget(m_targetFaction, m_ownerFaction, attack.AbilityOrigin))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false if the owner currently has no desired attack.
        /// </summary>
        public override bool Equals(Action other)
        {
            // The other action must be an AttackAction with an equal attack before
            // BaseAttackAction's type, hostility and field checks run.
            AttackAction attackAction = other as AttackAction;
            if (attackAction == null)
            {
                return false;
            }

            AttackBase attack = Attack;
            if (attack == null || !(attack.Equals(other.Attack)))
            {
                return false;
            }

            if (!base.Equals(other))
            {
                return false;
            }

            return true;
        }

        public override float GetArrivalDistance()
        {
            AttackBase attack = Attack;
            // The distance comes from the controller, given the current attack (possibly null),
            // the target's controller and the forced flag.
            return m_ownerAIController.GetAttackArrivalDistance(attack, m_targetAIController, IsForced);
        }

        public override string GetDebugName() { return "Use Weapon"; }
        public override string GetDebugText()
        {
            AttackBase attack = Attack;
            // Any attack that is not an AttackMelee is labelled Ranged.
            return "Attack Ability - " + (attack != null ? ((attack is AttackMelee) ? "Melee" : "Ranged") : "None") + "\n" + base.GetDebugText();
        }
    }
}
