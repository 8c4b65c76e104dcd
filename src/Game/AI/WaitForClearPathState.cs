/*
 * Holds a character still until whatever blocks its path clears, or until a maximum wait runs out.
 * OnFirstUpdate reads the parameters and stops the mover. One blocker kind is handled, in this
 * order: a moving character, a door, then a list of static obstacles. With none of these given,
 * the state ends at once. Update checks nothing until the check delay has passed, then applies the
 * test for that blocker kind. OnExit removes the mover's destination and cluster block flags.
 */
using Onyx;
using System.Collections.Generic;
using UnityEngine;

namespace Game.AI
{
    public class WaitForClearPathState : AIState
    {
        AIController m_aiController;
        AnimationController m_animController;
        Mover m_mover;
        Mover m_blocker;
        Door m_blockingDoor;
        /// <summary>
        /// Extra clearance in world units. It is added to radii for blocker checks, and for
        /// obstacles it is how far one must move from where it was first seen.
        /// </summary>
        float m_blockDistance = 0.5f;
        List<Mover> m_obstacles = new List<Mover>();
        /// <summary>
        /// Parallel to m_obstacles by index. Each entry holds that obstacle's position as recorded
        /// in OnFirstUpdate.
        /// </summary>
        List<Vector3> m_obstaclePrevPositions = new List<Vector3>(20);

        float m_timer;
        /// <summary>
        /// Nothing is tested in Update until the timer passes this delay, except the maximum-wait
        /// timeout.
        /// </summary>
        float m_waitToCheckDuration;
        /// <summary>
        /// Separate, longer-running delay before the blocker's direction relative to the movement
        /// direction is tested.
        /// </summary>
        float m_waitToCheckAngleDuration;
        float m_maxWaitDuration;

        public WaitForClearPathState() {}

        public override void Reset()
        {
            base.Reset();

            m_aiController = null;
            m_animController = null;
            m_blocker = null;
            m_blockDistance = 0.5f;
            m_obstacles = null;
            m_obstaclePrevPositions.Clear();

            m_timer = 0.0f;
            m_waitToCheckDuration = 0.0f;
            m_waitToCheckAngleDuration = 0.35f;
        }
        
        public override void OnFirstUpdate()
        {
            m_aiController = Owner.GetComponent<AIController>();
            m_animController = Owner.GetComponent<AnimationController>();
            m_mover = m_aiController.Mover;

            WaitForClearPathParams stateParams = m_params as WaitForClearPathParams;
            m_blocker = stateParams.Blocker;
            m_blockingDoor = stateParams.BlockingDoor;
            m_blockDistance = stateParams.BlockerDistance;
            m_obstacles = stateParams.Obstacles;
            m_waitToCheckDuration = stateParams.WaitToCheckDuration;
            m_waitToCheckAngleDuration = stateParams.WaitToCheckAngleDuration;
            m_maxWaitDuration = stateParams.MaxWaitDuration;
            m_obstaclePrevPositions.Clear();

            m_timer = 0.0f;

            // The mover is stopped here, and the state leaves it stopped for as long as it runs.
            m_mover.Stop();

            if (m_animController != null)
            {
                m_animController.ClearCurrentAnimation();
            }

            if (m_blocker != null)
            {
                // We will handle waiting in the update function
            }
            else if (m_blockingDoor != null)
            {
                // We will handle waiting in the update function
            }
            else if (m_obstacles != null)
            {
                // Null entries are removed back to front, so RemoveAt doesn't shift entries that
                // have not yet been checked.
                for (int index = m_obstacles.Count - 1; index >= 0; index--)
                {
                    if (m_obstacles[index] == null)
                    {
                        m_obstacles.RemoveAt(index);
                    }
                }

                if (m_obstacles.Count <= 0)
                {
                    m_isStateFinished = true;
                    return;
                }

                for (int index = 0; index < m_obstacles.Count; index++)
                {
                    Mover obstacle = m_obstacles[index];
                    // Positions are added in list order after the null removal, so each index
                    // still matches its obstacle for the Update comparison.
                    m_obstaclePrevPositions.Add(obstacle.transform.position);
                }
            }
            else
            {
                m_isStateFinished = true;
                return;
            }
        }

