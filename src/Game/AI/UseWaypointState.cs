/*
 * Holds an NPC at a waypoint for that waypoint's pause time, or until the state is told to leave.
 * OnEnter finds the waypoint from the state's parameters and works out how long to stay. It then
 * claims the waypoint, snaps the character onto it and subscribes to animation and conversation
 * events. The ambient animation starts on the first update and is retried each Update until the
 * animation controller accepts it. Update counts down the pause, which stops while a conversation
 * is active, then calls PrepareForExit, which may play an exit animation before finishing. OnExit
 * undoes the claim, the subscriptions, the skeleton offset and the selection-circle tracking, and
 * handles fade-out waypoints.
 */
using Game.GameData;
using Onyx;
using System;
using UnityEngine;

namespace Game.AI
{
    public class UseWaypointState : AIState
    {
        Waypoint            m_waypoint;
        AnimationController m_animController;
        AIController        m_aiController;
        Mover               m_mover;
        bool                m_isPatrolPoint;
        bool                m_isTowniePoint;
        /// <summary>
        /// Set on entry and cleared after the first animation attempt, so at most one attempt can
        /// start the ambient animation part way through.
        /// </summary>
        bool                m_startMidAnimation;
        /// <summary>
        /// Seconds left to pause. It only counts down when m_isPatrolPoint is set; other points
        /// stay here until PrepareForExit is called.
        /// </summary>
        float               m_timeRemaining;
        /// <summary>
        /// Seconds left for the ambient exit animation. This is set by PrepareForExit and counted
        /// down by Update.
        /// </summary>
        float               m_timeToExit;
        /// <summary>
        /// Starts true and is cleared only once a valid ambient animation has been added.
        /// PrepareForExit then waits for the exit animation instead of finishing at once.
        /// </summary>
        bool                m_isReadyToExit = true;
        bool                m_hasStartedAnimation;
        bool                m_isOccupying;
        GameObject          m_conversationFaceObject;
        FlowChartPlayer     m_activeConversation;
        /// <summary>
        /// Model transform found before the ambient animation plays. Update offsets it toward the
        /// waypoint's MeshPoint, and OnExit puts it back.
        /// </summary>
        Transform           m_skeleton;

        public UseWaypointState() {}

        public float UseTime
        {
            // Time already spent at the waypoint. For example, with PauseTime 10 and 4 seconds
            // remaining, this gives 6.
            get { return m_waypoint.PauseTime - m_timeRemaining; }
        }

        public override void Reset()
        {
            base.Reset();

            m_waypoint                  = null;
            m_animController            = null;
            m_aiController              = null;
            m_mover                     = null;
            m_isPatrolPoint             = false;
            m_isTowniePoint             = false;
            m_startMidAnimation         = false;
            m_timeRemaining             = 0.0f;
            m_timeToExit                = 0.0f;
            m_isReadyToExit             = true;
            m_hasStartedAnimation       = false;
            m_isOccupying               = false;
            m_conversationFaceObject    = null;
            m_activeConversation        = null;
            m_skeleton                  = null;
        }
        
