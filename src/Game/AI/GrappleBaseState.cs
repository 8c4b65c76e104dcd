using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Base State for Grapple and Combo Grapple attacks
    /// </summary>
    public class GrappleBaseState : AttackBaseState
    {

        // Constructor
        //=================================================================================

        /// <summary>
        /// Constructor
        /// </summary>
        public GrappleBaseState()
        {
        }


        /// <summary>
        /// Performs setup of attack parameters
        /// </summary>
        public override void OnEnter()
        {
            m_aiController = Owner.GetComponent<AIController>();
            m_animationController = Owner.GetComponent<AnimationController>();
            m_actionParams = ParentBehavior.AIParams as ActionParams;
            GrappleAction action = m_actionParams.CurrentAction as GrappleAction;
            if (action == null)
            {
                // Without a GrappleAction no handlers are subscribed; OnExit still unsubscribes,
                // which is harmless for handlers never added.
                m_isStateFinished = true;
                return;
            }

            m_attack = action.Attack;

            if (m_animationController != null)
            {
                // Every handler subscribed here is removed in OnExit, so a reused state does not
                // get events twice.
                m_animationController.OnEventHit += OnEventHit;
                m_animationController.OnEventAttachTarget += OnEventAttachTarget;
                m_animationController.OnEventDetachTarget += OnEventDetachTarget;
                m_animationController.OnEventGrappleHit += OnEventGrappleHit;
                m_animationController.OnEventVFX += OnEventVFX;
                m_animationController.OnEventClearVFX += OnEventClearVFX;
            }
        }

        /// <summary>
        /// Performs cleanup after the state
        /// </summary>
        public override void OnExit()
        {
            if (m_animationController != null)
            {
                m_animationController.OnEventHit -= OnEventHit;
                m_animationController.OnEventAttachTarget -= OnEventAttachTarget;
                m_animationController.OnEventDetachTarget -= OnEventDetachTarget;
                m_animationController.OnEventGrappleHit -= OnEventGrappleHit;
                m_animationController.OnEventVFX -= OnEventVFX;
                m_animationController.OnEventClearVFX -= OnEventClearVFX;
            }
        }

        /// <summary>
        /// Called by AIController.OnFixedUpdate() when char is this node in the behavior decision tree the first time
        /// On here instead of Init() so we can assume all characters exist and we can make use of TryFindClosestWaypoint()
        /// </summary>
        public override void OnFirstUpdate()
        {

        }

        /// <summary>
        /// Updates this state
        /// </summary>
        public override void Update()
        {
            CheckReturnedToIdle();
        }



        // Protected Methods
        //=================================================================================

        /// <summary>
        /// Uses Event with float parameter containing hit time to initialize attack with perfect timing for music
        /// </summary>
        protected virtual void OnEventHit(object sender, System.EventArgs e)
        {
            if (m_attack != null)
            {
                m_attack.HitFrame();
            }
        }

        /// <summary>
        /// Uses attachment time for beginning the target attachment
        /// </summary>
        protected virtual void OnEventAttachTarget(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Uses detach time for detaching the target from the attachment
        /// </summary>
        protected virtual void OnEventDetachTarget(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Checks the grapple hit detection and applies the damage attack if successful
        /// </summary>
        protected virtual void OnEventGrappleHit(object sender, System.EventArgs e)
        {
            AttackGrapple grapple = m_attack as AttackGrapple;
            if (grapple != null)
            {
                AttackBase damageAttack = grapple.DamageAttack;
                if (damageAttack != null)
                {
                    // The damage attack is entered on the grappled target and hit at once on the
                    // grapple hit event.
                    damageAttack.Enter(grapple.TargetObject);
                    damageAttack.HitFrame();
                }
            }
        }

        /// <summary>
        /// Plays VFX defined on the character's animation event
        /// </summary>
        private void OnEventVFX(object index, System.EventArgs e)
        {
            if (m_attack != null)
            {
                // The event sender carries the VFX index as a boxed int.
                m_attack.TriggerAnimEventVFX((int)index);
            }
        }

        /// <summary>
        /// Clears VFX defined on the character's animation event
        /// </summary>
        private void OnEventClearVFX(object index, System.EventArgs e)
        {
            if (m_attack != null)
            {
                m_attack.ClearAnimEventVFX((int)index);
            }
        }

        /// <summary>
        /// Terminates grapple event if interruption occurs
        /// </summary>
        public void OnInterrupt()
        {
            AIController targetAIController = m_attack.TargetObject.GetComponent<AIController>();
            if (targetAIController && targetAIController.GetCurrentBehaviorType() == AIBehaviorType.Grabbed)
            {
                GrabbedParams behaviorParams = targetAIController.BehaviorStack.CurrentBehavior.AIParams as GrabbedParams;
                behaviorParams.Interrupted = true;
            }
        }
    }
}
