using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Intro State for Grapple and Combo Grapple attacks
    /// </summary>
    public class GrappleIntroState : GrappleBaseState
    {

        // Protected Variables
        //=================================================================================
        protected bool m_hasAttackAnimStarted;
        protected float m_animationDuration;



        // Constructor
        //=================================================================================


        /// <summary>
        /// Constructor
        /// </summary>
        public GrappleIntroState()
        {
        }

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            m_hasAttackAnimStarted = false;
            m_animationDuration    = 0.0f;

            base.Reset();
        }

        /// <summary>
        /// Called by AIController.OnFixedUpdate() when char is this node in the behavior decision tree the first time
        /// On here instead of Init() so we can assume all characters exist and we can make use of TryFindClosestWaypoint()
        /// </summary>
        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            if (m_attack != null)
            {
                // The attack starts only once the character faces the target; until then Update
                // keeps turning toward it.
                if (m_aiController.IsFacingTarget(m_actionParams.GetPosition()))
                {
                    PlayAttackAnimation();
                    m_hasAttackAnimStarted = true;
                }
            }
            else
            {
                m_actionParams.CurrentAction.IsActionFinished = true;
                m_isStateFinished = true;
            }
        }

        /// <summary>
        /// Update this state
        /// </summary>
        public override void Update()
        {
            if (m_hasAttackAnimStarted)
            {
                m_animationDuration -= Time.deltaTime;
                // Looping ends once the hit time has elapsed, letting the clip run out so the idle
                // check can end the state.
                if (!m_isStateFinished && m_animationController.Loop && m_animationDuration <= 0.0f)
                {
                    m_animationController.Loop = false;
                }
                base.Update();
            }
            else
            {
                if (m_aiController.IsFacingTarget(m_actionParams.GetPosition()))
                {
                    PlayAttackAnimation();
                    m_hasAttackAnimStarted = true;
                }
            }
            m_aiController.FaceTarget(ParentBehavior.AIParams.GetPosition());
        }

        /// <summary>
        /// Uses event to terminate the grapple attack
        /// </summary>
        protected override void OnEventAttachTarget(object sender, System.EventArgs e)
        {
            // Check to see if the intro state ended in a miss.  This state does the collision check for the grab
            m_actionParams.IsMiss = !((AttackGrapple)m_attack).CheckHit();
            m_isStateFinished = true;
        }

        /// <summary>
        /// Detaching does not end the intro state
        /// </summary>
        protected override void OnEventDetachTarget(object sender, System.EventArgs e)
        {
        }


        // Protected API
        //=================================================================================
        void PlayAttackAnimation()
        {
            // Play start of Attack Animation
            int animationIndex = m_attack.AttackVariation.Index;
            // An index of zero or less plays no animation, but the attack is still entered below.
            if (animationIndex > 0)
            {
                float multiplier = m_attack.GetAttackSpeedMultiplier();
                m_animationController.PlayAnimation(AnimationType.Attack, animationIndex, multiplier, false);
                // The hit time becomes the countdown that Update uses to stop the loop.
                m_animationDuration = m_attack.GetAnimationHitTime();
                m_animationController.Instant = m_attack.IsCastSpeedInstant();
                m_animationController.Loop = true;

                PlayCastAudio();

                // play a grunt!
                ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.AttackGrunt, Owner, false);
            }

            // Enters the attack if not proxy attack causing everything to begin
            GameObject targetObject = m_actionParams.CurrentAction.GetTarget();
            // A target object is preferred; with none the attack is aimed at the target position.
            if (targetObject != null)
            {
                m_attack.Enter(targetObject);
            }
            else
            {
                m_attack.Enter(m_actionParams.CurrentAction.GetTargetPosition());
            }
        }

        void PlayCastAudio()
        {
            if (m_attack.AbilityOrigin != null)
            {
                m_attack.AbilityOrigin.PlayVocalization();
            }
        }
    }
}
