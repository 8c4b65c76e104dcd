using UnityEngine;
using UnityEngine.Serialization;
using Onyx;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using System.Text;
using System.Collections.ObjectModel;
using Game.GameData;
using System.Timers;
using Newtonsoft.Json;

namespace Game
{
    /// <summary>
    /// This holds all of the basic stats and some other important data for an Actor.
    /// </summary>
    [System.Serializable]
    #region Event Types
    [ScriptEventType(ScriptEvent.ScriptEvents.OnScriptStatusEffectApplied)]
    #endregion
    public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
    {
        #region Persistence
        /// <summary>
        /// The current save version.
        /// </summary>
        public const int SaveVersion = 4;

        /// <summary>
        /// The version number of the save file that was loaded for this object.
        /// </summary>
        [System.NonSerialized] // This is just for loading, no need to also save/load that.
        private int m_loadVersion;

        /// <summary>
        /// Backing store for every persisted stat. The private and public properties below read and
        /// write through this object, so Save, Load and Clear act on a single place.
        /// </summary>
        [HideInInspector]
        private PersistentData m_persistentCharacterStats = new PersistentData();
        #endregion

        #region Instance Fields
        /// <summary>
        /// The debug tag for character stat debug messages.
        /// </summary>
        public const string CharacterStatsDebugTag = "Character Stats Debug";

        [TooltipAttribute("The GameData object this creature will pull its stats from.")][ExposedGameDataValues(new string[] { "Race", "Subrace", "Gender", "CreatureTypeGD", "BaseClassLevel", "CharacterProgressionTable", "Speaker" })]
        public CharacterStatsGameDataReference CharacterStatsData = new CharacterStatsGameDataReference();

        /// <summary>
        /// Neuter is the default and means no override. Only Male or Female replaces the Game Data
        /// gender.
        /// </summary>
        [TooltipAttribute("If Male or Female, the character's gender will be this, not the Game Data gender")]
        [FormerlySerializedAs("OverrideGender")]
        public Gender OverrideStartingGender = Gender.Neuter;

        /// <summary>
        /// If non-zero, this overrides the Game Data Level
        /// </summary>
        [TooltipAttribute("If non-zero, this overrides the Game Data Level")]
        [Range(0, 20)]
        [FormerlySerializedAs("OverrideLevel")]
        public int OverrideStartingLevel;

        /// <summary>
        /// If not None, the character's race will be this, not the Game Data Race.
        /// </summary>
        [TooltipAttribute("If not None, the character's race will be this, not the Game Data Race")]
        [FormerlySerializedAs("OverrideRace")]
        public Race OverrideStartingRace;

        /// <summary>
        /// If not None, the character's subrace will be this, not the Game Data Subrace.
        /// </summary>
        [TooltipAttribute("If not None, the character's subrace will be this, not the Game Data Subrace")]
        [FormerlySerializedAs("OverrideSubrace")]
        public Subrace OverrideStartingSubrace;

        /// <summary>
        /// If set, will override the character's speaker on the Game Data. Useful for setting different speaker on an instance (for chatter).
        /// </summary>
        [TooltipAttribute("If set, will override the character's speaker on the Game Data. Useful for setting different speaker on an instance (for chatter).")]
        public SpeakerGameDataReference OverrideStartingSpeaker = new SpeakerGameDataReference();

        /// <summary>
        /// Used to override the display string id of the object.  This is mostly used for characters whose level you want to appear on their display name (so the player doesn't have to zoom in super close to see it).
        /// </summary>
        [TooltipAttribute("If set, will override the character's display string id on the Game Data. Useful for setting a different name on an instance.")]
        public DatabaseString OverrideStartingDisplayName = new DatabaseString(StringTableType.Characters);

        /// <summary>
        /// Used to override the starting speaker data from the fleshpile/beastiary settings.
        /// </summary>
        [HideInInspector]
        public SpeakerGameData OverrideStartingSpeakerData;

        private bool m_isPartyMember;
        private ReadOnlyCollection<GenericTalentGameData> m_talentsReadonly;
        private AttackBase m_primaryUnarmedAttack;
        private AttackBase m_secondaryUnarmedAttack;
        private AttackBase m_recoveringFromAttack;
        private AbilityList m_abilityList;
        private int m_invisState;
        private float m_totalRecoveryTime;
        private float m_weaponSwitchingTimer;
        private float m_interruptTimer;
        private float m_perEncounterResetTimer;
        private float m_invisibleLingerDuration;
        private RaceGameData m_overrideRaceData;
        private SubraceGameData m_overrideSubraceData;
        private float m_idleTimer;
        private bool m_initialized;
        private bool m_hasChangeFormEffect;
        private float m_notifyLevelUpAt;
        protected Mover m_mover;
        protected Equipment m_equipment;
        protected ScaledContent m_scaledContent;
        protected AIController m_aiController;
        protected Health m_health;
        protected PartyMember m_partyMember;
        private uint m_EquipmentLock;
        protected int m_empowerUsedPerEncounterCount;
        protected int m_classTitleStringID;
        private StatusEffectManager m_statusEffectManager;

        public BitArray DefensesKnown = new BitArray(4);
        public BitArray ArmorRatingsKnown = new BitArray(8);

        public Dictionary<CharacterClassGameData, int[]> m_spellCastCounts = new Dictionary<CharacterClassGameData, int[]>(12);

        /// <summary>
        /// Called when a defense flanking range is entered
        /// </summary>
        public OnyxEvent<GameObject, GameObject> OnBeginFlanking = new OnyxEvent<GameObject, GameObject>();
        /// <summary>
        /// Called when a defense flanking range is exited
        /// </summary>
        public OnyxEvent<GameObject, GameObject> OnEndFlanking = new OnyxEvent<GameObject, GameObject>();
        /// <summary>
        /// Called when class changes, we pass reference to self is because notifying owning PartyMemberAI seems to be TOO early (class has not updated itself at this time)
        /// </summary>
        public readonly OnyxEvent<CharacterStats> OnClassChanged = new OnyxEvent<CharacterStats>();
        public OnyxEvent<GameObject, RestEventArgs> OnResting = new OnyxEvent<GameObject, RestEventArgs>();

        public OnyxEvent<CharacterClassGameData> OnPowerPoolChanged = new OnyxEvent<CharacterClassGameData>();
        public OnyxEvent<CharacterClassGameData, int> OnSpellcastsChanged = new OnyxEvent<CharacterClassGameData, int>();

        public OnyxEvent<GameObject, StatusEffectInstance> OnCausedStatusEffect = new OnyxEvent<GameObject, StatusEffectInstance>();

        public OnyxEvent<GameObject, DamageInfo> OnSuccessfulInterrupt = new OnyxEvent<GameObject, DamageInfo>();

        /// <summary>
        /// An replacement for the TORMERENEvent ChatterPool.HistoryChangedEvent, when it is fully converted over
        /// </summary>
        public readonly OnyxEvent OnAbilityHistoryChanged = new OnyxEvent();

        /// <summary>
        /// BEFORE the attack roll is calculated, sent when an attacker is rolling an attack against this combatant.
        /// </summary>
        public readonly OnyxEvent<CombatEventArgs> OnPreAttackRollCalculated = new OnyxEvent<CombatEventArgs>();

        /// <summary>
        /// After the attack roll has been calculated, sent when an attacker has rolled an attack against this combatant.  This is currently just used by AbilitieEvents.OnUseMeleeAttack in combat.
        /// </summary>
        public readonly OnyxEvent<CharacterStats, CombatEventArgs> OnAttackRollCalculated = new OnyxEvent<CharacterStats, CombatEventArgs>();

        /// <summary>
        /// BEFORE the defender's roll has been calculated, sent right before the incoming roll is rolled.  This is called on the defender's CharacterStats.
        /// </summary>
        public OnyxEvent<CombatEventArgs> OnPreIncomingAttackRollCalculated = new OnyxEvent<CombatEventArgs>();

        private List<CharacterStats> m_flankers = new List<CharacterStats>();
        private float m_cachedMaxHealth = -1f;
        private float m_cachedMaxHealthNoInjuries = -1f;
        private int m_cachedEngageableCount = -1;
        private int m_cachedPauseRecovery = -1;
        private int m_cachedDisableModalAbilities = -1;
        private int m_cachedHideHealth = -1;
        private float m_fogRevealRadiusBonus = -1f;
        private Dictionary<int, float> m_trapCooldownTimers = new Dictionary<int, float>();
        protected Dictionary<CharacterClassGameData, CharacterClassLevelData> m_allClassLevelData = new Dictionary<CharacterClassGameData, CharacterClassLevelData>(12);
        protected Dictionary<CharacterClassGameData, int> m_classAbilityPoolPointsUsed = new Dictionary<CharacterClassGameData, int>(12);
        private AdjustedValue m_baseMaxHealthFromClass = (AdjustedValue)1f;
        private bool m_baseMaxHealthFromClassDirty = true;
        #endregion

        #region Instance Properties

        /// <summary>
        /// The experience the character has gained.
        /// </summary>
        private int m_experience
        {
            get
            {
                // Reads from and writes to the persistent block, so any change made here is
                // included in the next Save.
                return m_persistentCharacterStats.m_experience;
            }
            set
            {
                m_persistentCharacterStats.m_experience = value;
            }
        }

        public int Level
        {
            get
            {
                return m_persistentCharacterStats.Level;
            }
            set
            {
                m_persistentCharacterStats.Level = value;
            }
        }

        /// <summary>
        /// Represents the character's level that we have already notified the player about;  compared against m_persistentCharacterStats.m_level at certain points to then display a level up message.
        /// </summary>
        private int m_notifiedLevel
        {
            get
            {
                return m_persistentCharacterStats.m_notifiedLevel;
            }
            set
            {
                m_persistentCharacterStats.m_notifiedLevel = value;
            }
        }

        /// <summary>
        /// The amount of fatigue accrued from using the sprint ability.
        /// </summary>
        private float m_fatigueAccrued
        {
            get
            {
                return m_persistentCharacterStats.m_fatigueAccrued;
            }
            set
            {
                m_persistentCharacterStats.m_fatigueAccrued = value;
            }
        }

        /// <summary>
        /// Whether or not we are evading everything.
        /// </summary>
        public bool EvadeEverything
        {
            get
            {
                return m_persistentCharacterStats.EvadeEverything;
            }
            set
            {
                m_persistentCharacterStats.EvadeEverything = value;
            }
        }

        /// <summary>
        /// Hit roll override for the attacker.
        /// </summary>
        public int AttackerToHitRollOverride
        {
            get
            {
                return m_persistentCharacterStats.AttackerToHitRollOverride;
            }
            set
            {
                m_persistentCharacterStats.AttackerToHitRollOverride = value;
            }
        }

        /// <summary>
        /// The current active cooldown on your grimoire ability.
        /// </summary>
        public float CurrentGrimoireCooldown
        {
            get
            {
                return m_persistentCharacterStats.CurrentGrimoireCooldown;
            }
            set
            {
                m_persistentCharacterStats.CurrentGrimoireCooldown = value;
            }
        }

        /// <summary>
        /// The detection timer.
        /// </summary>
        private float m_detectTimer
        {
            get
            {
                return m_persistentCharacterStats.m_detectTimer;
            }
            set
            {
                m_persistentCharacterStats.m_detectTimer = value;
            }
        }

        /// <summary>
        /// The recovery time left.
        /// </summary>
        public float RecoveryTimer
        {
            get
            {
                return m_persistentCharacterStats.RecoveryTimer;
            }
            set
            {
                m_persistentCharacterStats.RecoveryTimer = value;
            }
        }

        /// <summary>
        /// Whether or not we have already done the starting abilities assignment (to prevent giving ourselfs starting abilities again when moving from a character pane object to an actual creature (no longer used now)
        /// </summary>
        private bool m_hasStartingAbilities
        {
            get
            {
                return m_persistentCharacterStats.m_hasStartingAbilities;
            }
            set
            {
                m_persistentCharacterStats.m_hasStartingAbilities = value;
            }
        }

        /// <summary>
        /// Timers for group modal abilities;  IE, only one of them can be active at a time so we count down by the active modals cooldown
        /// </summary>
        private System.Collections.Generic.Dictionary<ModalGroupGameData, float> ModalCooldownTimers
        {
            get
            {
                return m_persistentCharacterStats.ModalCooldownTimers;
            }
            set
            {
                m_persistentCharacterStats.ModalCooldownTimers = value;
            }
        }

        /// <summary>
        /// Shares its list with the persistent block. Replacing it with the setter changes what
        /// Save writes.
        /// </summary>
        protected List<GenericTalentGameData> m_talents
        {
            get
            {
                return m_persistentCharacterStats.m_talents;
            }
            set
            {
                m_persistentCharacterStats.m_talents = value;
            }
        }

        /// <summary>
        /// Used to track number of times an empowerable power/ability has been used so far this encounter
        /// </summary>
        private OnyxInt EmpowerPointsUsed
        {
            get
            {
                return m_persistentCharacterStats.EmpowerPointsUsed;
            }
            set
            {
                m_persistentCharacterStats.EmpowerPointsUsed = value;
            }
        }

        private List<GenericAbilityGameData> m_activeProficiencyAbilities
        {
            get
            {
                return m_persistentCharacterStats.m_activeProficiencyAbilities;
            }
            set
            {
                m_persistentCharacterStats.m_activeProficiencyAbilities = value;
            }
        }

        /// <summary>
        /// Holds GUIDs only. Entries are not checked against game data on load.
        /// </summary>
        protected List<Guid> AbilityHistory
        {
            get
            {
                return m_persistentCharacterStats.AbilityHistory;
            }
            set
            {
                m_persistentCharacterStats.AbilityHistory = value;
            }
        }
        #endregion

        #region Instance Methods
        #region Unity and OnyxBehavior Interface
        /// <summary>
        /// The type id of this persistent object.
        /// </summary>
        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        /// <summary>
        /// The save version this object writes.
        /// </summary>
        public virtual int GetSaveVersion()
        {
            // This is what is written to the save for this object and later passed to Load as the
            // version. Bump SaveVersion together with any layout change in Save.
            return SaveVersion;
        }

        /// <summary>
        /// Whether or not we should save this object.
        /// </summary>
        /// <returns></returns>
        public virtual bool ShouldSave()
        {
            // Always true, so every CharacterStats is included in saves unless a subclass
            // overrides this.
            return true;
        }

        /// <summary>
        /// The only place where write and read need to be udpated to incorporate new objects is here, in Save and Load.
        /// ALSO, make sure you change SaveVersion above.
        /// </summary>
	    /// <returns></returns>
	    public virtual void Save(BinaryWriter writer)
        {
            // experience
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.m_experience);

            // level
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.Level);

