/*
 * Attack on a Destructible object using the owner's primary attack. Init reads the target's
 * Destructible after the base class has set m_target. The action stays valid until that object
 * reports IsDestroyed.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.AI;
using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class AttackDestructibleAction : BaseAttackAction
    {
        public override AttackBase Attack { get { return m_ownerAIController.GetPrimaryAttack(); } }

        protected Destructible m_targetDestructible;

        public override void Reset()
        {
            base.Reset();

            m_targetDestructible = null;
        }

        public override void Init( GameObject owner, GameObject target )
        {
            base.Init( owner, target );

            // This is null when the target has no Destructible, which makes IsValid false.
            m_targetDestructible = m_target.GetComponent<Destructible>();
        }

        public override bool IsValid()
        {
            if (m_target != null && m_targetDestructible != null && !m_targetDestructible.IsDestroyed)
            {
                return true;
            }

            return false;
        }

        public override float GetArrivalDistance()
        {
            AttackBase attack = Attack;
            // Uses the controller overload that takes a Destructible instead of an AIController
            // and takes no forced flag.
            return m_ownerAIController.GetAttackArrivalDistance( attack, m_targetDestructible );
        }

        public override string GetDebugName() { return "Attack Destructible"; }
        public override string GetDebugText() { return "TargetDestructable - " + (m_targetDestructible == null ? "None" : m_targetDestructible.name) + "\n" + base.GetDebugText(); }
    }
}
