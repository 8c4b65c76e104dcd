/*
 * Grapple attack taken from a GenericAbility. SetAbility stores the ability's attack, and
 * validity, readiness and arrival distance all depend on it. Unlike the base action, a grapple
 * never tries to close in all the way.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class GrappleAction : Action
    {
        public override GenericAbility Ability { get { return m_ability; } }
        public override AttackBase Attack { get { return m_attack; } }

        public override ActionType GetActionType() { return ActionType.Grapple; }

        private GenericAbility m_ability = null;
        private AttackBase m_attack;

        public GrappleAction()
        {
        }

        public override void Reset()
        {
            base.Reset();
            m_ability = null;
            m_attack = null;
        }

        public override bool IsHostileAction()
        {
            // Requires a non-null attack.
            return Attack.IsHostile(m_target);
        }

        public override bool IsValid()
        {
            // Every condition must hold: a target with an AIController and a Faction, an attack, a
            // targetable Health, and attack data that accepts this target for the ability's
            // origin. Any null gives false.
            if (m_target != null && m_targetAIController != null && m_targetFaction != null && m_attack != null && m_targetFaction.Health.DecisionTreeIsTargetable() && m_attack.AttackData.DecisionTreeIsValidTarget(m_targetFaction, m_ownerFaction, m_attack.AbilityOrigin))
            {
                return true;
            }

            return false;
        }

        public override float GetArrivalDistance()
        {
            return m_ownerAIController.GetAttackArrivalDistance(m_attack, m_targetAIController, IsForced);
        }

        public override bool IsReady()
        {
            return(m_attack != null && m_attack.IsReady());
        }

        public override bool GetAsCloseAsPossibleToTarget()
        {
            return false;
        }

        public void SetAbility(GenericAbility ability)
        {
            m_ability = ability;

            // A null ability leaves any earlier m_attack in place, which is null after Reset.
            if (ability != null)
            {
                m_attack = ability.Attack;
            }
        }

        // Debugging
        public override string GetDebugName()
        {
            // Named after the attack, not after the ability.
            return m_attack != null ? IDisplayNameUtilities.GetName(m_attack) : "Invalid Grapple";
        }
        public override string GetDebugText()
        {
            return (m_attack != null ? "Grapple - " + IDisplayNameUtilities.GetName(m_attack) : "None") + "\n" + base.GetDebugText();
        }
    }
}
