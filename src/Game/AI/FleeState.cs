using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Does a fleeing behavior based on its params
    /// </summary>
    public class FleeState : MoveState
    {
        // Protected Variables
        //=================================================================================

        protected AIController m_aiController;
        protected Townie       m_townie;
        protected FleeParams   m_fleeParams;



        // Constructor
        //=================================================================================

        public FleeState()
        {
        }



        // Common API
        //=================================================================================

        /// <summary>
        /// Returns the movement is being performed by this state
        /// </summary>
        /// <returns>MovementType value of desired movement type</returns>
        protected override MovementType GetMovementType()
        {
            return MovementType.Run;
        }

        /// <summary>
        /// Returns if the state requires pathing to have Line Of Sight to destination
        /// </summary>
        /// <returns>boolean value of whether r not to try for line of sight to destination</returns>
        protected override bool GetRequiresLOS()
        {
            return false;
        }

        /// <summary>
        /// Returns if the state should show the destination circle
        /// </summary>
        /// <returns></returns>
        protected override bool GetShowDestinationCircle()
        {
            return false;
        }

        public override void Reset()
        {
            base.Reset();

            m_aiController = null;
            m_townie       = null;
            m_fleeParams   = null;
        }

        /// <summary>
        /// Stores info on the AI controller
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            m_aiController = Owner.GetComponent<AIController>();

            // The params may not be FleeParams; OnFirstUpdate and Update still read m_fleeParams
            // without a null check.
            m_fleeParams = m_params as FleeParams;
            if (m_fleeParams != null && m_fleeParams.Waypoint != null)
            {
                // The waypoint is reserved for the length of the flee and released in OnExit.
                m_fleeParams.Waypoint.Reserve();
            }

            if (m_aiController.IsTownie)
            {
                m_townie = Owner.GetComponent<Townie>();
                if (m_townie)
                {
                    m_townie.IsReacting = true;
                }
            }
        }

        /// <summary>
        /// Cleans up after the state
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();

            if (m_fleeParams != null && m_fleeParams.Waypoint != null)
            {
                m_fleeParams.Waypoint.ClearReservation();
            }

            if (m_townie)
            {
                m_townie.IsReacting = false;
            }
        }

        /// <summary>
        /// Performs one-time logic that must occur after all units have updated
        /// </summary>
        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            // The flag is cleared after the first call, so help is requested at most once on the
            // first update.
            if (m_fleeParams.PerformRequestHelpImmediately)
            {
                RequestHelp();
                m_fleeParams.PerformRequestHelpImmediately = false;
            }

            ChatterManager.Instance.StartNPCReactiveBarkChatter(ChatterEventType.Flee, Owner);
        }

        /// <summary>
        /// Updates the flee state
        /// </summary>
        public override void Update()
        {
            base.Update();

            if (m_fleeParams.PerformRequestHelpIntermittently)
            {
                m_fleeParams.UpdateRequestHelpTimer();
                if (m_fleeParams.IsTimeToRequestHelp())
                {
                    RequestHelp();
                    m_fleeParams.ResetRequestHelpTimer();
                }
            }

            // The arrival shout repeats on every update in which the state is already finished.
            if (m_isStateFinished && m_fleeParams.PerformRequestHelpOnArrival)
            {
                RequestHelp();
            }

        }


        
        // Private/Protected  Methods
        //=================================================================================

        /// <summary>
        /// Uses the AIController to broadcast the LastSeenEnemyPosition which triggers Allies to Investigate
        /// the area the character was fleeing from
        /// </summary>
        private void RequestHelp()
        {
            if (m_aiController != null)
            {
                // Allies are sent toward the last position the enemy was seen, not the fleeing
                // character's position.
                m_aiController.ShoutToAllies(m_fleeParams.Enemy, m_aiController.ShoutRange, true, false, m_fleeParams.LastSeenEnemyPosition);
            }
        }
    }
}