        public override void OnEnter()
        {
            base.OnEnter();

            m_aiController      = Owner.GetComponent<AIController>();
            m_animController    = Owner.GetComponent<AnimationController>();
            m_mover             = Owner.GetComponent<Mover>();

            // Grab the skeleton before animation plays
            m_skeleton = Owner.transform.Find("ModelVisuals");
            if (m_skeleton == null)
            {
                m_skeleton = GameUtilities.FindSkeletonTransform(Owner);
            }

            GameObject waypointObject = m_params.GetTargetObject();
            if (waypointObject != null)
            {
                m_waypoint = waypointObject.GetComponent<Waypoint>();
            }
            // With no waypoint the state ends before it occupies anything or subscribes to events.
            // OnExit checks for this same null.
            if (m_waypoint == null)
            {
                m_isStateFinished = true;
                return;
            }

            // This can end the state when the townie's used time has already taken up the pause
            // time. The early return then skips occupying the waypoint and subscribing to events.
            InitializeUseTime();
            if (m_isStateFinished)
            {
                return;
            }

            if (m_animController)
            {
                m_animController.OnEventTriggerScript += TriggerScript;
            }

            if (m_aiController)
            {
                // These are detached in OnExit. Removing a handler that was never added does
                // nothing in C#, so the early-finish path is harmless there.
                m_aiController.OnConversationAnimation += OnConversationAnimation;
                m_aiController.OnConversationPauseState += OnConversationPause;
            }

            if (m_mover)
            {
                m_mover.TargetWaypoint = waypointObject;
            }

            // Balanced by ClearOccupied in OnExit, which skips a waypoint never occupied.
            m_waypoint.Occupy();
            m_isOccupying = true;

            SnapToWaypointPosition();

            if (m_animController != null)
            {
                // This clears whatever animation the character was playing on arrival before
                // OnFirstUpdate adds the waypoint's ambient animation.
                m_animController.ClearCurrentAnimation();
            }
        }

        public override void OnExit()
        {
            // A null waypoint means OnEnter returned before it touched anything, so there is
            // nothing to undo.
            if (m_waypoint == null)
            {
                return;
            }

            if (m_isOccupying)
            {
                m_waypoint.ClearOccupied();
            }

            if (m_animController != null)
            {
                m_animController.OnEventTriggerScript -= TriggerScript;
     
                // Restore skeleton
                if (!DataReference.IsNullOrEmpty(m_waypoint.AmbientAnimation))
                {
                    m_animController.RemoveAmbientAnimation(m_waypoint.AmbientAnimation.Data);
                }

                if (m_waypoint.MeshPoint != null && m_skeleton != null)
                {
                    // Undoes the MeshPoint offset that Update applies to the skeleton every frame.
                    m_skeleton.localPosition = Vector3.zero;
                }

                MatchTransform matchTransform = ComponentUtils.GetComponent<MatchTransform>(m_aiController.Faction.SelectionCircle);
                if (matchTransform != null)
                {
                    // Stops the selection circle following the skeleton, as InitializeAnimation
                    // set it to do.
                    matchTransform.Clear();
                }

                // Reset dialogue variation
                m_animController.DialogueVariation = 0;
            }

            if (m_waypoint.InteractionType == Waypoint.WaypointInteractionType.Meeting)
            {
                if (m_waypoint.IsTalking)
                {
                    m_waypoint.IsTalking = false;
                }
                // This reads m_animController without a null check, unlike the block above.
                if (m_animController.IsTalking)
                {
                    m_animController.IsTalking = false;
                }
            }

            if (m_aiController)
            {
                m_aiController.OnConversationAnimation -= OnConversationAnimation;
                m_aiController.OnConversationPauseState -= OnConversationPause;
                // Restores detection that InitializeAnimation may have switched off through the
                // animation's DisableStealthDetection flag.
                m_aiController.DetectsStealthedCharacters = true;
            }

            if (m_aiController != null && m_waypoint.InteractionType == Waypoint.WaypointInteractionType.FadeOut)
            {
                // If this waypoint is intended to simulate spawning a character, orient the character according to how the waypoint is oriented
                // so the fade in works properly.
                Vector2 planeDirection = Onyx.Math.ToVector2(m_waypoint.transform.forward);
                // The forward vector is flattened to the ground plane before building the
                // rotation, so the character turns only around the vertical axis.
                m_aiController.transform.rotation = Quaternion.LookRotation(Onyx.Math.ToVector3(planeDirection));

                // Also, position the NPC at the nearest position to the waypoint outside of other navigation volumes between the NPC and the waypoint,
                // so the NPC doesn't fade in inside another building, appearing as if they are walking through the walls.
                Mover mover = m_aiController.GetComponent<Mover>();
                if (mover != null)
                {
                    // The search is limited to 10 units around the waypoint.
                    Vector3 position = NavMeshUtility.NearestUnoccupiedLocation(m_waypoint.transform.position, 10.0f, mover);
                    m_aiController.transform.position = position;
                }
            }
        }

