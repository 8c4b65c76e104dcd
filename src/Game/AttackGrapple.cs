/*
 * Melee attack that can settle its hit roll early and reuse it later. CheckHit rolls against the
 * current target, forces a miss if the owner's AI cannot target it, posts miss messages, and
 * caches the result. The next RollToHit copies that cached outcome into the real damage info
 * instead of rolling again, so the early check and the later impact agree. On impact it applies
 * effects to the target object and completes at once. A secondary damage attack is allocated
 * lazily from the grapple data. Saving writes the base class's version ahead of the base data and
 * loading reads it back in the same order.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Text;

using Game;
using GameData = Game.GameData;

namespace Game
{
    [Serializable]
    public class AttackGrapple : AttackMelee
    {
        /// <summary>
        /// Stable identifier returned by GetTypeID so saved data can be matched to this class.
        /// </summary>
        public static readonly Guid TypeID = new Guid("01e1ad7e-aa09-4879-8c95-e462e039e495");

        public const int SaveVersion = 1;
        [NonSerialized]
        private int m_loadVersion;

        public GameData.AttackGrappleGameData AttackGrappleData
        {
            get
            {
                // A hard cast, so data of any other type throws InvalidCastException rather than
                // returning null.
                return (Game.GameData.AttackGrappleGameData)AttackData;
            }
        }

        private AttackBase m_damageAttack;
        /// <summary>
        /// Allocated on first access only when the data names a damage attack; it is marked as
        /// originating from this grapple and skips the normal target check. If allocation returns
        /// null, the next access tries again.
        /// </summary>
        public AttackBase DamageAttack
        {
            get
            {
                if (m_damageAttack == null && !Onyx.DataObject.IsNullOrEmpty(AttackGrappleData.DamageAttack))
                {
                    m_damageAttack = AttackManager.AllocateAttack(AttackGrappleData.DamageAttack, Owner);
                    if (m_damageAttack != null)
                    {
                        m_damageAttack.Origin = this;
                        m_damageAttack.OverrideTargetCheck = true;
                    }
                }

                return m_damageAttack;
            }
        }

        public override string GetAnalyticName()
        {
            return "attack_grapple";
        }

        protected override void ImpactImpl()
        {
            ApplyEffects(TargetObject);
            CompleteAttack();
        }

        /// <summary>
        /// Filled by CheckHit and used up by the next RollToHit call; CleanUp also clears it so a
        /// stale roll never carries into a later use of this attack.
        /// </summary>
        private DamageInfo m_cachedHitInfo = null;

        protected override void CleanUp()
        {
            base.CleanUp();

            m_cachedHitInfo = null;
        }

        /// <summary>
        /// Returns true only when the roll hits; with no target it returns false and leaves the
        /// cache untouched.
        /// </summary>
        public bool CheckHit()
        {
            if (TargetObject != null)
            {
                // Zero damage: this info exists only to carry the hit roll.
                DamageInfo hitInfo = new DamageInfo(TargetObject, 0.0f, this);
                // If an earlier CheckHit result is still cached, this call copies it rather than
                // rolling anew.
                RollToHit(TargetObject, hitInfo);

                // Can't target non targetables
                AIController enemyController = ComponentUtils.GetComponent<AIController>(Owner);
                if (enemyController != null && !enemyController.IsTargetable(TargetObject, this))
                {
                    hitInfo.IsForcedMiss = true;
                }

                if (hitInfo.IsMiss)
                {
                    PostAttackMessages(hitInfo, null, true);
                }
                // Cached even on a miss, so the later resolution also sees the miss.
                m_cachedHitInfo = hitInfo;
                return !hitInfo.IsMiss;
            }
            return false;
        }

        /// <summary>
        /// With a cached result, this copies accuracy, defense, raw roll, immunity, hit type,
        /// resistance and forced miss, then applies the hit type's multiplier to the damage
        /// breakdown. The cache is cleared, so only one roll reuses it.
        /// </summary>
        protected override void RollToHit(UnityEngine.GameObject enemy, DamageInfo damage)
        {
            if (m_cachedHitInfo != null)
            {
                damage.RememberAccuracy(m_cachedHitInfo.AccuracyRating, m_cachedHitInfo.AccuracyRatingBreakdown);
                damage.RememberDefense(m_cachedHitInfo.DefenseRating, m_cachedHitInfo.DefenseRatingBreakdown);
                damage.RawHitRoll = m_cachedHitInfo.RawHitRoll;
                damage.Immune = m_cachedHitInfo.Immune;
                damage.HitType = m_cachedHitInfo.HitType;
                damage.IsResisted = m_cachedHitInfo.IsResisted;
                damage.IsForcedMiss = m_cachedHitInfo.IsForcedMiss;
                damage.ApplyHitTypeDamageMultiplier(damage.DamageBreakdown);
                m_cachedHitInfo = null;
            }
            else
            {
                base.RollToHit(enemy, damage);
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
        }

        // ---------------------- Binary Save ----------------------

        public override void Save(BinaryWriter writer)
        {
            // The version written is the base class's, and LoadVersion1 reads it back before
            // handing off to base.Load; both sides must keep this order.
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
                    throw new Exception("Invalid version number " + version + " passed into AttackGrapple.");
            }
        }

        // ---------------------- JSON Load ----------------------

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        private void LoadVersion1(BinaryReader reader)
        {
            var baseVersion = Onyx.PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
        }

        #endregion
    }
}
