/*
 * Keeps the status effects active on one character and decides whether a newly applied effect
 * merges with, stacks on, or replaces the ones already there. Removals run through
 * ClearStatusEffect and RemoveInstanceFromLists, which keep the effect list and the bundle list in
 * step. OnyxStart hooks health, combat, movement, equipment, AI, combat-end, time-jump and
 * character-destroyed events and forwards each one to every active effect, and OnyxDestroy unhooks
 * them. Saving writes the effect list plus a flattened list of stacked effects that PreSave must
 * fill first; PostLoad rebuilds the bundles after Load. Stat and presence queries are either
 * answered by scanning the list or forwarded to a lazily built StatusEffectContext.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Implements both the binary and the Json persistence interfaces and is enumerable over its
    /// top-level effects. It also serves as the context source and the instance source for
    /// StatusEffectContext, so the context reads its effects back through GetContextStatusEffects.
    /// </summary>
    [System.Serializable]
    public class StatusEffectManager : OnyxBehavior, IPersistentData, IPersistentDataJson, IEnumerable<StatusEffectInstance>, System.Collections.IEnumerable, IStatusEffectContextSource, IStatusEffectContextInstanceSource
    {
        /// <summary>
        /// Written by Save and compared against the stored version in Load. Load's switch uses this
        /// constant as the label for the version 2 reader, so raising it moves that label: version
        /// 2 data would then reach the default branch and throw, unless a literal case 2 is added.
        /// </summary>
        public const int SaveVersion = 2;

        /// <summary>
        /// Returned by GetTypeID so the save system can tag this component's record in the stream.
        /// </summary>
        public static readonly Guid TypeID = new Guid("72b34912-8170-4267-aaa8-d081690666d7");

        #region Private Variables

        /// <summary>
        /// Holds the version passed to the most recent Load. The switch in Load reads it back to
        /// pick a reader.
        /// </summary>
        [System.NonSerialized] private int m_loadVersion;

        // This save data separation is temporary. Currently it's used to let prefabs have a set of Json
        // to serialize and apply to objects AFTER awake. But I do not want prefabs to contain guids and
        // there's no way to instance an attribute with an Json. So for now we'll serialize it upon save
        // into a different set.
        [HideInInspector]
        private PersistentData m_persistentStatusEffectManager = new PersistentData();

        /// <summary>
        /// Both lists are NonSerialized, so Unity's serializer skips them. They reach disk only
        /// through the explicit Save and SaveJson paths below.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            /// <summary>
            /// Top-level effects only. An effect stacked under another lives in that head's
            /// StackedEffects and is not listed here, so every scan and count in this class sees
            /// stack heads alone.
            /// </summary>
            [System.NonSerialized] public List<StatusEffectInstance> m_statusEffects = new List<StatusEffectInstance>();
            /// <summary>
            /// Filled by PreSave from every head's StackedEffects and written as the second section
            /// of the save. It is a snapshot taken for saving, not live state.
            /// </summary>
            [System.NonSerialized] public List<StatusEffectInstance> m_serializedStackedEffects = new List<StatusEffectInstance>();
        }

        /// <summary>
        /// Forwards to the persistent holder so the rest of the class works with the list directly.
        /// StatusEffects wraps whatever list is present at first access, so the list should be
        /// changed in place rather than swapped through this setter.
        /// </summary>
        private List<StatusEffectInstance> m_statusEffects
        {
            get { return m_persistentStatusEffectManager.m_statusEffects; }
            set { m_persistentStatusEffectManager.m_statusEffects = value; }
        }

        private List<StatusEffectInstance> m_serializedStackedEffects
        {
            get { return m_persistentStatusEffectManager.m_serializedStackedEffects; }
            set { m_persistentStatusEffectManager.m_serializedStackedEffects = value; }
        }

        private StatusEffectContext m_context;
        private IStatusEffectTarget m_target;
        /// <summary>
        /// Groups of effects built by AddStatusEffectToBundle. Every add and removal path updates
        /// it alongside m_statusEffects, and PostLoad rebuilds it from scratch.
        /// </summary>
        private List<StatusEffectBundle> m_statusEffectBundles = new List<StatusEffectBundle>();
        private ReadOnlyCollection<StatusEffectInstance> m_readonlyStatusEffects;
        private ReadOnlyCollection<StatusEffectBundle> m_readonlyStatusEffectBundles;

        #endregion Private Variables

        #region Public Interface

        /// <summary>
        /// Looks up the target component on first use and caches it. The same target is passed to
        /// the CanApply checks, to the duration calculations and to OnAdd.
        /// </summary>
        public IStatusEffectTarget Target
        {
            get
            {
                if (m_target == null)
                {
                    m_target = GetComponent<IStatusEffectTarget>();
                }

                return m_target;
            }
        }

        /// <summary>
        /// Created on first access and bound to this manager as its source. Every
        /// CalculateStatValueForAttack, CalculateValueForStat and HasStatusEffect overload that
        /// takes a stat goes through it.
        /// </summary>
        public StatusEffectContext Context
        {
            get
            {
                if (m_context == null)
                {
                    m_context = new StatusEffectContext((IStatusEffectContextSource)this);
                }

                return m_context;
            }
        }

        /// <summary>
        /// A read-only view over the live list, so callers see adds and removals without copying.
        /// Code outside this class can read the effects but cannot insert or remove them.
        /// </summary>
        public ReadOnlyCollection<StatusEffectInstance> StatusEffects
        {
            get
            {
                if (m_readonlyStatusEffects == null)
                {
                    m_readonlyStatusEffects = new ReadOnlyCollection<StatusEffectInstance>(m_statusEffects);
                }

                return m_readonlyStatusEffects;
            }
        }

        public ReadOnlyCollection<StatusEffectBundle> StatusEffectBundles
        {
            get
            {
                if (m_readonlyStatusEffectBundles == null)
                {
                    m_readonlyStatusEffectBundles = new ReadOnlyCollection<StatusEffectBundle>(m_statusEffectBundles);
                }

                return m_readonlyStatusEffectBundles;
            }
        }

        /// <summary>
        /// Fired when a new effect is listed, when an effect joins an existing stack (AddEffect
        /// raises it for the stacked instance), and from ReAddStatusEffect.
        /// </summary>
        public OnyxEvent<StatusEffectManager, StatusEffectInstance> OnAddStatusEffect = new OnyxEvent<StatusEffectManager, StatusEffectInstance>();

        /// <summary>
        /// Raised only when an effect is fully removed. Popping a single layer off a stack in
        /// ClearStatusEffect fires neither this event nor OnStatusEffectsChanged.
        /// </summary>
        public OnyxEvent<StatusEffectManager, StatusEffectInstance> OnClearStatusEffect = new OnyxEvent<StatusEffectManager, StatusEffectInstance>();

        public OnyxEvent<StatusEffectManager> OnStatusEffectsChanged = new OnyxEvent<StatusEffectManager>();

        /// <summary>
        /// Lets a manager be passed wherever a context is expected. A null manager converts to a
        /// null context instead of throwing.
        /// </summary>
        public static implicit operator StatusEffectContext(StatusEffectManager manager)
        {
            return manager != null ? manager.Context : null;
        }

        #endregion Public Interface

        #region IPersistentData Implementation

        public virtual Guid GetTypeID()
        {
            return TypeID;
        }

        public virtual int GetSaveVersion()
        {
            return SaveVersion;
        }

        public virtual bool ShouldSave()
        {
            return true;
        }

        /// <summary>
        /// Layout per section: an int count, then for each effect its save version, its type guid,
        /// and the effect's own data. The stacked section is written from
        /// m_serializedStackedEffects as it stands, so PreSave has to run first for it to be
        /// current. Each instance's PreSave is called just before its data is written.
        /// </summary>
        public virtual void Save(BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, this.m_persistentStatusEffectManager.m_statusEffects.Count);
            for (int i = 0; i < this.m_persistentStatusEffectManager.m_statusEffects.Count; ++i)
            {
                PersistentUtils.WriteInt(writer, m_persistentStatusEffectManager.m_statusEffects[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectManager.m_statusEffects[i].GetTypeID());
                m_persistentStatusEffectManager.m_statusEffects[i].PreSave();
                m_persistentStatusEffectManager.m_statusEffects[i].Save(writer);
            }

            PersistentUtils.WriteInt(writer, this.m_persistentStatusEffectManager.m_serializedStackedEffects.Count);
            for (int i = 0; i < this.m_persistentStatusEffectManager.m_serializedStackedEffects.Count; ++i)
            {
                PersistentUtils.WriteInt(writer, m_persistentStatusEffectManager.m_serializedStackedEffects[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentStatusEffectManager.m_serializedStackedEffects[i].GetTypeID());
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].PreSave();
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].Save(writer);
            }
        }

        /// <summary>
        /// Emits the same two sections as Save, as two named Json arrays separated by a comma.
        /// Commas go between elements only: the first element writes none. The type guid and
        /// version are not written here.
        /// </summary>
        public virtual void SaveJson(StringBuilder writer)
        {
            PersistentUtils.WriteJsonArrayBegin(writer, "m_statusEffects");
            for (int i = 0; i < this.m_persistentStatusEffectManager.m_statusEffects.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentStatusEffectManager.m_statusEffects[i].PreSave();
                m_persistentStatusEffectManager.m_statusEffects[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }

            PersistentUtils.WriteJsonArrayEnd(writer);

            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedStackedEffects");
            for (int i = 0; i < this.m_persistentStatusEffectManager.m_serializedStackedEffects.Count; ++i)
            {
                if (i != 0)
                {
                    PersistentUtils.WriteJsonComma(writer);
                }

                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].PreSave();
                m_persistentStatusEffectManager.m_serializedStackedEffects[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }

            PersistentUtils.WriteJsonArrayEnd(writer);
        }

        /// <summary>
        /// Registers with the save manager before reading. Version 2 data holds both sections and
        /// version 1 data holds only the main list. Any other number throws, which stops the load
        /// of this component.
        /// </summary>
        public virtual void Load(BinaryReader reader, int version)
        {
            this.m_loadVersion = version;

            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

            switch (this.m_loadVersion)
            {
                case SaveVersion:
                    LoadVersion2(reader);
                    break;

                case 1:
                    LoadVersion1(reader);
                    break;

                default:
                    throw new Exception("Invalid version number " + version + " passed into StatusEffectManager.");
            }
        }

        public virtual void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

        /// <summary>
        /// Reads back the layout Save writes. Each entry's guid is resolved to a type, an instance
        /// is built with Activator and then reads its own data with its stored version. The guid
        /// has to resolve to a StatusEffectInstance type, because the as cast yields null for any
        /// other type.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            this.m_statusEffects.Clear();

            int statusEffectCount = PersistentUtils.ReadInt(reader);

            for (int i = 0; i < statusEffectCount; ++i)
            {
                int saveVersion = PersistentUtils.ReadInt(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));

                var statusEffectInstance = Activator.CreateInstance(type) as StatusEffectInstance;
                statusEffectInstance.Load(reader, saveVersion);
                this.m_persistentStatusEffectManager.m_statusEffects.Add(statusEffectInstance);
            }

            // The stacked section is read the same way into its own list. Nothing here links these
            // instances back to their stack heads.
            this.m_serializedStackedEffects.Clear();

            int serializedStackedEffectsCount = PersistentUtils.ReadInt(reader);

            for (int i = 0; i < serializedStackedEffectsCount; ++i)
            {
                int saveVersion = PersistentUtils.ReadInt(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));

                var statusEffectInstance = Activator.CreateInstance(type) as StatusEffectInstance;
                statusEffectInstance.Load(reader, saveVersion);
                this.m_persistentStatusEffectManager.m_serializedStackedEffects.Add(statusEffectInstance);
            }
        }

        /// <summary>
        /// Version 1 streams end after the main list, so the stacked list is neither cleared nor
        /// read here.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            this.m_statusEffects.Clear();

            int statusEffectCount = PersistentUtils.ReadInt(reader);

            for (int i = 0; i < statusEffectCount; ++i)
            {
                int saveVersion = PersistentUtils.ReadInt(reader);
                Type type = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));

                var statusEffectInstance = Activator.CreateInstance(type) as StatusEffectInstance;
                statusEffectInstance.Load(reader, saveVersion);
                this.m_persistentStatusEffectManager.m_statusEffects.Add(statusEffectInstance);
            }
        }

        #endregion IPersistentData Implementation

        #region OnyxBehavior Implementation

        /// <summary>
        /// Each subscription made here has a matching removal in OnyxDestroy, and any new hook
        /// needs both. The character components are optional; each one is wired only when present
        /// on this object.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();

            GameState.OnCombatEnd.Subscribe(HandleOnCombatEnd);
            WorldTime.Instance.OnTimeJump += HandleOnTimeJump;
            CharacterObjectManager.Instance.OnCharacterDestroyed.Subscribe(HandleOnCharacterDestroyed);

            Health health = GetComponent<Health>();

            if (health)
            {
                health.OnDeath += HandleOnDeath;
                health.OnUnconscious += HandleOnUnconscious;
                health.OnDamaged += HandleOnDamaged;
                health.OnAttacked += HandleOnAttacked;
                health.OnHealed += HandleOnHealed;
            }

            Mover mover = GetComponent<Mover>();

            if (mover != null)
            {
                mover.OnMovementStarted.Subscribe(HandleOnMovementStarted);
                mover.OnMovementStopped.Subscribe(HandleOnMovementStopped);
            }

            CharacterStats combat = GetComponent<CharacterStats>();

            if (combat != null)
            {
                combat.OnAttackEnter += HandleOnAttackEnter;
                combat.OnAttackHitFrame += HandleOnAttackLaunch;
                combat.OnPreCalculateDamageDealt += HandleOnPreCalculateDamageDealt;
                combat.OnPostCalculateDamageDealt += HandleOnPostCalculateDamageDealt;
                combat.OnPreCalculateDamageTaken += HandleOnPreCalculateDamageTaken;
                combat.OnPostCalculateDamageTaken += HandleOnPostCalculateDamageTaken;
                combat.OnKill += HandleOnKill;
                combat.OnResting += HandleOnRest;
                combat.OnEngagement += HandleOnEngageOther;
                combat.OnEngagementBreak += HandleOnEngageOtherBroken;
                combat.OnEngagedByOther += HandleOnEngagedByOther;
                combat.OnEngagementByOtherBroken += HandleOnEngagementByOtherBroken;
                combat.OnWoundAdded += HandleOnWoundAdded;
                combat.OnPostIncomingAttackRollCalculated += HandlePostIncomingAttackRoll;
                combat.OnSuccessfulInterrupt += HandleOnSuccessfulInterrupt;
            }

            Equipment equipment = GetComponent<Equipment>();

            if (equipment != null)
            {
                equipment.OnEquipmentChanged += HandleOnEquipmentChanged;
            }

            AIController ai = GetComponent<AIController>();

            if (ai)
            {
                ai.OnAttackingSameTargetAsAllyStateChange += HandleOnAttackingSameTargetAsAllyStateChange;
            }

            // This is probably going to be a problem because the paperdoll won't be generated.
            // Better now than later.
            if (Paperdoll.IsObjectPaperdoll(gameObject))
            {
                return;
            }

            HandleAppearanceGenerated();
        }

        /// <summary>
        /// Flattens the stacks for saving. With two heads holding 2 and 1 stacked effects, the list
        /// ends up with 3 entries, in head order. It is cleared first, so repeated saves do not
        /// pile up duplicates.
        /// </summary>
        public virtual void PreSave()
        {
            m_serializedStackedEffects.Clear();
            for (int i = 0; i < m_statusEffects.Count; ++i)
            {
                m_serializedStackedEffects.AddRange(m_statusEffects[i].StackedEffects);
            }
        }

        /// <summary>
        /// Bundles are not saved, so after a load they are rebuilt by feeding each listed effect
        /// through the same grouping used when effects are added.
        /// </summary>
        public void PostLoad()
        {
            m_statusEffectBundles.Clear();
            for (int i = 0; i < m_statusEffects.Count; ++i)
            {
                AddStatusEffectToBundle(m_statusEffects[i]);
            }
        }

        /// <summary>
        /// Undoes OnyxStart. The world singletons are checked before unsubscribing and the
        /// combat-end and mover events go through UnsubscribeSafe, so teardown continues when those
        /// objects are already gone.
        /// </summary>
        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();

            OnyxEventUtility.UnsubscribeSafe(GameState.OnCombatEnd, HandleOnCombatEnd);

            if (CharacterObjectManager.Instance)
            {
                CharacterObjectManager.Instance.OnCharacterDestroyed.Unsubscribe(HandleOnCharacterDestroyed);
            }

            if (WorldTime.Instance)
            {
                WorldTime.Instance.OnTimeJump -= HandleOnTimeJump;
            }

            Health health = GetComponent<Health>();

            if (health)
            {
                health.OnDeath -= HandleOnDeath;
                health.OnUnconscious -= HandleOnUnconscious;
                health.OnDamaged -= HandleOnDamaged;
                health.OnAttacked -= HandleOnAttacked;
                health.OnHealed -= HandleOnHealed;
            }

            Mover mover = GetComponent<Mover>();

            if (mover != null)
            {
                OnyxEventUtility.UnsubscribeSafe(mover.OnMovementStarted, HandleOnMovementStarted);
                OnyxEventUtility.UnsubscribeSafe(mover.OnMovementStopped, HandleOnMovementStopped);
            }

            CharacterStats combat = GetComponent<CharacterStats>();

            if (combat != null)
            {
                combat.OnAttackEnter -= HandleOnAttackEnter;
                combat.OnAttackHitFrame -= HandleOnAttackLaunch;
                combat.OnPreCalculateDamageDealt -= HandleOnPreCalculateDamageDealt;
                combat.OnPostCalculateDamageDealt -= HandleOnPostCalculateDamageDealt;
                combat.OnPreCalculateDamageTaken -= HandleOnPreCalculateDamageTaken;
                combat.OnPostCalculateDamageTaken -= HandleOnPostCalculateDamageTaken;
                combat.OnKill -= HandleOnKill;
                combat.OnResting -= HandleOnRest;
                combat.OnEngagement -= HandleOnEngageOther;
                combat.OnEngagementBreak -= HandleOnEngageOtherBroken;
                combat.OnEngagedByOther -= HandleOnEngagedByOther;
                combat.OnEngagementByOtherBroken -= HandleOnEngagementByOtherBroken;
                combat.OnWoundAdded -= HandleOnWoundAdded;
                combat.OnPostIncomingAttackRollCalculated -= HandlePostIncomingAttackRoll;
                combat.OnSuccessfulInterrupt -= HandleOnSuccessfulInterrupt;
            }

            Equipment equipment = GetComponent<Equipment>();

            if (equipment != null)
            {
                equipment.OnEquipmentChanged -= HandleOnEquipmentChanged;
            }

            AIController ai = GetComponent<AIController>();

            if (ai)
            {
                ai.OnAttackingSameTargetAsAllyStateChange -= HandleOnAttackingSameTargetAsAllyStateChange;
            }
        }

        /// <summary>
        /// Ticks each effect with the frame delta, walking backwards so an effect that removes
        /// itself during its update does not make the loop skip its neighbour.
        /// </summary>
        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.OnUpdate(Time.deltaTime);
            }

            // Update Children
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                if (m_statusEffects[i].ParentEffect != null)
                {
                    continue;
                }

                m_statusEffects[i].PropagateStateToChildren();
            }
        }

        #endregion OnyxBehavior Implementation

        #region IStatusEffectContextInstanceSource Implementation

        /// <summary>
        /// Appends to the caller's buffer without clearing it, so the caller controls reuse.
        /// </summary>
        public void GetContextStatusEffects(List<StatusEffectInstance> buffer)
        {
            buffer.AddRange(m_statusEffects);
        }

        #endregion IStatusEffectContextInstanceSource Implementation

        #region IEnumerable<StatusEffectInstance> Implementation

        /// <summary>
        /// Hands out the List enumerator. Adding or clearing effects while a foreach over this
        /// manager is running makes List throw on the next step.
        /// </summary>
        public IEnumerator<StatusEffectInstance> GetEnumerator()
        {
            return m_statusEffects.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_statusEffects.GetEnumerator();
        }

        #endregion IEnumerable<StatusEffectInstance> Implementation

        #region Manage StatusEffects

        /// <summary>
        /// Passes Target both as the recipient and in a second target position of CanApply.
        /// failReason is filled by the game data when the check fails.
        /// </summary>
        private bool CanApplyStatusEffect(Game.GameData.StatusEffectGameData gameData, IStatusEffectOrigin origin, bool empowered, float shapeAdjust, ref string failReason)
        {
            return gameData.CanApply(Target, origin, Target, empowered, shapeAdjust, ref failReason);
        }

        /// <summary>
        /// Picks the merge rule from the effect data's ApplicationBehavior. A Success result means
        /// the caller should list the instance as a new effect. Merged and Stacked results mean an
        /// existing effect absorbed it, and StackTooHigh means the stack is full. Behaviours not
        /// covered here, and cases where no matching effect exists, fall through to Success.
        /// </summary>
        private StatusEffectAddResult TryMergeWithExisting(StatusEffectInstance instance, IStatusEffectOrigin origin)
        {
            Game.GameData.StatusEffectGameData gameData = instance.GameData;

            switch (gameData.ApplicationBehavior)
            {
                // Replacement: every similar effect is cleared along with its stacks, then the
                // switch falls through to Success so the new instance is added fresh.
                case Game.GameData.StatusEffectApplyBehavior.RemoveExistingIfAlreadyApplied:
                {
                    if (HasSimilarEffect(gameData))
                    {
                        ClearSimilarEffects(gameData);
                    }

                    break;
                }

                // Extends the similar effect with the most time left, never shortens it. The new
                // length comes from the override when one is set, otherwise from CalculateDuration
                // with a multiplier of 1.
                case Game.GameData.StatusEffectApplyBehavior.UseLongerDurationIfAlreadyApplied:
                {
                    if (HasSimilarEffect(gameData))
                    {
                        StatusEffectInstance longestDurationExisting = GetLongestDurationForSimilarEffect(gameData);
                        if (longestDurationExisting != null)
                        {
                            float totalTimeLeft = longestDurationExisting.LocalDurationLeft;
                            float newTotalTime = instance.IsDurationOverridden
                                ? instance.OverrideTotalDuration
                                : (float)gameData.CalculateDuration(origin, Target, 1.0f, instance.Empowered, instance.ShapeAdjust, null);

                            // The bonus tops the existing effect up to the longer of the two
                            // lengths. With 4 seconds left and a new duration of 10, the bonus is
                            // 10 − 4 = 6 and 10 seconds remain. With 12 seconds left, the bonus is
                            // 0. Both figures assume LocalDurationLeft and DurationLeft match.
                            longestDurationExisting.AddBonusDuration(Mathf.Max(newTotalTime, totalTimeLeft) - longestDurationExisting.DurationLeft);

                            return new StatusEffectAddResult(StatusEffectAddResultType.Merged, instance, longestDurationExisting);
                        }
                    }

                    break;
                }

                case Game.GameData.StatusEffectApplyBehavior.AddDurationIfAlreadyApplied:
                {
                    if (HasSimilarEffect(gameData))
                    {
                        // Only the similar effect with the most remaining time receives the added
                        // duration. The new instance is not listed.
                        StatusEffectInstance longestDurationExisting = GetLongestDurationForSimilarEffect(gameData);
                        if (longestDurationExisting != null)
                        {
                            // Unlike the longer-duration rule, the full new duration is added on
                            // top. With 4 seconds left and a new duration of 10, the result is 14.
                            float newTotalTime = instance.IsDurationOverridden
                                ? instance.OverrideTotalDuration
                                : (float)gameData.CalculateDuration(origin, Target, 1.0f, instance.Empowered, instance.ShapeAdjust, null);

                            longestDurationExisting.AddBonusDuration(newTotalTime);

                            return new StatusEffectAddResult(StatusEffectAddResultType.Merged, instance, longestDurationExisting);
                        }
                    }

                    break;
                }

                // Stacks only onto a similar effect from the same origin. A matching effect from a
                // different origin leaves the new one to be added on its own.
                case Game.GameData.StatusEffectApplyBehavior.StackIfAlreadyApplied:
                {
                    StatusEffectInstance similarFromOrigin = GetSimilarEffectFromOrigin(gameData, origin);
                    if (similarFromOrigin != null)
                    {
                        return TryMergeStack(instance, similarFromOrigin, origin);
                    }

                    break;
                }

                // Stacks onto the first similar effect in the list, whatever its origin.
                case Game.GameData.StatusEffectApplyBehavior.StackWithAllSimilarDataEffects:
                {
                    StatusEffectInstance similarEffect = GetSimilarEffect(gameData);
                    if (similarEffect != null)
                    {
                        return TryMergeStack(instance, similarEffect, origin);
                    }

                    break;
                }
            }

            return new StatusEffectAddResult(StatusEffectAddResultType.Success, instance);
        }

        /// <summary>
        /// A MaxStackQuantity of 0 means no limit. With a limit of 3 and a StackCount of 3 the
        /// result is StackTooHigh and nothing changes. Otherwise the longer-lasting of the two
        /// becomes the head: an existing effect with 5 seconds left and a new one lasting 8 makes
        /// the new one the head through SwapEffectStacks, which also lists it.
        /// </summary>
        private StatusEffectAddResult TryMergeStack(StatusEffectInstance instance, StatusEffectInstance existingEffect, IStatusEffectOrigin origin)
        {
            var gameData = instance.GameData;

            if (gameData.MaxStackQuantity == 0 || existingEffect.StackCount < gameData.MaxStackQuantity)
            {
                float totalTimeLeft = existingEffect.LocalDurationLeft;
                float newTotalTime = instance.IsDurationOverridden
                    ? instance.OverrideTotalDuration
                    : (float)gameData.CalculateDuration(origin, Target, 1.0f, instance.Empowered, instance.ShapeAdjust, null);

                if (totalTimeLeft >= newTotalTime)
                {
                    existingEffect.StackEffect(instance);
                }
                else
                {
                    SwapEffectStacks(existingEffect, instance);
                }

                return new StatusEffectAddResult(StatusEffectAddResultType.Stacked, instance, existingEffect);
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.StackTooHigh, instance);
            }
        }

        public StatusEffectAddResult AddEffect(StatusEffectInstance newStatusEffect, IStatusEffectOrigin origin)
        {
            return AddEffect(newStatusEffect, origin, false);
        }

        /// <summary>
        /// A null effect returns Invalid. The stat cache is reset before any merge or add. When the
        /// merge step reports that no new entry should be added, the method returns early. A
        /// Stacked instance still gets OnAdd, OnStart and OnAddStatusEffect, while Merged or
        /// StackTooHigh only notify the other effect, if one is present, through OnMerge.
        /// </summary>
        public StatusEffectAddResult AddEffect(StatusEffectInstance newStatusEffect, IStatusEffectOrigin origin, bool skipResistance)
        {
            if (newStatusEffect == null)
            {
                return StatusEffectAddResult.Invalid;
            }

            var combatComponent = GetComponent<CharacterStats>();
            if (combatComponent)
            {
                combatComponent.ResetCachedStats();
            }

            var mergeResult = TryMergeWithExisting(newStatusEffect, origin);
            if (!mergeResult.WasEffectAdded)
            {
                if (mergeResult.ResultType == StatusEffectAddResultType.Stacked)
                {
                    // Trigger the OnAddStatusEffect event because the effect was added but stacked without triggering the add event.
                    newStatusEffect.OnAdd(Target, origin, skipResistance);
                    newStatusEffect.OnStart();
                    OnAddStatusEffect.Trigger(this, newStatusEffect);
                }
                else
                {
                    if (mergeResult.OtherEffect != null)
                    {
                        mergeResult.OtherEffect.OnMerge();
                    }
                }

                return mergeResult;
            }

            // Measures how much recovery time a base of 1 becomes under the current effects,
            // before this effect changes them. The value is compared after the effect is added.
            var oldRecoveryTotalTime = 1.0f;
            if (combatComponent)
            {
                oldRecoveryTotalTime = (float)combatComponent.AdjustRecoveryTime(1.0f, null);
            }

            // OnAdd may leave the instance destroyed. A destroyed instance is never listed,
            // bundled or announced, and its result is returned as-is.
            StatusEffectAddResult newInstanceResult = newStatusEffect.OnAdd(Target, origin, skipResistance);
            if (newStatusEffect.Destroyed)
            {
                return newInstanceResult;
            }

            // The order matters: the effect is listed and bundled before OnStart and the events,
            // so handlers that query this manager already see it.
            m_statusEffects.Add(newStatusEffect);
            AddStatusEffectToBundle(newStatusEffect);
            newStatusEffect.OnStart();
            OnAddStatusEffect.Trigger(this, newStatusEffect);
            OnStatusEffectsChanged.Trigger(this);

            // When the new effect changes the recovery multiplier, the running recovery timer is
            // rescaled by the ratio. Going from 1.0 to 1.5 with 2 seconds on the timer passes 3
            // seconds to AdjustRemainingRecovery.
            if (combatComponent)
            {
                var newRecoveryTotalTime = (float)combatComponent.AdjustRecoveryTime(1.0f, null);
                if (newRecoveryTotalTime != oldRecoveryTotalTime)
                {
                    // Adjust recovery time proportionally
                    var multiplier = newRecoveryTotalTime / oldRecoveryTotalTime;
                    combatComponent.AdjustRemainingRecovery(combatComponent.RecoveryTimer * multiplier);
                }
            }

            Health health = GetComponent<Health>();

            // Start text for afflictions appears only while the target is alive and conscious. The
            // tutorial trigger fires only for active party members.
            if (newStatusEffect.IsTypedAffliction && health != null && !health.IsDeadOrUnconscious)
            {
                UI.UIPopcornTextManager.ShowEffectBeginText(
                    IDisplayNameUtilities.GetName(newStatusEffect),
                    Target.GetStatusEffectTargetGameObject());

                if (PartyManager.Instance.IsActivePartyMember(gameObject))
                {
                    TutorialManager.STriggerTutorialsOfType(Game.GameData.TutorialEventType.PartyMemberHasAffliction);
                }
            }

            return newInstanceResult;
        }

        /// <summary>
        /// Checks requirements before allocating anything. A failed check returns FailedRequirement
        /// carrying the reason, and null or empty game data returns Invalid. The empowered and
        /// shape values are set before AddEffect so that the merge step and OnAdd read them.
        /// </summary>
        public StatusEffectAddResult AddNewEffect(Game.GameData.StatusEffectGameData gameData, IStatusEffectOrigin origin = null, bool empowered = false, float shapeAdjust = 1.0f, bool skipResistance = false)
        {
            // If this is basic support for checking if its possible for the effect to be applied.
            string failReason = string.Empty;

            if (CanApplyStatusEffect(gameData, origin, empowered, shapeAdjust, ref failReason))
            {
                StatusEffectInstance instance = CreateNewStatusEffect(gameData);

                if (instance != null)
                {
                    instance.Empowered = empowered;
                    instance.ShapeAdjust = shapeAdjust;
                    return AddEffect(instance, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Same as AddNewEffect, except that OverrideTotalDuration is set first. This is the value
        /// the merge and stacking rules read in place of CalculateDuration when the duration counts
        /// as overridden.
        /// </summary>
        public StatusEffectAddResult AddNewEffect(Game.GameData.StatusEffectGameData gameData, IStatusEffectOrigin origin, float overrideDuration, bool empowered = false, float shapeAdjust = 1.0f, bool skipResistance = false)
        {
            // If this is basic support for checking if its possible for the effect to be applied.
            string failReason = string.Empty;

            if (CanApplyStatusEffect(gameData, origin, empowered, shapeAdjust, ref failReason))
            {
                StatusEffectInstance instance = CreateNewStatusEffect(gameData);

                if (instance != null)
                {
                    instance.OverrideTotalDuration = overrideDuration;
                    instance.Empowered = empowered;
                    instance.ShapeAdjust = shapeAdjust;
                    return AddEffect(instance, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// The origin effect becomes the parent and also the origin of the new instance. Children
        /// are left out of the root pass in OnyxUpdate and out of hostile-expiry notices, and they
        /// can be excluded from keyword counts.
        /// </summary>
        public StatusEffectAddResult AddNewChildEffect(Game.GameData.StatusEffectGameData gameData, StatusEffectInstance origin, bool empowered = false, float shapeAdjust = 1.0f, bool skipResistance = false)
        {
            // If this is basic support for checking if its possible for the effect to be applied.
            string failReason = string.Empty;
            if (CanApplyStatusEffect(gameData, origin, empowered, shapeAdjust, ref failReason))
            {
                StatusEffectInstance instance = CreateNewStatusEffect(gameData);

                if (instance != null)
                {
                    instance.Empowered = empowered;
                    instance.ShapeAdjust = shapeAdjust;
                    instance.ParentEffect = origin;
                    return AddEffect(instance, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Sets OverrideValue on the new instance before it enters AddEffect. The requirement check
        /// and the failure results match AddNewEffect.
        /// </summary>
        public StatusEffectAddResult AddNewEffectWithValueOverride(Game.GameData.StatusEffectGameData gameData, IStatusEffectOrigin origin, float overrideValue, bool empowered = false, float shapeAdjust = 1.0f, bool skipResistance = false)
        {
            // If this is basic support for checking if its possible for the effect to be applied.
            string failReason = string.Empty;

            if (CanApplyStatusEffect(gameData, origin, empowered, shapeAdjust, ref failReason))
            {
                StatusEffectInstance instance = CreateNewStatusEffect(gameData);

                if (instance != null)
                {
                    instance.OverrideValue = overrideValue;
                    instance.Empowered = empowered;
                    instance.ShapeAdjust = shapeAdjust;
                    return AddEffect(instance, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// Sets DamageTypeOverride on the new instance before it enters AddEffect. The requirement
        /// check and the failure results match AddNewEffect.
        /// </summary>
        public StatusEffectAddResult AddNewEffectWithDamageTypeOverride(Game.GameData.StatusEffectGameData gameData, IStatusEffectOrigin origin, Game.GameData.DamageType overrideType, bool empowered = false, float shapeAdjust = 1.0f, bool skipResistance = false)
        {
            // If this is basic support for checking if its possible for the effect to be applied.
            string failReason = string.Empty;

            if (CanApplyStatusEffect(gameData, origin, empowered, shapeAdjust, ref failReason))
            {
                StatusEffectInstance instance = CreateNewStatusEffect(gameData);

                if (instance != null)
                {
                    instance.DamageTypeOverride = overrideType;
                    instance.Empowered = empowered;
                    instance.ShapeAdjust = shapeAdjust;
                    return AddEffect(instance, origin, skipResistance);
                }
                else
                {
                    return StatusEffectAddResult.Invalid;
                }
            }
            else
            {
                return new StatusEffectAddResult(StatusEffectAddResultType.FailedRequirement, gameData, failReason);
            }
        }

        /// <summary>
        /// The new effect takes the old one into its stack. The old one leaves the list and its
        /// bundles, and the new head is appended at the end of both, so its list position differs
        /// from the old head's.
        /// </summary>
        public void SwapEffectStacks(StatusEffectInstance oldEffect, StatusEffectInstance newEffect)
        {
            newEffect.StackEffect(oldEffect);
            RemoveInstanceFromLists(oldEffect);
            m_statusEffects.Add(newEffect);
            AddStatusEffectToBundle(newEffect);
        }

        /// <summary>
        /// Returns null for null or empty game data. Callers treat null as Invalid.
        /// </summary>
        public StatusEffectInstance CreateNewStatusEffect(Game.GameData.StatusEffectGameData gameData)
        {
            return Allocate(gameData);
        }

        /// <summary>
        /// The effect goes into the first existing bundle that accepts it, checked in order. When
        /// no bundle accepts it, a new bundle holding only this effect is appended.
        /// </summary>
        private void AddStatusEffectToBundle(StatusEffectInstance effect)
        {
            bool addedToExistingBundle = false;
            for (int i = 0; !addedToExistingBundle && i < m_statusEffectBundles.Count; ++i)
            {
                if (m_statusEffectBundles[i].AddEffect(effect))
                {
                    addedToExistingBundle = true;
                }
            }

            if (!addedToExistingBundle)
            {
                var bundle = new StatusEffectBundle();
                bundle.AddEffect(effect);
                m_statusEffectBundles.Add(bundle);
            }
        }

        /// <summary>
        /// Only re-raises the add and changed events for an effect that is already held. The lists
        /// and bundles are left as they are.
        /// </summary>
        public void ReAddStatusEffect(StatusEffectInstance instance)
        {
            OnAddStatusEffect.Trigger(this, instance);
            OnStatusEffectsChanged.Trigger(this);
        }

        public bool ClearStatusEffect(StatusEffectInstance baseInstance, bool skipClearEvent = false)
        {
            return ClearStatusEffect(baseInstance, false, false, skipClearEvent);
        }

        /// <summary>
        /// A destroyed instance returns false with no side effects. OnClear runs on every other
        /// call, before the stacked and single cases split, and its result is what is returned; the
        /// effect is removed or popped either way. Effects with empty game data skip OnClear and
        /// count as clearable.
        /// </summary>
        public bool ClearStatusEffect(StatusEffectInstance baseInstance, bool isCounter, bool clearStacks, bool skipClearEvent = false)
        {
            if (baseInstance.Destroyed)
            {
                // It might be ok to continue here, but I'd like to know how this is happening.
                return false;
            }

            CharacterStats combatComponent = GetComponent<CharacterStats>();

            if (combatComponent)
            {
                combatComponent.ResetCachedStats();

                // Clearing an effect that has the invisible keyword starts the lingering
                // invisibility period on the combat component.
                if (baseInstance.HasKeyword(Game.GameData.GlobalReferencesGameData.Instance.InvisibleKeyword))
                {
                    combatComponent.StartInvisibleLinger();
                }
            }

            bool isClearable = DataObject.IsNullOrEmpty(baseInstance.GameData) || baseInstance.OnClear(this, skipClearEvent);

            // Popping one layer: the first stacked effect is promoted to head, taking the cleared
            // one into its stack, and the cleared one is then taken out of that stack again. As a
            // result the next effect in the stack replaces it in the list with no clear events.
            // Passing clearStacks skips this and removes the whole stack.
            if (baseInstance.StackCount > 1 && !clearStacks)
            {
                StatusEffectInstance lastHead = baseInstance.StackedEffects[0];
                SwapEffectStacks(baseInstance, lastHead);
                lastHead.RemoveStackedEffect(baseInstance);
            }
            else
            {
                if (clearStacks)
                {
                    baseInstance.ClearStackedEffects();
                }

                RemoveInstanceFromLists(baseInstance);

                OnClearStatusEffect.Trigger(this, baseInstance);
                OnStatusEffectsChanged.Trigger(this);

                // Other effects hear about a hostile expiry only for root, non-instant effects,
                // and only when clear events are not being skipped. The cleared effect is already
                // off the list at this point, so it does not receive its own notice.
                if (baseInstance.GameData.IsHostile &&
                    baseInstance.ParentEffect == null &&
                    baseInstance.DurationType != Game.GameData.StatusEffectDurationType.Instant &&
                    !skipClearEvent)
                {
                    HandleHostileEffectExpired(baseInstance);
                }

                Health health = GetComponent<Health>();
                // End text is shown once per stack, not for effects that sit inside another
                // effect's stack, and only while the target is alive and conscious.
                if (baseInstance.IsTypedAffliction && baseInstance.StackedParent == null && health != null && !health.IsDeadOrUnconscious)
                {
                    UI.UIPopcornTextManager.ShowEffectEndText(
                        IDisplayNameUtilities.GetName(baseInstance),
                        isCounter,
                        Target.GetStatusEffectTargetGameObject());
                }
            }

            return isClearable;
        }

        /// <summary>
        /// Removes the effect from the list and from every bundle that holds it. The loop runs
        /// backwards so that RemoveAt on an emptied bundle does not skip the next bundle.
        /// </summary>
        public void RemoveInstanceFromLists(StatusEffectInstance baseInstance)
        {
            m_statusEffects.Remove(baseInstance);

            for (int i = m_statusEffectBundles.Count - 1; i >= 0; --i)
            {
                var bundle = m_statusEffectBundles[i];
                bundle.RemoveEffect(baseInstance);
                if (bundle.IsEmpty)
                {
                    m_statusEffectBundles.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Walks backwards because each clear shrinks the list. Matches are cleared together with
        /// their stacks. The result is true when at least one OnClear reported success.
        /// </summary>
        public bool ClearStatusEffects(Predicate<StatusEffectInstance> predicate)
        {
            bool result = false;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                if (predicate.Invoke(m_statusEffects[i]))
                {
                    if (ClearStatusEffect(m_statusEffects[i], false, true))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Compares unique IDs rather than references, so distinct origin objects that share an ID
        /// also match. The origin passed in must be non-null whenever any effect has an origin.
        /// </summary>
        public bool ClearStatusEffectsByOrigin(IStatusEffectOrigin origin)
        {
            bool result = false;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.Origin != null && statusEffect.Origin.GetUniqueID() == origin.GetUniqueID())
                {
                    if (ClearStatusEffect(statusEffect, false, true))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Every effect is cleared together with its stacks. The final Clear also drops entries
        /// that ClearStatusEffect returned from without removing, such as destroyed ones.
        /// </summary>
        public void ClearAllStatusEffects()
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                ClearStatusEffect(m_statusEffects[i], false, true);
            }

            m_statusEffects.Clear();
        }

        /// <summary>
        /// Effects from the given ability are cleared only when they are one-hit-use, and effects
        /// from any other origin only when their data says they clear on attack. The plain
        /// ClearStatusEffect overload is used, so a stacked effect loses one layer rather than the
        /// whole stack.
        /// </summary>
        public void ClearOneHitUseStatusEffects(GameObject originOwner, IStatusEffectOrigin abilityOrigin)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.HasSameOrigin(abilityOrigin))
                {
                    if (effect.DurationType == Game.GameData.StatusEffectDurationType.OneHitUse)
                    {
                        ClearStatusEffect(effect);
                    }
                }
                else
                {
                    if (effect.GameData.StatusEffectComponent.ClearWhenAttacks)
                    {
                        ClearStatusEffect(effect);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the predicate and origin variants, this returns false when any matching clear
        /// fails, and true when every clear succeeds or nothing matched.
        /// </summary>
        public bool ClearStatusEffectsByType(Game.GameData.StatusEffectType effectType)
        {
            bool result = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.GameData.StatusEffectComponent.StatusEffectType == effectType)
                {
                    if (!ClearStatusEffect(effect, false, true))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clears keyword by keyword. The result is false as soon as any single keyword pass
        /// reports a failed clear.
        /// </summary>
        public bool ClearStatusEffectsByKeyword(IEnumerable<Game.GameData.KeywordGameData> keywords, bool isCounter)
        {
            bool result = true;

            foreach (var keyword in keywords)
            {
                if (!ClearStatusEffectsByKeyword(keyword, isCounter))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Matching effects are cleared with their stacks, and isCounter is passed through to the
        /// end text.
        /// </summary>
        public bool ClearStatusEffectsByKeyword(Game.GameData.KeywordGameData keyword, bool isCounter = false)
        {
            bool result = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                if (effect.HasKeyword(keyword))
                {
                    if (!ClearStatusEffect(effect, isCounter, true))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Matches by IsInstanceOf. TryMergeWithExisting relies on this for its replacement rule.
        /// </summary>
        public bool ClearSimilarEffects(Game.GameData.StatusEffectGameData effectData)
        {
            bool result = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                if (effect.IsInstanceOf(effectData))
                {
                    if (!ClearStatusEffect(effect, false, true))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Matches by exact game-data reference. With clearNoOriginOnly, effects that have an
        /// origin are skipped and only origin-less ones are cleared. The &amp;= keeps the result
        /// true only when every attempted clear succeeds.
        /// </summary>
        public bool ClearStatusEffectsByGameData(Game.GameData.StatusEffectGameData effectData, bool clearNoOriginOnly = false)
        {
            bool result = true;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.GameData == effectData)
                {
                    if (clearNoOriginOnly && effect.Origin != null)
                    {
                        continue;
                    }

                    result &= ClearStatusEffect(effect, false, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Null or empty affliction types return false without touching anything. Only typed
        /// afflictions whose type equals the argument are cleared, with stacks, and the result is
        /// true when any of those clears succeeds.
        /// </summary>
        public bool ClearStatusEffectsByAfflictionType(Game.GameData.AfflictionTypeGameData afflictionType, bool isCounter)
        {
            if (DataObject.IsNullOrEmpty(afflictionType))
            {
                return false;
            }

            bool result = false;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsTypedAffliction)
                {
                    if (effect.AfflictionType.Equals(afflictionType))
                    {
                        if (ClearStatusEffect(effect, isCounter, true))
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes other afflictions of the same type whose strength is strictly lower. Strength 3
        /// against 2 removes the weaker one, while 3 against 3 keeps both. Removal goes through the
        /// effect's own Remove, not ClearStatusEffect.
        /// </summary>
        public bool ClearWeakerAfflictions(StatusEffectInstance statusEffect)
        {
            if (!statusEffect.IsTypedAffliction)
            {
                return false;
            }

            bool result = false;

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                if (effect == statusEffect)
                {
                    continue;
                }

                if (effect.IsAfflictionOfType(statusEffect.AfflictionType))
                {
                    if (statusEffect.GetAfflictionStrength() > effect.GetAfflictionStrength())
                    {
                        effect.Remove();
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For each opposing keyword, only effects whose hostility differs from the hostile
        /// argument are cleared, as counters and with stacks. Cleared effects are appended to the
        /// optional list. An effect cleared for one keyword has left the list, so it is not counted
        /// again for another.
        /// </summary>
        public bool ClearOpposingKeywords(bool hostile, IEnumerable<Game.GameData.KeywordGameData> keywords, List<StatusEffectInstance> effects = null)
        {
            bool removed = false;
            var opposingKeywords = Game.GameData.AbilitySettingsGameData.Instance.GetOpposingKeywords(keywords);

            foreach (var keyword in opposingKeywords)
            {
                for (int i = m_statusEffects.Count - 1; i >= 0; --i)
                {
                    StatusEffectInstance effect = m_statusEffects[i];
                    if (effect.GameData.StatusEffectComponent.IsHostile == hostile)
                    {
                        continue;
                    }

                    if (effect.HasKeyword(keyword))
                    {
                        if (ClearStatusEffect(effect, true, true))
                        {
                            if (effects != null)
                            {
                                effects.Add(effect);
                            }

                            removed = true;
                        }
                    }
                }
            }

            return removed;
        }

        /// <summary>
        /// The display names of the hard-countered afflictions are joined before clearing, while
        /// those effects are still present. The string is returned only when the clear actually
        /// removed something; otherwise, and for effects without an affliction type, the result is
        /// null.
        /// </summary>
        [CanBeNull]
        public string TryCancelExisting(StatusEffectInstance statusEffect)
        {
            if (!DataObject.IsNullOrEmpty(statusEffect.AfflictionType))
            {
                string countered = TextUtils.FuncJoin(
                    x => x.GetDisplayString(new StatusEffectFormatProvider(x.Origin)),
                    GetAfflictionsByType(statusEffect.AfflictionType.HardCountersType),
                    GuiStringTable.Comma());

                if (ClearStatusEffectsByAfflictionType(statusEffect.AfflictionType.HardCountersType, true))
                {
                    return countered;
                }

                return null;
            }
            else
            {
                return null;
            }
        }

        public StatusEffectInstance GetSuppressingEffect(StatusEffectInstance statusEffect)
        {
            return null;
        }

        /// <summary>
        /// Looks at stack heads only, through IsInstanceOf, which is the same matching used by the
        /// merge rules and ClearSimilarEffects.
        /// </summary>
        public bool HasSimilarEffect(Game.GameData.StatusEffectGameData effectData)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                if (m_statusEffects[i].IsInstanceOf(effectData))
                {
                    return true;
                }
            }

            return false;
        }

        public StatusEffectInstance GetSimilarEffect(Game.GameData.StatusEffectGameData effectData)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsInstanceOf(effectData))
                {
                    return effect;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches the similarity check and compares the origin's owning game object to the given
        /// source.
        /// </summary>
        public bool HasSimilarEffectFromSource(Game.GameData.StatusEffectGameData effectData, GameObject source)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsInstanceOf(effectData) && effect.GetStatusEffectOriginGameObjectOwner() == source)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Both sides need an origin. When either is null the effect is not treated as coming from
        /// the same origin, so StackIfAlreadyApplied adds it separately.
        /// </summary>
        public StatusEffectInstance GetSimilarEffectFromOrigin(Game.GameData.StatusEffectGameData effectData, IStatusEffectOrigin origin)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsInstanceOf(effectData) && effect.Origin != null && origin != null && effect.Origin.HasSameOrigin(origin))
                {
                    return effect;
                }
            }

            return null;
        }

        /// <summary>
        /// Starts at float.MinValue so the first similar effect is always taken, even with negative
        /// time left. The strict comparison keeps the earlier effect when two effects have equal
        /// time left.
        /// </summary>
        public StatusEffectInstance GetLongestDurationForSimilarEffect(Game.GameData.StatusEffectGameData effectData)
        {
            float longestTime = float.MinValue;
            StatusEffectInstance effectWithLongestDuration = null;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsInstanceOf(effectData))
                {
                    float time = effect.DurationLeft;
                    if (time > longestTime)
                    {
                        effectWithLongestDuration = effect;
                        longestTime = time;
                    }
                }
            }

            return effectWithLongestDuration;
        }

        /// <summary>
        /// Counts list entries, not stack depth: one head holding three stacks counts as 1 here,
        /// while the CountStatusEffects methods below would give 3.
        /// </summary>
        public int GetStacksOfSimilarEffect(Game.GameData.StatusEffectGameData effectData)
        {
            int stackCount = 0;
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                if (m_statusEffects[i].IsInstanceOf(effectData))
                {
                    stackCount++;
                }
            }

            return stackCount;
        }

        /// <summary>
        /// Evaluated lazily, from the end of the list backwards. A null or empty type yields
        /// nothing. Callers that clear effects should finish enumerating before clearing, as
        /// TryCancelExisting does.
        /// </summary>
        public IEnumerable<StatusEffectInstance> GetAfflictionsByType(Game.GameData.AfflictionTypeGameData afflictionType)
        {
            if (DataObject.IsNullOrEmpty(afflictionType))
            {
                yield break;
            }

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];
                if (statusEffect.IsTypedAffliction && statusEffect.AfflictionType.Equals(afflictionType))
                {
                    yield return m_statusEffects[i];
                }
            }
        }

        #endregion Manage StatusEffects

        #region Test State Capabilities

        /// <summary>
        /// This overload and the CalculateStatValueForAttack and CalculateValueForStat overloads
        /// after it only forward to Context, which reads the effects back through
        /// GetContextStatusEffects.
        /// </summary>
        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attack, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, queryParams, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, AttackBase attack, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, queryParams, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, attackData, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, attackData, breakdown);
        }

        public float CalculateStatValueForAttack(Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(stat, attack, attackData, queryParams, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, Game.GameData.StatusEffectType stat, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateStatValueForAttack(value, stat, attack, attackData, queryParams, breakdown);
        }

        public float CalculateValueForStat(Game.GameData.StatusEffectType stat, StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(stat, breakdown);
        }

        public AdjustedValue CalculateValueForStat(AdjustedValue value, Game.GameData.StatusEffectType stat, StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(value, stat, breakdown);
        }

        public float CalculateValueForStat(Game.GameData.StatusEffectType stat, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(stat, queryParams, breakdown);
        }

        public AdjustedValue CalculateValueForStat(AdjustedValue value, Game.GameData.StatusEffectType stat, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return Context.CalculateValueForStat(value, stat, queryParams, breakdown);
        }

        public bool HasStatusEffect(Game.GameData.StatusEffectType stat)
        {
            return Context.HasStatusEffect(stat);
        }

        public bool HasStatusEffect(Game.GameData.StatusEffectType stat, StatusEffectQueryParams queryParams)
        {
            return Context.HasStatusEffect(stat, queryParams);
        }

        public bool HasStatusEffectForAttack(Game.GameData.StatusEffectType stat, Game.GameData.AttackBaseGameData attackData)
        {
            return Context.HasStatusEffectForAttack(stat, attackData);
        }

        public bool HasStatusEffectForAttack(Game.GameData.StatusEffectType stat, AttackBase attack)
        {
            return Context.HasStatusEffectForAttack(stat, attack);
        }

        /// <summary>
        /// Only applied effects count, and each adds its stack count: applied matches with stacks
        /// of 3 and 1 give 4. A null predicate throws before any scan, and an empty list gives 0.
        /// </summary>
        public int CountStatusEffects(Predicate<StatusEffectInstance> searchFunction)
        {
            if (searchFunction == null)
            {
                throw new ArgumentNullException("searchFunction");
            }

            if (m_statusEffects == null || m_statusEffects.Count == 0)
            {
                return 0;
            }

            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && searchFunction(effect))
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        public int CountStatusEffects(Game.GameData.StatusEffectType statusEffectType)
        {
            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        /// <summary>
        /// Uses reference equality on the origin, unlike ClearStatusEffectsByOrigin, which compares
        /// unique IDs.
        /// </summary>
        public int CountStatusEffectsWithOrigin(IStatusEffectOrigin origin)
        {
            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.Origin == origin)
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        public int CountStatusEffectsWithOriginOfType<T>() where T : IStatusEffectOrigin
        {
            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.Origin is T)
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        public int CountStatusEffects(Game.GameData.StatusEffectGameData gameData)
        {
            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData == gameData)
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        /// <summary>
        /// Sums per keyword, so an effect carrying two of the listed keywords is counted twice. A
        /// stack of 2 with both keywords adds 4.
        /// </summary>
        public int CountStatusEffectsWithKeywords(List<Game.GameData.KeywordGameData> keywords, bool ignoreChildren = false)
        {
            int count = 0;
            foreach (var keyword in keywords)
            {
                count += CountStatusEffectsWithKeyword(keyword, ignoreChildren);
            }

            return count;
        }

        /// <summary>
        /// With ignoreChildren set, effects that have a parent are left out, so only root effects
        /// are counted.
        /// </summary>
        public int CountStatusEffectsWithKeyword(Game.GameData.KeywordGameData keyword, bool ignoreChildren = false)
        {
            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && (effect.ParentEffect == null || !ignoreChildren) && effect.HasKeyword(keyword))
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        public int CountStatusEffectsWithAfflictionType(Game.GameData.AfflictionTypeGameData afflictionType)
        {
            int count = 0;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.IsAfflictionOfType(afflictionType))
                {
                    count += effect.StackCount;
                }
            }

            return count;
        }

        /// <summary>
        /// Like the counting methods, this looks only at applied effects and stops at the first
        /// match. A null predicate throws even when the list is empty.
        /// </summary>
        public bool HasStatusEffect(Predicate<StatusEffectInstance> searchFunction)
        {
            if (searchFunction == null)
            {
                throw new ArgumentNullException("searchFunction");
            }

            if (m_statusEffects == null || m_statusEffects.Count == 0)
            {
                return false;
            }

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && searchFunction(effect))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasStatusEffect(Game.GameData.StatusEffectType type, Predicate<StatusEffectInstance> searchFunction)
        {
            if (searchFunction == null)
            {
                throw new ArgumentNullException("searchFunction");
            }

            if (m_statusEffects == null || m_statusEffects.Count == 0)
            {
                return false;
            }

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == type && searchFunction(effect))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Origin is compared by reference, and only applied effects count.
        /// </summary>
        public bool HasStatusEffectByOrigin(IStatusEffectOrigin origin)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.Origin == origin)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasStatusEffectByType(Game.GameData.StatusEffectType statusEffectType)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasStatusEffectByTypeFromSource(Game.GameData.StatusEffectType statusEffectType, GameObject source)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType && effect.GetStatusEffectOriginGameObjectOwner() == source)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasStatusEffect(Game.GameData.StatusEffectGameData statusEffectData)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData == statusEffectData)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasStatusEffectWithKeyword(Game.GameData.KeywordGameData keyword)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.HasKeyword(keyword))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasStatusEffectWithAfflictionType(Game.GameData.AfflictionTypeGameData afflictionType)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.IsAfflictionOfType(afflictionType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Data without an affliction component returns false. Otherwise the answer is true when an
        /// applied affliction of the same type has strictly greater strength than the given data.
        /// </summary>
        public bool HasStrongerAffliction(Game.GameData.StatusEffectGameData afflictionData)
        {
            Game.GameData.AfflictionComponent affliction =
                afflictionData.GetComponent<Game.GameData.AfflictionComponent>();

            if (affliction == null)
            {
                return false;
            }

            Game.GameData.AfflictionTypeGameData afflictionType = affliction.AfflictionType;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.IsAfflictionOfType(afflictionType))
                {
                    if (effect.GetAfflictionStrength() > afflictionData.GetAfflictionStrength())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Affliction instances are matched by display name rather than by reference.
        /// </summary>
        public bool HasStatusAffectOfAfflictionInstance(Game.GameData.AfflictionGameData afflictionData)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.IsAffliction && effect.AfflictionComponent.DisplayName == afflictionData.DisplayName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Appends applied matches to the caller's list without clearing it first.
        /// </summary>
        public void FindStatusEffects(Predicate<StatusEffectInstance> searchFunction, List<StatusEffectInstance> instanceList)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && searchFunction(effect))
                {
                    instanceList.Add(effect);
                }
            }
        }

        public void FindStatusEffects(Game.GameData.StatusEffectType effectType, Predicate<StatusEffectInstance> searchFunction, List<StatusEffectInstance> instanceList)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == effectType && searchFunction(effect))
                {
                    instanceList.Add(effect);
                }
            }
        }

        public void FindStatusEffectsByType(Game.GameData.StatusEffectType statusEffectType, List<StatusEffectInstance> instanceList)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                {
                    instanceList.Add(effect);
                }
            }
        }

        public StatusEffectInstance FindFirstStatusEffect(Predicate<StatusEffectInstance> searchFunction)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && searchFunction(effect))
                {
                    return effect;
                }
            }

            return null;
        }

        public StatusEffectInstance FindFirstStatusEffectByType(Game.GameData.StatusEffectType statusEffectType)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == statusEffectType)
                {
                    return effect;
                }
            }

            return null;
        }

        public StatusEffectInstance FindFirstStatusEffectWithOriginOfType<T>() where T : IStatusEffectOrigin
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.Origin is T)
                {
                    return m_statusEffects[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches by unique ID and, unlike the other finders, also returns effects that are not
        /// applied.
        /// </summary>
        public StatusEffectInstance FindStatusEffect(Guid guid)
        {
            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance statusEffect = m_statusEffects[i];

                if (statusEffect.GetUniqueID() == guid)
                {
                    return m_statusEffects[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Picks an applied effect of the given stat type at random, weighted by CalculateValue.
        /// Both passes use the same filter, so the running total in the second pass reaches the
        /// random value on the matching entry. For values 2 and 6 the total is 8, and a roll of 5
        /// passes 2, then stops at 8 and returns the second effect. When nothing matches, null is
        /// returned.
        /// </summary>
        public StatusEffectInstance GetRandomEffectWithStatMod(Game.GameData.StatusEffectType stat, DamageInfo damageInfo)
        {
            float totalValue = 0.0f;
            var queryParams = new StatusEffectQueryParams
            {
                FilterAttack = damageInfo == null ? null : damageInfo.Attack,
                FilterAttackData = damageInfo == null ? null : damageInfo.AttackData,
            };

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == stat)
                {
                    if (damageInfo == null || queryParams.Match(effect) == 0)
                    {
                        // Yeah this ignores active state, empowerment, and shaping all together.
                        // I think this needs to be rethought anyway.
                        totalValue += effect.CalculateValue();
                    }
                }
            }

            var randomValue = OEIRandom.Range(0.0f, totalValue);
            totalValue = 0.0f;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.IsApplied && effect.GameData.StatusEffectComponent.StatusEffectType == stat)
                {
                    if (damageInfo == null || queryParams.Match(effect) == 0)
                    {
                        totalValue += effect.CalculateValue();
                        if (randomValue <= totalValue)
                        {
                            return effect;
                        }
                    }
                }
            }

            return null;
        }

        public void AdjustStatusEffectDurationsFromKeyword(Game.GameData.KeywordGameData keyword, float DurationAdj)
        {
        }

        #endregion Test State Capabilities

        #region OnyxBehavior Implementation Helpers

        /// <summary>
        /// Public so it can also be called directly. The three rules are checked in order: cleared
        /// on combat end, an origin ability that is combat-only, and damage over time. The continue
        /// statements keep a cleared effect from being checked against the later rules.
        /// </summary>
        public void HandleOnCombatEnd()
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];

                if (effect.GameData.ClearOnCombatEnd)
                {
                    ClearStatusEffect(effect, false, true);
                    continue;
                }

                GenericAbility genericAbility = effect.Origin.GetOriginOfType<GenericAbility>();
                if (genericAbility != null && genericAbility.GenericAbilityData.IsCombatOnly)
                {
                    ClearStatusEffect(effect, false, true);
                    continue;
                }

                if (effect.GameData.IsDOT)
                {
                    ClearStatusEffect(effect, false, true);
                }
            }
        }

        /// <summary>
        /// Converts the jumped game time to real seconds before ticking. For example, 3600 game
        /// seconds at a ratio of 24 feed 150 seconds to each effect's OnUpdate.
        /// </summary>
        private void HandleOnTimeJump(GameTimeInterval interval, WorldTimeJumpType jumpType)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                var effect = m_statusEffects[i];

                // I believe we'd prefer a frame count update. Though not sure how the countdown timers react
                // when jumping around in time.
                effect.OnUpdate(interval.TotalSeconds / WorldTimeSettings.TimeComponent.GameToRealTimeRatio);
            }
        }

        /// <summary>
        /// A single scratch list shared by every manager. An empty list means it is free, and each
        /// user clears it when finished.
        /// </summary>
        private static List<StatusEffectInstance> s_cachedStatusEffects = new List<StatusEffectInstance>();

        /// <summary>
        /// Works on a copy because notified effects can remove other effects. If the shared cache
        /// is already in use, a fresh list is built instead. Entries no longer in the live list are
        /// skipped, and damage-over-time effects are removed once notified.
        /// </summary>
        private void HandleOnDeath(GameObject myObject, CombatEventArgs args)
        {
            // Don't allocate every time.
            // The cache could have been used by a different effect before we got here. Create a new list in that case.
            List<StatusEffectInstance> statusEffects;
            if (s_cachedStatusEffects.Count > 0)
            {
                statusEffects = new List<StatusEffectInstance>();
                statusEffects.AddRange(m_statusEffects);
            }
            else
            {
                s_cachedStatusEffects.AddRange(m_statusEffects);
                statusEffects = s_cachedStatusEffects;
            }

            for (int i = statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = statusEffects[i];

                // Assume that the status effect may have been removed by another status effect
                if (!m_statusEffects.Contains(effect))
                {
                    continue;
                }

                effect.NotifyOnDeathOrUnconscious(myObject, args);

                if (effect.GameData.IsDOT)
                {
                    effect.Remove();
                }
            }

            statusEffects.Clear();
        }

        /// <summary>
        /// Mirrors HandleOnDeath for the unconscious event: the same copy, the same skip of
        /// already-removed effects, and the same removal of damage-over-time effects.
        /// </summary>
        private void HandleOnUnconscious(GameObject myObject, CombatEventArgs args)
        {
            // Don't allocate every time.
            // The cache could have been used by a different effect before we got here. Create a new list in that case.
            List<StatusEffectInstance> statusEffects;
            if (s_cachedStatusEffects.Count > 0)
            {
                statusEffects = new List<StatusEffectInstance>();
                statusEffects.AddRange(m_statusEffects);
            }
            else
            {
                s_cachedStatusEffects.AddRange(m_statusEffects);
                statusEffects = s_cachedStatusEffects;
            }

            for (int i = statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = statusEffects[i];

                // Assume that the status effect may have been removed by another status effect
                if (!m_statusEffects.Contains(effect))
                {
                    continue;
                }

                effect.NotifyOnDeathOrUnconscious(myObject, args);

                if (effect.GameData.IsDOT)
                {
                    effect.Remove();
                }
            }

            statusEffects.Clear();
        }

        /// <summary>
        /// This handler and the forwarding handlers after it walk backwards so an effect that
        /// removes itself while handling the event does not make the loop skip the next one.
        /// Effects added during the walk are appended past the current index and do not receive the
        /// event.
        /// </summary>
        private void HandleOnHealed(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnHealed(myObject, args);
            }
        }

        /// <summary>
        /// Every effect, applied or not, receives the damaged notice from the health component.
        /// </summary>
        private void HandleOnDamaged(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnDamaged(myObject, args);
            }
        }

        private void HandleOnAttacked(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnAttacked(myObject, args);
            }
        }

        private void HandleOnAttackEnter(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnAttackEnter(myObject, args);
            }
        }

        /// <summary>
        /// Subscribed to the combat component's attack hit frame event, not to a separate launch
        /// event.
        /// </summary>
        private void HandleOnAttackLaunch(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnAttackLaunch(myObject, args);
            }
        }

        /// <summary>
        /// Pre-calculation handlers run before the damage is finalised. The dealt and taken pairs
        /// are subscribed separately in OnyxStart.
        /// </summary>
        private void HandleOnPreCalculateDamageDealt(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnPreCalculateDamageDealt(myObject, args);
            }
        }

        private void HandleOnPostCalculateDamageTaken(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnPostCalculateDamageTaken(myObject, args);
            }
        }

        private void HandleOnPreCalculateDamageTaken(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnPreCalculateDamageTaken(myObject, args);
            }
        }

        private void HandleOnPostCalculateDamageDealt(GameObject myObject, CombatEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnPostCalculateDamageDealt(myObject, args);
            }
        }

        private void HandleOnMovementStarted(Mover sender)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnMovementStarted(sender);
            }
        }

        private void HandleOnMovementStopped(Mover sender)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnMovementStopped(sender);
            }
        }

        /// <summary>
        /// The kill event passes a plain object sender, which is forwarded as-is.
        /// </summary>
        private void HandleOnKill(System.Object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnKill(sender, e);
            }
        }

        /// <summary>
        /// Forwards the rest event arguments to each effect unchanged.
        /// </summary>
        private void HandleOnRest(GameObject sender, RestEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnRest(sender, e);
            }
        }

        /// <summary>
        /// The four engagement handlers cover being engaged, losing that engagement, engaging
        /// another, and breaking off, each with its own notify method.
        /// </summary>
        private void HandleOnEngagedByOther(System.Object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnEngagedByOther(sender, e);
            }
        }

        private void HandleOnEngagementByOtherBroken(System.Object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnEngagementByOtherBroken(sender, e);
            }
        }

        private void HandleOnEngageOther(System.Object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnEngageOther(sender, e);
            }
        }

        private void HandleOnEngageOtherBroken(System.Object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnEngageOtherBroken(sender, e);
            }
        }

        /// <summary>
        /// Forwarded after the incoming attack roll has been calculated.
        /// </summary>
        private void HandlePostIncomingAttackRoll(System.Object sender, CombatEventArgs e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnPostIncomingAttackRoll(sender, e);
            }
        }

        /// <summary>
        /// Lets each effect react when the equipment changes.
        /// </summary>
        private void HandleOnEquipmentChanged(GameObject sender, EquipmentChangedEventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnEquipmentChanged(sender, args);
            }
        }

        /// <summary>
        /// Forwards the AI flag for attacking the same target as an ally, with the new state.
        /// </summary>
        private void HandleOnAttackingSameTargetAsAllyStateChange(GameObject sender, bool state)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnAttackingSameTargetAsAllyStateChange(sender, state);
            }
        }

        /// <summary>
        /// Forwards wound additions from the combat component with the event arguments unchanged.
        /// </summary>
        private void HandleOnWoundAdded(System.Object sender, System.EventArgs args)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifyOnWoundAdded(sender, args);
            }
        }

        /// <summary>
        /// Called from ClearStatusEffect after the expired effect has left the list, so only the
        /// remaining effects are told.
        /// </summary>
        private void HandleHostileEffectExpired(StatusEffectInstance expiredEffect)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                m_statusEffects[i].NotifyHostileEffectExpired(this.gameObject, expiredEffect);
            }
        }

        /// <summary>
        /// The destroyed-character event is global, so the handler acts only when the destroyed
        /// object is this one.
        /// </summary>
        private void HandleOnCharacterDestroyed(GameObject character)
        {
            if (character != gameObject)
            {
                return;
            }

            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                m_statusEffects[i].NotifyCharacterDestroyed();
            }
        }

        /// <summary>
        /// Restarts the visuals of every effect, passing true. OnyxStart calls it for any object
        /// that is not a paperdoll.
        /// </summary>
        private void HandleAppearanceGenerated()
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                m_statusEffects[i].RestartVisualEffects(true);
            }
        }

        /// <summary>
        /// Forwards successful interrupts, together with their damage info, to each effect.
        /// </summary>
        private void HandleOnSuccessfulInterrupt(object sender, DamageInfo e)
        {
            for (int i = m_statusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance effect = m_statusEffects[i];
                effect.NotifySuccessfulInterruptScored(sender, e);
            }
        }

        #endregion OnyxBehavior Implementation Helpers

        #region Debug

        /// <summary>
        /// Children whose parent is also listed are left to be printed under that parent. An effect
        /// whose parent is gone is printed as a root, so it still appears.
        /// </summary>
        public string DebugDisplay()
        {
            string result = string.Empty;

            for (int i = 0, iCount = m_statusEffects.Count; i < iCount; ++i)
            {
                if (m_statusEffects[i].ParentEffect != null && m_statusEffects.Contains(m_statusEffects[i].ParentEffect))
                {
                    // no need to display a child effect, the parent will display the name
                    continue;
                }

                result += GetDebugDisplayEffect(m_statusEffects[i]);
                result += GetDebugDisplayEffectChildren(m_statusEffects[i], "     .");
            }

            return result;
        }

        /// <summary>
        /// Recurses through listed children, adding one more indent segment per level. The indent
        /// text is placed after each child's entry.
        /// </summary>
        private string GetDebugDisplayEffectChildren(StatusEffectInstance se, string indent)
        {
            string result = string.Empty;

            for (int j = 0; j < se.ChildEffects.Count; j++)
            {
                if (m_statusEffects.Contains(se.ChildEffects[j]))
                {
                    result += GetDebugDisplayEffect(se.ChildEffects[j]) + indent;
                    result += GetDebugDisplayEffectChildren(se.ChildEffects[j], indent + "     .");
                }
            }

            return result;
        }

        /// <summary>
        /// Applied effects use the bright colour and unapplied ones the dim colour. Keyword details
        /// are added only when the keywords debug flag is active.
        /// </summary>
        private string GetDebugDisplayEffect(StatusEffectInstance se)
        {
            string result = "\n";
            result += TextTagging.CreateColorTag(se.IsApplied ? "00FFFF" : "005555");
            result += se.GetDisplayString(new StatusEffectFormatProvider(se.Origin));
            result += " (" + IDisplayNameUtilities.GetName(se) + ") ";
            if ((CharacterStats.ActiveDebugFlags & CharacterStats.DebugFlags.Keywords) != 0)
            {
                result += se.GetKeywordsDebugDisplay();
            }

            result += "</color>";

            return result;
        }

        #endregion Debug

        #region Static Functions

        public static IStatusEffectTarget GetEffectTargetByGuid(Guid id)
        {
            return ComponentUtils.GetComponent<IStatusEffectTarget>(InstanceID.GetObjectByID(id));
        }

        /// <summary>
        /// Tries the Onyx object registry first. If the ID is not found there, or the object is not
        /// an origin, it falls back to a component lookup on the instance-ID object.
        /// </summary>
        public static IStatusEffectOrigin GetEffectOriginByGuid(Guid id)
        {
            // Context object type is an OnyxBehavior
            var onyxObject = OnyxObject.FindObjectByID(id) as IStatusEffectOrigin;
            if (onyxObject != null)
            {
                return onyxObject;
            }

            // Instance ID classes are MonoBehaviors
            return ComponentUtils.GetComponent<IStatusEffectOrigin>(InstanceID.GetObjectByID(id));
        }
        #endregion Static Functions

        #region Status Effect Factory

        /// <summary>
        /// Null data logs an error and empty data returns null silently; both cases reach callers
        /// as Invalid. The instance is always created fresh, with only its game data set.
        /// </summary>
        private static StatusEffectInstance Allocate(Game.GameData.StatusEffectGameData statusEffectGameData)
        {
            if (statusEffectGameData == null)
            {
                Debug.LogError("Attempted to allocate a status effect with a null game data object.");
                return null;
            }

            if (statusEffectGameData.IsEmpty())
            {
                return null;
            }

            StatusEffectInstance instance = new StatusEffectInstance();
            instance.GameData = statusEffectGameData;
            return instance;
        }

        public static void Free(StatusEffectInstance statusEffect)
        {
        }

        /// <summary>
        /// Built once by Init and shared by every static type helper below.
        /// </summary>
        private static Dictionary<Game.GameData.StatusEffectType, Game.GameData.StatusEffectTypeData> s_typeDataCache = null;

        #endregion Status Effect Factory

        #region Status Effect Type Helpers

        public static bool DoesStatusEffectTypeUseParameter(StatusEffectInstance statusEffect, Game.GameData.StatusEffectDataType dataType)
        {
            var gameData = statusEffect.GameData;
            return DoesStatusEffectTypeUseParameter(gameData, dataType);
        }

        public static bool DoesStatusEffectTypeUseParameter(Game.GameData.StatusEffectGameData effectData, Game.GameData.StatusEffectDataType dataType)
        {
            return DoesStatusEffectTypeUseParameter(effectData.StatusEffectType, dataType);
        }

        /// <summary>
        /// Returns null for types that have no entry in the table.
        /// </summary>
        public static Game.GameData.StatusEffectTypeData GetTypeData(Game.GameData.StatusEffectType effectType)
        {
            Init();

            Game.GameData.StatusEffectTypeData typeData = null;
            s_typeDataCache.TryGetValue(effectType, out typeData);

            return typeData;
        }

        /// <summary>
        /// Types without an entry produce a placeholder string containing the enum name instead of
        /// throwing.
        /// </summary>
        public static string GetStatusEffectDisplayString(Game.GameData.StatusEffectType effectType)
        {
            Init();

            Game.GameData.StatusEffectTypeData typeData;
            if (s_typeDataCache.TryGetValue(effectType, out typeData))
            {
                return typeData.GetDisplayString();
            }

            return "*Unknown StatusEffectType '" + effectType + "'*";
        }

        /// <summary>
        /// The string is set in every case. The result is true only when the type is known and its
        /// wildcard index is zero or above.
        /// </summary>
        public static bool TryGetStatusEffectWildcardDisplayString(Game.GameData.StatusEffectType effectType, out string str)
        {
            Init();

            Game.GameData.StatusEffectTypeData typeData;
            if (s_typeDataCache.TryGetValue(effectType, out typeData))
            {
                str = typeData.GetWildcardString();
                return typeData.WildcardString >= 0;
            }

            str = "*Unknown StatusEffectType '" + effectType + "'*";
            return false;
        }

        /// <summary>
        /// A bitwise test, so a multi-flag query is true when any one of the flags is shared. Data
        /// flags A and B queried with B give true. Unknown types give false.
        /// </summary>
        public static bool DoesStatusEffectTypeUseParameter(Game.GameData.StatusEffectType effectType, Game.GameData.StatusEffectDataType dataType)
        {
            Init();

            Game.GameData.StatusEffectTypeData typeData;
            if (s_typeDataCache.TryGetValue(effectType, out typeData))
            {
                return (typeData.DataType & dataType) != 0;
            }

            return false;
        }

        /// <summary>
        /// Unknown types report None rather than failing.
        /// </summary>
        public static Game.GameData.StatusEffectDataType GetStatusEffectTypeParameterFlags(Game.GameData.StatusEffectType effectType)
        {
            Init();

            Game.GameData.StatusEffectTypeData typeData;
            if (s_typeDataCache.TryGetValue(effectType, out typeData))
            {
                return typeData.DataType;
            }

            return Game.GameData.StatusEffectDataType.None;
        }

        #endregion Status Effect Type Helpers

        #region Util

        /// <summary>
        /// Fills the cache only on the first call. If two entries in the table share a type, the
        /// later entry overwrites the earlier one.
        /// </summary>
        private static void Init()
        {
            if (s_typeDataCache != null)
            {
                return;
            }

            s_typeDataCache = DictionaryHelper.CreateWithEnumKey<Game.GameData.StatusEffectType, Game.GameData.StatusEffectTypeData>();
            for (int i = 0; i < Game.GameData.StatusEffectManagerGameData.Instance.StatusEffectTypeData.Length; i++)
            {
                s_typeDataCache[Game.GameData.StatusEffectManagerGameData.Instance.StatusEffectTypeData[i].StatusEffectType] = Game.GameData.StatusEffectManagerGameData.Instance.StatusEffectTypeData[i];
            }
        }

        #endregion Util
    }
}
