using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - The grappler releases the grabbed target after the animation completes
    /// </summary>
    public class GrappleReleaseState : GrappleBaseState
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GrappleReleaseState()
        {
        }

        /// <summary>
        /// Wraps up the release state
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            if (m_attack != null)
            {
                m_attack.EnterRecovery();
                m_attack.ClearAllAnimEventVFX();
            }

            // As on a miss, the release puts the decision node into cooldown and finishes the
            // action.
            m_aiController.BeginCooldown(m_actionParams.CurrentAction.DecisionTreeID, m_actionParams.CurrentAction.NodeID);

            m_actionParams.CurrentAction.IsActionFinished = true;
        }
    }
}