        public override void OnFirstUpdate()
        {
            // First attempt to start the ambient animation. If the animation controller rejects
            // it, Update retries every frame.
            InitializeAnimation();

            // Handles automatic fade behaviors for waypoints.
            if (m_waypoint != null && m_waypoint.InteractionType == Waypoint.WaypointInteractionType.FadeOut)
            {
                if (m_aiController.AITownieSchedule != null)
                {
                    // Characters on a townie schedule are always deactivated here, whatever the
                    // waypoint's own OnFadeOut setting says.
                    AlphaControl.HandleFadeOutBehavior(Owner, AlphaControl.FadeOutBehavior.Deactivate);
                }
                else
                {
                    AlphaControl.HandleFadeOutBehavior(Owner, m_waypoint.OnFadeOut);
                }
            }
        }

        public override void Update()
        {
            if (!m_hasStartedAnimation)
            {
                InitializeAnimation();
            }

            // Nothing else matters if we are a fading waypoint
            if (m_waypoint.InteractionType == Waypoint.WaypointInteractionType.FadeOut && !m_isPatrolPoint)
            {
                // A fade-out waypoint that is not a patrol point never counts down here. Its exit
                // is left to the fade behavior set up in OnFirstUpdate.
                return;
            }

            // Disable/Update dialogue animation based on waypoint's variable.
            if (m_waypoint.InteractionType == Waypoint.WaypointInteractionType.Meeting)
            {
                if (m_animController.IsInitialized && m_animController.IsTalking != m_waypoint.IsTalking)
                {
                    m_animController.IsTalking = m_waypoint.IsTalking;
                }
            }
            
            if (m_activeConversation != null)
            {
                if (SingletonBehavior<ConversationManager>.Instance.IsConversationActive(m_activeConversation))
                {
                    if (m_conversationFaceObject)
                    {
                        m_aiController.FaceTarget(m_conversationFaceObject);
                    }
                    // While the conversation runs, the return also stops the pause countdown, so
                    // time spent talking doesn't use up the waypoint's pause.
                    return;
                }
                else
                {
                    m_activeConversation = null;
                    m_conversationFaceObject = null;
                    if (m_animController != null)
                    {
                        m_animController.DialogueVariation = 0;
                    }
                }
            }

            // Count down the pause time at the waypoint
            if (m_isPatrolPoint && m_timeRemaining > 0.0f)
            {
                // When the countdown reaches zero, PrepareForExit either finishes the state or
                // starts the exit timer. The branch below counts that timer on later frames.
                m_timeRemaining -= Time.deltaTime;
                if (m_timeRemaining <= 0.0f)
                {
                    PrepareForExit();
                }
            }
            else if (!m_isReadyToExit && m_timeToExit > 0.0f)
            {
                // For example, with an ambient ExitTime of 1.5, the exit trigger plays and the
                // state finishes about 1.5 seconds later. The return skips facing and skeleton
                // placement while the exit animation plays.
                m_timeToExit -= Time.deltaTime;
                if (m_timeToExit <= 0.0f)
                {
                    m_isReadyToExit = true;
                    m_isStateFinished = true;
                }
                return;
            }

            if (m_waypoint.OrientOnArrival)
            {
                m_aiController.FaceDirection(m_waypoint.transform.forward);
            }

            // Fake positioning of character just for the purposes of the animation.
            if (m_waypoint.MeshPoint != null && m_skeleton)
            {
                // Only the skeleton is moved, into the owner's local space at the MeshPoint. The
                // character root keeps its navigation position, and OnExit resets the offset.
                m_skeleton.localPosition = Owner.transform.InverseTransformPoint(m_waypoint.MeshPoint.position);
            }
        }

