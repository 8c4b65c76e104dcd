/*
 * Area attack that lingers as pulses instead of hitting once. The first impact of the projectile
 * turns it into a pulse at the hit point for a duration taken from the data, and can start a
 * looping linger effect there. Impacts after pulsing has begun run the normal area impact. Each
 * area application also fires the pulse visual effect at that spot. Projectile cleanup ends the
 * linger effect, and the critical-miss presentation is suppressed.
 */
using System;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using System.Text;

using Game;
using GameData = Game.GameData;

namespace Game
{
    [Serializable]
    public class AttackPulsedAOE : AttackAOE
    {
        public static readonly Guid TypeID = new Guid("6c11f4cc-1bda-4e7e-9817-095a6be02a7e");

        public const int SaveVersion = 1;
        [NonSerialized]
        private int m_loadVersion;
        
        public GameData.AttackPulsedAOEGameData AttackPulsedAOEData
        {
            get
            {
                return AttackData as Game.GameData.AttackPulsedAOEGameData;
            }
        }

        /// <summary>
        /// Handle of the looping linger effect; set only when the data names one, and ended in
        /// ProjectileCleanup.
        /// </summary>
        GameObject m_lingerVFX;

        protected override void ImpactImpl()
        {
            // Without a projectile no pulse can run, so the error is logged and a plain area
            // impact happens instead.
            if ( CurrentProjectile == null )
            {
                Debug.LogError( "AttackPulseAOE '" + DebugName + "' does not have a projectile set. Projectiles are required for pulsed AOEs." );
                base.ImpactImpl();
            }
            else if ( !CurrentProjectile.IsPulsing )
            {
                // The first impact only starts the pulse and applies no area effects; later
                // impacts, arriving while the projectile pulses, take the else branch.
                BeginPulse( TargetLocation );
            }
            else
            {
                base.ImpactImpl();
            }
        }

        public override string GetAnalyticName()
        {
            return "attack_pulseAOE";
        }

        public override void ApplyEffectsInArea(Vector3 position, GameObject excludedObject)
        {
            base.ApplyEffectsInArea(position, excludedObject);

            // The Scale flag picks the attack's desired effect scale; otherwise the effect plays
            // at 1.0.
            float scale = ( AttackPulsedAOEData.Scale ) ? GetDesiredEffectScale() : 1.0f;

            GameUtilities.FireVisualEffect( AttackPulsedAOEData.PulsedVisualEffect, GameData.EffectAttachType.Ground,
                GameData.EffectAttachMode.Position, AbilityOrigin, position, scale, Quaternion.identity );
        }

        /// <summary>
        /// Left empty so a pulsed area attack plays nothing on a critical miss.
        /// </summary>
        protected override void PlayCriticalMiss()
        {

        }

        /// <summary>
        /// With no projectile, control passes to BounceOrDie instead of pulsing.
        /// </summary>
        private void BeginPulse( Vector3 hitPosition )
        {
            if ( CurrentProjectile != null )
            {
                float pulseDuration = PulseDuration;
                // The projectile receives the adjusted duration and the hit position the pulse is
                // anchored to.
                CurrentProjectile.SetPulse( pulseDuration, hitPosition );
                if (!string.IsNullOrEmpty(AttackPulsedAOEData.LingerVisualEffect))
                {
                    float scale = AttackPulsedAOEData.Scale ? GetDesiredEffectScale() : 1.0f;
                    // Placed at the projectile's current position, attached as the data specifies,
                    // and kept so cleanup can end it.
                    m_lingerVFX = GameUtilities.FireLoopingEffect(AttackPulsedAOEData.LingerVisualEffect,
                        AttackPulsedAOEData.LingerEffectAttachPoint, AttackPulsedAOEData.LingerEffectAttachMode,
                        AbilityOrigin, CurrentProjectile.transform.position, scale, Quaternion.identity, TargetObject);
                }
            }
            else
            {
                BounceOrDie();
            }
        }

        public override void ProjectileCleanup()
        {
            base.ProjectileCleanup();

            // Runs after the base cleanup so the linger effect ends together with the projectile.
            GameUtilities.EndVisualEffect(m_lingerVFX);
        }

        public float PulseDuration
        {
            get
            {
                // Adjusted by the data for this owner and attack, then narrowed to float.
                return (float)AttackPulsedAOEData.GetAdjustedDuration( Owner, this );
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply a different rate than the data value.
        /// </summary>
        public virtual float PulseIntervalRate
        {
            get
            {
                return AttackPulsedAOEData.PulseIntervalRate;
            }
        }

        #region Saving

        public override Guid GetTypeID()
        {
            return TypeID;
        }

        // ------------------ Save/Load ------------------
        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        [Serializable]
        private class PersistentData
        {
            public PersistentData()
            {
            }
        }

        // ---------------------- Binary Save ----------------------

        public override void Save(BinaryWriter writer)
        {
            // Writes the base class's version first; LoadVersion1 reads it back before the base
            // data.
            Onyx.PersistentUtils.WriteInt(writer, base.GetSaveVersion());

            base.Save(writer);
        }
        
        // ---------------------- JSON Save ----------------------

        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
        }
        
        // ---------------------- Binary Load ----------------------

        public override void Load(BinaryReader reader, int version)
        {
            m_loadVersion = version;

            switch (m_loadVersion)
            {
                case SaveVersion:
                    LoadVersion1(reader);
                    break;
                default:
                    // Any version other than SaveVersion stops loading with an exception.
                    throw new Exception("Invalid version number " + version + " passed into AttackPulsedAOE.");
            }
        }
        
        // ---------------------- JSON Load ----------------------

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        private void LoadVersion1(BinaryReader reader)
        {
            // The version read here belongs to the base class and is passed on to its Load.
            var baseVersion = Onyx.PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
        }

        #endregion
    }
}
