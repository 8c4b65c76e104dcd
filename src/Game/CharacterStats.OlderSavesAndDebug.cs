/*
 * Restores a character's saved stats from three older binary save formats, and exposes static
 * debug switches and the player level cap. Each LoadVersionN reads values from a BinaryReader in a
 * fixed order into m_persistentCharacterStats, ModalCooldownTimers and the ability lists, so the
 * sequence of reads must match how that version was written exactly. The three versions share the
 * same leading fields and talent list and differ only in their tails: version 1 reads and discards
 * class and override data, and version 3 adds active proficiency abilities. Saved guid references
 * that do not resolve to the expected game data type become that type's Empty instance, which
 * keeps list positions aligned. The debug flags are stored in PlayerPrefs, so they survive between
 * sessions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
    public partial class CharacterStats : Onyx.OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
    {
        /// <summary>
        /// Static, so a single subscription receives this event from every CharacterStats instance
        /// rather than from one character.
        /// </summary>
        public static event EventHandler OnCharacterStatsStart;
        public event EventHandler OnLevelUp;
        public event AbilityEventHandler OnActivateAbility;
        public event CombatEventHandler OnAttackEnter;
        public event CombatEventHandler OnAttackHitFrame;
        public event CombatEventHandler OnAttackHits;
        public event CombatEventHandler OnAttackMiss;
        public event CombatEventHandler OnBeamHits;
        public event CombatEventHandler OnPostDamageDealt;
        public event CombatEventHandler OnPreCalculateDamageDealt;
        public event CombatEventHandler OnPostCalculateDamageDealt;
        public event CombatEventHandler OnDamageDealt;
        public event CombatEventHandler OnKill;
        public event CombatEventHandler OnPreCalculateDamageTaken;
        public event CombatEventHandler OnPreOutgoingCalculateDamageTaken;
        public event CombatEventHandler OnApplyPenetrationRatio;
        public event CombatEventHandler OnPostCalculateDamageTaken;
        /// <summary>
        /// Called after we've calculated our attacker's CalculateToHitRoll
        /// </summary>
        public event CombatEventHandler OnPostIncomingAttackRollCalculated;
        public event DefenseEvent OnDefenseAdjustment;
        public event CombatEventHandler OnEngagement;
        public event CombatEventHandler OnEngagedByOther;
        public event CombatEventHandler OnEngagementBreak;
        public event CombatEventHandler OnEngagementByOtherBroken;
        public event EventHandler OnThreat;
        public event EventHandler OnThreatenedByOther;
        public event EventHandler OnThreatBreak;
        public event EventHandler OnThreatenedByOtherBroken;
        /// <summary>
        /// Reads the newest of the three older layouts: the shared fields, modal timers, talents
        /// and empower points, then the active proficiency abilities.
        /// </summary>
        private void LoadVersion3(System.IO.BinaryReader reader)
        {
            // Resets the persistent block before reading, so any field this format does not carry
            // keeps the value Clear gives it rather than a value from an earlier load.
            m_persistentCharacterStats.Clear();
            m_persistentCharacterStats.m_experience = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.Level = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.m_notifiedLevel = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.m_fatigueAccrued = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.EvadeEverything = PersistentUtils.ReadBool(reader);
            m_persistentCharacterStats.AttackerToHitRollOverride = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.CurrentGrimoireCooldown = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.m_detectTimer = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.RecoveryTimer = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.m_hasStartingAbilities = PersistentUtils.ReadBool(reader);

            ModalCooldownTimers.Clear();
            // Modal cooldowns are stored as all group guids followed by all timers, not as pairs.
            // Both lists must be read in full before pairing them by index.
            var modalTimerCount = PersistentUtils.ReadInt(reader);
            // ResourceManager looks up each guid, and the as cast yields null for an unknown guid
            // or an object of another type; the null is swapped for ModalGroupGameData.Empty so
            // the group at index i still lines up with the timer at index i.
            var mgList = new List<ModalGroupGameData>();
            for (int i = 0; i < modalTimerCount; i++)
            {
                mgList.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ModalGroupGameData);
                if (mgList[i] == null)
                {
                    mgList[i] = ModalGroupGameData.Empty;
                }
            }
            var timerList = new List<float>();
            for (int i = 0; i < modalTimerCount; i++)
            {
                timerList.Add(PersistentUtils.ReadFloat(reader));
            }
            // With a count of 2 the stream holds guid A, guid B, timer a, timer b, and this loop
            // pairs A with a and B with b. Any unresolved guids all map to the same Empty key, so
            // only the last such timer remains under that key.
            for (int i = 0; i < modalTimerCount; i++)
            {
                ModalCooldownTimers[mgList[i]] = timerList[i];
            }


            m_talents.Clear();
            // The talent list is a count followed by that many guids. The null check reads back
            // m_talents[talentId], which is the element just added only if the persistent list was
            // empty when the loop began.
            var totalCount = PersistentUtils.ReadInt(reader);
            for (var talentId = 0; talentId < totalCount; talentId++)
            {
                m_persistentCharacterStats.m_talents.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericTalentGameData);
                if (m_persistentCharacterStats.m_talents[talentId] == null)
                {
                    m_persistentCharacterStats.m_talents[talentId] = GenericTalentGameData.Empty;
                }
            }

            
            // The count comes before the entries it describes and is read here, then passed to
            // Load, which reads those entries itself; reading the count inside Load as well would
            // shift every later value.
            var numUsed = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.EmpowerPointsUsed.Load(reader, numUsed);

            // This section appears only in version 3 and must come last, after the empower points,
            // to match that layout.
            m_activeProficiencyAbilities.Clear();
            var numAbilities = PersistentUtils.ReadInt(reader);
            // The same pattern as the talents: each guid that fails to resolve to a
            // GenericAbilityGameData is replaced by GenericAbilityGameData.Empty, so the list
            // length equals the saved count.
            for (int i = 0; i < numAbilities; i++)
            {
                m_persistentCharacterStats.m_activeProficiencyAbilities.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericAbilityGameData);
                if (m_persistentCharacterStats.m_activeProficiencyAbilities[i] == null)
                {
                    m_persistentCharacterStats.m_activeProficiencyAbilities[i] = GenericAbilityGameData.Empty;
                }
            }
        }

        /// <summary>
        /// Matches version 3 up to the empower points and stops there, so characters loaded this
        /// way get no active proficiency abilities from the save.
        /// </summary>
        private void LoadVersion2(System.IO.BinaryReader reader)
        {
            m_persistentCharacterStats.Clear();
            m_persistentCharacterStats.m_experience = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.Level = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.m_notifiedLevel = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.m_fatigueAccrued = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.EvadeEverything = PersistentUtils.ReadBool(reader);
            m_persistentCharacterStats.AttackerToHitRollOverride = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.CurrentGrimoireCooldown = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.m_detectTimer = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.RecoveryTimer = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.m_hasStartingAbilities = PersistentUtils.ReadBool(reader);
            ModalCooldownTimers.Clear();
            var modalTimerCount = PersistentUtils.ReadInt(reader);
            var mgList = new List<ModalGroupGameData>();
            for (int i = 0; i < modalTimerCount; i++) {
                mgList.Add(ResourceManager .GetGameDataObject (PersistentUtils.ReadGuid (reader)) as ModalGroupGameData );
                if (mgList[i] == null) {
                    mgList[i] = ModalGroupGameData.Empty;
                }
            }
            var timerList = new List<float>();
            for (int i = 0; i < modalTimerCount; i++)
            {
                timerList.Add(PersistentUtils.ReadFloat(reader));
            }
            for (int i = 0; i < modalTimerCount; i++)
            {
                ModalCooldownTimers[mgList[i]] = timerList[i];
            }


           m_talents.Clear();
            var totalCount = PersistentUtils.ReadInt(reader);
            for (var talentId = 0; talentId < totalCount; talentId++)
            {
                m_persistentCharacterStats.m_talents.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericTalentGameData);
                if (m_persistentCharacterStats.m_talents[talentId] == null)
                {
                    m_persistentCharacterStats.m_talents[talentId] = GenericTalentGameData.Empty;
                }
            }

            var numUsed = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.EmpowerPointsUsed.Load(reader, numUsed);
        }

        /// <summary>
        /// Shares the leading fields and talents with the later versions, but a class list and
        /// class override data sit between the talents and the empower points. Both are read only
        /// to move the stream past them.
        /// </summary>
        private void LoadVersion1(System.IO.BinaryReader reader)
        {
            m_persistentCharacterStats.Clear();
            m_persistentCharacterStats.m_experience = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.Level = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.m_notifiedLevel = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.m_fatigueAccrued = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.EvadeEverything = PersistentUtils.ReadBool(reader);
            m_persistentCharacterStats.AttackerToHitRollOverride = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.CurrentGrimoireCooldown = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.m_detectTimer = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.RecoveryTimer = PersistentUtils.ReadFloat(reader);
            m_persistentCharacterStats.m_hasStartingAbilities = PersistentUtils.ReadBool(reader);
            ModalCooldownTimers.Clear();
            var modalTimerCount = PersistentUtils.ReadInt(reader);
            var mgList = new List<ModalGroupGameData>();
            for (int i = 0; i < modalTimerCount; i++)
            {
                mgList.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ModalGroupGameData);
                if (mgList[i] == null)
                {
                    mgList[i] = ModalGroupGameData.Empty;
                }
            }
            var timerList = new List<float>();
            for (int i = 0; i < modalTimerCount; i++)
            {
                timerList.Add(PersistentUtils.ReadFloat(reader));
            }
            for (int i = 0; i < modalTimerCount; i++)
            {
                ModalCooldownTimers[mgList[i]] = timerList[i];
            }


            m_talents.Clear();
            var totalCount = PersistentUtils.ReadInt(reader);
            for (var talentId = 0; talentId < totalCount; talentId++)
            {
                m_persistentCharacterStats.m_talents.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericTalentGameData);
                if (m_persistentCharacterStats.m_talents[talentId] == null)
                {
                    m_persistentCharacterStats.m_talents[talentId] = GenericTalentGameData.Empty;
                }
            }

            // Each class is read as an enum value and thrown away; the read is still needed so the
            // reader reaches the override data.
            var numClassesToRead = PersistentUtils.ReadInt(reader);
            for (var i = 0; i < numClassesToRead; i++)
            {
                PersistentUtils.ReadEnum(reader, typeof(CharacterClass));
            }

            var totalClassOverrideDataCount = PersistentUtils.ReadInt(reader);
            for (int k = 0; k < totalClassOverrideDataCount; k++)
            {
                // Each override entry begins with a presence flag; when it is false, nothing else
                // belongs to that entry, and the loop moves on.
                var hasData = PersistentUtils.ReadBool(reader);
                if (hasData)
                {
                    var count = PersistentUtils.ReadInt(reader);
                    // The guid names a persistent type, which SaveLoadManager maps to a runtime
                    // type. An instance of it is created so its own Load can consume count entries
                    // in that type's encoding; the loaded object is not kept.
                    var objectStateType = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                    var overrideData = Activator.CreateInstance(objectStateType) as IntArray;
                    overrideData.Load(reader, count);
                }
            }


            // The empower points come after the override data in this layout, so they can be read
            // correctly only once every override entry has been consumed.
            var numUsed = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStats.EmpowerPointsUsed.Load(reader, numUsed);
        }

        #region Debug 
        /// <summary>
        /// A view of one bit of ActiveDebugFlags. Setting it reads the flags from PlayerPrefs,
        /// changes only the Sticky bit, and writes the result straight back.
        /// </summary>
        public static bool DebugSticky
        {
            get
            {
                return (ActiveDebugFlags & DebugFlags.Sticky) != 0;
            }
            set
            {
                if (value == true)
                {
                    ActiveDebugFlags |= DebugFlags.Sticky;
                }
                else
                {
                    ActiveDebugFlags &= ~DebugFlags.Sticky;
                }
            }
        }
        public static DebugFlags ActiveDebugFlags
        {
            get
            {
                // Each read goes to PlayerPrefs; if the key has never been written, the default
                // 111 is cast to DebugFlags.
                return (DebugFlags)PlayerPrefs.GetInt("DEBUG_CStatsDebugFlags", 111);
            }
            set
            {
                PlayerPrefs.SetInt("DEBUG_CStatsDebugFlags", (int)value);
            }
        }
        /// <summary>
        /// Backed by a plain static field, so unlike the flags it does not persist. Turning it off
        /// removes the debug text under CharacterStatsDebugTag; turning it on adds nothing here.
        /// </summary>
        public static bool DebugStats
        {
            get
            {
                return s_debugStats;
            }
            set
            {
                s_debugStats = value;
                if (!value)
                {
                     UIDebug.Instance.RemoveText(CharacterStatsDebugTag);
                }
            }
        }
        #endregion

        /// <summary>
        /// Worked out again on every access: 9 while GameState.BackerBetaMode is set, otherwise
        /// BasePlayerLevelCap from the global settings. Switching the mode therefore changes the
        /// cap on the next read.
        /// </summary>
        public static int PlayerLevelCap
        {
            get
            {
                if (GameState.BackerBetaMode)
                {
                    return 9;
                }


                return GlobalGameSettingsGameData.Instance.BasePlayerLevelCap;
            }
        }
    }
}
