/*
 * Using a consumable item's ability. SetAbility chooses the ability's attack, and the action is
 * ready only while that attack exists and reports ready. IsAbilityTriggered and AnimationVariation
 * are set from outside and cleared by Reset.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class ConsumeItemAction : Action
    {
        public override GenericAbility Ability { get { return m_ability; } }
        public bool IsAbilityTriggered { get { return m_isAbilityTriggered; } set { m_isAbilityTriggered = value; } }
        public int AnimationVariation { get { return m_animationVariation; } set { m_animationVariation = value; } }
        public override AttackBase Attack { get { return m_attack; } }

        private GenericAbility m_ability = null;
        private bool           m_isAbilityTriggered = false;
        private int            m_animationVariation = 0;
        private AttackBase      m_attack;

        public override ActionType GetActionType()
        {
            return ActionType.ConsumeItem;
        }

        public override void Reset()
        {
            base.Reset();

            m_ability = null;
            m_isAbilityTriggered = false;
            m_animationVariation = 0;
            m_attack = null;
        }

        public override bool IsReady()
        {
            return(m_attack != null && m_attack.IsReady());
        }

        public void SetAbility(GenericAbility ability)
        {
            m_ability = ability;
            if (m_ability != null)
            {
                // For abilities that use the primary or full attack, the ability's attack is taken
                // only when the owner currently has a primary attack. Otherwise m_attack keeps its
                // earlier value, which is null after Reset, so IsReady stays false. SetAbility
                // reads m_ownerAIController, so Init must run first.
                if (ability.UsePrimaryOrFullAttack)
                {
                    AttackBase primary = m_ownerAIController.GetPrimaryAttack();
                    if (primary != null)
                    {
                        m_attack = m_ability.Attack;
                    }
                }
                else
                {
                    m_attack = m_ability.Attack;
                }
            }
        }

        // Debugging
        public override string GetDebugName()
        {
            // Named after the item the ability came from, not after the ability.
            return m_ability != null ? IDisplayNameUtilities.GetName(m_ability.ConsumableOrigin) : "Invalid Consume Item";
        }
        public override string GetDebugText()
        {
            return (m_ability != null ? "Item Ability - " + IDisplayNameUtilities.GetName(m_ability) + "\nItem " + IDisplayNameUtilities.GetName(m_ability.ConsumableOrigin) : "None") + "\n" + base.GetDebugText();
        }
    }
}
