/*
 * Base melee attack. On entering, a hostile object target carrying the melee-redirect status
 * effect is swapped for a random creature hostile to that target, within the attack's reach of the
 * owner. The ideal attack distance is the base value adjusted by the owner's melee distance status
 * effects, never less than MinIdealAttackDistance. Saving and loading chain through the base class
 * with a leading version number.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;

using Game;
using UnityEngine;
using GameData = Game.GameData;

namespace Game
{
    [Serializable]
    public class AttackMelee : AttackBase
    {
        public static readonly Guid TypeID = new Guid("27e1dc32-df92-4770-98d1-c0d211659f17");

        public const int SaveVersion = 1;
        [NonSerialized]
        private int m_loadVersion;

        public GameData.AttackMeleeGameData AttackMeleeData
        {
            get
            {
                // Uses 'as', so data of another type yields null instead of throwing.
                return AttackData as Game.GameData.AttackMeleeGameData;
            }
        }

        // Handle Melee attacks redirecting
        protected override void CheckOnEnterRedirect()
        {
            // Only object-targeted attacks on hostile targets can be redirected.
            if (CurrentTargetStyle == GameData.TargetStyle.Object && IsHostile(TargetObject))
            {
                CharacterStats targetSettings = TargetObject.GetComponent<CharacterStats>();
                if (targetSettings && targetSettings.StatusEffectManager.HasStatusEffectByType(Game.GameData.StatusEffectType.RedirectMeleeAttacks))
                {
                    List<GameObject> creaturesInRange = new List<GameObject>();

                    // Hostility is judged against the target's faction, and the search is centred
                    // on the owner with the full attack distance as radius.
                    CreaturesInRangeParams creaturesInRangeParams = CreaturesInRangeParams.HostilesInRange(TargetObject.GetComponent<Faction>(), Owner.transform.position, TotalAttackDistance);
                    GameUtilities.GetCreaturesInRange(creaturesInRange, creaturesInRangeParams);

                    // The new target can be any creature the range query returned.
                    TargetObject = OEIRandom.Element(creaturesInRange);
                }
            }

            // Runs after any redirect, so base logic sees the new target.
            base.CheckOnEnterRedirect();
        }

        public override string GetAnalyticName()
        {
            return "attack_melee";
        }

        protected override void ImpactImpl()
        {
            base.ImpactImpl();
        }

        public override float TotalIdealAttackDistance
        {
            get
            {
                CharacterStats characterStats = Owner.GetComponent<CharacterStats>();
                // Wrapped as an adjusted value so status effects can modify it; an owner without
                // CharacterStats keeps the base value unchanged.
                AdjustedValue adjustedIdealAttackDistance = (AdjustedValue)base.TotalIdealAttackDistance;
                if (characterStats != null)
                {
                    adjustedIdealAttackDistance = characterStats.StatusEffectManager.CalculateStatValueForAttack(adjustedIdealAttackDistance, Game.GameData.StatusEffectType.MeleeAttackDistanceMultiplier, this);
                }

                // The floor applies after adjustment: an adjusted 1.0 with a minimum of 1.5
                // returns 1.5.
                return UnityEngine.Mathf.Max(MinIdealAttackDistance, (float)adjustedIdealAttackDistance);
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
            // Writes the base class's version first; LoadVersion1 must read it before the base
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
                    throw new Exception("Invalid version number " + version + " passed into AttackMelee.");
            }
        }
        
        // ---------------------- JSON Load ----------------------

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        private void LoadVersion1(BinaryReader reader)
        {
            // The version read here is the base class's, not this class's.
            var baseVersion = Onyx.PersistentUtils.ReadInt(reader);
            base.Load(reader, baseVersion);
        }

        #endregion
   }
}
