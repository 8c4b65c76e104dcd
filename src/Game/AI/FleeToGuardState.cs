using Game.GameData;
using Onyx;
using UnityEngine;



namespace Game.AI
{
    /// <summary>
    /// AI State - Looks for a guard and runs towards him when new guards appear
    /// </summary>
    public class FleeToGuardState : FleeState
    {
        private Faction m_guard;


        // Constructor
        //=================================================================================

        public FleeToGuardState()
        {
        }


        // Common API
        //=================================================================================

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            m_guard = null;
        }

        /// <summary>
        /// Performs one-time logic that must occur after all units have updated
        /// </summary>
        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            // Without a guard the state ends at once; Update still reads m_guard, so a finished
            // state must not be updated again.
            m_guard = m_fleeParams.Guard;

            if (m_guard == null)
            {
                m_isStateFinished = true;
            }

            if (m_townie)
            {
                m_townie.IsReacting = true;
            }

            ChatterManager.Instance.StartNPCReactiveBarkChatter(ChatterEventType.Flee, Owner);
        }

        /// <summary>
        /// Updates the flee state
        /// </summary>
        public override void Update()
        {
            base.Update();
            
            // if the guard went idle, then we weren't called or escaped
            // therefore flee to the position
            if ( m_guard.AIController.GetCurrentBehaviorType() == AIBehaviorType.Investigate ||
                 m_guard.AIController.IsFighting )
            {
                m_fleeParams.Position = m_guard.transform.position;
                m_fleeParams.Guard = null;
                m_isStateFinished = true;
            }
        }

        /// <summary>
        /// Handles exiting states 
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            if (m_townie)
            {
                m_townie.IsReacting = false;
            }
        }
    }
}
