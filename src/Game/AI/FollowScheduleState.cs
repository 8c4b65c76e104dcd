using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// State for NPCs that have schedules set in UnityEditor
    /// </summary>
    public class FollowScheduleState : AIState
    {
        // Private Variables
        FollowScheduleParams  m_followScheduleParams = null;
        AIController          m_aiController         = null;
        AISchedule            m_aiSchedule           = null;
        GameObject            m_currentDestinationObject = null;
        GameObject            m_finalDestinationObject   = null;
        IWaypoint             m_weatherReactionIWaypoint = null;
        Waypoint              m_weatherReactionWaypoint  = null;

        Guid m_currentDestinationObjectGuid = Guid.Empty;
        Guid m_finalDestinationObjectGuid   = Guid.Empty;

        AIBehavior m_aiSubBehavior = null;



        // Constructor
        //=================================================================================

        public FollowScheduleState()
        {
        }



        // Common API
        //=================================================================================

        /// <summary>
        /// Returns if NPC is moving as determined by the sub-behavior's state
        /// </summary>
        public override bool IsMoving
        {
            get 
            { 
                if (m_aiSubBehavior != null && m_aiSubBehavior.CurrentState != null)
                {
                    return m_aiSubBehavior.CurrentState.IsMoving;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns whether NPC is reacting to the weather condition
        /// </summary>
        public bool IsReactingToWeather { get { return (m_weatherReactionWaypoint != null); } }

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            m_followScheduleParams = null;
            m_aiController         = null;
            m_aiSchedule           = null;
            m_currentDestinationObject = null;
            m_currentDestinationObjectGuid = Guid.Empty;
            m_finalDestinationObject   = null;
            m_finalDestinationObjectGuid   = Guid.Empty;
            m_weatherReactionIWaypoint = null;
            m_weatherReactionWaypoint  = null;
            m_aiSubBehavior        = null;
        }

        /// <summary>
        /// Sub-behavior that is performing the action within this state
        /// </summary>
        public override AIBehavior SubBehavior { get { return m_aiSubBehavior; } }

        /// <summary>
        /// Gets called once when the state is first entered
        /// </summary>
        public override void OnEnter()
        {
            m_followScheduleParams = m_params as FollowScheduleParams;

            m_aiController = Owner.GetComponent<AIController>();
            if (m_aiController != null)
            {
                m_aiSchedule = m_aiController.AISchedule;

                // Street bias is set for the whole schedule and cleared in OnExit.
                m_aiController.Mover.BiasToUseStreet = true;
            }

            base.OnEnter();
        }

        /// <summary>
        /// Gets called after all agents call OnEnter()
        /// </summary>
        public override void OnFirstUpdate()
        {
            // An empty desired destination GUID means the schedule has nowhere to go, so the state
            // ends without a sub-behavior.
            if (m_aiSchedule != null && m_aiSchedule.DesiredDestinationObjectGuid != Guid.Empty)
            {
                InitializeDestination();

                CreateSubBehavior();
                if (m_aiSubBehavior != null)
                {
                    m_aiSubBehavior.OnEnter();
                }
            }
            else
            {
                m_isStateFinished = true;
            }
        }

        /// <summary>
        /// Update this state
        /// </summary>
        public override void Update()
        {
            // Note: make sure m_aiSchedule is null checked each time!
            if (m_aiSchedule != null && m_aiSchedule.DesiredDestinationObjectGuid != m_finalDestinationObjectGuid)
            {
                // Desired destination has changed
                if (m_aiSubBehavior == null || m_aiSubBehavior.IsReadyToExit())
                {
                    m_isStateFinished = true;        // End this state
                    return;   // We are done
                }
                else
                {
                    // Exit from sub behavior
                    // EG if we are waiting 10 min for someone and they show up at destination early (i.e. before 10 min waiting is over) then we need to exit out of the 10 min wait.
                    m_aiSubBehavior.PrepareStateForExit();
                }
            }

            if (m_aiSubBehavior != null)
            {
                // False marks a normal frame; UpdateWhenPaused passes true.
                m_aiSubBehavior.Update(false);
            }
        }

        /// <summary>
        /// Called once a frame when one or more characters are paused.
        /// </summary>
        public override void UpdateWhenPaused()
        {
            base.UpdateWhenPaused();

            if (m_aiSubBehavior != null)
            {
                m_aiSubBehavior.Update(true);
            }
        }

        /// <summary>
        /// Cleans up after the state
        /// </summary>
        public override void OnExit()
        {
            if (m_aiSubBehavior != null)
            {
                // The patrol position is saved so the next schedule entry can continue the patrol
                // from the same waypoint.
                PatrolParams patrolParams = m_aiSubBehavior.AIParams as PatrolParams;
                if (patrolParams != null)
                {
                    m_followScheduleParams.MidPatrolWaypoint = patrolParams.CurrentWaypoint;
                }

                m_aiSubBehavior.OnExit();
                // The sub-behavior is returned to the manager, so the reference is cleared to
                // avoid using it after release.
                ResourceManager.AIManager.FreeAIBehavior(m_aiSubBehavior);
                m_aiSubBehavior = null;
            }

            if (m_aiController != null)
            {
                m_aiController.Mover.BiasToUseStreet = false;
            }

            base.OnExit();
        }

        /// <summary>
        /// Returns alpha of character based on current state 
        /// </summary>
        public override float GetDesiredAlpha()
        {
            if (m_aiSubBehavior != null && m_aiSubBehavior.CurrentState != null)
            {
                return m_aiSubBehavior.CurrentState.GetDesiredAlpha();
            }
            else
            {
                return base.GetDesiredAlpha();
            }
        }

        /// <summary>
        /// Returns the Waypoint that the follow schedule is currently patrolling to.
        /// This can be the weather-avoidance waypoint or a normal patrol waypoint
        /// </summary>
        public override Waypoint GetCurrentWaypoint()
        {
            if (m_aiSubBehavior != null && m_aiSubBehavior.CurrentState != null)
            {
                return m_aiSubBehavior.CurrentState.GetCurrentWaypoint();
            }

            return base.GetCurrentWaypoint();
        }



        // Helper Functions
        //=================================================================================


        /// <summary>
        /// Initializes destination info.
        /// Note: Based on Destination info, updates weather reaction destination
        /// </summary>
        private void InitializeDestination()
        {
            m_currentDestinationObject     = m_aiSchedule.CurrentDestinationObject;
            m_currentDestinationObjectGuid = m_aiSchedule.CurrentDestinationObjectGuid;
            m_finalDestinationObject       = m_aiSchedule.DesiredDestinationObject;
            m_finalDestinationObjectGuid   = m_aiSchedule.DesiredDestinationObjectGuid;

            // Check if NPC should do weather reaction based on weather and schedule data
            if (m_aiSchedule.CanReactToWeather && m_aiSchedule.WeatherReactionType == AIController.WeatherReactionType.SeekCover &&
                 WeatherManager.Instance.IsCurrentConditionTreacherous)
            {
                // The cover waypoint is searched from the character's current position; if none is
                // found, the normal destination is used.
                m_weatherReactionIWaypoint = Waypoint.GetWeatherCoverWaypoint(m_aiController.transform.position);
                if (m_weatherReactionIWaypoint != null)
                {
                   m_weatherReactionWaypoint =  m_weatherReactionIWaypoint.GetWaypoint();
                }
            }
        }

        /// <summary>
        /// Creates the sub behavior (weather or regular settlement points)
        /// </summary>
        private void CreateSubBehavior()
        {
            if (m_weatherReactionWaypoint != null)
            {
                m_aiSubBehavior = AIBehaviorManager.AllocatePatrolBehavior(m_weatherReactionWaypoint, false);
            }
            else
            {
                // Get Waypoint for Destination, if it exists
                Waypoint destinationWaypoint = null;
                // The destination waypoint is used only when there is no intermediate destination
                // or it already is the final one.
                if ((m_currentDestinationObject == null || m_currentDestinationObjectGuid == m_finalDestinationObjectGuid) &&
                    m_finalDestinationObject != null)
                {
                    IWaypoint iWaypoint = m_finalDestinationObject.GetComponent(typeof(IWaypoint)) as IWaypoint;
                    if (iWaypoint != null)
                    {
                        destinationWaypoint = iWaypoint.GetWaypoint();
                    }
                }

                if (destinationWaypoint != null)
                {
                    Waypoint patrolWaypoint;

                    // check to see if we were sent to a queued patrol destination
                    if (m_aiSchedule.QueuedPatrolPoint != null)
                    {
                        patrolWaypoint = m_aiSchedule.QueuedPatrolPoint;
                        m_aiSchedule.ClearQueuedPatrolPoint();
                    }
                    else
                    {
                        patrolWaypoint = destinationWaypoint;
                    }

                    // check if we are somewhere else along our patrol path and continue from there if so
                    if (m_followScheduleParams.MidPatrolWaypoint != null &&
                        !m_aiSchedule.IsOnDestination &&
                        patrolWaypoint.DoesPatrolContain(m_followScheduleParams.MidPatrolWaypoint))
                    {
                        patrolWaypoint = m_followScheduleParams.MidPatrolWaypoint;
                    }

                    m_aiSubBehavior = AIBehaviorManager.AllocatePatrolBehavior(patrolWaypoint, m_aiSchedule.IsOnDestination);
                }
                else
                {
                    // Without a waypoint the character walks to the current destination object
                    // (or the final one when there is none) with a zero arrival distance.
                    m_aiSubBehavior = AIBehaviorManager.AllocateMoveBehavior(m_currentDestinationObject != null ? m_currentDestinationObject : m_finalDestinationObject, 0.0f, MovementType.Walk, false);
                }
            }

            // Every branch assigns a sub-behavior before this call, so it is never null here
            // unless allocation fails.
            m_aiSubBehavior.Init(Owner);
            // The on-destination flag is consumed once the sub-behavior has been created from it.
            m_aiSchedule.ClearIsOnDestination();
        }

        public override string GetDebugText()
        {
            string textOutput = base.GetDebugText();

            if (m_aiSubBehavior != null)
            {
                textOutput += m_aiSubBehavior.GetDebugText();
            }

            return textOutput;
        }
    }
}
