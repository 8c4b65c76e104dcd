/*
 * Plays the death reaction and handles the corpse. OnEnter clears reactions and threats, stops
 * weapon animators on bodies that decay, and turns off the owner's collider and rigidbody
 * collision detection, saving their prior values for OnExit to restore. The first update plays the
 * death audio and starts a decay countdown for decaying bodies. Update tears down the behavior
 * stack once that countdown ends, or at once for gibbed bodies, which are also destroyed through
 * the character object manager.
 */
using UnityEngine;
using Onyx;

using GameData = Game.GameData;


namespace Game.AI
{
    /// <summary>
    /// Dead State...
    /// </summary>
    public class DeadState : PlayReactionState
    {
        /// <summary>
        /// Seconds a decaying body lingers before teardown.
        /// </summary>
        const float DecayDuration = 10.0f;

        Health              m_health                = null;
        float               m_decayTimer            = 0.0f;

        /// <summary>
        /// Saved in OnEnter and restored in OnExit; stays true when the component is absent.
        /// </summary>
        bool                m_colliderEnabled       = true;
        bool                m_detectCollisionsEnabled = true;

        protected override GameData.ReactionType GetReactionType()
        {
            return GameData.ReactionType.Dead;
        }

        protected override GameData.AnimationAIAudioEventType GetAudioEventType()
        {
            // A gibbing death uses its own audio event.
            if (m_health && m_health.WillGib)
            {
                return GameData.AnimationAIAudioEventType.Gibbed;
            }

            return GameData.AnimationAIAudioEventType.Death;
        }

        protected override bool GetPlayOnce()
        {
            return false;
        }

        public override void Reset()
        {
            base.Reset();

            m_health            = null;
            m_decayTimer        = 0;
            m_colliderEnabled   = true;
            m_detectCollisionsEnabled = true;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            m_health = this.Owner.GetComponent<Health>();

            m_animController.ClearReactions();

            AIController aiController = this.Owner.GetComponent<AIController>();
            if (aiController != null)
            {
                aiController.CancelAllThreats();
            }

            Equipment equipment = this.Owner.GetComponent<Equipment>();
            if (equipment && m_health.ShouldDecay)
            {   // Do not animate primary or secondary weapons after death for decaying bodies...
                if (equipment.CurrentItems.PrimaryWeapon != null)
                {
                    Animator a = ComponentUtils.GetComponent<Animator>(equipment.CurrentItems.PrimaryWeapon.ItemRenderer);
                    // Skips an Animator found on the owner itself, so only the weapon's own
                    // animator is disabled.
                    if (a != null && a.gameObject != this.Owner)
                    {
                        a.enabled = false;
                    }
                }

                if (equipment.CurrentItems.SecondaryWeapon != null)
                {
                    Animator a = ComponentUtils.GetComponent<Animator>(equipment.CurrentItems.SecondaryWeapon.ItemRenderer);
                    if (a != null && a.gameObject != this.Owner)
                    {
                        a.enabled = false;
                    }
                }
            }

            Collider coll           = this.Owner.GetComponent<Collider>();
            Rigidbody rbody         = this.Owner.GetComponent<Rigidbody>();
            if (coll != null)
            {
                m_colliderEnabled   = coll.enabled;
                // The prior value is saved first so OnExit can put it back.
                coll.enabled        = false;
            }

            if (rbody != null)
            {
                m_detectCollisionsEnabled   = rbody.detectCollisions;
                rbody.detectCollisions      = false;
            }
        }

        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            AudioBank bank                  = this.Owner.GetComponent<AudioBank>();
            if (bank != null)
            {
                bank.PlayFrom("Death");
            }

            if (m_health.ShouldDecay)
            {   // Some creatures do NOT decay
                // Gibbed bodies get no delay; a zero timer lets Update tear them down straight
                // away.
                m_decayTimer = DecayDuration;
                if (m_health.WillGib)
                {
                    m_decayTimer = 0.0f;
                }
            }
        }

        public override void Update()
        {
            if (m_decayTimer > 0.0f)
            {
                // A 10 s countdown at 60 frames per second reaches zero after about 600 updates.
                m_decayTimer -= Time.deltaTime;
            }

            // Wait for DecayTimer before initiating destruction to allow for VO to bark
            if ((m_health.IsDead && m_health.ShouldDecay && m_decayTimer <= 0.0f) || m_health.WillGib)
            {
                // Gibbing bypasses the IsDead, decay and timer checks in the condition above.
                if (m_health.WillGib)
                {   // For gibbing, we need to skip recycling so we can hopefully dismantle properly later and re-use to save perf
                    SingletonBehavior<CharacterObjectManager>.Instance.DestroyCharacter(this.Owner, 0f);
                }

                AIController aiController       = this.Owner.GetComponent<AIController>();
                if (aiController != null)
                {
                    // Destroying the behavior stack is the teardown on both the decay path and the
                    // gib path.
                    aiController.BehaviorStack.Destroy();
                }
            }

            base.Update();
        }

        public override void OnExit()
        {
            Collider coll           = this.Owner.GetComponent<Collider>();
            Rigidbody rbody         = this.Owner.GetComponent<Rigidbody>();
            if (coll != null)
            {
                // Restores the states saved in OnEnter.
                coll.enabled        = m_colliderEnabled;
            }

            if (rbody != null)
            {
                rbody.detectCollisions  = m_detectCollisionsEnabled;
            }

            base.OnExit();
        }
    }
}