        public override float GetDesiredAlpha()
        {
            if (m_waypoint != null)
            {
                // If NPC is supposed to fade out here, dont fade them back in until the NPC leaves. 
                if (m_waypoint.InteractionType == Waypoint.WaypointInteractionType.FadeOut
                    || (m_isTowniePoint && m_waypoint.InteractionType == Waypoint.WaypointInteractionType.FadeIn))
                {
                    // Keeps the character invisible at fade-out points, and for townies at fade-in
                    // points, for as long as they stay on the waypoint.
                    return 0.0f;
                }
            }

            return base.GetDesiredAlpha();
        }

        public override Waypoint GetCurrentWaypoint()
        {
            return m_waypoint;
        }

        public override bool IsReadyForExit()
        {
            return m_isReadyToExit;
        }

        public override void PrepareForExit()
        {
            // Repeated calls are ignored while the exit animation is already timing out.
            if (m_timeToExit > 0.0f)
            {
                return;
            }

            // An exit animation is played only when the ambient animation actually started and the
            // animation data gives a positive ExitTime. In every other case the state finishes
            // immediately.
            if (m_waypoint != null && !m_isReadyToExit && !m_waypoint.AmbientAnimation.IsEmpty())
            {
                m_timeToExit = m_waypoint.AmbientAnimation.ExitTime;
                if (m_timeToExit > 0.0f)
                {
                    if (m_animController != null)
                    {
                        m_animController.PlayTrigger(AnimationController.AnimationTrigger.AmbientExit);
                    }
                    return;
                }
            }

            m_isStateFinished = true;
        }

        protected void TriggerScript(object sender, EventArgs args)
        {
            if (m_waypoint == null)
            {
                return;
            }

            ScriptEvent scriptEvent = m_waypoint.GetComponent<ScriptEvent>();
            if (scriptEvent)
            {
                // The sender is unboxed as an int, so it must carry the event number. Numbers 1, 2
                // and 3 map to the matching script events, and any other number runs the first
                // one.
                switch ((int)sender)
                {
                    case 1:
                        scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnAnimEvent1);
                        break;

                    case 2:
                        scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnAnimEvent2);
                        break;

                    case 3:
                        scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnAnimEvent3);
                        break;

