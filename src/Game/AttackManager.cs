/*
 * Creates attack objects from game data and drives them each frame. AllocateAttack picks a
 * concrete attack class by testing the data type, sets its data and owner, initializes it, and
 * records it through a weak reference. Each update counts down attacks queued by
 * ResolveAttackOnDelay and resolves each one when its timer runs out. It then updates every live
 * attack whose state lies between Entered and Independent, dropping entries whose attack has been
 * collected. Allocation also starts a routine that loads the attack's projectile and visual effect
 * prefabs one per step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameData = Game.GameData;

namespace Game
{
    public class AttackManager : Onyx.SingletonBehavior<AttackManager>
    {
        /// <summary>
        /// A value type, so a changed copy must be written back into the list to keep its timer.
        /// </summary>
        private struct DelayedAttack
        {
            public AttackBase Attack;
            public float DelayTimer;

            public DelayedAttack(AttackBase attack, float delay)
            {
                Attack = attack;
                DelayTimer = delay;
            }
        }

        private List<DelayedAttack> m_attacksToResolveDelayed = new List<DelayedAttack>();

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // Attacks Marked To Delay Resolve
            for (int i = m_attacksToResolveDelayed.Count - 1; i >= 0; --i)
            {
                var attack = m_attacksToResolveDelayed[i];
                // The timer counts down in seconds: a 0.5 delay at 60 frames per second resolves
                // after about 30 updates, and a delay of 0 or less resolves on the next update.
                attack.DelayTimer -= Time.deltaTime;
                if (attack.DelayTimer <= 0.0f)
                {
                    attack.Attack.ResolveImmediately();
                    m_attacksToResolveDelayed.RemoveAt(i);
                }
                else
                {
                    // Writes back the struct copy; without this the reduced timer would be lost.
                    m_attacksToResolveDelayed[i] = attack;
                }
            }

            for (int i = m_attacks.Count - 1; i >= 0; --i)
            {
                // Entries whose attack has been collected are dropped. Only attacks between
                // Entered and Independent are updated.
                if (m_attacks[i].IsAlive)
                {
                    var attack = (m_attacks[i].Target as AttackBase);
                    // Relies on the declared order of the State enum, so reordering its values
                    // changes which attacks update.
                    if (attack.CurrentState >= AttackBase.State.Entered
                        && attack.CurrentState <= AttackBase.State.Independent)
                    {
                        attack.Update();
                    }
                }
                else
                {
                    m_attacks.RemoveAt(i);
                }
            }
        }
        
        /// <summary>
        /// No duplicate check: queueing the same attack twice resolves it twice.
        /// </summary>
        public void ResolveAttackOnDelay(AttackBase attack, float delay)
        {
            m_attacksToResolveDelayed.Add(new DelayedAttack(attack, delay));
        }

        // ------------------ Allocation ------------------

        private static List<System.WeakReference> m_attacks = new List<System.WeakReference>();

        /// <summary>
        /// Null data logs an error and returns null. The owner is set before Initialize runs. The
        /// list holds only a weak reference, so the caller must keep the attack alive; once it is
        /// collected, the manager stops updating it.
        /// </summary>
        public static AttackBase AllocateAttack(Game.GameData.AttackBaseGameData attackData, GameObject owner)
        {
            if (attackData == null)
            {
                Debug.LogError("Attempting to allocate an attack with null GameData.");
                return null;
            }

            var result = InstantiateAttack(attackData);

            if (result != null)
            {
                result.Owner = owner;
                result.Initialize();
                m_attacks.Add(new System.WeakReference(result));
            }

            return result;
        }

        /// <summary>
        /// The first matching type test wins, so data that passes several tests gets the class of
        /// the earliest one. Any new check has to be placed before broader types.
        /// </summary>
        private static AttackBase InstantiateAttack(GameData.AttackBaseGameData attackData)
        {
            AttackBase newAttack = null;

            if (attackData is GameData.AttackRandomAOEGameData)
            {
                newAttack = new AttackRandomAOE();
            }
            else if (attackData is GameData.AttackPulsedAOEGameData)
            {
                newAttack = new AttackPulsedAOE();
            }
            else if (attackData is GameData.AttackAuraGameData)
            {
                newAttack = new AttackAura();
            }
            else if (attackData is GameData.AttackFirearmGameData)
            {
                newAttack = new AttackFirearm();
            }
            else if (attackData is GameData.AttackAOEGameData)
            {
                newAttack = new AttackAOE();
            }
            else if (attackData is GameData.AttackRangedHorizontalGameData)
            {
                newAttack = new AttackRangedHorizontal();
            }
            else if (attackData is GameData.BeamTeleportAttackGameData)
            {
                newAttack = new BeamTeleportAttack();
            }
            else if (attackData is GameData.MastersCallAttackGameData)
            {
                newAttack = new MastersCallAttack();
            }
            else if (attackData is GameData.AttackSummonRandomGameData)
            {
                newAttack = new AttackSummonRandom();
            }
            else if (attackData is GameData.AttackWallGameData)
            {
                newAttack = new AttackWall();
            }
            else if (attackData is GameData.AttackGrappleGameData)
            {
                newAttack = new AttackGrapple();
            }
            else if (attackData is GameData.HazardAttackGameData)
            {
                newAttack = new HazardAttack();
            }
            else if (attackData is GameData.TeleportAttackGameData)
            {
                newAttack = new TeleportAttack();
            }
            else if (attackData is GameData.AttackSummonGameData)
            {
                newAttack = new AttackSummon();
            }
            else if (attackData is GameData.AttackBeamGameData)
            {
                newAttack = new AttackBeam();
            }
            else if (attackData is GameData.AttackMeleeGameData)
            {
                newAttack = new AttackMelee();
            }
            else if (attackData is GameData.AttackRangedGameData)
            {
                newAttack = new AttackRanged();
            }

            // Set attack data
            if ( newAttack != null )
            {
                newAttack.AttackData = attackData;
            }
            else
            {
                // An unsupported type returns null, yet preloading below still runs for its data.
                Debug.LogError("Attempting to allocate an attack with an unsupported type: " + GameUtilities.GetDebugNameAndType(attackData) + ".");
            }

            // Preload any effects we intend on using
            if ( Onyx.SingletonBehavior<AttackManager>.Instance )
            {
                // With a live manager, preloading is spread across frames; without one, the
                // routine is passed to ExecuteAll instead.
                Onyx.SingletonBehavior<AttackManager>.Instance.StartCoroutine( PreloadVisualEffectsCoroutine( attackData ) );
            }
            else
            {
                Onyx.CoroutineUtils.ExecuteAll( PreloadVisualEffectsCoroutine( attackData ) );
            }

            return newAttack;
        }

        static IEnumerator PreloadVisualEffectsCoroutine( GameData.AttackBaseGameData attackData )
        {
            // The first yield delays all loading by one step, so nothing is fetched in the step
            // that allocates the attack.
            yield return null;

            var rangedAttack = attackData as GameData.AttackRangedGameData;
            if ( rangedAttack != null && !string.IsNullOrEmpty( rangedAttack.ProjectilePrefab ) )
            {
                // The returned prefab is discarded; only the call's side effects matter here.
                ResourceManager.GetProjectilePrefab( rangedAttack.ProjectilePrefab );
                yield return null;
            }
                
            // Attacks with no visual effect list skip this loop; otherwise one effect is requested
            // per step.
            if ( attackData.VisualEffects != null )
            {
                foreach ( var visualEffect in attackData.VisualEffects )
                {
                    ResourceManager.GetEffectsPrefab(visualEffect.VisualEffect, attackData);
                    yield return null;
                }
            }
        }
    }
}
