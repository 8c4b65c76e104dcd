using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Grapple or Combo Grapple attacks enter this state if they do not connect
    /// </summary>
    public class GrappleMissState : GrappleBaseState
    {
        // Constructor
        //=================================================================================

        /// <summary>
        /// Constructor
        /// </summary>
        public GrappleMissState()
        {
        }

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
                base.Reset();
        }

        /// <summary>
        /// Performs setup of miss behaviors
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            if (m_animationController)
            {
                m_animationController.PlayTrigger(AnimationController.AnimationTrigger.Miss);
            }
        }

        /// <summary>
        /// Wraps up the miss state
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            if (m_attack != null)
            {
                // Recovery and VFX cleanup run after the base unsubscribes, so no later animation
                // event can restart the VFX.
                m_attack.EnterRecovery();
                m_attack.ClearAllAnimEventVFX();
            }

            // The decision node goes into cooldown and the action is marked finished so the tree
            // can choose again.
            m_aiController.BeginCooldown(m_actionParams.CurrentAction.DecisionTreeID, m_actionParams.CurrentAction.NodeID);

            m_actionParams.CurrentAction.IsActionFinished = true;
        }

        /// <summary>
        /// Called by AIController.OnFixedUpdate() when char is this node in the behavior decision tree the first time
        /// On here instead of Init() so we can assume all characters exist and we can make use of TryFindClosestWaypoint()
        /// </summary>
        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();
        }

        /// <summary>
        /// Update this state
        /// </summary>
        public override void Update()
        {
            base.Update();
        }
        
    }
}