                    default:
                        scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnAnimEvent1);
                        break;
                }
            }
        }

        void InitializeUseTime()
        {
            // The parameter type decides the mode: TownieScheduleParams marks a townie point, and
            // PatrolParams supplies patrol options.
            TownieScheduleParams townieParams = m_params as TownieScheduleParams;
            m_isTowniePoint = townieParams != null;

            PatrolParams patrolParams = m_params as PatrolParams;
            if (patrolParams != null && patrolParams.NodeID >= 0)
            {
                // Set the waypoint component to begin its cooldown, to get the postprocess task the appropriate cooldown duration
                m_aiController.BeginCooldown(patrolParams.DecisionTreeID, patrolParams.NodeID);
            }

            if (patrolParams != null)
            {
                // A patrol that is already at its destination, or a townie that has already used
                // part of its time, resumes the ambient animation part way through instead of from
                // the start.
                m_startMidAnimation = patrolParams.IsOnDestination;
            }
            else if (townieParams != null)
            {
                m_startMidAnimation = townieParams.UseTime > 0.0f;
            }
            
            // The state only counts down the pause for a waypoint that leads on to another one,
            // for townie points, or for patrols that pop when complete.
            if (m_waypoint.NextWaypoint != null || m_isTowniePoint || (patrolParams != null && patrolParams.ShouldPopWhenComplete))
            {
                m_isPatrolPoint = true;
                m_timeRemaining = m_waypoint.PauseTime;

                if (m_isTowniePoint && townieParams.UseTime > 0.0f)
                {
                    // Time the townie has already spent comes off the pause. For example,
                    // PauseTime 10 with UseTime 4 leaves 6. With UseTime 12 the result is -2, and
                    // the state finishes at once.
                    m_timeRemaining -= townieParams.UseTime;
                }

                if (m_timeRemaining <= 0.0f)
                {
                    m_isStateFinished = true;
                    return;
                }
            }
        }

        void SnapToWaypointPosition()
        {
            // Move agent to the waypoint so their item placement is right
            if (!m_isPatrolPoint || m_timeRemaining > 0.0f)
            {
                Mover mover = Owner.GetComponent<Mover>();
                if (mover != null)
                {
                    // The snap is skipped when the waypoint spot overlaps another mover. The mover
                    // is still stopped and disabled either way.
                    if (m_waypoint.SnapToPosition && !mover.PositionOverlaps(m_waypoint.transform.position, mover, false))
                    {
                        Owner.transform.position = m_waypoint.transform.position;
                    }
                    mover.Stop();
                    mover.enabled = false;
                }
            }
        }

        void InitializeAnimation()
        {
            GameData.AmbientAnimationGameData gameData = m_waypoint.AmbientAnimation.Data;
            // Without controller data there is no animation to play, so the attempt counts as done
            // and Update stops retrying.
            if (DataObject.IsNullOrEmpty(gameData) || string.IsNullOrEmpty(gameData.Controller))
            {
                m_hasStartedAnimation = true;
                return;
            }

            CharacterStats stats = Owner.GetComponent<CharacterStats>();
            if (stats == null)
            {
                m_hasStartedAnimation = true;
                return;
            }

            bool hasValidAnimation = false;
            // Either a kith animation on a kith character or a matching creature rig makes the
            // animation valid. Otherwise nothing is played and the character stays ready to exit.
            if (gameData.KithAnimation && stats.RaceData.IsKith)
            {
                hasValidAnimation |= true;
            }

            if (!DataObject.IsNullOrEmpty(gameData.ValidCreatureRig) && gameData.ValidCreatureRig == stats.CreatureType.RigType)
            {
                hasValidAnimation |= true;
            }

            if (hasValidAnimation)
            {
                if (m_animController != null)
                {
                    // A false return leaves m_hasStartedAnimation unset, so Update calls this
                    // again on the next frame. By then m_startMidAnimation is false, so the retry
                    // starts from the beginning.
                    m_hasStartedAnimation = m_animController.AddAmbientAnimation(gameData, m_startMidAnimation);
                }
                else
                {
                    m_hasStartedAnimation = true;
                }

                if (m_skeleton != null)
                {
                    // Store information so it can be restored once the animation is done.
                    SelectionCircle selectionCircle = m_aiController.Faction.SelectionCircle;
                    if (selectionCircle != null)
                    {
                        // The selection circle follows the skeleton's local position but not its
                        // rotation, so it stays under the offset model.
                        MatchTransform matchTransform = ResourceManager.GetOrAddComponent<MatchTransform>(selectionCircle.gameObject);
                        matchTransform.DesiredTransform = m_skeleton.transform;
                        matchTransform.UseLocal = true;
                        matchTransform.IgnoreRotation = true;
                    }
                }

                // Tells PrepareForExit that an ambient animation is running and may need its exit
                // trigger.
                m_isReadyToExit = false;
            }
            else
            {
                m_hasStartedAnimation = true;
            }

            if (m_aiController)
            {
                m_aiController.DetectsStealthedCharacters = !gameData.DisableStealthDetection;
            }

            m_startMidAnimation = false;    // Only uses this member the very first animation played
        }

        void OnConversationAnimation(int variation)
        {
            if (m_animController)
            {
                // The variation is reset to 0 when the conversation ends in Update, and again in
                // OnExit.
                m_animController.DialogueVariation = variation;
            }
        }

        void OnConversationPause(FlowChartPlayer conversation, GameObject conversationFaceObject)
        {
            // Update keeps the character facing the given object and holds the countdown for as
            // long as ConversationManager reports this conversation as active.
            m_activeConversation = conversation;
            m_conversationFaceObject = conversationFaceObject;
        }
    }
}
