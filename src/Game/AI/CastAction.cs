/*
 * Casting a GenericAbility. SetAbility stores the ability, writes the empower and shape-adjust
 * settings onto it, and takes its primary and secondary attacks. Those attacks then drive
 * hostility, readiness, line of sight, target forcing and arrival distance. SetAbility reads
 * m_ownerAIController and m_target, so Init must run first.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.GameData;

using Onyx;


namespace Game.AI
{
    public class CastAction : Action
    {
        public override GenericAbility Ability { get { return m_ability; } }
        public override AttackBase Attack { get { return m_attack; } }
        public override AttackBase SecondaryAttack { get { return m_secondaryAttack; } }

        public override ActionType GetActionType() { return ActionType.Cast; }

        /// <summary>
        /// When the attack drops its target, the action does not force it. Without an attack, the
        /// base answer, true, holds.
        /// </summary>
        public override bool ShouldForceTarget { get { return m_attack != null ? !m_attack.DropsTarget : base.ShouldForceTarget; } }
        /// <summary>
        /// Attacks aimed only by direction need no line of sight.
        /// </summary>
        public override bool RequiresLOS { get { return m_attack != null ? !m_attack.TargetDirectionOnly : base.RequiresLOS; } }

        private GenericAbility		m_ability;
        private bool				m_empower;
		/// <summary>
		/// Multiplier written to the ability's ShapeAdjust; 1.0 unless SetAbility passes another
		/// value.
		/// </summary>
		private float               m_shapeAdjust = 1.0f;

        private AttackBase			m_attack;
        private AttackBase			m_secondaryAttack;

        public CastAction()
        {
        }

        public override void Reset()
        {
            base.Reset();

            m_ability = null;
            m_empower = false;
            m_attack = null;
            m_secondaryAttack = null;
        }

        public void SetAbility(GenericAbility ability, bool empower = false, float shapeAdjust = 1.0f)
        {
            m_ability = ability;
            m_empower = empower;
			m_shapeAdjust = shapeAdjust;
            if (m_ability != null)
            {
                // These settings are written onto the ability object itself, not only kept here,
                // so anything that reads the ability sees them.
                m_ability.Empowered = empower;
				m_ability.ShapeAdjust = shapeAdjust;

                m_attack = m_ability.Attack;
                m_secondaryAttack = m_ability.SecondaryAttack;

                // When the two attacks cannot be used together, the controller keeps one, chosen
                // against m_target, and the secondary is dropped.
                if (m_ownerAIController.AreAttacksIncompatible(m_attack, m_secondaryAttack))
                {
                    m_attack = m_ownerAIController.PickValidAttack(m_attack, m_secondaryAttack, m_target);
                    m_secondaryAttack = null;
                }
            }
        }

        public bool IsEmpowered()
        {
            return m_empower;
        }

        public float GetShapeAdjustValue()
        {
            return m_shapeAdjust;
        }

        public bool IsCastingWithPrimaryAttack()
        {
            return (m_ability != null && m_ability.UsePrimaryOrFullAttack);
        }

        public override bool IsHostileAction()
        {
            return Attack != null ? Attack.IsHostile(m_target) : false;
        }

        public override bool IsValid()
        {
            // An ability that has no owner makes the cast invalid.
            if (m_ability != null && m_ability.Owner == null)
            {
                return false;
            }

            // Check for whether this cast will consume more resources than are available
            if (m_ability != null && m_ability.OutOfResources)
            {
                return false;
            }

            if (m_targetFaction != null && m_attack != null)
            {
                // With an attack present, a target Faction that is the owner's own component means
                // a self-cast, which is always accepted.
                if (m_targetFaction == m_ownerFaction)
                {
                    return true;
                }
                else if (m_targetFaction.Health.DecisionTreeIsTargetable() && m_attack.AttackData.DecisionTreeIsValidTarget(m_targetFaction, m_ownerFaction, m_attack.AbilityOrigin))
                {
                    return true;
                }
            }
            // Without an attack, any target whose Health is targetable is accepted, and a cast
            // with no target object (for example one aimed at a position) is valid too. Example:
            // an attack-less cast on an object with an untargetable Health fails both tests and
            // returns false, because m_target is set.
            if (m_attack == null && m_targetFaction != null && m_targetFaction.Health.DecisionTreeIsTargetable())
            {
                return true;
            }
            else if (m_target == null)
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
            // m_ability must be set before this runs. An ability with no attack is ready as soon
            // as the ability itself is.
            if (!m_ability.Ready)
            {
                return false;
            }
            if (m_attack != null)
            {
                AttackFirearm af = m_attack as AttackFirearm;
                if ( af != null )
                {
                    return af.IsBaseReady();
                }
                else
                {
                    return m_attack.IsReady();
                }
            }
            return true;
        }

        public override bool GetAsCloseAsPossibleToTarget()
        {
            // A cast never tries to close in all the way to its target.
            return false;
        }

        // Debugging
        public override string GetDebugName()
        {
            return m_ability != null ? IDisplayNameUtilities.GetName(m_ability) : "Invalid Cast";
        }
        public override string GetDebugText()
        {
            // A trailing (E) marks an empowered cast.
            return "Cast Ability - " + (m_ability != null ? IDisplayNameUtilities.GetName(m_ability) : "None") + (m_empower ? " (E)" : "") + "\n" + base.GetDebugText();
        }
    }
}
