using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Attack state for a unit performing a grapple
    /// </summary>
    public class GrappleState : GrappleBaseState
    {

        // Constructor
        //=================================================================================


        /// <summary>
        /// Constructor
        /// </summary>
        public GrappleState()
        {
        }

        /// <summary>
        /// Performs setup of attachment
        /// </summary>
        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            AIController targetAIController = m_attack.TargetObject.GetComponent<AIController>();
            if (targetAIController)
            {
                AIBehavior behavior = AIBehaviorManager.AllocateGrabbedBehavior(m_attack as AttackGrapple);
                // The grapple target is recorded only if the target accepted the Grabbed behavior.
                if (targetAIController.BehaviorStack.PushBehavior(behavior))
                {
                    m_aiController.GrappleTarget = targetAIController;
                }
            }
        }

        /// <summary>
        /// Attachment needs no handling in this state
        /// </summary>
        protected override void OnEventAttachTarget(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Terminates the grapple attack
        /// </summary>
        protected override void OnEventDetachTarget(object sender, System.EventArgs e)
        {
            AIController targetAIController = m_attack.TargetObject.GetComponent<AIController>();
            // The held target is released only while it is still grabbed; this state ends either
            // way.
            if (targetAIController && targetAIController.GetCurrentBehaviorType() == AIBehaviorType.Grabbed)
            {
                AIState state = targetAIController.BehaviorStack.CurrentBehavior.CurrentState;
                state.PrepareForExit();
                m_aiController.GrappleTarget = null;
            }

            m_isStateFinished = true;
        }
    }
}