        public override void Update()
        {
            m_timer += Time.deltaTime;

            if (m_timer > m_waitToCheckDuration)
            {
                // Waiting for a moving character to get out of the way
                if (m_blocker != null)
                {
                    bool blockedByDestination = m_mover.IsBlockedBy(Mover.BlockFlag.Destination);
                    // The wait ends if the blocker no longer counts as a pathing obstacle. It also
                    // ends if the blocker has stopped while not sitting on this character's
                    // destination.
                    if (!m_blocker.IsPathingObstacle() || (!m_blocker.IsMoving && !blockedByDestination))
                    {
                        m_isStateFinished = true;
                        return;
                    }

                    if (blockedByDestination)
                    {
                        Vector2 blockerAgentPt = Math.ToVector2(m_blocker.transform.position);
                        Vector2 blockedFinalCorner = Math.ToVector2(m_mover.FinalCorner);
                        float sqrDistToAgentFinalPoint = (blockerAgentPt - blockedFinalCorner).sqrMagnitude;
                        // The blocker's radius plus the clearance, which the comparison below
                        // squares. For example, radius 0.5 with clearance 0.5 gives 1.0. A blocker
                        // 1.2 units from the final corner gives 1.44, which is not below 1.0, so
                        // the destination is no longer counted as blocked.
                        float blockerSqrRadius = m_blocker.Radius + m_blockDistance;
                        if (sqrDistToAgentFinalPoint >= (blockerSqrRadius * blockerSqrRadius))
                        {
                            blockedByDestination = false;
                        }
                    }

                    float sqrDistanceToBlocker = Math.Distance2DSquared(Owner.transform.position, m_blocker.transform.position);
                    float desiredDistance = (m_mover.Radius + m_blocker.Radius + m_blockDistance);
                    // The path counts as clear once the separation is at least both radii plus the
                    // clearance, as long as the destination is not blocked.
                    if (sqrDistanceToBlocker >= (desiredDistance * desiredDistance) && !blockedByDestination)
                    {
                        m_isStateFinished = true;
                        return;
                    }

                    // Perhaps just rotated harshly... wait to check angle.
                    if (m_timer > m_waitToCheckAngleDuration)
                    {
                        Vector2 toObstacle = Math.Subtract2D(m_blocker.transform.position, Owner.transform.position);
                        float angle = Vector2.Angle(toObstacle, m_mover.MovementDirection);
                        // Past 45 degrees from the movement direction, the blocker no longer
                        // counts as ahead of the character.
                        if (angle > 45.0f)
                        {
                            m_isStateFinished = true;
                            return;
                        }
                    }
                }
                // Waiting for door to open
                else if (m_blockingDoor != null)
                {
                    if (m_blockingDoor.CurrentState == GameData.OCLState.Open)
                    {
                        // An open door that is still swinging keeps the character waiting. Any
                        // state other than Open ends the wait at once.
                        if (m_blockingDoor.IsFinishedOpening())
                        {
                            m_isStateFinished = true;
                            return;
                        }
                    }
                    else
                    {
                        m_isStateFinished = true;
                        return;
                    }
                }
                // Waiting for obstacles to disappear
                else if (m_obstacles != null)
                {
                    // While waiting, the character turns toward its primary attack target.
                    m_aiController.FaceTarget(AIController.GetPrimaryAttack(Owner));

                    float blockDist = m_blockDistance * m_blockDistance;
                    bool blockDisappeared = false;
                    for (int i = 0; i < m_obstacles.Count; i++)
                    {
                        Mover obstacle = m_obstacles[i];
                        if (obstacle == null)
                        {
                            blockDisappeared = true;
                            break;
                        }

                        // An obstacle counts as gone once it is inactive or has moved more than
                        // the clearance from its recorded spot. The squared distance is compared
                        // with the squared clearance.
                        if (!obstacle.gameObject.activeInHierarchy || Vector3.SqrMagnitude(obstacle.transform.position - m_obstaclePrevPositions[i]) > blockDist)
                        {
                            blockDisappeared = true;
                            break;
                        }
                    }

                    if (blockDisappeared || m_obstacles.Count <= 0)
                    {
                        m_isStateFinished = true;
                        return;
                    }
                }
                else
                {
                    m_isStateFinished = true;
                    return;
                }
            }

            // The timeout applies to every blocker kind, including during the initial check delay.
            if (m_timer > m_maxWaitDuration)
            {
                m_isStateFinished = true;
                return;
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // Always remove blockers
            m_mover.RemoveBlockFlag(Mover.BlockFlag.Destination);
            m_mover.RemoveBlockFlag(Mover.BlockFlag.Cluster);
        }
    }
}
