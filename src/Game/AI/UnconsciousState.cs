using Game.GameData;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// Knocked-out reaction state that loops the dead reaction until the timer runs out and the
    /// character can revive. Collider and rigidbody collision settings are saved on enter and put
    /// back on exit.
    /// </summary>
    public class UnconsciousState : PlayReactionState
    {
        const float WaitDuration = 3.0f;
        const float ClearDuration = 1.0f;

        bool            m_isCleared;
        Health          m_health;
        float           m_timer;
        bool            m_colliderEnabled;
        bool            m_detectCollisionsEnabled;

        public UnconsciousState() {}

        //-----------------------------------------------------------
        // Game.AI.PlayReactionState implementation
        //-----------------------------------------------------------

        protected override ReactionType GetReactionType()
        {
            return Game.GameData.ReactionType.Dead;
        }

        protected override bool GetPlayOnce()
        {
            // Play over and over
            return false;
        }

        //-----------------------------------------------------------
        // Game.AI.AIState implementation
        //-----------------------------------------------------------

        public override void Reset()
        {
            base.Reset();

            m_timer          = 0.0f;
            m_health         = null;
            m_isCleared      = false;
            m_colliderEnabled = true;
            m_detectCollisionsEnabled = true;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            m_health = Owner.GetComponent<Health>();

            // Unconscious state will play timed animations so clear previous ones played on this character
            m_animController.ClearReactions();

            // Cancel any current AI targets, stop pathfinding
            AIController aiController = Owner.GetComponent<AIController>();
            if (aiController != null)
            {
                aiController.CancelAllThreats();
            }
            
            // Disable animators from items/weapons equipped (So animators don't get confused by our own dead animation)
            Equipment equipment = Owner.GetComponent<Equipment>();

            // Weapon animators are only turned off when health says the body should decay. An
            // animator on the owner itself is never touched, so the character's own reaction keeps
            // playing.
            if (equipment && m_health.ShouldDecay)
            {
                EquipmentSet set = equipment.CurrentItems;
                if (set.PrimaryWeapon != null && set.PrimaryWeapon.ItemRenderer != null)
                {
                    Animator animator = set.PrimaryWeapon.ItemRenderer.GetComponent<Animator>();
                    if (animator != null && animator.gameObject != Owner)
                    {
                        animator.enabled = false;
                    }
                }

                if (set.SecondaryWeapon != null && set.SecondaryWeapon.ItemRenderer != null)
                {
                    Animator animator = set.SecondaryWeapon.ItemRenderer.GetComponent<Animator>();
                    if (animator != null && animator.gameObject != Owner)
                    {
                        animator.enabled = false;
                    }
                }
            }

            // Disable collisions so unconscious targets don't bump around too much.
            Collider    collider    = Owner.GetComponent<Collider>();
            Rigidbody   rigidbody   = Owner.GetComponent<Rigidbody>();
            if (collider != null)
            {
                // The previous state is saved before disabling, so OnExit puts back whatever was
                // set and does not force it on.
                m_colliderEnabled = collider.enabled;
                collider.enabled = false;
            }
            if (rigidbody != null)
            {
                m_detectCollisionsEnabled = rigidbody.detectCollisions;
                rigidbody.detectCollisions = false;
            }
        }

        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            AudioBank audioBank = Owner.GetComponent<AudioBank>();
            if (audioBank != null)
            {
                // Needs to be played an additioanl time for the unconscious version of the sound.
                audioBank.PlayFrom("Death");
            }

            // The countdown starts on the first update, not on enter, so the wait is measured from
            // the first frame in this state.
            m_timer = WaitDuration;
        }

        public override void Update()
        {
            // Count down to revival time
            if (m_timer > 0.0f)
            {
                m_timer -= Time.deltaTime;
            }
            if (m_timer <= 0.0f)
            {
                // A cleared character revives as soon as the timer expires, with no combat or
                // enemy check.
                if (m_isCleared)
                {
                    Revive();
                }

                // Don't revive if there is an enemy too close by when not in combat, it creates an awkward situation
                // whenever an enemy is barely in perception distance. On the other hand, it's best to not create a
                // situation where the enemy will be back in combat when the player is still nearby after reviving.
                if (!GameState.InCombat && !IsEnemyNearby())
                {
                    Revive();
                }
            }

            base.Update();
        }

        public override void OnExit()
        {
            // Re-enable the collider
            Collider    collider    = Owner.GetComponent<Collider>();
            Rigidbody   rigidbody   = Owner.GetComponent<Rigidbody>();
            if (collider != null)
            {
                collider.enabled = m_colliderEnabled;
            }
            if (rigidbody != null)
            {
                rigidbody.detectCollisions = m_detectCollisionsEnabled;
            }

            // Leaving the state by any route revives the character, even if the timer never ran
            // out.
            Revive();

            base.OnExit();
        }

        public void Revive()
        {
            // Whether we are "bleeding out" or some form of Read, Aiming, Raise Hands animation, the unconscious state
            // should return to live.
            m_health.Revive(null);

            m_isStateFinished = true;
        }

        public void Clear()
        {
            // Normalize the timer. Want it to unconscious to end quickly.
            m_timer = ClearDuration - (WaitDuration - m_timer);
            m_isCleared = true;
        }

        bool IsEnemyNearby()
        {
            Faction faction = Owner.GetComponent<Faction>();
            if (faction == null)
            {
                return false;
            }

            RangeManager rangeManager = Onyx.SingletonBehavior<RangeManager>.Instance;
            // Only the faction range covering the largest perception distance around the owner's x
            // position is scanned. Each hostile's own perception distance is then checked below.
            RangeManager.Data data = rangeManager.GetFactionRange(Owner.transform.position.x, rangeManager.LargestPerceptionDistance);
            for (int index = data.m_start; index < data.m_end; index++)
            {
                Faction memberFaction = rangeManager.GetFaction(index);
                if (memberFaction.IsInPlayerFaction)
                {
                    continue;
                }

                if (!memberFaction.IsHostile(faction))
                {
                    continue;
                }

                AIController hostileController = memberFaction.GetComponent<AIController>();
                if (hostileController == null)
                {
                    continue;
                }

                // If the first controller is disabled, the first enabled one on an active object
                // is used instead. A hostile with no such controller is skipped.
                if (!hostileController.enabled)
                {
                    hostileController = null;
                    foreach (AIController controller in memberFaction.GetComponents<AIController>())
                    {
                        if (controller.enabled && controller.gameObject.activeInHierarchy)
                        {
                            hostileController = controller;
                            break;
                        }
                    }

                    if (hostileController == null)
                    {
                        continue;
                    }
                }

                // Pets and townies do not stop revival even when hostile.
                if (hostileController.IsPet || hostileController.IsTownie)
                {
                    continue;
                }

                float perceptionDistance = hostileController.PerceptionDistance;
                // The distance is measured on the plane and compared squared, so perception
                // distance is squared as well.
                float distSquared = Onyx.Math.Distance2DSquared(Owner.transform.position, memberFaction.transform.position);
                if (distSquared <= (perceptionDistance * perceptionDistance) && GameUtilities.LineofSight(Owner.transform.position, hostileController.gameObject, 1.0f))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
