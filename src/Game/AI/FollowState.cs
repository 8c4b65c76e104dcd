using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Follows another object at a safe distance
    /// </summary>
    public class FollowState : AIState
    {
        // Private Variables
        //=================================================================================
        private AIController          m_aiController;
        private Mover                 m_mover;
        private Mover                 m_summonerMover;
        private AIController          m_summonerAIController;
        private AnimationController   m_animationController;
        private Vector3               m_targetPosition = Vector3.zero;
        private AIFollowComponent     m_followComponent;
        private PathingParams         m_pathingParams  = new PathingParams();
        private PathingController     m_pathingController  = new PathingController();



        // Constructor
        //=================================================================================

        public FollowState()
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

            m_aiController          = null;
            m_animationController   = null;
            m_mover                 = null;
            m_summonerMover         = null;
            m_summonerAIController  = null;
            m_followComponent       = null;
            m_targetPosition        = Vector3.zero;
            m_pathingParams.Reset();
            m_pathingController.Reset();
        }

        /// <summary>
        /// Called by AIController.OnFixedUpdate() when char is this node in the behavior decision tree the first time
        /// On here instead of Init() so we can assume all characters exist and we can make use of TryFindClosestWaypoint()
        /// </summary>
        public override void OnFirstUpdate()
        {
            m_aiController = Owner.GetComponent<AIController>();

            GameObject summoner = m_aiController.GetFollowObject();
            if (summoner == null)
            {
                // Without an object to follow the state finishes before any component is cached;
                // Update relies on those caches being set.
                m_isStateFinished = true;
                return;
            }

            m_animationController = Owner.GetComponent<AnimationController>();
            m_mover = Owner.GetComponent<Mover>();
            m_mover.ClearForcedTurnDirection();
            m_mover.ReachedGoal = false;
            m_mover.enabled = true;

            m_summonerMover = summoner.GetComponent<Mover>();
            m_summonerAIController = summoner.GetComponent<AIController>();

            m_followComponent = m_aiStateData.Component as AIFollowComponent;

            m_pathingParams.Destination = m_summonerMover.Goal.sqrMagnitude > float.Epsilon ? m_summonerMover.Goal : m_summonerMover.transform.position;
            m_pathingParams.ArrivalDistance = m_followComponent.ArrivalDistance;
            m_pathingParams.MovementType = MovementType.Walk;
            m_targetPosition = m_pathingParams.Destination;
            m_pathingController.Init(Owner, m_pathingParams, true);
            
        }


        // Update the character for one frame
        public override void Update()
        {
            // The follower copies the summoner's retreat position each frame, so both retreat to
            // the same place.
            m_aiController.RecordRetreatPosition(m_summonerAIController.RetreatPosition);

            if (m_pathingController.ReachedDestination())
            {
                m_isStateFinished = true;
                return;
            }

            float summonerDistance = m_summonerMover.GetRemainingPathDistance();
            float followerDistance = m_mover.GetRemainingPathDistance();

            // if the follower went idle
            if (followerDistance < float.Epsilon)
            {
                // recalculate the path
                m_mover.RecalculatePath(false);
                followerDistance = m_mover.GetRemainingPathDistance();
            }

            // If the summoner does not have a path, but the follower does or, the distance difference
            // between the 2 paths are not in accordance
            if ( summonerDistance < float.Epsilon || (followerDistance > (summonerDistance + m_followComponent.ArrivalDistance)))
            {
                // keep on trucking!
                if (!m_mover.enabled)
                {
                    m_mover.enabled = true;
                }

                // update the patrol, so the follower reacts to the getting going!
                m_pathingController.Update();

                // check how far I should move
                float sqrDist = Onyx.Math.Distance2DSquared(m_mover.transform.position, m_summonerMover.transform.position);
                // The distances are squared, so the settings hold squares of the distance limits;
                // between the two limits the current speed is kept.
                if (sqrDist > m_followComponent.RunDistanceSq)
                {
                    m_mover.UseRunSpeed();
                }
                else if (sqrDist < m_followComponent.WalkDistanceSq)
                {
                    m_mover.UseWalkSpeed();
                }
            }
            // If your goals don't match the summoners
            else if (Onyx.Math.Distance2DSquared(m_targetPosition, m_summonerMover.Goal) > float.Epsilon)
            {
                // A zero goal is taken to mean the summoner has none, so the summoner's position
                // is used instead.
                if( m_summonerMover.Goal.sqrMagnitude > float.Epsilon )
                {
                    m_pathingParams.Destination = m_summonerMover.Goal;
                }
                else
                {
                    m_pathingParams.Destination = m_summonerMover.transform.position;
                }
                m_targetPosition = m_pathingParams.Destination;
                // The pathing controller restarts only when the summoner's goal moved, not every
                // frame.
                m_pathingController.Init(Owner, m_pathingParams, true);
            }
            // Stop looking for the summoner
            else
            {
                // summoner has no motion left, therefore we're there.
                m_mover.Stop();
                // The mover is disabled once both are settled; the first branch turns it back on
                // when the summoner moves again.
                m_mover.enabled = false;
                m_animationController.ClearAnimationTypes();
            }
        }
    }
}