            // Stored level
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.m_notifiedLevel);

            // Fatigue
            PersistentUtils.WriteFloat(writer, m_persistentCharacterStats.m_fatigueAccrued);

            PersistentUtils.WriteBool(writer, m_persistentCharacterStats.EvadeEverything);

            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.AttackerToHitRollOverride);

            PersistentUtils.WriteFloat(writer, m_persistentCharacterStats.CurrentGrimoireCooldown);

            PersistentUtils.WriteFloat(writer, m_persistentCharacterStats.m_detectTimer);

            // RecoveryTimer
            PersistentUtils.WriteFloat(writer, m_persistentCharacterStats.RecoveryTimer);

            // m_hasStartingAbilities
            PersistentUtils.WriteBool(writer, m_persistentCharacterStats.m_hasStartingAbilities);

            // Modal Cooldown Timers
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.ModalCooldownTimers.Count);
            // Keys and Values are written in two separate passes. This relies on an unmodified
            // Dictionary enumerating Keys and Values in the same order, so the i-th GUID pairs
            // with the i-th float. LoadVersion4 reads all GUIDs first and then all floats to
            // match.
            foreach (var key in ModalCooldownTimers.Keys)
            {
                PersistentUtils.WriteGuid(writer, key.ID);
            }

            // Must come right after the key loop, with no change to the dictionary in between, or
            // the values no longer line up with the keys written above.
            foreach (var val in ModalCooldownTimers.Values)
            {
                PersistentUtils.WriteFloat(writer, val);
            }

            //talents
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.m_talents.Count);
            for (int i = 0; i < m_persistentCharacterStats.m_talents.Count; ++i)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStats.m_talents[i].ID);
            }

            //EmpowerPointsUsed
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.EmpowerPointsUsed.GetSaveVersion());
            // PreSave runs before Save, and also before SaveJson, so the OnyxInt can prepare its
            // state before it is written.
            m_persistentCharacterStats.EmpowerPointsUsed.PreSave();
            m_persistentCharacterStats.EmpowerPointsUsed.Save(writer);

            //active proficiency abilities
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.m_activeProficiencyAbilities.Count);
            for (int i = 0; i < m_persistentCharacterStats.m_activeProficiencyAbilities.Count; ++i)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStats.m_activeProficiencyAbilities[i].ID);
            }

            // AbilityHistory
            PersistentUtils.WriteInt(writer, m_persistentCharacterStats.AbilityHistory.Count);
            for (int i = 0; i < m_persistentCharacterStats.AbilityHistory.Count; ++i)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStats.AbilityHistory[i]);
            }
        }

        /// <summary>
        /// Writes a comma-separated sequence of JSON members with no enclosing braces, so the
        /// caller must supply the surrounding object. Every section ends with a comma except
        /// AbilityHistory, which must stay last. A section added after it needs a comma written
        /// before it.
        /// </summary>
        public virtual void SaveJson(StringBuilder writer)
        {
            //experience
            PersistentUtils.WriteJsonInt(writer, "m_experience", m_persistentCharacterStats.m_experience);
            PersistentUtils.WriteJsonComma(writer);

            //level
            PersistentUtils.WriteJsonInt(writer, "Level", m_persistentCharacterStats.Level);
            PersistentUtils.WriteJsonComma(writer);

            //Stored level
            PersistentUtils.WriteJsonInt(writer, "m_notifiedLevel", m_persistentCharacterStats.m_notifiedLevel);
            PersistentUtils.WriteJsonComma(writer);

            //Fatigue
            PersistentUtils.WriteJsonFloat(writer, "m_fatigueAccrued", m_persistentCharacterStats.m_fatigueAccrued);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonBool(writer, "EvadeEverything", m_persistentCharacterStats.EvadeEverything);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonInt(writer, "AttackerToHitRollOverride", m_persistentCharacterStats.AttackerToHitRollOverride);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonFloat(writer, "CurrentGrimoireCooldown", m_persistentCharacterStats.CurrentGrimoireCooldown);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonFloat(writer, "m_detectTimer", m_persistentCharacterStats.m_detectTimer);
            PersistentUtils.WriteJsonComma(writer);

            //RecoveryTimer
            PersistentUtils.WriteJsonFloat(writer, "RecoveryTimer", m_persistentCharacterStats.RecoveryTimer);
            PersistentUtils.WriteJsonComma(writer);

            //m_hasStartingAbilities
            PersistentUtils.WriteJsonBool(writer, "m_hasStartingAbilities", m_persistentCharacterStats.m_hasStartingAbilities);
            PersistentUtils.WriteJsonComma(writer);

            //Modal Cooldown Timers - this was already an old issue what we use guid as key before, Inspector serialization does not support Dictionary with Guid key, the result will effect by random amount of Id
            //We need to use List for that and old value of current character stats will be cleared when loading
            {
                PersistentUtils.WriteJsonArrayBegin(writer, "ModalCooldownTimers");

                // Tracks the first entry so commas go only between pairs. An empty dictionary
                // writes an empty array.
                bool tempValue = true;
                foreach (ModalGroupGameData key in ModalCooldownTimers.Keys)
                {
                    if (tempValue)
                        tempValue = false;
                    else
                        PersistentUtils.WriteJsonComma(writer);

                    // Each timer is written as a GUID and a string pair inside an array rather
                    // than a JSON object keyed by GUID.
                    PersistentUtils.WriteJsonKeyValuePair(writer, key.ID, ModalCooldownTimers[key].ToString());

                }
                PersistentUtils.WriteJsonArrayEnd(writer);
                PersistentUtils.WriteJsonComma(writer);
            }

            //talents
            {
                PersistentUtils.WriteJsonArrayBegin(writer, "m_talents");
                for (int i = 0; i < m_persistentCharacterStats.m_talents.Count; ++i)
                {
                    // The comma is written before every element except the first, so an empty list
                    // gives an empty array and no trailing comma.
                    if (i > 0)
                        PersistentUtils.WriteJsonComma(writer);

                    PersistentUtils.WriteJsonArrayValue(writer, m_persistentCharacterStats.m_talents[i].ID.ToString());
                }

                PersistentUtils.WriteJsonArrayEnd(writer);
                PersistentUtils.WriteJsonComma(writer);
            }

            //EmpowerPointsUsed
            {
                m_persistentCharacterStats.EmpowerPointsUsed.PreSave();
                // The nested object writes its own member or members here; the comma after it
                // separates it from m_activeProficiencyAbilities.
                m_persistentCharacterStats.EmpowerPointsUsed.SaveJson(writer);
                PersistentUtils.WriteJsonComma(writer);
            }

            //active proficiency abilities
            {
                PersistentUtils.WriteJsonArrayBegin(writer, "m_activeProficiencyAbilities");
                for (int i = 0; i < m_persistentCharacterStats.m_activeProficiencyAbilities.Count; ++i)
                {
                    if (i > 0)
                        PersistentUtils.WriteJsonComma(writer);

                    PersistentUtils.WriteJsonArrayValue(writer, m_persistentCharacterStats.m_activeProficiencyAbilities[i].ID.ToString());
                }
                PersistentUtils.WriteJsonArrayEnd(writer);
                PersistentUtils.WriteJsonComma(writer);
            }

            // AbilityHistory
            {
                PersistentUtils.WriteJsonArrayBegin(writer, "AbilityHistory");
                for (int i = 0; i < m_persistentCharacterStats.AbilityHistory.Count; ++i)
                {
                    if (i > 0)
                        PersistentUtils.WriteJsonComma(writer);

                    PersistentUtils.WriteJsonArrayValue(writer, m_persistentCharacterStats.AbilityHistory[i].ToString());
                }
                // No comma follows, because this is the final member written by SaveJson.
                PersistentUtils.WriteJsonArrayEnd(writer);
            }
        }

        /// <summary>
        /// Stores the version and registers the object before dispatching. Registration happens
        /// even when the version is invalid and the switch then throws.
        /// </summary>
        public virtual void Load(BinaryReader reader, int version)
	    {
            m_loadVersion = version;
            // Registers with the version from the stream, not SaveVersion, so whatever handles the
            // registration sees the version that was actually loaded.
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch (m_loadVersion)
            {
                case 4:
                    LoadVersion4(reader);
                    break;
                case 3:
                    LoadVersion3(reader);
                    break;
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                // Any version outside 1 to 4, including 0 or anything above SaveVersion, aborts
                // the load with an exception rather than reading an unknown layout.
                default:
                    throw new Exception("Invalid version number " + version + " passed into CharacterStats.");
            }
        }

        /// <summary>
        /// Reads nothing from jsonReader and only registers the object as loaded with version 1.
        /// The values written by SaveJson are not restored here.
        /// </summary>
        public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        /// <summary>
        /// Reads fields in exactly the order Save writes them, with no markers between them.
        /// Adding, removing or reordering a field in one method without the other shifts every
        /// later read, so a new layout needs a new SaveVersion and its own LoadVersionN.
        /// </summary>
        private void LoadVersion4(BinaryReader reader)
        {
            // Resets the whole persistent block first, so anything the stream does not supply
            // falls back to the cleared state instead of keeping values from before the load.
            m_persistentCharacterStats.Clear();

            //experience
            m_persistentCharacterStats.m_experience = PersistentUtils.ReadInt(reader);

            //level
            m_persistentCharacterStats.Level = PersistentUtils.ReadInt(reader);

            //Stored level
            m_persistentCharacterStats.m_notifiedLevel = PersistentUtils.ReadInt(reader);

            //Fatigue
            m_persistentCharacterStats.m_fatigueAccrued = PersistentUtils.ReadFloat(reader);

            m_persistentCharacterStats.EvadeEverything = PersistentUtils.ReadBool(reader);

            m_persistentCharacterStats.AttackerToHitRollOverride = PersistentUtils.ReadInt(reader);

            m_persistentCharacterStats.CurrentGrimoireCooldown = PersistentUtils.ReadFloat(reader);

            m_persistentCharacterStats.m_detectTimer = PersistentUtils.ReadFloat(reader);

            //RecoveryTimer
            m_persistentCharacterStats.RecoveryTimer = PersistentUtils.ReadFloat(reader);

            //m_hasStartingAbilities
            m_persistentCharacterStats.m_hasStartingAbilities = PersistentUtils.ReadBool(reader);

            //Modal Cooldown Timers
            ModalCooldownTimers.Clear();
            // The count is shared by both the GUID block and the float block. For example, a count
            // of 2 means 2 GUIDs followed by 2 floats, not alternating pairs.
            int nModalTimers = PersistentUtils.ReadInt(reader);
            List<ModalGroupGameData> modalIDs = new List<ModalGroupGameData>();
            for (int i = 0; i < nModalTimers; i++)
            {
                // An ID that no longer resolves to a ModalGroupGameData becomes
                // ModalGroupGameData.Empty instead of null. This keeps the entry, so the index
                // still lines up with its float below.
                modalIDs.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as ModalGroupGameData);
                // Indexing by i works because modalIDs started empty, so element i is always the
                // one just added.
                if (modalIDs[i] == null)
                    modalIDs[i] = ModalGroupGameData.Empty;
            }
            List<float> modalTimerValues = new List<float>();
            for (int i = 0; i < nModalTimers; i++)
            {
                modalTimerValues.Add(PersistentUtils.ReadFloat(reader));
            }
            // Pairs the two lists by index, which rebuilds the key-to-value mapping written by
            // Save.
            for (int i = 0; i < nModalTimers; i++)
            {
                ModalCooldownTimers[modalIDs[i]] = modalTimerValues[i];
            }

            //talents
            m_talents.Clear();
            int nTalents = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < nTalents; i++)
            {
                // m_talents and m_persistentCharacterStats.m_talents are the same list, so the
                // Clear above ensures index i here is the talent just read.
                m_persistentCharacterStats.m_talents.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericTalentGameData);
                // An unresolved talent GUID is stored as GenericTalentGameData.Empty, not dropped.
                // This keeps the loaded count equal to the saved count and keeps later entries
                // from being skipped.
                if (m_persistentCharacterStats.m_talents[i] == null)
                    m_persistentCharacterStats.m_talents[i] = GenericTalentGameData.Empty;
            }

            //EmpowerPointsUsed
            int empowerUsedVersion = PersistentUtils.ReadInt(reader);
            // The version is read from the stream rather than taken from this object's version.
            // This lets OnyxInt change its own layout independently of CharacterStats.
            m_persistentCharacterStats.EmpowerPointsUsed.Load(reader, empowerUsedVersion);

            //active proficiency abilities
            m_activeProficiencyAbilities.Clear();
            int nProfAbilities = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < nProfAbilities; i++)
            {
                // The same rule applies here: an ability that cannot be found becomes
                // GenericAbilityGameData.Empty, so the list length always matches the saved count.
                m_persistentCharacterStats.m_activeProficiencyAbilities.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as GenericAbilityGameData);
                if (m_persistentCharacterStats.m_activeProficiencyAbilities[i] == null)
                    m_persistentCharacterStats.m_activeProficiencyAbilities[i] = GenericAbilityGameData.Empty;
            }

            // AbilityHistory
            AbilityHistory.Clear();
            int nAbilityHistoryCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < nAbilityHistoryCount; ++i)
            {
                // History is kept as raw GUIDs and is not resolved against game data. IDs with no
                // matching object therefore load unchanged and are saved back as they are.
                m_persistentCharacterStats.AbilityHistory.Add(PersistentUtils.ReadGuid(reader));
            }

        }
        #endregion
        #endregion
    }
}
