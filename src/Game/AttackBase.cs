/*
 * Runs one attack as a small state machine and resolves its hits. Enter sets the target and moves
 * the attack from Idle to Entered. HitFrame moves it to Independent, fires launch effects and
 * repeat clones, and by default calls Impact. Impact, either at once or through Update's impact
 * timer, reaches ImpactHelper and ImpactImpl, which apply effects and then either schedule a
 * bounce or complete; CleanUp then returns the attack to Idle. Per-target resolution goes through
 * ApplyEffects: CalculateDamage and RollToHit build a DamageInfo, which then drives interrupts,
 * push, status effects, damage, audio, effects, combat-log lines and child attacks. Many
 * properties merge the attack's data with overrides from the triggering weapon attack ability.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;


namespace Game
{
    /// <summary>
    /// Subclasses plug in through the virtual hooks (EnterImpl, HitFrameImpl, ImpactImpl,
    /// CompleteImpl, InterruptImpl, UpdateImpl, AdjustDamageImpl, InitializeClone). The public base
    /// methods wrap those hooks with state checks and events, so a subclass only supplies its own
    /// step. Implementing the origin and name interfaces lets status effects applied by the attack
    /// point back to it for owner, name, icon and duration.
    /// </summary>
    [Serializable]
    public abstract class AttackBase : OnyxObject, IGameDataInstance, IInspectable, IStatusEffectOrigin, IDisplayName, IIcon, IKeywordSource, IUniqueID, IStatusEffectOriginLite
    {
        /// <summary>
        /// Floor for TotalIdealAttackDistance. For example, if IdealAttackDistance works out to
        /// 0.1, the total becomes 0.15.
        /// </summary>
        public const float MinIdealAttackDistance = 0.15f;

        /// <summary>
        /// Raised at the end of Enter. OnInterrupted comes from Exit, OnPreImpact and OnPostImpact
        /// bracket ImpactHelper, OnComplete comes from CompleteAttack, and OnKill comes from
        /// ApplyEffects when a hit kills a target that was alive before the roll. OnPostImpact is
        /// invoked with null args rather than CombatEventArgs.Empty.
        /// </summary>
        public event AttackEventHandler OnEntered = null;
        public event AttackEventHandler OnInterrupted = null;
        public event AttackEventHandler OnPreImpact = null;
        public event AttackEventHandler OnPostImpact = null;
        public event AttackEventHandler OnComplete = null;
        public event AttackEventHandler OnKill = null;
        /// <summary>
        /// Raised by NotifyAttackRollCalculated with the Owner as sender, and only after a real
        /// defense roll in RollToHit, not for undefended attacks.
        /// </summary>
        public event CombatEventHandler OnAttackRollCalculated = null;

        // public data
        public enum State
        {
            Idle,
            Entered,
            /// <summary>
            /// Set by HitFrame. Impact and ImpactHelper do nothing unless the attack is in this
            /// state, and Exit can no longer interrupt it.
            /// </summary>
            Independent,
            Interrupted,
            Completed
        }
        /// <summary>
        /// Enter sets Entered, HitFrame sets Independent, Exit sets Interrupted from Entered only,
        /// and CompleteAttack sets Completed. Both of the last two end in CleanUp, which sets Idle
        /// again, so Completed and Interrupted exist only during their handlers.
        /// </summary>
        public State CurrentState { get; protected set; }

        public bool IsStealthAttack { get; set; }
        /// <summary>
        /// Set only by CloneAndResolveDisengagement on the clone it makes. It exempts the attack
        /// from recovery in IsReady and from the melee forced range miss in RollToHit. It also adds
        /// disengage effects and extra log text on hits.
        /// </summary>
        public bool IsDisengagementAttack { get; private set; }
        /// <summary>
        /// When true, RollToHit skips the check that turns an out-of-range melee hit into a forced
        /// miss.
        /// </summary>
        public bool CannotForceRangeMiss { get; set; }
        /// <summary>
        /// When true, ImpactImpl applies effects to TargetObject without calling IsValidTarget.
        /// </summary>
        public bool OverrideTargetCheck { get; set; }
        /// <summary>
        /// When set, it is the launch point in GetLaunchTransform and the anchor for caster
        /// effects. It also makes GetLaunchNavPosition and GetTargetNavPosition snap positions to
        /// the navmesh.
        /// </summary>
        public Transform OverrideLaunchTransform { get; set; }

        /// <summary>
        /// Stored inside m_persistentAttackBase so it is saved and restored with the attack. Almost
        /// every member reads it, so it must be assigned before the attack is used.
        /// </summary>
        public AttackBaseGameData AttackData
        {
            get { return m_persistentAttackBase.AttackData; }
            set { m_persistentAttackBase.AttackData = value; }
        }
        public GameDataObject GetGameData()
        {
            return this.AttackData;
        }
        /// <summary>
        /// The getter prefers the ability origin's owner, so while AbilityOrigin is non-null the
        /// assigned object is not what Owner returns.
        /// </summary>
        public GameObject Owner
        {
            get
            {
                if (this.AbilityOrigin != null)
                {
                    return this.AbilityOrigin.Owner;
                }
                return (GameObject)m_owner;
            }
            // Caches the attacker, stats and health components of the assigned object; the
            // m_owner* fields feed rolls, triggers and recovery. Reading ExtraAttack and
            // AttackOnImpact here can allocate those children, since their getters allocate on
            // first read, and then passes the owner on to them.
            set 
            { 
                m_owner = (SavedGameObject)value;
                m_ownerAttacker = ComponentUtils.GetComponent<IAttacker>((GameObject)m_owner);
                m_ownerStats = ComponentUtils.GetComponent<CharacterStats>((GameObject)m_owner);
                m_ownerHealth = ComponentUtils.GetComponent<Health>((GameObject)m_owner);
                if (this.ExtraAttack != null)
                {
                    this.ExtraAttack.Owner = value;
                }
                if (this.AttackOnImpact != null)
                {
                    this.AttackOnImpact.Owner = value;
                }
            }
        }

        private TargetStyle m_targetStyle;
        /// <summary>
        /// A forced target from the data overrides the stored style, so callers always see Object
        /// style while one exists.
        /// </summary>
        public TargetStyle CurrentTargetStyle 
        { 
            get
            {
                if (HasForcedTarget)
                {
                    return TargetStyle.Object;
                }
                return m_targetStyle; 
            }
            private set
            {
                m_targetStyle = value;
            }
        }
        private GameObject m_targetObject = null;
        /// <summary>
        /// A forced target wins over everything. In Location style the getter returns null even
        /// though m_targetObject may still hold an object.
        /// </summary>
        public GameObject TargetObject
        {
            get
            {
                if (HasForcedTarget)
                {
                    return ForcedTarget;
                }
                if (this.CurrentTargetStyle == TargetStyle.Object)
                {
                    return m_targetObject;
                }
                else
                {
                    return null;
                }
            }
            // Assigning null switches to Location style without touching m_targetLocation, so
            // TargetLocation then returns whatever location was stored before.
            set 
            {
                this.CurrentTargetStyle = value == null ? TargetStyle.Location : TargetStyle.Object;
                m_targetObject = value; 
                // This reads back through the getter, so when the data has a forced target, the
                // cached position is the forced target's, not the assigned one's.
                if (this.TargetObject)
                {
                    m_cachedTargetObjectPosition = this.TargetObject.transform.position;
                }
                else
                {
                    m_cachedTargetObjectPosition = Vector3.zero;
                }
            }
        }
        /// <summary>
        /// Last known hit point of the target object. It lets TargetLocation still return a
        /// position after the target object has been destroyed and compares equal to null.
        /// </summary>
        private Vector3 m_cachedTargetObjectPosition = Vector3.zero;
        private Vector3 m_targetLocation = Vector3.zero;
        /// <summary>
        /// In Object style every read refreshes the cache from the target's hit bone
        /// (GetHitTransform, chosen by HitBone), so the location follows a moving target. Once the
        /// object is gone, the last cached point is returned.
        /// </summary>
        public Vector3 TargetLocation 
        {
            get
            {
                if (this.CurrentTargetStyle == TargetStyle.Location)
                {
                    return m_targetLocation;
                }
                else
                {
                    if (this.TargetObject)
                    {
                        m_cachedTargetObjectPosition = this.GetHitTransform(this.TargetObject).transform.position;
                        return m_cachedTargetObjectPosition;
                    }
                    else
                    {
                        return m_cachedTargetObjectPosition;
                    }
                }
            }
            // Forces Location style. Any target object stays in m_targetObject but is hidden by
            // the TargetObject getter until an object is assigned again.
            set 
            {
                this.CurrentTargetStyle = TargetStyle.Location;
                m_targetLocation = value; 
            }
        }

        /// <summary>
        /// Set by ApplyEffects to each object that effects are applied to. For beams and bounces it
        /// can differ from TargetObject.
        /// </summary>
        public GameObject CurrentTarget { get; protected set; }

        // stats
        public int AccuracyBonus = 0;
        /// <summary>
        /// Applied in CalculateDamage right after the base damage roll, as a multiplicative bonus
        /// recorded in the breakdown.
        /// </summary>
        public float DamageMultiplier = 1f;
        /// <summary>
        /// Passed to status effects and ability accuracy, and copied to clones and children.
        /// CleanUp resets it to 1, along with Empowered.
        /// </summary>
        public float ShapeAdjust = 1f;

        // reflected attacks
        public bool ReflectedAttack = false;
        /// <summary>
        /// With ReflectedAttack set, IsValidTarget checks against Hostile, GetLaunchTransform
        /// launches from this object's hit bone, and HitFrame has the ability skip its next
        /// resource cost.
        /// </summary>
        public GameObject ReflectedOwner = null;

        // secondary attacks
        public IStatusEffectOrigin Origin { get; set; }
        /// <summary>
        /// AbilityOrigin, EquippableOrigin and PhraseOrigin are all looked up from Origin through
        /// IStatusEffectOriginUtility, so changing Origin changes all three.
        /// </summary>
        public GenericAbility AbilityOrigin 
        { 
            get
            {
                return IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(this.Origin);
            }
        }
        public Equippable EquippableOrigin 
        { 
            get
            {
                return IStatusEffectOriginUtility.GetOriginOfType<Equippable>(this.Origin);
            }
        }
        public Weapon WeaponOrigin 
        { 
            get
            {
                return this.EquippableOrigin as Weapon;
            }
        }
        public Phrase PhraseOrigin 
        { 
            get
            {
                return IStatusEffectOriginUtility.GetOriginOfType<Phrase>(this.Origin);
            }
        }
        /// <summary>
        /// The smaller value of the attack data and the weapon attack ability wins. ApplyEffects
        /// interrupts when the hit type is at least this value, so either source can lower the
        /// threshold but not raise it.
        /// </summary>
        public HitType InterruptsOn 
        { 
            get
            {
                HitType baseInterrupt = AttackData.InterruptsOn;
                if (this.TriggeringWeaponAttackAbility != null && this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.InterruptsOn < baseInterrupt)
                {
                    baseInterrupt = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.InterruptsOn;
                }
                return baseInterrupt;
            }
        }
        /// <summary>
        /// Unlike InterruptsOn, the larger react type of the two sources wins.
        /// </summary>
        public HitReactType InterruptType
        { 
            get
            {
                HitReactType baseReactType = AttackData.InterruptType;
                if (this.TriggeringWeaponAttackAbility != null && this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.InterruptType > baseReactType)
                {
                    baseReactType = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.InterruptType;
                }
                return baseReactType;
            }
        }
        /// <summary>
        /// DefenseType.Count in the weapon attack ability data means "no override". Any other
        /// value, None included, replaces the attack data's defense.
        /// </summary>
        public DefenseType DefendedBy
        {
            get
            {
                DefenseType baseDefended = AttackData.DefendedBy;
                if (this.TriggeringWeaponAttackAbility != null && this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.DefendedBy != DefenseType.Count)
                {
                    baseDefended = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.DefendedBy;
                }
                return baseDefended;
            }
        }
        /// <summary>
        /// Same override rule as DefendedBy. ApplyStatusEffect rolls a separate attack against this
        /// defense for afflictions unless it is None.
        /// </summary>
        public DefenseType AfflictionsDefendedBy
        {
            get
            {
                DefenseType baseDefended = AttackData.AfflictionsDefendedBy;
                if (this.TriggeringWeaponAttackAbility != null && this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AfflictionsDefendedBy != DefenseType.Count)
                {
                    baseDefended = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AfflictionsDefendedBy;
                }
                return baseDefended;
            }
        }
        /// <summary>
        /// The weapon attack ability's variation replaces the attack's only when it is not null or
        /// empty; RecoveryTime below follows the same rule.
        /// </summary>
        public AttackVariationGameData AttackVariation
        {
            get
            {
                AttackVariationGameData attackVariation = AttackData.AttackVariation;
                if (this.TriggeringWeaponAttackAbility != null && !DataObject.IsNullOrEmpty(this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackVariation))
                {
                    attackVariation = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackVariation;
                }
                return attackVariation;
            }
        }
        public RecoveryTimeGameData RecoveryTime
        {
            get
            {
                RecoveryTimeGameData recoveryTime = AttackData.RecoveryTime;
                if (this.TriggeringWeaponAttackAbility != null && !DataObject.IsNullOrEmpty(this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.RecoveryTime))
                {
                    recoveryTime = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.RecoveryTime;
                }
                return recoveryTime;
            }
        }
        /// <summary>
        /// The two values are added, not overridden. For example, 1.5 from the data plus a 0.5
        /// ability bonus gives 2.0; PushEnemyHelper treats a negative total as a pull.
        /// </summary>
        public float PushDistance
        {
            get
            {
                return AttackData.PushDistance + (TriggeringWeaponAttackAbility == null ? 0.0f : TriggeringWeaponAttackAbility.WeaponAttackAbilityData.BonusPushDistance);
            }
        }
        /// <summary>
        /// Push direction is measured from this point; by default that is the owner's position.
        /// </summary>
        public virtual Vector3 PushOrigin
        {
            get
            {
                return this.Owner.transform.position;
            }
        }
        public virtual bool DropsTarget
        {
            get
            {
                return false;
            }
        }
        // attack-specific data

        // if this variable is true, this hit will not trigger repeat attacks
        public bool SuppressRepeat
        {
            // HitFrame also uses this flag to make the origin ability ignore its next resource
            // cost, and repeat clones set it so they do not repeat again.
            get;
            set;
        }

        // if this variable is true, this attack is empowered
        public bool Empowered
        {
            get;
            set;
        }

        // parent attack
        public AttackBase ParentAttack
        {
            // Non-null marks a child or repeat clone. HitFrame passes it to the ability's hit
            // frame, and CleanUp skips weapon ability cleanup when it is set.
            get;
            set;
        }

        public string DebugName
        {
            get
            {
                return AttackData.DebugName;
            }
        }
        public virtual string GetAnalyticName()
        {
            return "attack_Unknown";
        }

        #region Bouncing
        /// <summary>
        /// True from the first bounce on. HitFrame checks it so a bounce never spawns repeat
        /// attacks.
        /// </summary>
        public bool IsBouncing
        {
            get
            {
                return this.m_bounceCount > 0;
            }
        }
        public int BounceCount
        {
            get
            {
                return m_bounceCount;
            }
        }
        #endregion

        public override string ToString()
        {
            return DebugName;
        }

        /// <summary>
        /// Allocated on the first read when the data names an extra attack, with this attack as
        /// Origin and ParentAttack. The instance acts as a template: ImpactHelper clones it for
        /// each impact instead of entering it directly.
        /// </summary>
        public virtual AttackBase ExtraAttack
        {
            get
            {
                if (m_extraAttack == null && !DataObject.IsNullOrEmpty(AttackData.ExtraAttack))
                {
                    m_extraAttack = AttackManager.AllocateAttack(AttackData.ExtraAttack, this.Owner);
                    if (m_extraAttack != null)
                    {
                        m_extraAttack.Origin = this;
                        m_extraAttack.ParentAttack = this;
                    }
                }

                return m_extraAttack;
            }
        }
        /// <summary>
        /// Allocated lazily like ExtraAttack. ApplyEffects clones it once for each target that is
        /// hit.
        /// </summary>
        public virtual AttackBase AttackOnImpact
        {
            get
            {
                if (m_attackOnImpact == null && !DataObject.IsNullOrEmpty(AttackData.AttackOnImpact))
                {
                    m_attackOnImpact = AttackManager.AllocateAttack(AttackData.AttackOnImpact, this.Owner);
                    if (m_attackOnImpact != null)
                    {
                        m_attackOnImpact.Origin = this;
                        m_attackOnImpact.ParentAttack = this;
                    }
                }

                return m_attackOnImpact;
            }
        }

        /// <summary>
        /// Duration comes from the Catastrophic preset and strength from the Medium preset. Nothing
        /// happens unless the hit was a killing blow.
        /// </summary>
        void CriticalKillScreenShake(DamageInfo damageInfo)
        {
            if (damageInfo.IsKillingBlow)
            {
                float temp_duration = CameraControl.Instance.GetShakeDuration(ScreenShakeType.Catastrophic);
                float temp_strength = CameraControl.Instance.GetShakeStrength(ScreenShakeType.Medium);

                CameraControl.Instance.ScreenShake(temp_duration, temp_strength);
            }
        }

        /// <summary>
        /// Gibs only when the target has Health, the blow killed it, and its Health allows gibbing.
        /// </summary>
        void CriticalKillGib(DamageInfo damageInfo)
        {
            Health targetHealth = damageInfo.Target.GetComponent<Health>();
            if (targetHealth != null && damageInfo.IsKillingBlow && targetHealth.CanGib)
            {
                targetHealth.SpawnGibs(this);
            }
        }

        public virtual bool TargetDirectionOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Any attack launched from a weapon counts as normal, whatever its data says.
        /// </summary>
        public virtual bool IsNormalAttack
        {
            get
            {
                return (WeaponOrigin != null || AttackData.IsNormalAttack);
            }
        }
        public bool CanGraze
        {
            get
            {
                return AttackData.CanGraze;
            }
        }
        public bool CanCrit
        {
            get
            {
                return AttackData.CanCrit;
            }
        }
        public virtual bool HasLevelScaling
        {
            get
            {
                return this.AbilityOrigin == null ? false : this.AbilityOrigin.HasLevelScaling;
            }
        }
        /// <summary>
        /// Needs an ability origin, because the data decides shape adjustment against that
        /// ability's data.
        /// </summary>
        public virtual bool CanShapeAdjust
        {
            get
            {
                return this.AbilityOrigin == null ? false : this.AttackData.CanShapeAdjust(this.AbilityOrigin.GenericAbilityData);
            }
        }
        #region create, cancel, copy

        public void SetAbilityParamOverrides(float duration)
        {
            m_durationOverride = duration;
        }


        public virtual void Initialize()
        {
            
        }

        /// <summary>
        /// Copies context only, through InitializeClone. Target, state, bounce progress,
        /// AccuracyBonus and DamageMultiplier are not copied, which is why the callers below copy
        /// the target or pass one explicitly.
        /// </summary>
        public AttackBase Clone()
        {
            AttackBase clone = AttackManager.AllocateAttack(AttackData, this.Owner);
            InitializeClone(clone);
            return clone;
        }
        /// <summary>
        /// Assigning Owner goes through the setter, so the clone re-caches the owner's components
        /// and passes the owner on to its own children.
        /// </summary>
        protected virtual void InitializeClone(AttackBase clone)
        {
            clone.Owner = this.Owner;
            clone.Origin = this.Origin;
            clone.ParentAttack = this.ParentAttack;
            clone.Empowered = this.Empowered;
            clone.ShapeAdjust = this.ShapeAdjust;
            clone.TriggeringAbility = this.TriggeringAbility;
            clone.OverrideLaunchTransform = this.OverrideLaunchTransform;
            clone.ReflectedAttack = this.ReflectedAttack;
            clone.ReflectedOwner = this.ReflectedOwner;
        }

        /// <summary>
        /// Unlike Clone, the child's Origin is this attack rather than this attack's origin. That
        /// lets the child's origin lookups reach the parent, and GetName falls back through it.
        /// </summary>
        public AttackBase CreateChild(AttackBaseGameData attackData)
        {
            AttackBase childAttack = AttackManager.AllocateAttack(attackData, this.Owner);
            childAttack.Origin = this;
            childAttack.ParentAttack = this;
            childAttack.Empowered = this.Empowered;
            childAttack.ShapeAdjust = this.ShapeAdjust;
            childAttack.TriggeringAbility = this.TriggeringAbility;
            return childAttack;
        }

        /// <summary>
        /// Called before each use of the ExtraAttack and AttackOnImpact templates. The template
        /// therefore picks up the current Empowered, ShapeAdjust and TriggeringAbility, which
        /// CleanUp may have reset since allocation.
        /// </summary>
        public void InitChild(AttackBase childAttack)
        {
            if (childAttack == null)
            {
                return;
            }
            childAttack.Origin = this;
            childAttack.ParentAttack = this;
            childAttack.Empowered = this.Empowered;
            childAttack.ShapeAdjust = this.ShapeAdjust;
            childAttack.TriggeringAbility = this.TriggeringAbility;
        }

        /// <summary>
        /// Copies whichever half of the target is active on the other attack. When the other attack
        /// has a forced target, the forced object is copied as a plain target object.
        /// </summary>
        public void CopyTargetFrom(AttackBase other)
        {
            if (other.CurrentTargetStyle == TargetStyle.Location)
            {
                this.TargetLocation = other.TargetLocation;
            }
            else
            {
                this.TargetObject = other.TargetObject;
            }
        }


        #endregion


        #region Updating 

        /// <summary>
        /// The bounce countdown is checked before the impact countdown, so if both expire in one
        /// frame the bounce resolves first. Each timer is zeroed before its callback so it cannot
        /// fire again. For example, a 0.3 delay at 0.1 second frames fires on the third Update.
        /// </summary>
        public void Update()
        {
            if (m_bounceTimer > 0.0f)
            {
                m_bounceTimer -= Time.deltaTime;
                if (m_bounceTimer <= 0.0f)
                {
                    m_bounceTimer = 0.0f;
                    TryBounce();
                }
            }


            if (m_impactTimer > 0.0f)
            {
                m_impactTimer -= Time.deltaTime;
                if (m_impactTimer <= 0.0f)
                {
                    m_impactTimer = 0.0f;
                    ImpactHelper();
                }
            }

            UpdateImpl();
        }

        protected virtual void UpdateImpl()
        {

        }

        #endregion

        #region Cancel Event

        /// <summary>
        /// Read by Exit to suppress the "cast interrupted" chatter. Enter and Exit both clear it,
        /// so it only applies to the next Exit.
        /// </summary>
        public void SetUserCancelled()
        {
            m_isUserCancelled = true;
        }

        #endregion


        #region Bounce

        /// <summary>
        /// m_bounceCount is incremented before Bounce, so the next FindBounceTarget index and
        /// CurrentBounceMultiplier already count this bounce. When no target is found the attack
        /// completes.
        /// </summary>
        bool TryBounce()
        {
            GameObject newTarget = this.FindBounceTarget(TargetObject);
            if (newTarget != null)
            {
                ++m_bounceCount;
                Bounce(newTarget);
                return true;
            }
            CompleteAttack();
            return false;
        }

        /// <summary>
        /// The state is still Independent here, so Impact runs normally, and its ImpactImpl calls
        /// BounceOrDie again, chaining the bounces.
        /// </summary>
        protected virtual void Bounce(GameObject newTarget)
        {
            TargetObject = newTarget; 
            Impact();
        }


        #endregion


        /// <summary>
        /// Number of bounces done in this resolution. It indexes m_bounceObjects and is the
        /// exponent in CurrentBounceMultiplier; CleanUp zeroes it.
        /// </summary>
        protected int m_bounceCount;
        /// <summary>
        /// Ordered candidate list, built on the first bounce only when InRangeOrder or
        /// NoRepeatTargets is set; null otherwise and after CleanUp.
        /// </summary>
        protected List<GameObject> m_bounceObjects;
        /// <summary>
        /// Positive while a bounce is pending. Update counts it down and calls TryBounce at zero.
        /// </summary>
        protected float m_bounceTimer;
        protected Vector3 m_bounceNormal;
        protected CharacterStats m_ownerStats;
        protected IAttacker m_ownerAttacker;
        protected Health m_ownerHealth;
        protected bool m_isUserCancelled = false;
        protected float m_durationOverride = 0.0f;
        /// <summary>
        /// Remaining ImpactDelay. While positive, further Impact calls return early.
        /// </summary>
        private float m_impactTimer;
        /// <summary>
        /// Memo for GetTargetNavPosition. CleanUp clears it, so the nav target is worked out again
        /// on each resolution.
        /// </summary>
        private bool m_hasCachedLocation;
        private Vector3 m_cachedLocation;
        /// <summary>
        /// Keeps ApplyOneHitUseEffects to one application per resolution even across bounces. It is
        /// reset after CleanUp clears those effects from the owner.
        /// </summary>
        private bool m_oneHitUseEffectsApplied;
        protected AttackBase m_extraAttack;
        protected AttackBase m_attackOnImpact;
        /// <summary>
        /// Shared by every instance and meaningful only during the Sort call in FindBounceTarget.
        /// </summary>
        private static Vector3 s_bouncePosition;
        /// <summary>
        /// Overwritten by EnterRecovery with the duration it last started; the initial 1 stands
        /// until then.
        /// </summary>
        private float m_recoveryTimeOnEnter = 1f;

        #region Enter

        /// <summary>
        /// Runs first in Enter, before owner triggers and start effects, so an override can change
        /// the target they see.
        /// </summary>
        protected virtual void CheckOnEnterRedirect()
        {
            
        }


        /// <summary>
        /// Enter and HitFrame are called directly on the clone, so the IsValidTarget and
        /// IsValidAttack checks done by ResolveImmediately are not applied.
        /// </summary>
        public void CloneAndResolveDisengagement(GameObject target)
        {
            AttackBase clone = Clone();
            clone.IsDisengagementAttack = true;
            clone.Enter(target);
            clone.HitFrame();
        }

        /// <summary>
        /// The target is copied first because Clone does not copy it and ResolveAfterDelay resolves
        /// against the clone's current target.
        /// </summary>
        public void CloneAndResolveAfterDelay(float delay)
        {
            AttackBase clone = Clone();
            clone.CopyTargetFrom(this);
            clone.ResolveAfterDelay(delay);
        }

        public void CloneAndResolveImmediately() 
        {
            if (this.CurrentTargetStyle == TargetStyle.Location)
            {
                CloneAndResolveImmediately(TargetLocation);
            }
            else
            {
                CloneAndResolveImmediately(TargetObject);
            }
        }
        public void CloneAndResolveImmediately(GameObject target)
        {
            AttackBase clone = Clone();
            clone.ResolveImmediately(target);
        }
        public void CloneAndResolveImmediately(Vector3 target)
        {
            AttackBase clone = Clone();
            clone.ResolveImmediately(target);
        }

        public void ResolveImmediately()
        {
            if (this.CurrentTargetStyle == TargetStyle.Location)
            {
                ResolveImmediately(TargetLocation);
            }
            else
            {
                ResolveImmediately(TargetObject);
            }
        }

        /// <summary>
        /// A null target does nothing. When the data does not require a hit object, the object is
        /// reduced to its position, so only IsValidAttack is checked and the attack resolves as a
        /// location attack.
        /// </summary>
        public void ResolveImmediately(GameObject target)
        {
            if (target == null)
            {
                return;
            }
            if (!AttackData.RequiresHitObject)
            {
                ResolveImmediately(target.transform.position);
            }
            else if (IsValidTarget(target) && IsValidAttack(target))
            {
                Enter(target);
                HitFrame();
            }
        }
        /// <summary>
        /// IsValidAttack is asked with a null target, because a location attack has no object to
        /// validate.
        /// </summary>
        public void ResolveImmediately(Vector3 target)
        {
            if (!IsValidAttack(null))
            {
                return;
            }
            Enter(target);
            HitFrame();
        }
        /// <summary>
        /// A delay of zero or less resolves at once against the current target. A positive delay
        /// hands the attack to AttackManager, so the target must already be set.
        /// </summary>
        public void ResolveAfterDelay(float delay)
        {
            if (delay <= 0.0f)
            {
                ResolveImmediately();
            }
            else
            {
                AttackManager.Instance.ResolveAttackOnDelay(this, delay);
            }
        }
        public void Enter(GameObject target)
        {
            TargetObject = target;
            Enter();
        }
        public void Enter(Vector3 target)
        {
            TargetLocation = target;
            Enter();
        }
        /// <summary>
        /// Re-entering an attack that is not Idle first runs CleanUp. That resets bounces, timers,
        /// Empowered, ShapeAdjust and TriggeringAbility, so values set on those before re-entering
        /// are lost.
        /// </summary>
        protected void Enter()
        {
            m_isUserCancelled = false;
            if(CurrentState != State.Idle)
            {
                CleanUp();
            }

            CheckOnEnterRedirect();

            if(m_ownerStats)
            {
                m_ownerStats.TriggerWhenEntersAttack(TargetObject, this, TargetLocation);
            }

            // Plays the weapon's activate sound, then one activate sound for each status effect
            // currently applied to the owner.
            if (WeaponOrigin != null && Owner != null)
            {
                WeaponAudioManager.Instance.PlayActivate(WeaponOrigin, Owner);
                if (m_ownerStats)
                {
                    foreach (StatusEffectInstance instance in m_ownerStats.StatusEffectManager.StatusEffects)
                    {
                        if (instance.IsApplied)
                        {
                            WeaponAudioManager.Instance.PlayStatusEffectActivate(instance, Owner);
                        }
                    }
                }
            }

            FireCasterVisualEffect(AttackVisualEffectEvent.OnStart);
            FireTargetVisualEffect(AttackVisualEffectEvent.OnStart, this.TargetObject);

            // The state is set before EnterImpl and OnEntered so a hook or handler can call
            // HitFrame, which requires Entered.
            CurrentState = State.Entered;
            EnterImpl();

            if(this.OnEntered != null)
            {
                OnEntered(this, CombatEventArgs.Empty);
            }
        }
        protected virtual void EnterImpl()
        {
        }
        #endregion


        #region Visual Effects

        /// <summary>
        /// Fires in two passes: first the weapon attack ability, which also gets the mapped event
        /// for its own effects, then the attack data's effects. For caster effects the equippable's
        /// item renderer becomes the primary mesh, with the owner as secondary, when the item has
        /// one.
        /// </summary>
        public void FireCasterVisualEffect(AttackVisualEffectEvent effectEvent)
        {
            // An override launch transform replaces the owner as the object caster effects attach
            // to.
            GameObject ownerObject = this.OverrideLaunchTransform ? this.OverrideLaunchTransform.gameObject : this.Owner;
            Equippable equipment = this.EquippableOrigin;

            if (this.TriggeringWeaponAttackAbility != null)
            {
                this.TriggeringWeaponAttackAbility.FireCasterVisualEffect(GetMatchingAbilityEffectEvent(effectEvent));

                int effectCount = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackVisualEffects.Length;
                for (int i = 0; i < effectCount; ++i)
                {
                    AttackBaseVisualEffect effectData = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackVisualEffects[i];
                    if (effectData.AttachObject == EffectAttachObject.Caster && effectData.Event == effectEvent)
                    {
                        GameObject primaryMapObj = ownerObject;
                        GameObject secondaryMapObj = null;

                        if (equipment != null && equipment.ItemRenderer != null)
                        {
                            secondaryMapObj = primaryMapObj;
                            primaryMapObj = equipment.ItemRenderer.gameObject; //Use the item as the meshes if sensible
                        }

                        this.FireVisualEffect(effectData, primaryMapObj, secondaryMapObj);
                    }
                }
            }

            {
                int effectCount = this.AttackData.VisualEffects.Length;
                for (int i = 0; i < effectCount; ++i)
                {
                    AttackBaseVisualEffect effectData = this.AttackData.VisualEffects[i];
                    if (effectData.AttachObject == EffectAttachObject.Caster && effectData.Event == effectEvent)
                    {
                        GameObject primaryMapObj = ownerObject;
                        GameObject secondaryMapObj = null;

                        if (equipment != null && equipment.ItemRenderer != null)
                        {
                            secondaryMapObj = primaryMapObj;
                            primaryMapObj = equipment.ItemRenderer.gameObject; //Use the item as the meshes if sensible
                        }

                        this.FireVisualEffect(effectData, primaryMapObj, secondaryMapObj);
                    }
                }
            }
        }

        /// <summary>
        /// Target-attached effects of both sources fire on the given object. For location attacks
        /// that object can be null.
        /// </summary>
        public void FireTargetVisualEffect(AttackVisualEffectEvent effectEvent, GameObject target)
        {
            if (this.TriggeringWeaponAttackAbility != null)
            {
                this.TriggeringWeaponAttackAbility.FireTargetVisualEffect(GetMatchingAbilityEffectEvent(effectEvent), target);

                int effectCount = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackVisualEffects.Length;
                for (int i = 0; i < effectCount; ++i)
                {
                    AttackBaseVisualEffect effectData = this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackVisualEffects[i];
                    if (effectData.AttachObject == EffectAttachObject.Target && effectData.Event == effectEvent)
                    {
                        this.FireVisualEffect(effectData, target, null);
                    }
                }
            }

            {
                int effectCount = this.AttackData.VisualEffects.Length;
                for (int i = 0; i < effectCount; ++i)
                {
                    AttackBaseVisualEffect effectData = this.AttackData.VisualEffects[i];
                    if (effectData.AttachObject == EffectAttachObject.Target && effectData.Event == effectEvent)
                    {
                        this.FireVisualEffect(effectData, target, null);
                    }
                }
            }
        }

        /// <summary>
        /// Events without an ability counterpart, such as OnMiss, OnImpact or OnDisengage, map to
        /// None.
        /// </summary>
        private AbilityVisualEffectEvent GetMatchingAbilityEffectEvent(AttackVisualEffectEvent attackEvent)
        {
            switch (attackEvent)
            {
                case AttackVisualEffectEvent.OnStart: return AbilityVisualEffectEvent.OnStart;
                case AttackVisualEffectEvent.OnHit: return AbilityVisualEffectEvent.OnHit;
                case AttackVisualEffectEvent.OnLaunch: return AbilityVisualEffectEvent.OnLaunch;
            }//Else return none
            return AbilityVisualEffectEvent.None;
        }

        /// <summary>
        /// Rotation always follows the launch-to-target direction. Scale comes from
        /// GetDesiredEffectScale only for effects flagged to scale; others use 1.
        /// </summary>
        private void FireVisualEffect(AttackBaseVisualEffect effectData, GameObject primaryMapObj, GameObject secondaryMapObj)
        {
            Quaternion rotation = this.GetDesiredEffectRotation();
            float scale = effectData.Scale ? this.GetDesiredEffectScale() : 1f;

            GameUtilities.FireVisualEffect(effectData.VisualEffect, effectData.AttachPoint, effectData.AttachMode, this.AbilityOrigin,
                this.TargetLocation, scale, rotation, primaryMapObj, secondaryMapObj, effectData.MeshType);
        }
        private GameObject FireLoopingVisualEffect(AttackBaseVisualEffect effectData, GameObject primaryMapObj, GameObject secondaryMapObj)
        {
            Quaternion rotation = this.GetDesiredEffectRotation();
            float scale = effectData.Scale ? this.GetDesiredEffectScale() : 1f;

            return GameUtilities.FireLoopingEffect(effectData.VisualEffect, effectData.AttachPoint, effectData.AttachMode, this.AbilityOrigin,
                this.TargetLocation, scale, rotation, primaryMapObj, secondaryMapObj, effectData.MeshType);
        }
        /// <summary>
        /// Direction from target to launch point, flattened to the ground plane. For example,
        /// launch at (0,0,5) and target at the origin give direction (0,0,1) and an identity
        /// rotation.
        /// </summary>
        protected Quaternion GetDesiredEffectRotation()
        {
            Vector3 direction = GetLaunchTransform().position - TargetLocation;
            direction.y = 0.0f;
            direction.Normalize();
            return Quaternion.FromToRotation(Vector3.forward, direction);
        }
        protected virtual float GetDesiredEffectScale()
        {
            return 1.0f;
        }

        #endregion


        #region Animation 
        /// <summary>
        /// Scales the data's hit duration by the owner's animation speed. For example, a 0.6 s hit
        /// at TimeScale 1.5 gives 0.4 s; a scale at or below epsilon leaves the duration unscaled.
        /// </summary>
        public float GetAnimationHitTime()
        {
            AnimationController controller = Owner.GetComponent<AnimationController>();
            float hitDuration = (float)AttackData.GetAnimationHitDuration(this, Owner);
            if (controller != null && controller.TimeScale > float.Epsilon)
            {
                hitDuration /= controller.TimeScale;
            }
            return hitDuration;
        }
        public float GetAnimationLoopTime()
        {
            AnimationController controller = Owner.GetComponent<AnimationController>();
            float loopDuration = (float)AttackData.GetAnimationLoopTime(this, Owner);
            if (controller != null && controller.TimeScale > float.Epsilon)
            {
                loopDuration /= controller.TimeScale;
            }
            return loopDuration;
        }
        /// <summary>
        /// Ratio of base to actual hit time. For example, a base of 0.6 s against an actual 0.4 s
        /// gives 1.5.
        /// </summary>
        public float GetAttackSpeedMultiplier()
        {
            AdjustedValue mult = AttackData.GetBaseAnimationHitDuration(this, this.Owner) / this.GetAnimationHitTime();
            return (float)mult;
        }
        public bool IsCastSpeedInstant()
        {
            return AttackData.IsCastSpeedInstant(Owner);
        }
        /// <summary>
        /// Acts on the equippable's item renderer controller, not the owner's; this and
        /// ClearCurrentAnimation do nothing without an item renderer.
        /// </summary>
        public void ClearAnimationTypes()
        {
            if (this.EquippableOrigin != null && this.EquippableOrigin.ItemRenderer)
            {
                AnimationController controller = this.EquippableOrigin.ItemRenderer.GetComponent<AnimationController>();
                if (controller != null)
                {
                    controller.ClearAnimationTypes();
                }
            }
        }
        public void ClearCurrentAnimation()
        {
            if (this.EquippableOrigin != null && this.EquippableOrigin.ItemRenderer)
            {
                AnimationController controller = this.EquippableOrigin.ItemRenderer.GetComponent<AnimationController>();
                if (controller != null)
                {
                    controller.ClearCurrentAnimation();
                }
            }
        }
        #endregion

        #region Properties

        public bool IsRangeUsed
        {
            get
            {
                return AttackData.IsRangeUsed;
            }
        }

        public virtual float TotalIdealAttackDistance
        {
            get
            {
                return Mathf.Max(MinIdealAttackDistance, IdealAttackDistance);
            }
        }

        public float TotalAttackDistance
        {
            get
            {
                return (float)AttackData.GetTotalAttackDistance(this.Owner, this);
            }
        }

        #region Forced Target

        /// <summary>
        /// Both CurrentTargetStyle and TargetObject switch to the forced target while this is true.
        /// </summary>
        public virtual bool HasForcedTarget
        {
            get
            {
                return AttackData.HasForcedTarget;
            }
        }
        /// <summary>
        /// Resolved from the data on every read, so it follows the current Owner.
        /// </summary>
        public virtual GameObject ForcedTarget
        {
            get
            {
                return AttackData.GetForcedTarget(Owner);
            }
        }

        #endregion
        #region Range

        public bool IsInRange(Vector3 targetLocation)
        {
            return AttackData.IsInRange(Owner, targetLocation, this);
        }

        public bool IsInRange(GameObject target)
        {
            return AttackData.IsInRange(Owner, target, this);
        }

        #endregion
        #endregion

        #region Valid Targeting
        public bool IsValidAttack(GameObject target)
        {
            return AttackData.IsValidAttack(Owner, target);
        }
        #endregion



        #region Bouncing
        public bool IsWaitingToBounce()
        {
            return m_bounceTimer > 0.0f;
        }

        /// <summary>
        /// Two modes. With InRangeOrder or NoRepeatTargets, candidates are gathered once and walked
        /// in order by m_bounceCount, so each creature is hit at most once. Otherwise every bounce
        /// gathers again around the current target and picks at random, so only the immediately
        /// previous target is excluded.
        /// </summary>
        protected GameObject FindBounceTarget(GameObject lastTarget)
        {
            if(AttackData.BounceData.InRangeOrder || AttackData.BounceData.NoRepeatTargets)
            {
                if(m_bounceObjects == null)
                {
                    // Built around the first bounced-from target only. Later bounces reuse this
                    // list even though the chain has moved away.
                    List<GameObject> creatures = this.MakeBounceList(lastTarget);

                    if (AttackData.BounceData.InRangeOrder)
                    {
                        // The sort delegate reads this static, so this is the reference point for
                        // the whole sort. Candidates are ordered by squared distance from the
                        // last target.
                        AttackBase.s_bouncePosition = lastTarget.transform.position;
                        creatures.Sort(delegate (GameObject i1, GameObject i2) 
                        { 
                            float d1 = Vector3.SqrMagnitude(i1.transform.position - s_bouncePosition);
                            float d2 = Vector3.SqrMagnitude(i2.transform.position - s_bouncePosition);
                            if(d1 < d2)
                            {
                                return -1;
                            }
                            if (d1 > d2)
                            {
                                return 1;
                            }
                            return 0;
                        });
                    }
                    else
                    {
                        // NoRepeatTargets without InRangeOrder keeps the no-repeat walk but in
                        // random order.
                        creatures.Shuffle();
                    }

                    m_bounceObjects = creatures;
                }

                if (m_bounceObjects == null)
                {
                    return null;
                }
                // TryBounce calls this before incrementing. With 3 candidates, bounces use indexes
                // 0, 1 and 2; the fourth try sees 3 >= 3, returns null and completes the attack.
                if (m_bounceCount >= m_bounceObjects.Count)
                {
                    return null;
                }

                return m_bounceObjects[m_bounceCount];
            }
            else
            {
                // Rebuilt on every bounce around the current target, so a creature can be picked
                // again after the chain has moved on.
                List<GameObject> creatures = this.MakeBounceList(lastTarget);
                if (creatures.Count == 0)
                {
                    return null;
                }
                return OEIRandom.Element(creatures);
            }
        }

        /// <summary>
        /// Rejects the creature just hit. In straight-bounce mode it also requires a dot product of
        /// at least 0.7071, which is within about 45 degrees of the owner-to-target line. For
        /// example, with the owner at (0,0,0) and last target at (0,0,5), a creature at (0,0,10)
        /// passes (dot 1) and one at (5,0,5) fails (dot 0).
        /// </summary>
        private bool IsValidBounceTarget(Faction target, GameObject lastTarget, bool extraStraightBounces)
        {
            if (target == null || target.gameObject == lastTarget)
            {
                return false;
            }
            if(extraStraightBounces)
            {
                // Only creatures within 45 degrees of straight on from the owner through the last
                // target pass.
                if(Vector3.Dot((lastTarget.transform.position - Owner.transform.position).normalized, (target.transform.position - lastTarget.transform.position).normalized) < 0.7071f)
                {
                    return false;
                }
            }
            // Forces hostile-only targeting; otherwise the data's normal affected target type
            // applies.
            if (this.AttackData.BounceData.AlwaysBounceAtEnemies || extraStraightBounces)
            {
                return this.IsValidTarget(target.gameObject, TargetType.Hostile);
            }
            return this.IsValidTarget(target.gameObject);
        }

        /// <summary>
        /// Returns an empty list when bouncing is off or no bounces are allowed. The search radius
        /// grows by the last target's cached radius, so 4 range plus 0.5 radius searches 4.5.
        /// </summary>
        protected List<GameObject> MakeBounceList(GameObject lastTarget)
        {
            List<GameObject> creatures = new List<GameObject>();

            if (this.AttackData.BounceData == null || !AttackData.CanBounce)
            {
                return creatures;
            }
            float range = AttackData.BounceData.Range;

            var lastTargetFaction = lastTarget.GetComponent<Faction>();
            if (lastTargetFaction != null)
            {
                range += lastTargetFaction.CachedRadius;
            }

            bool extraStraightBounces = false;

            int maxBounces = AttackData.GetMaxBounces(this, this.Empowered);
            // Straight bounces come from the owner's status effects only when the data grants no
            // bounces and requires a hit object. BounceOrDie computes the same total, and the two
            // must stay in step so that a scheduled bounce has candidates.
            if (m_ownerStats != null && maxBounces == 0 && this.AttackData.RequiresHitObject)
            {
                //Check for extra straight bounces
                maxBounces += (int)m_ownerStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.ExtraStraightBounces, this);
                extraStraightBounces = true;
            }
            if (maxBounces == 0)
            {
                return creatures;
            }

            // The predicate runs per creature, so the straight-cone test uses positions at search
            // time.
            GameUtilities.GetCreaturesInRange(creatures, new CreaturesInRangeParams(lastTarget.transform.position, range)
            {
                Predicate = (Faction target) => this.IsValidBounceTarget(target, lastTarget, extraStraightBounces)
            });

            return creatures;
        }

        #endregion

        #region NotifyIncomingAttack

        /// <summary>
        /// Every overload works out a target type (a beam subclass's BeamTargets replaces the
        /// data's), then applies full effects to each valid creature along the segment. This one
        /// skips both endpoint objects.
        /// </summary>
        public void HandleBeam(GameObject start, GameObject end)
        {
            TargetType targetType = this.AttackData.GetAffectedTargetType(this.Owner);
            //themed beams
            AttackBeam beam = this as AttackBeam;
            if (beam != null)
            {
                targetType = beam.AttackBeamData.BeamTargets;
            }
            foreach (GameObject target in GameUtilities.CreaturesAlongBeam(start.transform.position, end.transform.position))
            {
                if (target == null || target == start || target == end)
                {
                    continue;
                }
                if (IsValidTarget(target, targetType))
                {
                    ApplyEffects(target);
                }
            }
        }
        /// <summary>
        /// Only the start object is skipped; the end is a point, so nothing sits at it to exclude.
        /// </summary>
        public void HandleBeam(GameObject start, Vector3 end)
        {
            TargetType targetType = this.AttackData.GetAffectedTargetType(this.Owner);
            //themed beams
            AttackBeam beam = this as AttackBeam;
            if (beam != null)
            {
                targetType = beam.AttackBeamData.BeamTargets;
            }
            foreach (GameObject target in GameUtilities.CreaturesAlongBeam(start.transform.position, end))
            {
                if (target == null || target == start)
                {
                    continue;
                }
                if (IsValidTarget(target, targetType))
                {
                    ApplyEffects(target);
                }
            }
        }
        /// <summary>
        /// Skips the end object and, when asked, the owner. A call with exactly three arguments
        /// binds here rather than to the next overload, because C# prefers the candidate that needs
        /// no default argument.
        /// </summary>
        public void HandleBeam(Vector3 start, GameObject end, bool ignoreCaster)
        {
            TargetType targetType = this.AttackData.GetAffectedTargetType(this.Owner);
            //themed beams
            AttackBeam beam = this as AttackBeam;
            if (beam != null)
            {
                targetType = beam.AttackBeamData.BeamTargets;
            }
            foreach (GameObject target in GameUtilities.CreaturesAlongBeam(start, end.transform.position))
            {
                if (target == null || target == end)
                {
                    continue;
                }
                if (ignoreCaster && target == Owner)
                {
                    continue;
                }
                if (IsValidTarget(target, targetType))
                {
                    ApplyEffects(target);
                }
            }
        }
        /// <summary>
        /// Reached only when a validType argument is written out. An explicit type replaces the
        /// computed one, and ignoreCaster here also skips the forced target.
        /// </summary>
        public void HandleBeam(Vector3 start, GameObject end, bool ignoreCaster, TargetType validType=TargetType.None)
        {
            if (validType == TargetType.None)
            {
                validType = this.AttackData.GetAffectedTargetType(this.Owner);
                //themed beams
                AttackBeam beam = this as AttackBeam;
                if (beam != null)
                {
                    validType = beam.AttackBeamData.BeamTargets;
                }
            }
            foreach (GameObject target in GameUtilities.CreaturesAlongBeam(start, end.transform.position))
            {
                if (target == null || target == end)
                {
                    continue;
                }
                if (ignoreCaster)
                {
                    if (target == Owner || target == this.ForcedTarget)
                    {
                        continue;
                    }
                }
                if (IsValidTarget(target, validType))
                {
                    ApplyEffects(target);
                }
            }
        }
        /// <summary>
        /// Nothing is excluded by identity except the optional owner and forced target, since both
        /// ends are points.
        /// </summary>
        public void HandleBeam(Vector3 start, Vector3 end, bool ignoreCaster, TargetType validType = TargetType.None)
        {
            if (validType == TargetType.None)
            {

                validType = this.AttackData.GetAffectedTargetType(this.Owner);
                //themed beams
                AttackBeam beam = this as AttackBeam;
                if (beam != null)
                {
                    validType = beam.AttackBeamData.BeamTargets;
                }
            }
            foreach (GameObject target in GameUtilities.CreaturesAlongBeam(start, end))
            {
                if (target == null)
                {
                    continue;
                }
                if (ignoreCaster)
                {
                    if (target == Owner || target == this.ForcedTarget)
                    {
                        continue;
                    }
                }
                if (IsValidTarget(target, validType))
                {
                    ApplyEffects(target);
                }
            }
        }

        /// <summary>
        /// A substitute effect wins. Slash, pierce and crush use the target creature type's blood
        /// data, or the global kith blood when the target has none. Any other type, or an empty
        /// blood entry, falls back to the default effect for the attack data.
        /// </summary>
        private string GetHitEffect(DamageType type, GameObject enemy)
        {
            string effectString = string.Empty;
            if (!string.IsNullOrEmpty(AttackData.SubstituteHitVisualEffect))
            {
                effectString = AttackData.SubstituteHitVisualEffect;
            }
            else
            {
                switch (type)
                {
                    case DamageType.Slash:
                    case DamageType.Pierce:
                    case DamageType.Crush:
                        {
                            BloodGameData bloodData = null;
                            CharacterStats stats = enemy.GetComponent<CharacterStats>();
                            if (stats != null && !DataObject.IsNullOrEmpty(stats.CharacterStatsData.CreatureTypeGD))
                            {
                                bloodData = stats.CharacterStatsData.CreatureTypeGD.BloodData;
                            }
                            else
                            {
                                bloodData = GlobalReferencesGameData.Instance.KithBlood;
                            }

                            switch (type)
                            {
                                case DamageType.Slash:
                                    effectString = bloodData.SlashEffect;
                                    break;

                                case DamageType.Pierce:
                                    effectString = bloodData.PierceEffect;
                                    break;

                                case DamageType.Crush:
                                    effectString = bloodData.CrushEffect;
                                    break;
                            }
                        }
                        break;
                }
            }
            if(string.IsNullOrEmpty(effectString))
            {
                effectString = GlobalReferencesGameData.GetDefaultEffect(AttackData);
            }
            return effectString;
        }

        /// <summary>
        /// Only living targets with stats and health react.
        /// </summary>
        public virtual void NotifyIncomingAttack(GameObject target)
        {
            Health hitHealth = target.GetComponent<Health>();
            CharacterStats hitStats = target.GetComponent<CharacterStats>();
            if (hitStats != null && hitHealth != null && !(hitHealth.IsDeadOrUnconscious))
            {
                AnimationController animController = target.GetComponent<AnimationController>();
                if (animController != null)
                {
                    // A target dodges when it still has more recovery left than the dodge
                    // threshold, or when it has no action queued.
                    if (hitStats.RecoveryTimer > GlobalGameSettingsGameData.Instance.RemainingRecoveryDodgeTimer || 
                        animController.IsActionQueued == false)
                    {
                        animController.PlayDodge();
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// ImpactImpl calls this on every impact, bounces included, and the flag keeps the
        /// one-hit-use effects to a single application until CleanUp removes them.
        /// </summary>
        public void ApplyOneHitUseEffects()
        {
            if (m_oneHitUseEffectsApplied == false)
            {
                if (this.AbilityOrigin != null)
                {
                    this.AbilityOrigin.ApplyOneHitUseStatusEffects(this.Owner, this.Empowered, this.ShapeAdjust);
                }
                if (this.TriggeringAbility != null)
                {
                    this.TriggeringAbility.ApplyOneHitUseStatusEffects(this.Owner, this.Empowered, this.ShapeAdjust);
                }
                if (this.EquippableOrigin != null)
                {
                    this.EquippableOrigin.ApplyOneHitLaunchEffects(this.Owner);
                }
                m_oneHitUseEffectsApplied = true;
            }
        }
        /// <summary>
        /// Order per target: roll damage, notify, strip opposing effects, owner hit or miss
        /// triggers, interrupt, push and status effects, damage and OnKill, hit effect, stealth
        /// break, audio, gibs, combat log, the on-impact child attack, screen shake, and auto-pause
        /// checks. Later steps read flags that earlier steps set on hitInfoInitial.
        /// </summary>
        public virtual void ApplyEffects(GameObject target)
        {
            this.CurrentTarget = target;
            DebugAttacks.LogApplyEffectsStatic(target, this);

            CharacterStats stats = target.GetComponent<CharacterStats>();
            List<StatusEffectAddResult> appliedEffects = new List<StatusEffectAddResult>();
            List<StatusEffectAddResult> appliedSecondaryEffects = new List<StatusEffectAddResult>();

            DamageInfo hitInfoInitial = CalculateDamage(target, StatBreakdownUtility.AllocateDamageRollBreakdown());
            DamageInfo afflictionHitInfo = null;

            if (stats != null)
            {
                stats.NotifyPostIncomingAttackRollCalculated(new CombatEventArgs(hitInfoInitial, Owner, target));
            }

            // remove opposing buffs
            if (stats != null && !hitInfoInitial.IsMiss && stats.StatusEffectManager.ClearOpposingKeywords(this.IsHostile(target), this.GetKeywords(), hitInfoInitial.NegatedEffects))
            {
                // NegateEffects then makes PushEnemy and ApplyStatusEffects return early, hides
                // the damage line in the combat log, and lists the negated effects instead.
                hitInfoInitial.NegateEffects = true;
            }

            // stats
            Weapon weapon = this.WeaponOrigin;
            // Unarmed melee has no weapon origin but still counts as a weapon for miss and hit
            // sounds below.
            AttackMelee melee = this as AttackMelee;
            bool isUnarmed = melee != null && melee.AttackMeleeData.IsUnarmed;
            if (m_ownerStats != null)
            {
                if (hitInfoInitial.IsMiss)
                {
                    m_ownerStats.TriggerWhenMiss(target, hitInfoInitial);
                }
                else
                {
                    m_ownerStats.TriggerWhenHits(target, hitInfoInitial);
                }
            }
            // Only the first matching branch interrupts. The hit-type threshold comes first, then
            // AttacksInterrupt on any non-miss, then AttacksInterruptOnCrit on crits.
            if (stats != null && hitInfoInitial.HitType >= this.InterruptsOn)
            {
                stats.Interrupt(hitInfoInitial, InterruptType);
            }
            else if (stats != null && m_ownerStats && m_ownerStats.StatusEffectManager.HasStatusEffectForAttack(StatusEffectType.AttacksInterrupt, this) && !hitInfoInitial.IsMiss)
            {
                stats.Interrupt(hitInfoInitial, InterruptType, StatusEffectType.AttacksInterrupt);
            }
            else if (stats != null && m_ownerStats && m_ownerStats.StatusEffectManager.HasStatusEffectForAttack(StatusEffectType.AttacksInterruptOnCrit, this) && hitInfoInitial.IsCriticalHit)
            {
                stats.Interrupt(hitInfoInitial, InterruptType, StatusEffectType.AttacksInterruptOnCrit);
            }

            if (hitInfoInitial.IsMiss)
            {
                this.FireCasterVisualEffect(AttackVisualEffectEvent.OnMiss);
                this.FireTargetVisualEffect(AttackVisualEffectEvent.OnMiss, target);
            }
            else
            {
                // Push runs before status effects, and its results go into the same appliedEffects
                // list that the combat log reads.
                this.PushEnemy(target, this.PushDistance, this.PushOrigin, hitInfoInitial, appliedEffects);
                if (stats != null)
                {
                    afflictionHitInfo = this.ApplyStatusEffects(target, hitInfoInitial, appliedEffects, appliedSecondaryEffects);
                    if (this.EquippableOrigin != null)
                    {
                        this.EquippableOrigin.ApplyItemModAttackEffects(this.Owner, stats, hitInfoInitial, appliedEffects);
                    }
                }
                this.FireCasterVisualEffect(AttackVisualEffectEvent.OnHit);
                this.FireTargetVisualEffect(AttackVisualEffectEvent.OnHit, target);
                if (this.IsDisengagementAttack)
                {
                    this.FireCasterVisualEffect(AttackVisualEffectEvent.OnDisengage);
                    this.FireTargetVisualEffect(AttackVisualEffectEvent.OnDisengage, target);
                    // The default disengagement effect is placed at the owner, facing from the
                    // target toward the owner.
                    if (SingletonBehavior<AttackData>.Instance.DefaultDisengagementFx != null)
                    {
                        Vector3 direction = Owner.transform.position - target.transform.position;
                        Quaternion rotation = Quaternion.LookRotation(direction.normalized);
                        Vector3 position = Owner.transform.position;
                        GameUtilities.LaunchEffect(SingletonBehavior<AttackData>.Instance.DefaultDisengagementFx, 1f, position, rotation, this.AbilityOrigin, false);
                    }
                }
            }

            // handle applying affliction to health component
            Health healthComponent = target.GetComponent<Health>();
            // shouldApplyTextPreview stays true for attacks that do no damage. Otherwise it is
            // true only when DoDamage reports more than zero, and it decides whether the hit
            // effect below fires.
            if(healthComponent)
            {
                var shouldApplyTextPreview = true;
                if (!this.AttackData.DoesNotApplyDamage)
                {
                    shouldApplyTextPreview = healthComponent.DoDamage(hitInfoInitial, null) > 0.0f;
                }

                // TargetPreviouslyDead was recorded in CalculateDamage before the hit, so OnKill
                // does not fire for blows on a target that was already down.
                if (!hitInfoInitial.TargetPreviouslyDead && hitInfoInitial.IsKillingBlow && OnKill != null)
                {
                    OnKill(this, new CombatEventArgs(hitInfoInitial, Owner, target));
                }
                string hitSpecificEffect = GetHitEffect(hitInfoInitial.Damage.DamageType, target);
                if(!string.IsNullOrEmpty(hitSpecificEffect))
                {
                    if(shouldApplyTextPreview)
                    {
                        EffectAttachType bone = this.AttackData.HitBone;
                        // Root and Ground bones are replaced by Chest so the hit effect shows on
                        // the body.
                        if (bone == EffectAttachType.Root || bone == EffectAttachType.Ground)
                        {
                            bone = EffectAttachType.Chest;
                        }
                        Quaternion rotation = this.GetDesiredEffectRotation();
                        GameUtilities.FireVisualEffect(hitSpecificEffect, bone, EffectAttachMode.PositionFaceSource, this.AbilityOrigin, this.TargetLocation, 1.0f, rotation, target);
                    }
                }
            }

            // break stealth
            if (this.IsHostile(target) && (target.GetComponent<Destructible>() == null || GameUtilities.CountCreaturesInRange(CreaturesInRangeParams.HostilesAround(target, Owner, 10.0f)) > 0))
            {
                // Hostile hits break stealth. A destructible target breaks it only when hostiles
                // are within 10 units of it. For a trap that did not come from an item, the trap's
                // owner is the one revealed.
                Trap ownerTrap = Owner.GetComponent<Trap>();
                if (ownerTrap != null && !ownerTrap.FromItem)
                {
                    Stealth.SetInStealthMode(ownerTrap.Owner, false, true);
                }
                else
                {
                    Stealth.SetInStealthMode(Owner, false, true);
                }
            }

            // visual
            if (hitInfoInitial.IsMiss) // sound
            {
                // A natural miss below zero after accuracy and defense counts as critical. For
                // example, roll 5 plus accuracy 20 minus defense 40 gives -15, so the
                // critical-miss chatter plays.
                int totalAccuracy = hitInfoInitial.AccuracyRating - hitInfoInitial.DefenseRating;
                if (hitInfoInitial.RawHitRoll + totalAccuracy < 0)
                {
                    this.PlayCriticalMiss();
                }

                if (weapon != null || isUnarmed)
                {
                    WeaponAudioManager.Instance.PlayMiss(weapon, target);
                }
            }
            else if (this.TriggeringAbility != null)
            {
                AbilityAudioManager.Instance.PlayHit(this.TriggeringAbility, target);
            }
            else
            {
                AbilityAudioManager.Instance.PlayHit(this.AbilityOrigin, target);
            }
            // Hit sounds play on any non-miss while the target is conscious and alive, or on the
            // killing blow itself. The armor in the target's armor slot shapes the sound.
            if (healthComponent && !hitInfoInitial.IsMiss && (!healthComponent.IsUnconscious && !healthComponent.IsDead || hitInfoInitial.IsKillingBlow))
            {
                if (weapon != null || isUnarmed)
                {
                    ArmorComponent armor = null;
                    Equipment equipment = target.GetComponent<Equipment>();
                    if (equipment != null)
                    {
                        Equippable armorEquip = equipment.CurrentItems.GetItemInSlot(EquipmentSlot.Armor);
                        if (armorEquip != null)
                        {
                            armor = armorEquip.GetArmorComponent();
                        }
                    }
                    if (hitInfoInitial.IsIneffective)
                    {
                        WeaponAudioManager.Instance.PlayIneffectiveHit(weapon, target, stats, armor);
                    }
                    else if (hitInfoInitial.IsCriticalHit)
                    {
                        WeaponAudioManager.Instance.PlayCriticalHit(weapon, target, stats, armor);
                    }
                    else
                    {
                        WeaponAudioManager.Instance.PlayHit(weapon, target, stats, armor);
                    }

                    if (m_ownerStats)
                    {
                        foreach (StatusEffectInstance instance in m_ownerStats.StatusEffectManager.StatusEffects)
                        {
                            if (instance.IsApplied)
                            {
                                WeaponAudioManager.Instance.PlayStatusEffectHit(instance, target, stats, armor);
                            }
                        }
                    }
                }
            }

            // Killing blows shake and gib when they were critical, when Health.BloodyMess is on,
            // or when the target always gibs.
            if (hitInfoInitial.IsKillingBlow)
            {
                bool alwaysGib = healthComponent != null && healthComponent.AlwaysGib;
                if (hitInfoInitial.IsCriticalHit || Health.BloodyMess || alwaysGib)
                {
                    this.CriticalKillScreenShake(hitInfoInitial);
                    this.CriticalKillGib(hitInfoInitial);
                }
            }

            // Log lines are written only when owner or target is fully visible. The static flag
            // makes PostAttackMessages insert at Console.MessageDelta instead of appending, and it
            // is cleared straight after so other callers append.
            if (FogOfWar.IsFullyVisible(Owner.transform.position) || FogOfWar.IsFullyVisible(target.transform.position))
            {
                s_PostUseDelta = true;
                PostAttackMessages(hitInfoInitial, appliedEffects, true);
                if (afflictionHitInfo != null)
                {
                    PostAttackMessagesSecondaryEffect(afflictionHitInfo, appliedSecondaryEffects);
                }
                s_PostUseDelta = false;
            }

            
            // One clone of the on-impact attack resolves per non-miss target, aimed at the target
            // object or its position to match this attack's style.
            if (!hitInfoInitial.IsMiss && AttackOnImpact != null)
            {
                // Ranged attacks whose data launches the attack on collision are excluded here.
                if (!(this is AttackRanged && ((AttackRanged)this).AttackRangedData.LaunchAttackOnCollision))
                {
                    InitChild(AttackOnImpact);

                    if (CurrentTargetStyle == TargetStyle.Object)
                    {
                        AttackOnImpact.CloneAndResolveImmediately(target);
                    }
                    else
                    {
                        AttackOnImpact.CloneAndResolveImmediately(target.transform.position);
                    }
                }
            }

            // screen shake
            if (!hitInfoInitial.IsMiss)
            {
                // Duration and strength come from the data's on-hit presets.
                float duration = CameraControl.Instance.GetShakeDuration(AttackData.OnHitShakeDuration);
                float strength = CameraControl.Instance.GetShakeStrength(AttackData.OnHitShakeStrength);
                CameraControl.Instance.ScreenShake(duration, strength);
            }

            // Auto pause
            // If we get attacked by an enemy
            if(this.IsHostile(target))
            {
                // Any hostile hit raises the character-attacked pause, with the target as the
                // attacked side.
                GameState.AutoPause(AutoPauseOptions.PauseEvent.CharacterAttacked, target, Owner);
            }

            // If we kill an enemy
            if(!hitInfoInitial.TargetPreviouslyDead && healthComponent != null)
            {
                // Target-destroyed pauses only for targets alive before this hit, and only while
                // an active combatant exists.
                if(healthComponent.IsDead || healthComponent.IsUnconscious)
                {
                    if (GameState.GetActiveCombatant() != null)
                    {
                        GameState.AutoPause(AutoPauseOptions.PauseEvent.TargetDestroyed, Owner, target);
                    }
                }
            }

            // If our ally is attacked
            if (PartyManager.Instance.IsActivePartyMember(target))
            {
                // Fires for any attack on an active party member, hostile or not.
                GameState.AutoPause(AutoPauseOptions.PauseEvent.PartyMemberAttacked, target, Owner);
            }
        }

        /// <summary>
        /// Does nothing unless the attack is in Entered, and moving to Independent first makes any
        /// nested or repeated call return. Order: ability hit frame, owner triggers, launch
        /// effects, repeat attacks, equippable launch effects and noise, HitFrameImpl, then
        /// auto-deactivation.
        /// </summary>
        public void HitFrame()
        {
            if (this.CurrentState != State.Entered)
            {
                return;
            }
            CurrentState = State.Independent;

            GenericAbility ability = this.Origin as GenericAbility;
            if (ability != null)
            {
                if (this.SuppressRepeat || this.ReflectedAttack)
                {
                    // The cost skip is set just around the ability's hit frame and cleared right
                    // after, so it covers only this call.
                    ability.IgnoreNextResourceCost = true;
                }
                if (this.TargetObject)
                {
                    // The third argument is true for child and reflected attacks.
                    ability.HitFrame(this.TargetObject, true, ParentAttack != null || this.ReflectedAttack);
                }
                else
                {
                    ability.HitFrame(this.TargetLocation, true, ParentAttack != null || this.ReflectedAttack);
                }
                ability.IgnoreNextResourceCost = false;
            }
            

            // Owner on-hit-frame triggers get a zero-damage DamageInfo for the current target
            // object.
            if (m_ownerStats != null)
            {
                if (CurrentTargetStyle == TargetStyle.Object)
                {
                    m_ownerStats.TriggerOnHitFrame(TargetObject, new DamageInfo(TargetObject, 0, this));
                }
                else
                {
                    m_ownerStats.TriggerOnHitFrame(TargetObject, new DamageInfo(TargetObject, 0, this));
                }

            }

            FireCasterVisualEffect(AttackVisualEffectEvent.OnLaunch);
            FireTargetVisualEffect(AttackVisualEffectEvent.OnLaunch, TargetObject);

            // repeat ability
            if(m_ownerStats && !this.IsBouncing && !this.SuppressRepeat)
            {
                // Each RepeatAttacks effect that matches this attack rolls its own chance and, on
                // success, queues a clone with SuppressRepeat after the effect's extra value as
                // delay. Because the clone has SuppressRepeat, even a clone that resolves at once
                // cannot clear this shared static buffer while the loop reads it.
                s_statusEffectInstances.Clear();
                m_ownerStats.StatusEffectManager.FindStatusEffectsByType(StatusEffectType.RepeatAttacks, s_statusEffectInstances);
                int count = s_statusEffectInstances.Count;
                for (int i = 0; i < count; ++i)
                {
                    StatusEffectInstance repeatEffect = s_statusEffectInstances[i];
                    if (StatusEffectUtility.DoesStatusEffectAttackFilterMatch(repeatEffect, this, this.AttackData) && OEIRandom.Chance(repeatEffect.CalculateValue()))
                    {
                        AttackBase repeatClone = this.Clone();
                        repeatClone.CopyTargetFrom(this);
                        repeatClone.SuppressRepeat = true;
                        repeatClone.ResolveAfterDelay(repeatEffect.CalculateExtraValue());
                    }
                }
                s_statusEffectInstances.Clear();
            }

            // cost and recovery
            if (EquippableOrigin != null)
            {
                // Launch effects and weapon noise apply once per hit frame, not per target or per
                // bounce.
                EquippableOrigin.ApplyLaunchEffects(this.Owner);

                if (WeaponOrigin != null)
                {
                    AIController.TriggerNoiseReaction(Owner, Owner.transform.position, WeaponOrigin.WeaponGameData.NoiseLevel, true);
                }
            }

            // Defaults to an immediate Impact; overrides can resolve later.
            this.HitFrameImpl();

            if(TriggeringAbility != null && TriggeringAbility.ShouldAutoDeactivate)
            {
                TriggeringAbility.Deactivate(false);
            }
            if(ability != null && ability.ShouldAutoDeactivate)
            {
                ability.Deactivate(false);
            }
        }
        protected virtual void HitFrameImpl()
        {
            Impact();
        }

        /// <summary>
        /// Ignored unless the attack is Independent and no impact is already waiting. Pre-delay
        /// effects fire at once; with an ImpactDelay of 0.5, the rest runs 0.5 s later when Update
        /// drains the timer.
        /// </summary>
        public void Impact()
        {
            if (CurrentState != State.Independent)
            {
                return;
            }

            // A second Impact during the delay is dropped, not queued.
            if (m_impactTimer > 0.0f)
            {
                return;
            }

            this.FireCasterVisualEffect(AttackVisualEffectEvent.OnImpactPreDelay);
            this.FireTargetVisualEffect(AttackVisualEffectEvent.OnImpactPreDelay, this.TargetObject);

            if (AttackData.ImpactDelay > 0.0f)
            {
                m_impactTimer = AttackData.ImpactDelay;
            }
            else
            {
                ImpactHelper();
            }
        }
        /// <summary>
        /// The state is checked again because the delayed path reaches here from Update, and Exit
        /// or CleanUp may have run in between. Order: pre-impact event, log delta reset, noise,
        /// impact effects and audio, hit angle, extra attack, ImpactImpl, post-impact event.
        /// </summary>
        protected void ImpactHelper()
        {
            if (CurrentState != State.Independent)
            {
                return;
            }
            DebugAttacks.LogImpactStatic(this);
            if (OnPreImpact != null)
            {
                OnPreImpact(this, CombatEventArgs.Empty);
            }

            // ApplyEffects inserts its log lines at Console.MessageDelta while s_PostUseDelta is
            // set, so the delta is reset here, before any of this impact's hits.
            Console.ResetMessageDelta();
            // The last argument is the negation of AllReactNoise.
            AIController.TriggerNoiseReaction(Owner, TargetLocation, AttackData.NoiseLevel, !this.AttackData.AllReactNoise);

            this.FireCasterVisualEffect(AttackVisualEffectEvent.OnImpact);
            this.FireTargetVisualEffect(AttackVisualEffectEvent.OnImpact, this.TargetObject);

            if (this.TriggeringAbility != null)
            {
                AbilityAudioManager.Instance.PlayImpact(this.TriggeringAbility, this.TargetLocation);
            }
            else
            {
                AbilityAudioManager.Instance.PlayImpact(this.AbilityOrigin, this.TargetLocation);
            }
            SetHitAngle();

            // Runs on every impact, bounces included, and before this attack's own effects in
            // ImpactImpl.
            if (ExtraAttack != null)
            {
                InitChild(ExtraAttack);

                if (CurrentTargetStyle == TargetStyle.Location)
                {
                    ExtraAttack.CloneAndResolveImmediately(TargetLocation);
                }
                else
                {
                    ExtraAttack.CloneAndResolveImmediately(TargetObject);
                }
            }

            this.ImpactImpl();
            if (this.OnPostImpact != null)
            {
                OnPostImpact(this, null);
            }
        }
        /// <summary>
        /// Attacks that do not require a hit object apply no effects in this base version; it only
        /// adds one-hit effects and decides on bouncing.
        /// </summary>
        protected virtual void ImpactImpl()
        {
            this.ApplyOneHitUseEffects();

            // A location-style attack has a null TargetObject here, so the check skips it.
            if (TargetObject != null && this.AttackData.RequiresHitObject)
            {
                if (OverrideTargetCheck || IsValidTarget(TargetObject))
                {
                    ApplyEffects(TargetObject);
                }
            }

            BounceOrDie();
        }

        /// <summary>
        /// For example, with max bounces 2: the first impact (count 0) sets the timer; TryBounce
        /// raises the count to 1 and impacts again (1 &lt; 2, timer again); at count 2 the attack
        /// completes.
        /// </summary>
        protected void BounceOrDie()
        {
            int maxBounces = AttackData.GetMaxBounces(this, this.Empowered);
            if (m_ownerStats != null && maxBounces == 0 && this.AttackData.RequiresHitObject)
            {
                maxBounces += (int)m_ownerStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.ExtraStraightBounces, this);
            }

            if (m_bounceCount >= maxBounces || !AttackData.CanBounce)
            {
                CompleteAttack();
            }
            else
            {
                // The 0.01 floor keeps the timer positive, so even a zero delay waits for the next
                // Update instead of recursing here.
                m_bounceTimer = Mathf.Max(0.01f, AttackData.BounceData.Delay);
            }
        }

        #region reaction frame

        /// <summary>
        /// Only attacks on objects notify, and the hit angle is set first so the dodge animation
        /// can use it.
        /// </summary>
        public void IncomingAttackFrame()
        {
            if (this.AttackData.RequiresHitObject && this.TargetObject != null)
            {
                this.SetHitAngle();
                this.NotifyIncomingAttack(TargetObject);
            }
        }

        /// <summary>
        /// Angle is in the range [0, 360), measured from the target's forward to the caster, with
        /// sign taken from the cross product with up. For example, with forward (0,0,1): a caster
        /// at +x gives cross (0,1,0), so 90; a caster at -x gives a negative dot, so 360 - 90 =
        /// 270; a caster directly behind gives 180.
        /// </summary>
        protected void SetHitAngle()
        {
            if (TargetObject == null)
            {
                return;
            }
            AnimationController targetAnimController = TargetObject.GetComponent<AnimationController>();
            if (targetAnimController != null)
            {
                Vector3 vToCaster = Owner.transform.position - TargetObject.transform.position;
                float angle = Vector3.Angle(TargetObject.transform.forward, vToCaster);
                float dot = Vector3.Dot(Vector3.Cross(TargetObject.transform.forward, vToCaster), TargetObject.transform.up);
                if (dot < 0)
                {
                    angle = 360f - angle;
                }

                targetAnimController.HitAngle = angle;
            }
        }

        #endregion


        /// <summary>
        /// Only an Entered attack is interrupted; once HitFrame has run, the attack finishes on its
        /// own. The user-cancel flag is cleared in every case.
        /// </summary>
        public void Exit()
        {
            if (this.CurrentState == State.Entered)
            {
                this.CurrentState = State.Interrupted;

                this.InterruptImpl();

                // Spells that the user did not cancel trigger the interrupted-cast chatter.
                if (!m_isUserCancelled && this.AbilityOrigin != null && this.AbilityOrigin.IsSpell)
                {
                    ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.AbilityCastInterrupted, Owner);
                }

                if (OnInterrupted != null)
                {
                    OnInterrupted(this, CombatEventArgs.Empty);
                }
                CleanUp();
                ClearAllAnimEventVFX();
            }
            m_isUserCancelled = false;
        }
        protected virtual void InterruptImpl()
        {

        }

        /// <summary>
        /// CleanUp sets Idle right after, so this guard mainly stops a second completion from
        /// handlers running inside CompleteImpl or OnComplete.
        /// </summary>
        protected void CompleteAttack()
        {
            if (this.CurrentState == State.Completed || this.CurrentState == State.Interrupted)
            {
                return;
            }
            this.CurrentState = State.Completed;
            CompleteImpl();

            if (OnComplete != null)
            {
                OnComplete(this, CombatEventArgs.Empty);
            }
            CleanUp();
        }

        protected virtual void CompleteImpl()
        {
        }

        protected virtual void PlayCriticalMiss()
        {
            if(this.PhraseOrigin != null)
            {
                //no sound for phrase misses
                return;
            }
            ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CriticalMiss, Owner);
        }

        /// <summary>
        /// Resets all per-resolution state so the instance can be entered again. It does not touch
        /// the target, the origin or allocated child attacks.
        /// </summary>
        protected virtual void CleanUp()
        {
			m_bounceCount = 0;
            m_bounceObjects = null;
            m_bounceTimer = 0.0f;
            m_impactTimer = 0.0f;
            m_hasCachedLocation = false;
            m_cachedLocation = Vector3.zero;
            this.Empowered = false;
            this.ShapeAdjust = 1.0f;

            // Gives back hidden slots and in-hand items without warnings.
            ClearAnimEventLists(false);

            // GetAttackOrigin reads TriggeringAbility, so this must run before TriggeringAbility
            // is cleared below.
            if (m_ownerStats != null && m_ownerStats.StatusEffectManager != null)
            {
                m_ownerStats.StatusEffectManager.ClearOneHitUseStatusEffects(this.Owner, this.GetAttackOrigin());
            }
            m_oneHitUseEffectsApplied = false;
            // Only a top-level attack asks its weapon attack ability to clean up, so children and
            // clones with a parent do not tear down the parent's attacks.
            if (this.TriggeringWeaponAttackAbility != null && this.ParentAttack == null)
            {
                this.TriggeringWeaponAttackAbility.CleanupAttacks();
            }
            TriggeringAbility = null;

            CurrentState = State.Idle;
        }

        /// <summary>
        /// Also ends looping anim-event effects, which CleanUp leaves running.
        /// </summary>
        public void Destroy()
        {
            CleanUp();
            ClearAllAnimEventVFX();
        }


        /// <summary>
        /// Negated hits and zero distance do nothing. Grazes and crits scale the distance; for
        /// example, a push of 2 on a graze becomes 2 times CharacterStats.GrazeMultiplier.
        /// </summary>
        public void PushEnemy(GameObject enemy, float distance, Vector3 source, DamageInfo damage, List<StatusEffectAddResult> appliedEffects)
        {
            if (damage != null && damage.NegateEffects)
            {
                return;
            }
            if (distance == 0.0f)
            {
                return;
            }

            if (damage != null)
            {
                if (damage.IsGraze)
                {
                    distance *= CharacterStats.GrazeMultiplier;
                }
                else if (damage.IsCriticalHit)
                {
                    distance *= CharacterStats.CritMultiplier;
                }
            }

            PushEnemyHelper(enemy, source, distance, PushSpeed);
        }
        /// <summary>
        /// Static so it can push without an attack. Push-immune targets and objects without a Mover
        /// are skipped. Values between 0 and float.Epsilon do nothing.
        /// </summary>
        public static void PushEnemyHelper(GameObject enemy, Vector3 source, float distance, float speed)
        {
            StatusEffectManager manager = enemy.GetComponent<StatusEffectManager>();
            if (manager != null)
            {
                if (manager.HasStatusEffect(StatusEffectType.PushImmune))
                {
                    return;
                }
            }

            Mover mover = enemy.GetComponent<Mover>();
            if (mover != null)
            {
                if (distance > float.Epsilon)
                {
                    //away from the caster
                    mover.Push(enemy, (enemy.transform.position - source).normalized, distance, speed);
                }
                else if (distance < 0.0f)
                {
                    // A pull is clamped to the flat distance to the source, so a pull of 3 on a
                    // target 2 away moves it 2 and never past the source.
                    distance = Mathf.Min(Mathf.Abs(distance), Onyx.Math.Distance2D(source, enemy.transform.position));
                    //towards the caster
                    mover.Push(enemy, (source - enemy.transform.position).normalized, distance, speed, true, false);
                }
            }
        }

        /// <summary>
        /// Order: attack data effects, then weapon ability effects, then ability-mod effects. The
        /// secondary affliction roll is threaded through so all afflictions in one hit share at
        /// most one extra roll, and that roll is returned for the log.
        /// </summary>
        public DamageInfo ApplyStatusEffects(GameObject enemy, DamageInfo hitInfo, List<StatusEffectAddResult> appliedEffects, List<StatusEffectAddResult> appliedSecondaryEffects)
        {
            if (hitInfo.NegateEffects)
            {
                return null;
            }

            DamageInfo afflictionHitInfo = null;

            afflictionHitInfo = this.ApplyStatusEffects(this.AttackData.StatusEffects, enemy, hitInfo, afflictionHitInfo, appliedEffects, appliedSecondaryEffects);

            if (this.TriggeringWeaponAttackAbility != null)
            {
                afflictionHitInfo = this.ApplyStatusEffects(this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.AttackStatusEffects, enemy, hitInfo, afflictionHitInfo, appliedEffects, appliedSecondaryEffects);
            }
            if (this.AbilityOrigin != null)
            {
                this.AbilityOrigin.ApplyAbilityModAttackStatusEffects(enemy, hitInfo, appliedEffects);
            }

            return afflictionHitInfo;
        }

        /// <summary>
        /// Does nothing for an empty list or a target without a StatusEffectManager.
        /// </summary>
        protected DamageInfo ApplyStatusEffects(List<StatusEffectGameData> statusEffects, GameObject enemy, DamageInfo hitInfo, DamageInfo afflictionHitInfo, List<StatusEffectAddResult> appliedEffects, List<StatusEffectAddResult> appliedSecondaryEffects)
        {
            if (statusEffects.Count > 0)
            {
                StatusEffectManager manager = enemy.GetComponent<StatusEffectManager>();
                if (manager)
                {
                    // In randomize mode a single randomly chosen effect is applied, not all of
                    // them.
                    if (this.AttackData.RandomizeStatusEffect)
                    {
                        int index = OEIRandom.Range(0, statusEffects.Count);
                        StatusEffectGameData effectData = statusEffects[index];
                        afflictionHitInfo = ApplyStatusEffect(effectData, enemy, hitInfo, afflictionHitInfo, appliedEffects, appliedSecondaryEffects);
                    }
                    else
                    {
                        for (int i = 0; i < statusEffects.Count; i++)
                        {
                            StatusEffectGameData effectData = statusEffects[i];
                            afflictionHitInfo = ApplyStatusEffect(effectData, enemy, hitInfo, afflictionHitInfo, appliedEffects, appliedSecondaryEffects);
                        }
                    }
                }
            }

            return afflictionHitInfo;
        }
        /// <summary>
        /// Afflictions and other effects follow different paths. An affliction reuses an earlier
        /// secondary roll, uses the main hit when AfflictionsDefendedBy is None, or otherwise rolls
        /// a new secondary attack, and a miss on that roll skips it. A freshly rolled result is
        /// returned so later afflictions reuse it; otherwise the value passed in is returned.
        /// </summary>
        protected DamageInfo ApplyStatusEffect(StatusEffectGameData effectData, GameObject enemy, DamageInfo hitInfo, DamageInfo oldAfflictionHitInfo, List<StatusEffectAddResult> appliedEffects, List<StatusEffectAddResult> appliedSecondaryEffects)
        {
            StatusEffectManager manager = enemy.GetComponent<StatusEffectManager>();
            //apply status effect
            if (manager != null && effectData != null && effectData.GetComponent<AfflictionComponent>() != null)
            {
                // Tracks which list receives the result: secondary-roll results are logged
                // separately from main-hit results.
                bool newHitInfoRolled = false;
                DamageInfo afflictionHitInfo = oldAfflictionHitInfo;
                if (afflictionHitInfo == null)
                {
                    //only launch a new roll if this affliction uses a different defense type
                    if (this.AfflictionsDefendedBy == DefenseType.None)
                    {
                        //we can use the basic damage attack roll
                        afflictionHitInfo = hitInfo;
                    }
                    else
                    {
                        //roll against a different defense type
                        afflictionHitInfo = CombatMath.ComputeSecondaryAttack(this.m_ownerAttacker, this, enemy, this.AfflictionsDefendedBy);
                        newHitInfoRolled = true;
                    }
                }
                if (afflictionHitInfo.IsMiss == false)
                {
                    StatusEffectAddResult result = manager.AddNewEffect(effectData, afflictionHitInfo, this.Empowered, this.ShapeAdjust);
                    StatusEffectInstance status = result.StatusEffect;
                    if (newHitInfoRolled)
                    {
                        appliedSecondaryEffects.Add(result);
                    }
                    else
                    {
                        appliedEffects.Add(result);
                    }

                    if (status != null)
                    {
                        if (this.PhraseOrigin != null)
                        {
                            status.OverrideTotalDuration = this.PhraseOrigin.Duration;
                        }

                        //handle affliction application modifiers
                        if (afflictionHitInfo.IsGraze && (this.AttackData.AfflictionApplicationModifier == AfflictionModifier.DowngradeOnGraze || this.AttackData.AfflictionApplicationModifier == AfflictionModifier.UpgradeOnCritAndDowngradeOnGraze))
                        {
                            // Grazes weaken and crits strengthen the affliction, depending on the
                            // data's modifier setting.
                            status.AdjustAfflictionStrength(-1);
                        }
                        else if (afflictionHitInfo.IsCriticalHit && (this.AttackData.AfflictionApplicationModifier == AfflictionModifier.UpgradeOnCrit || this.AttackData.AfflictionApplicationModifier == AfflictionModifier.UpgradeOnCritAndDowngradeOnGraze))
                        {
                            status.AdjustAfflictionStrength(1);
                        }
                        //end handle affliction application modifiers

                        if (afflictionHitInfo != null)
                        {
                            // Duration scaling follows the roll the affliction was applied with,
                            // which is the secondary roll when one was made.
                            if (afflictionHitInfo.IsGraze)
                            {
                                status.MultiplyTotalDuration(GlobalGameSettingsGameData.Instance.GrazeEffectDurationMult);
                            }
                            else if (afflictionHitInfo.IsCriticalHit)
                            {
                                status.MultiplyTotalDuration(GlobalGameSettingsGameData.Instance.CritEffectDurationMult);
                            }
                        }
                        else if (hitInfo.IsGraze)
                        {
                            status.MultiplyTotalDuration(GlobalGameSettingsGameData.Instance.GrazeEffectDurationMult);
                        }
                        else if (hitInfo.IsCriticalHit)
                        {
                            status.MultiplyTotalDuration(GlobalGameSettingsGameData.Instance.CritEffectDurationMult);
                        }
                    }
                }
                if (newHitInfoRolled)
                {
                    return afflictionHitInfo;
                }
                return oldAfflictionHitInfo;
            }
            
            // Effects that are not afflictions use the main hit. ApplyEffects calls this path only
            // for non-miss hits.
            StatusEffectAddResult addResult = manager.AddNewEffect(effectData, hitInfo, this.Empowered, this.ShapeAdjust);
            StatusEffectInstance effect = addResult.StatusEffect;
            if (appliedEffects != null)
            {
                appliedEffects.Add(addResult);
            }
            if (effect != null)
            {
                if (this.PhraseOrigin != null)
                {
                    effect.OverrideTotalDuration = this.PhraseOrigin.Duration;
                }

                // Grazes and crits on the main hit scale the duration by the global multipliers.
                if (hitInfo.IsGraze)
                {
                    effect.MultiplyTotalDuration(GlobalGameSettingsGameData.Instance.GrazeEffectDurationMult);
                }
                else if (hitInfo.IsCriticalHit)
                {
                    effect.MultiplyTotalDuration(GlobalGameSettingsGameData.Instance.CritEffectDurationMult);
                }
            }

            return oldAfflictionHitInfo;
        }
        /// <summary>
        /// Priority: triggering ability, then ability origin, then equippable, then the attack
        /// itself. CleanUp uses the result as the key to clear one-hit-use effects.
        /// </summary>
        protected IStatusEffectOrigin GetAttackOrigin()
        {
            if (this.TriggeringAbility != null)
            {
                return this.TriggeringAbility;
            }

            if (this.AbilityOrigin != null)
            {
                return this.AbilityOrigin;
            }

            if (this.EquippableOrigin != null)
            {
                return this.EquippableOrigin;
            }

            return this;
        }

        /// <summary>
        /// Chooses the action text by priority: immune, forced miss, resisted, reflected, then the
        /// default. Negated effects replace the defense text with their names joined by commas into
        /// the {3} placeholder.
        /// </summary>
        public static void PostAttackMessages(DamageInfo info, IList<StatusEffectAddResult> appliedEffects, bool primaryAttack)
        {
            Gender gender = CharacterStatsUtility.GetGender(info.Target);

            string action;
            if (info.Immune)
            {
                string damageTypeTag = Game.UI.UICharacterStatIconGetter.GetDamageTypeSpriteTag(info.DamageType);
                action = GuiStringTable.GetTextWithLinks(3096, gender) + " " + damageTypeTag;
            }
            else if (info.IsForcedMiss)
            {
                action = GuiStringTable.GetTextWithLinks(3060, gender);
            }
            else if (info.IsResisted)
            {
                action = GuiStringTable.GetTextWithLinks(3195, gender);
            }
            else if (info.IsReflected)
            {
                action = GuiStringTable.GetTextWithLinks(4630, gender);
            }
            else
            {
                action = GuiStringTable.GetTextWithLinks(822, gender);
            }

            string hitDefenseType;
            if (info.NegateEffects)
            {
                string negatedEffectedNames = TextUtils.FuncJoin<StatusEffectInstance>(s_namePredicate, info.NegatedEffects, GuiStringTable.Comma());
                hitDefenseType = GuiStringTable.GetTextWithLinks(3070, Gender.Neuter).Replace("{3}", negatedEffectedNames);
            }
            else if (info.IsNoPen)
            {
                hitDefenseType = GuiStringTable.GetTextWithLinks(52, gender) + TextTagging.ColorizeText(GuiStringTable.Format(1731, GuiStringTable.GetText(2946)), Color.red);
            }
            else
            {
                hitDefenseType = GuiStringTable.GetTextWithLinks(52, gender);
            }

            // A disengagement attack adds a fixed extra effect note to the DamageInfo before
            // formatting.
            if(info.Attack != null && info.Attack.IsDisengagementAttack)
            {
                info.AddAttackEffect(GuiStringTable.GetText(3044));
            }

            PostAttackMessages(info, appliedEffects, primaryAttack, hitDefenseType, action);
        }

        /// <summary>
        /// Used for the secondary affliction roll, with its own fixed format strings.
        /// </summary>
        public static void PostAttackMessagesSecondaryEffect(DamageInfo info, IList<StatusEffectAddResult> appliedEffects)
        {
            PostAttackMessages(info, appliedEffects, false, GuiStringTable.GetTextWithLinks(1323, Gender.Neuter), GuiStringTable.GetTextWithLinks(1322, Gender.Neuter));
        }

        /// <summary>
        /// Set only by ApplyEffects around its logging calls; while true, log lines are inserted at
        /// Console.MessageDelta.
        /// </summary>
        public static bool s_PostUseDelta = false;
        /// <summary>
        /// Shared scratch list for HitFrame's repeat-attack scan.
        /// </summary>
        private static List<StatusEffectInstance> s_statusEffectInstances = new List<StatusEffectInstance>(20);
        private static Func<StatusEffectInstance, string> s_namePredicate = instance => IDisplayNameUtilities.GetName(instance);
        /// <summary>
        /// Scratch list of displayed effects. After each message, every entry has
        /// UseLastCalculatedValue reset to false.
        /// </summary>
        private static List<StatusEffectInstance> s_statusEffectBuffer = new List<StatusEffectInstance>();
        private static List<StatusEffectBundle> s_statusEffectBundleBuffer = new List<StatusEffectBundle>();

        /// <summary>
        /// Targets that were already down and data hidden from the log produce nothing. Immune,
        /// miss and hit each build a different message. Any exception is caught and reported to the
        /// console and the Unity log, so a formatting error does not stop combat resolution.
        /// </summary>
        public static void PostAttackMessages(DamageInfo info, IList<StatusEffectAddResult> appliedEffects, bool primaryAttack, string simpleFormatString, string missFormatString)
        {
            try
            {
                if (info.TargetPreviouslyDead)
                {
                    return;
                }

                AttackBaseGameData attackBaseGameData = info.AttackData;
                if (attackBaseGameData != null && attackBaseGameData.HideFromCombatLog)
                {
                    return;
                }

                // make sure we have all data
                GameObject target = info.Target;
                // The unadorned owner name is kept for the non-hostile and no-damage formats
                // below.
                GameObject owner = info.Attacker;
                Faction targetFaction = target.GetComponent<Faction>();
                Faction ownerFaction = owner.GetComponent<Faction>();
                string ownerName = CharacterStatsUtility.NameColored(owner);
                string attackerName = ownerName;
                string targetName = CharacterStatsUtility.NameColored(target);
                
                // Name source: a phrase beats an ability, and an ability is taken from the
                // triggering ability, then the ability origin, then the DamageInfo.
                GenericAbility ability = info.Ability;
                string abilityName = string.Empty;
                Phrase phrasePointer = null;
                AttackBase attack = info.Attack;
                if (attack != null)
                {
                    Phrase phrase = attack.PhraseOrigin;
                    if (phrase != null)
                    {
                        phrasePointer = phrase;
                    }
                    GenericAbility triggeringAbility = attack.TriggeringAbility;
                    if (triggeringAbility != null)
                    {
                        ability = triggeringAbility;
                    }
                    else
                    {
                        GenericAbility abilityOrigin = attack.AbilityOrigin;
                        if (abilityOrigin != null)
                        {
                            ability = abilityOrigin;
                        }
                    }
                }
                if (phrasePointer != null)
                {
                    abilityName = (info.IsEmpowered ? TextTagging.CreateSpriteTag("Empowered") : "") + IDisplayNameUtilities.GetName(phrasePointer);
                    ownerName = ownerName + GuiStringTable.Format(1731, abilityName);
                }
                else if (ability != null)
                {
                    abilityName = (info.IsEmpowered ? TextTagging.CreateSpriteTag("Empowered") : "") + IDisplayNameUtilities.GetName(info);
                    ownerName = ownerName + GuiStringTable.Format(1731, abilityName);
                }

                // Color is worked out from the factions; see GetMessageColor.
                Color messageColor = AttackBase.GetMessageColor(ownerFaction, targetFaction);
                // Immune reports are always added in white at the end, ignoring s_PostUseDelta.
                if (info.Immune)
                {
                    StringBuilder sb = new StringBuilder();
                    info.SimpleImmuneReport(missFormatString, ownerName, targetName, sb);
                    Console.AddBatchedMessage(sb.ToString(), owner, Color.white, info);
                }
                else if (info.IsMiss)
                {
                    // The to-hit detail is added only when a defense was rolled.
                    StringBuilder sb = new StringBuilder();
                    info.SimpleMissReport(missFormatString, ownerName, targetName, sb);
                    StringBuilder toHitSB = new StringBuilder();
                    if(info.DefendedBy != DefenseType.None)
                    {
                        info.GetToHitReport(owner, target, toHitSB);
                    }

                    if(s_PostUseDelta)
                    {
                        Console.InsertBatchedMessage(sb.ToString(), toHitSB.ToString(), owner, Color.white, Console.MessageDelta, info);
                    }
                    else
                    {
                        Console.AddBatchedMessage(sb.ToString(), toHitSB.ToString(), owner, Color.white, info);
                    }
                }
                else
                {
                    StringBuilder sbToHit = new StringBuilder();
                    StringBuilder sbAppliedEffects = new StringBuilder();
                    if(info.DefendedBy != DefenseType.None)
                    {
                        info.GetToHitReport(owner, target, sbToHit);
                    }
                    StringBuilder combinedSb = new StringBuilder(sbToHit.ToString());

                    // The damage report is skipped for zero damage and for negated hits.
                    if(info.DamageAmount != 0 && !info.NegateEffects)
                    {
                        combinedSb.AppendLine();
                        info.GetDamageReport(combinedSb);
                    }
                    String abilityNameForBundle = IDisplayNameUtilities.GetName(info);
                    // Only effects shown in the combat log are listed. UseLastCalculatedValue
                    // makes them show the value computed when they were applied rather than a
                    // fresh one.
                    if (appliedEffects != null && appliedEffects.Count > 0)
                    {
                        List<StatusEffectInstance> appliedEffectList = s_statusEffectBuffer;
                        appliedEffectList.Clear();
                        for (int i = 0; i < appliedEffects.Count; i++)
                        {
                            StatusEffectAddResult result = appliedEffects[i];
                            if (result.StatusEffect != null)
                            {
                                if (appliedEffects[i].StatusEffect.GetShowInUI(StatusEffectFormatMode.CombatLog, false))
                                {
                                    appliedEffectList.Add(appliedEffects[i].StatusEffect);
                                    appliedEffects[i].StatusEffect.UseLastCalculatedValue = true;
                                }
                            }
                        }

                        // The attack is preferred as the origin for formatting, with the
                        // DamageInfo's ability as fallback.
                        IStatusEffectOrigin origin = (IStatusEffectOrigin)info.Attack ?? info.Ability;
                        string appliedName = StatusEffectTextUtility.ListToString(new StatusEffectListFormatProvider(StatusEffectFormatMode.CombatLog, origin), appliedEffectList);
                        // Cancelled-out and failed-requirement results are appended as extra notes
                        // after the applied names.
                        for (int i = 0; i < appliedEffects.Count; i++)
                        {
                            StatusEffectAddResult result = appliedEffects[i];
                            if (!string.IsNullOrEmpty(result.OtherString))
                            {
                                switch (result.ResultType)
                                {
                                    case StatusEffectAddResultType.CancelledOut:
                                        string cancelString = result.OtherString + TextTagging.CreateSpriteTag("tooltip_countericon") + result.StatusEffectData.GetDisplayString(new StatusEffectFormatProvider(origin));
                                        appliedName = TextUtils.Join(GuiStringTable.Comma(), appliedName, cancelString);
                                        break;

                                    case StatusEffectAddResultType.FailedRequirement:
                                        appliedName = TextUtils.Join(GuiStringTable.Comma(), appliedName, result.OtherString);
                                        break;
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(appliedName))
                        {
                            combinedSb.Append(' ');
                            combinedSb.Append(appliedName);
                        }

                        List<StatusEffectBundle> bundleList = s_statusEffectBundleBuffer;
                        bundleList.Clear();
                        StatusEffectUtility.GetBundles(appliedEffectList, bundleList);
                        bool first = true;
                        for (int i = 0; i < bundleList.Count; i++)
                        {
                            StatusEffectBundle bundle = bundleList[i];
                            if (!bundle.GetShowInUI(StatusEffectFormatMode.CombatLog, false))
                            {
                                continue;
                            }
                            string name = IDisplayNameUtilities.GetName(bundle);
                            // A bundle named like the ability is shown with a generic label
                            // instead of repeating the ability name.
                            if (name == abilityName)
                            {
                                name = GuiStringTable.GetText(1213);
                            }
                            if (!first)
                            {
                                sbAppliedEffects.Append(GuiStringTable.Comma());
                            }
                            else
                            {
                                first = false;
                            }
                            // A duration is shown only when positive and finite; for example, 4.25
                            // s shows as "4.3" through the "#0.0" format.
                            float duration = bundle.GetMaxDurationLeft(StatusEffectFormatMode.CombatLog, true);
                            if (duration > 0.0f && !float.IsInfinity(duration))
                            {
                                sbAppliedEffects.AppendGuiFormat(1665, name, GuiStringTable.Seconds(duration, "#0.0"));
                            }
                            else
                            {
                                sbAppliedEffects.Append(name);
                            }
                        }
                    }

                    // Runs even when no effects were applied, so flags from the buffer's last fill
                    // are always cleared.
                    for(int i = 0; i < s_statusEffectBuffer.Count; ++i)
                    {
                        s_statusEffectBuffer[i].UseLastCalculatedValue = false;
                    }
                    StringBuilder sb = new StringBuilder();
                    // Non-hostile attacks with nothing in their detail text produce no line.
                    if(!info.AttackIsHostile)
                    {
                        if (string.IsNullOrEmpty(combinedSb.ToString().Trim()))
                        {
                            return;
                        }
                        sb.AppendGuiFormat(824, attackerName, targetName, abilityNameForBundle);
                    }
                    else
                    {
                        // A hostile hit gets a damage line when it dealt damage, or is a secondary
                        // report, and MinDamage is positive. Otherwise it gets a no-damage line,
                        // or nothing when MinDamage is 0 and the detail is empty.
                        if((info.DamageAmount != 0 || !primaryAttack) && info.MinDamage > 0)
                        {
                            info.SimpleAttackReport(simpleFormatString, ownerName, targetName, info.GetExtraAttackEffects(), sb);
                        }
                        else
                        {
                            if(info.MinDamage == 0 && string.IsNullOrEmpty(combinedSb.ToString().Trim()))
                            {
                                return;
                            }
                            if(info.DefendedBy != DefenseType.None)
                            { 
                                info.SimpleAttackReportNoDamage(GuiStringTable.GetTextWithLinks(1324, Gender.Neuter), ownerName, targetName, sb);
                            }
                            else
                            {
                                sb.AppendGuiFormat(824, attackerName, targetName, abilityNameForBundle);
                            }
                        }
                    }

                    // The applied-effects list is wrapped in the same format used for the ability
                    // name suffix and appended to the summary.
                    string sbCost = string.Empty;
                    if(sbAppliedEffects.Length > 0)
                    {
                        sbCost = GuiStringTable.Format(1731, sbAppliedEffects.ToString());
                    }
                    
                    if(s_PostUseDelta)
                    {
                        Console.InsertBatchedMessage(sb.ToString() + sbCost, combinedSb.ToString(), owner, messageColor, Console.MessageDelta, info);
                    }
                    else
                    {
                        Console.AddBatchedMessage(sb.ToString() + sbCost, combinedSb.ToString(), owner, messageColor, info);
                    }
                }
            }
            catch (Exception e)
            {
                Console.AddMessage("PostAttackMessages Error: " + e.Message, Color.red);
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Missing attacker or defender objects become null factions, which the overload below
        /// treats as friendly.
        /// </summary>
        public static Color GetMessageColor(GameObject attacker, GameObject defender)
        {
            Faction attackerFaction = attacker == null ? null : attacker.GetComponent<Faction>();
            Faction defenderFaction = defender == null ? null : defender.GetComponent<Faction>();

            return GetMessageColor(attackerFaction, defenderFaction);
        }

        public static Color GetMessageColor(Faction attacker, Faction defender)
        {
            // The foe color is used only when a player-faction defender is hit by a non-player
            // attacker. For example, an enemy hitting a party member gets the foe color, and a
            // party member hitting an enemy gets the friendly color.
            if (defender != null && attacker != null && defender.IsInPlayerFaction)
            {
                return attacker.IsInPlayerFaction ? InGameHUD.Instance.FriendlyCombatLogColor : InGameHUD.Instance.FoeCombatLogColor;
            }
            return InGameHUD.Instance.FriendlyCombatLogColor;
        }

        /// <summary>
        /// Order: base roll, DamageMultiplier, item-trap bonus, bounce falloff, subclass and
        /// ability adjustments, trap difficulty scaling, to-hit roll, then the owner's dealt-damage
        /// adjustments. The breakdown total is set last.
        /// </summary>
        public DamageInfo CalculateDamage(GameObject enemy, StatBreakdown breakdown = null)
        {
            DamageInfo damage = new DamageInfo(enemy, 0.0f, this);
            if (this.AttackData.DoesDamage)
            {
                damage.RememberDamage(breakdown);
            }
            // The OR keeps hostility that is already set on the DamageInfo.
            damage.AttackIsHostile = damage.AttackIsHostile || this.IsHostile(enemy);
            // Non-hostile attacks get no defense roll in RollToHit.
            if(!damage.AttackIsHostile)
            {
                damage.DefendedBy = DefenseType.None;
            }

            Health health = enemy.GetComponent<Health>();
            // Recorded before any damage, so OnKill and the log can tell a fresh kill from a hit
            // on an already downed target.
            damage.TargetPreviouslyDead = health != null && (health.IsDead || health.IsUnconscious);

            AdjustedValue rangeBonus = 0.0f;
            // The owner's SkewDamageRangeUp effects shift the damage roll.
            if (m_ownerStats)
            {
                rangeBonus = m_ownerStats.StatusEffectManager.CalculateStatValueForAttack(rangeBonus, StatusEffectType.SkewDamageRangeUp, this, null);
            }
            damage.DamageBase = StatBreakdown.SetBaseValue(breakdown, damage.Damage.RollDamage(m_ownerStats, this, rangeBonus));
            damage.DamageAmount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, this.DamageMultiplier, this));

            // Traps placed from items scale damage by their placer's trap bonus.
            Trap trap = Owner.GetComponent<Trap>();
            if (trap != null && trap.FromItem)
            {
                CharacterStats trapperStats = trap.Owner.GetComponent<CharacterStats>();
                if (trapperStats != null)
                {
                    damage.DamageAmount.Multiply(trapperStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.TrapBonusDamageOrDurationPercentMult, breakdown));
                }
            }

            // For example, a multiplier of 0.5 on the second bounce (count 2) gives 0.25 of normal
            // damage.
            damage.DamageAmount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, this.CurrentBounceMultiplier(), StringTableType.Gui, 2571));

            // The subclass hook runs first, then either the DamageInfo's ability or, failing that,
            // the triggering ability adjusts damage.
            this.AdjustDamageImpl(damage, breakdown);
            if (damage.Ability != null)
            {
                damage.Ability.AdjustDamage(damage, breakdown);
            }
            else if (this.TriggeringAbility != null)
            {
                this.TriggeringAbility.AdjustDamage(damage, breakdown);
            }

            // Trap abilities hitting party members scale DamageBase by difficulty: halved on Easy
            // and StoryTime, times 0.75 on Normal, unchanged on others. For example, a base of 40
            // becomes 20 on Easy.
            if (damage.Ability != null && damage.Ability.Source == AbilitySource.Trap)
            {
                if (PartyManager.Instance.IsActivePartyMember(enemy))
                {
                    if (GameState.Instance != null)
                    {
                        switch (GameState.Instance.Difficulty)
                        {
                            case GameDifficulty.Easy:
                            case GameDifficulty.StoryTime:
                                {
                                    damage.DamageBase *= 0.50f;
                                }
                                break;

                            case GameDifficulty.Normal:
                                {
                                    damage.DamageBase *= 0.75f;
                                }
                                break;
                        }
                    }
                }
                else if (damage.Ability.Owner != null)
                {
                    // Trap abilities with an owner, hitting non-party targets, deal a quarter
                    // unless the trap is player-owned.
                    if (trap == null || !trap.IsPlayerOwnedTrap)
                    {
                        //if owner is some random enemy, we need to make sure they
                        //aren't unstoppable traps which are always super powerful
                        damage.DamageBase *= 0.25f;
                    }
                }
            }

            // The roll comes after all damage adjustments, so hit-type multipliers apply to the
            // adjusted damage.
            RollToHit(enemy, damage);

            // Ownerless player traps reveal the target's armor rating for the damage type instead
            // of applying owner adjustments.
            if (m_ownerStats)
            {
                m_ownerStats.AdjustDamageDealt(enemy, damage, breakdown);
            }
            else if (trap != null && trap.IsPlayerOwnedTrap)
            {
                CharacterStats stats = enemy.GetComponent<CharacterStats>();
                if (stats)
                {
                    stats.RevealArmorRating(damage.DamageType);
                }
            }

            // Only party members voice crits.
            if (damage.IsCriticalHit && PartyManager.Instance.IsActivePartyMember(this.Owner))
            {
                ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.CriticalHit, this.Owner);
            }

            if (breakdown != null)
            {
                breakdown.Total = damage.DamageAmount;
            }

            return damage;
        }

        /// <summary>
        /// Rolls d100, lets the target override the roll, then gets accuracy from the owner's
        /// attacker component or this attack's own bonus, and defense from the target. A defended
        /// attack is resolved by ComputeHitType; an undefended one can only be resisted.
        /// </summary>
        protected virtual void RollToHit(GameObject enemy, DamageInfo damage)
        {
            CombatEventArgs eventArgs = new CombatEventArgs(damage, Owner, enemy);
            CharacterStats targetStats = enemy.GetComponent<CharacterStats>();

            if (m_ownerStats != null)
            {
                m_ownerStats.NotifyPreAttackRollCalculated(eventArgs);
            }
            if (targetStats != null)
            {
                targetStats.NotifyPreIncomingAttackRollCalculated(eventArgs);
            }

            // The roll is kept in RawHitRoll for the critical-miss check in ApplyEffects.
            int attackerToHitRoll = OEIRandom.DieRoll(100);
            if (targetStats != null)
            {
                attackerToHitRoll = targetStats.GetAttackerToHitRollOverride(attackerToHitRoll);
            }

            int accuracyBonus;
            StatBreakdown accuracyBreakdown = new StatBreakdown(StringTableType.Gui, 369, "CS_Accuracy");
            if (m_ownerAttacker != null)
            {
                accuracyBonus = m_ownerAttacker.CalculateAccuracy(damage.Attack, enemy, accuracyBreakdown);
            }
            else
            {
                accuracyBonus = this.GetAccuracyBonus(accuracyBreakdown);
            }

            int defenseBonus = 0;
            StatBreakdown defenseBreakdown = null;
            // A defense breakdown is built only when a defense is rolled.
            if(damage.DefendedBy != DefenseType.None)
            {
                defenseBreakdown = new StatBreakdown(GuiStringTable.GetDefenseTypeDatabaseString(damage.DefendedBy), Game.UI.UICharacterStatIconGetter.GetDefenseTypeSprite(damage.DefendedBy));
            }
            if (targetStats != null)
            {
                defenseBonus = targetStats.CalculateDefense(damage.DefendedBy, damage.Attack, this.Owner, false, true, defenseBreakdown);
                damage.Immune = targetStats.CalculateIsImmune(damage.Attack);
            }

            if (damage.DefendedBy != DefenseType.None)
            {
                // For example, roll 50 plus accuracy 30 minus defense 45 gives 35, which
                // ComputeHitType turns into a hit type.
                int accuracyAndBonus = attackerToHitRoll + accuracyBonus - defenseBonus;
                CombatMath.ComputeHitType(accuracyAndBonus, this.m_ownerStats, targetStats, damage);

                this.NotifyAttackRollCalculated(eventArgs);
            }
            else if (targetStats != null)
            {
                // Undefended attacks against a target with stats miss as resisted with a chance
                // equal to the target's AttackResistance.
                float attackResistance = targetStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AttackResistance, this);
                if (OEIRandom.Chance(attackResistance))
                {
                    damage.DefenderStatModHitChange = StatusEffectType.AttackResistance;
                    damage.IsMiss = true;
                    damage.IsResisted = true;
                }
            }

            damage.RememberAccuracy(accuracyBonus, accuracyBreakdown);
            damage.RememberDefense(defenseBonus, defenseBreakdown);
            damage.RawHitRoll = attackerToHitRoll;

            if (this is AttackMelee && !this.CannotForceRangeMiss && !this.IsDisengagementAttack && targetStats)
            {
                if (this.Origin is GenericAbility || this.Origin is Weapon)
                {
                    //melee against a target we can't reach (ignoring sphere overlap rules that now make us able to touch things)
                    if (!this.IsInRange(targetStats.gameObject))
                    {
                        // Melee from an ability or weapon that cannot reach the target becomes a
                        // forced miss; disengagement attacks and attacks with CannotForceRangeMiss
                        // are exempt.
                        damage.IsForcedMiss = true;
                    }
                }
            }

            // Applied after any forced miss, so the multiplier matches the final hit type.
            damage.ApplyHitTypeDamageMultiplier(damage.DamageBreakdown);

            Trap enemyTrap = Owner.GetComponent<Trap>();

            // Party attacks and player-owned traps reveal the defense. They pause when defense is
            // at least accuracy plus 50, or the target is immune; for example, accuracy 40 against
            // defense 95 pauses.
            if(PartyManager.Instance.IsActivePartyMember(Owner) || (enemyTrap != null && enemyTrap.IsPlayerOwnedTrap))
            {
                if (targetStats)
                {
                    targetStats.RevealDefense(damage.DefendedBy);
                }
                if (damage.DefenseRating >= damage.AccuracyRating + 50 || damage.Immune)
                {
                    GameState.AutoPause(AutoPauseOptions.PauseEvent.ExtraordinaryDefence, Owner, enemy);
                }
            }
            else if(damage.Ability != null && damage.Ability.Source == AbilitySource.Trap && PartyManager.Instance.IsActivePartyMember(enemy) && GameState.Instance != null)
            {
                // A trap ability hitting a party member puts the game into trap-triggered combat.
                GameState.Instance.ForceIsInTrapTriggeredCombat();
            }
        }

        protected virtual void AdjustDamageImpl(DamageInfo damage, StatBreakdown breakdown = null)
        {
        }

        /// <summary>
        /// Handlers on the attack run first, then the owner's stats.
        /// </summary>
        private void NotifyAttackRollCalculated(CombatEventArgs e)
        {
            if(OnAttackRollCalculated != null)
            {
                OnAttackRollCalculated(Owner, e);
            }
            if (m_ownerStats)
            {
                m_ownerStats.NotifyAttackRollCalculated(e);
            }
        }
        
        /// <summary>
        /// Hostility is judged from the attack's origin, not just its owner.
        /// </summary>
        public virtual bool IsHostile(GameObject enemy)
        {
            return AttackData.IsHostile(this.Origin, enemy);
        }

        #region NotifyIncomingAttack

        /// <summary>
        /// Priority: override transform, then the reflecting object's hit bone for reflected
        /// attacks, then the data's launch point for owner and origin.
        /// </summary>
        public Transform GetLaunchTransform()
        {
            if(this.OverrideLaunchTransform)
            {
                return this.OverrideLaunchTransform;
            }
            if (this.ReflectedAttack && this.ReflectedOwner != null)
            {
                return GetHitTransform(this.ReflectedOwner);
            }
            return this.AttackData.GetLaunchTransform(this.Owner, this.Origin);
        }

        /// <summary>
        /// The bone comes from the data's HitBone, and TargetLocation reads it for object targets.
        /// </summary>
        public virtual Transform GetHitTransform(GameObject target)
        {
            return GetTransform(target, AttackData.HitBone);
        }
        /// <summary>
        /// Samples the navmesh within 100 units of the override transform and falls back to the
        /// owner's position when there is no override or no hit.
        /// </summary>
        public virtual Vector3 GetLaunchNavPosition()
        {
            if(OverrideLaunchTransform)
            {
                NavMeshHit hit = new NavMeshHit();
                if (NavMeshUtility.SamplePosition(OverrideLaunchTransform.position, out hit, 100.0f, NavMeshUtility.WalkableAreasMask))
                {
                    return hit.position;
                }
            }
            return this.Owner.transform.position;
        }
        public static readonly System.Guid TypeID = new System.Guid("40725459-9ebe-4b6a-85b4-6d51ad622d1e");
        /// <summary>
        /// Cached until CleanUp, so later TargetLocation changes do not move it. With an override
        /// transform it first tries to snap to the navmesh; if that fails, or without an override,
        /// the raw TargetLocation is cached.
        /// </summary>
        public virtual Vector3 GetTargetNavPosition()
        {
            if (OverrideLaunchTransform && !m_hasCachedLocation)
            {
                NavMeshHit hit = new NavMeshHit();
                if (NavMeshUtility.SamplePosition(TargetLocation, out hit, 100.0f, NavMeshUtility.WalkableAreasMask))
                {
                    m_cachedLocation = hit.position;
                    m_hasCachedLocation = true;
                }
            }
            if (m_hasCachedLocation == false)
            {
                m_cachedLocation = TargetLocation;
                m_hasCachedLocation = true;
            }
            return m_cachedLocation;
        }
        /// <summary>
        /// Root returns the object's own transform without a bone lookup. Missing mappers or bones
        /// fall back to the transform too, so the result is non-null for a live target.
        /// </summary>
        public static Transform GetTransform(GameObject target, EffectAttachType attachType)
        {
            Transform targetBone = null;
            if (attachType == EffectAttachType.Root)
            {
                return target.transform;
            }

            AnimationBoneMapper mapper = target.GetComponent<AnimationBoneMapper>();
            if (mapper != null)
            {
                targetBone = mapper.GetBone(attachType);
            }
            if (targetBone == null)
            {
                targetBone = target.transform;
            }
            return targetBone;
        }

        #endregion

        #region API

        /// <summary>
        /// Matches Exit, which interrupts only Entered attacks.
        /// </summary>
        public virtual bool UserCanCancel()
        {
            return this.CurrentState == State.Entered;
        }

        /// <summary>
        /// Any positive recovery time on the owner blocks the attack; an owner without stats is
        /// always ready.
        /// </summary>
        public virtual bool IsReady()
        {
            if (this.IsDisengagementAttack)
            {
                //disengagement attacks are exempt from recovery
                return true;
            }

            if (m_ownerStats != null && m_ownerStats.RecoveryTimer > 0.0f)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// The forced target is always valid. Reflected attacks check against Hostile, and others
        /// check against the data's affected type for the owner.
        /// </summary>
        public bool IsValidTarget(GameObject target)
        {
            if(target == this.ForcedTarget)
            {
                return true;
            }
            return this.AttackData.IsValidTarget(target, this.Owner, this.AbilityOrigin, this.ReflectedAttack ? TargetType.Hostile : this.AttackData.GetAffectedTargetType(this.Owner));
        }

        public bool IsValidTarget(GameObject target, TargetType validType)
        {
            if(target == this.ForcedTarget)
            {
                return true;
            }
            return this.AttackData.IsValidTarget(target, this.Owner, this.AbilityOrigin, validType);
        }

        #region Keywords

        /// <summary>
        /// Searches attack data effects and ability-mod effects; weapon attack ability effects are
        /// not included.
        /// </summary>
        public bool HasStatusEffect(StatusEffectType effectStat)
        {
            for(int i = 0; i < AttackData.StatusEffects.Count; ++i)
            {
                StatusEffectGameData statusEffect = AttackData.StatusEffects[i];
                if (statusEffect != null && statusEffect.StatusEffectType == effectStat)
                {
                    return true;
                }
            }

            if(this.AbilityOrigin != null && this.AbilityOrigin.HasAbilityModAttackStatusEffect(effectStat))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares data references and searches the attack data list only.
        /// </summary>
        public bool HasStatusEffect(StatusEffectGameData effectStat)
        {
            for(int i = 0; i < this.AttackData.StatusEffects.Count; ++i)
            {
                StatusEffectGameData statusEffect = AttackData.StatusEffects[i];
                if(statusEffect == effectStat)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasKeyword(KeywordGameData keyword)
        {
            return this.GetKeywords().Contains(keyword);
        }
        /// <summary>
        /// A lazy iterator: attack data keywords, then the keywords of the weapon attack ability's
        /// status effects, then that ability's attack keywords. Duplicates are not removed, and
        /// HasKeyword stops at the first match.
        /// </summary>
        public IEnumerable<KeywordGameData> GetKeywords()
        {
            foreach(KeywordGameData keyword in this.AttackData.GetKeywords())
            {
                yield return keyword;
            }
            WeaponAttackAbility attackAbility = this.TriggeringWeaponAttackAbility;
            if(attackAbility != null)
            {
                WeaponAttackAbilityGameData attackData = attackAbility.WeaponAttackAbilityData;

                List<StatusEffectGameData> statusEffectList = attackData.AttackStatusEffects;
                if (statusEffectList != null)
                {
                    int listCount = statusEffectList.Count;
                    for (int i = 0; i < listCount; ++i)
                    {
                        List<KeywordGameData> keywords = statusEffectList[i].Keywords;
                        int keywordCount = keywords.Count;
                        for(int j = 0; j < keywordCount; ++j)
                        {
                            yield return keywords[j];
                        }
                    }
                }

                List<KeywordGameData> attackKeywords = attackData.AttackKeywords;
                int attackKeywordCount = attackKeywords.Count;
                for (int i = 0; i < attackKeywordCount; ++i)
                {
                    yield return attackKeywords[i];
                }
            }
        }
        /// <summary>
        /// Checks the attack data's own list, then the triggering ability's.
        /// </summary>
        public bool HasAdditionalStatusEffectKeyword(KeywordGameData keyword)
        {
            if(this.AttackData.StatusEffectKeywords.Contains(keyword))
            {
                return true;
            }
            return this.TriggeringAbility != null && this.TriggeringAbility.HasAdditionalStatusEffectKeyword(keyword);
        }
        public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
        {
            return this.AttackData.StatusEffectKeywords;
        }

        #endregion

        /// <summary>
        /// Gives back outstanding hidden slots and hand items, warning if any were left, before the
        /// owner check, so ownerless attacks clean up too.
        /// </summary>
        public void EnterRecovery()
        {
            ClearAnimEventLists(true);
            if (m_ownerStats == null)
            {
                return;
            }

            // Recovery starts only when the duration exceeds float.Epsilon.
            m_recoveryTimeOnEnter = (float)AttackData.GetRecoveryDuration(this);
            if (m_recoveryTimeOnEnter > float.Epsilon)
            {
                m_ownerStats.StartRecovery(this, m_recoveryTimeOnEnter);
            }
        }

        public float GetRecoveryDuration()
        {
            return (float)AttackData.GetRecoveryDuration(this);
        }

        /// <summary>
        /// CleanUp clears it, and clones and children copy it. Several properties switch to weapon
        /// attack ability data through TriggeringWeaponAttackAbility below.
        /// </summary>
        public GenericAbility TriggeringAbility
        {
            get;
            set;
        }
        public WeaponAttackAbility TriggeringWeaponAttackAbility
        {
            get { return this.TriggeringAbility as WeaponAttackAbility; }
        }
        /// <summary>
        /// Multiplier raised to the bounce count; for example, 0.8 with 3 bounces gives 0.512.
        /// Without bounce data it is 1.
        /// </summary>
        public float CurrentBounceMultiplier()
        {
            if (this.AttackData.BounceData != null)
            {
                return Mathf.Pow(this.AttackData.BounceData.Multiplier, m_bounceCount);
            }
            return 1f;
        }

        public virtual AdjustedValue GetPenetrationRating(StatBreakdown breakdown = null, StatusEffectContext context = null)
        {
            return this.AttackData.CalculatePenetration(this, this.Owner, context, breakdown);
        }

        #region ANIM EVENTS

        //keep track of needing to re show hidden items
        private List<object> m_eventsHideSlot = new List<object>();
        /// <summary>
        /// Slots moved to the hand by animation events and not yet moved back; ClearAnimEventLists
        /// returns them.
        /// </summary>
        private List<object> m_eventsMoveToHand = new List<object>();
        /// <summary>
        /// Looping effect instances per anim event ID, kept until ClearAnimEventVFX ends them.
        /// </summary>
        private Dictionary<int, List<GameObject>> m_eventsVFX = new Dictionary<int, List<GameObject>>();

        /// <summary>
        /// Removes a hidden slot once its show event arrives. The list holds each slot at most once
        /// because the hide handler skips duplicates.
        /// </summary>
        private void HandleAnimShowSlot(object slotName, System.EventArgs args)
        {
            if (m_eventsHideSlot == null || slotName == null)
                return;

            if (m_eventsHideSlot.Contains(slotName))
                m_eventsHideSlot.Remove(slotName);
        }
        /// <summary>
        /// Records a hidden slot once, so ClearAnimEventLists shows it only once.
        /// </summary>
        private void HandleAnimHideSlot(object slotName, System.EventArgs args)
        {
            if (m_eventsHideSlot == null || slotName == null)
                return;

            if (m_eventsHideSlot.Contains(slotName)) { }
            else
                m_eventsHideSlot.Add(slotName);
        }
        /// <summary>
        /// Same bookkeeping for hand moves; unlike the slot handlers, a null slot name is stored
        /// too.
        /// </summary>
        private void HandleAnimMoveToHand(object slotName, System.EventArgs args)
        {
            if (m_eventsMoveToHand == null)
                return;

            if (m_eventsMoveToHand.Contains(slotName)) { }
            else
                m_eventsMoveToHand.Add(slotName);
        }
        private void HandleAnimMoveFromHand(object slotName, System.EventArgs args)
        {
            if (m_eventsMoveToHand == null)
                return;

            if (m_eventsMoveToHand.Contains(slotName))
                m_eventsMoveToHand.Remove(slotName);
        }

        //VFX
        public void TriggerAnimEventVFX(int ID)
        {
            //error case: do not start an effect twice
            if (m_eventsVFX.ContainsKey(ID))
                return;

            //search for VFX with this ID
            int numVFX = this.AttackData.VisualEffects.Length;
            // Every effect with this ID fires, so one ID can start several. Only looping ones are
            // recorded, which is why each ID keeps a list, and why an ID whose effects are all
            // one-shot is not blocked by the check above.
            for (int i = 0; i < numVFX; ++i)
            {
                AttackBaseVisualEffect effectData = this.AttackData.VisualEffects[i];
                if (effectData.Event == AttackVisualEffectEvent.OnAnimEvent && effectData.AnimEventID == ID)
                {
                    //Launch effect on a target
                    GameObject targetObj = this.Owner;
                    GameObject secondaryTargetObj = null;
                    // Caster effects use the item renderer as the primary mesh when there is one.
                    // Target effects use TargetObject, which is null for location attacks. Other
                    // attach kinds stay on the owner.
                    if (effectData.AttachObject == EffectAttachObject.Caster)
                    {
                        Equippable equipment = this.EquippableOrigin;
                        if (equipment != null && equipment.ItemRenderer != null)
                        {
                            secondaryTargetObj = targetObj;
                            targetObj = equipment.ItemRenderer.gameObject; //Use the item as the meshes if sensible
                        }
                    }
                    else if (effectData.AttachObject == EffectAttachObject.Target)
                        targetObj = TargetObject;

                    //Fire effect and store it if it's looping
                    if (effectData.Loop)
                    {
                        // Recorded only when an instance was actually returned, so a failed spawn
                        // leaves the ID free to trigger again.
                        GameObject effect = this.FireLoopingVisualEffect(effectData, targetObj, secondaryTargetObj);
                        if (effect != null)
                        {
                            List<GameObject> vfx;
                            if (m_eventsVFX.TryGetValue(ID, out vfx))
                            {
                                vfx.Add(effect);
                            }
                            else
                            {
                                vfx = new List<GameObject>();
                                vfx.Add(effect);
                                m_eventsVFX.Add(ID, vfx);
                            }
                        }
                    }
                    else
                    {
                        this.FireVisualEffect(effectData, targetObj, secondaryTargetObj);
                    }
                }
            }
        }

        /// <summary>
        /// Ends each instance and drops the ID so the event can start it again.
        /// </summary>
        public void ClearAnimEventVFX(int ID)
        {
            List<GameObject> vfx = null;
            if (m_eventsVFX.TryGetValue(ID, out vfx))
            {
                //deactivate all of the VFX
                for (int i = 0; i < vfx.Count; ++i)
                {
                    GameUtilities.EndVisualEffect(vfx[i]);
                }
                vfx.Clear();
                m_eventsVFX.Remove(ID);
            }
        }

        /// <summary>
        /// Walks the data for anim-event IDs. An ID listed more than once finds nothing the second
        /// time, because the first clear removed it.
        /// </summary>
        public void ClearAllAnimEventVFX()
        {
            //search all VFX
            int numVFX = this.AttackData.VisualEffects.Length;
            for (int i = 0; i < numVFX; ++i)
            {
                AttackBaseVisualEffect effectData = this.AttackData.VisualEffects[i];
                if (effectData.Event == AttackVisualEffectEvent.OnAnimEvent)
                    this.ClearAnimEventVFX(effectData.AnimEventID);
            }
        }

        /// <summary>
        /// Shows still-hidden slots and moves hand items back through the owner's Equipment. The
        /// lists are cleared even when the owner has no Equipment.
        /// </summary>
        private void ClearAnimEventLists(bool warn_if_not_empty = false)
        {
            // ugly single component getter
            Equipment equipment = Owner.GetComponent<Equipment>();
            if (equipment != null)
            {
                //If we didn't see the "show" event, invoking show now will fix the issue but if this hits, someone should fix the anim events...
                if (m_eventsHideSlot.Count > 0)
                {
                    // Only EnterRecovery asks for the warnings.
                    if (warn_if_not_empty)
                    {
                        UnityEngine.Debug.Log("Anim Event Warning on attack variation " + this.AttackVariation + "! Missing Show Slot events!");
                    }
                    foreach (var slotName in m_eventsHideSlot)
                    {
                        equipment.HandleAnimShowSlot(slotName, System.EventArgs.Empty);
                    }
                }

                if (m_eventsMoveToHand.Count > 0)
                {
                    if (warn_if_not_empty)
                    {
                        UnityEngine.Debug.Log("Anim Event Warning on attack variation " + this.AttackVariation + "! Missing Move From Hand events!");
                    }
                    foreach (var slotName in m_eventsMoveToHand)
                    {
                        equipment.HandleAnimMoveFromHand(slotName, System.EventArgs.Empty);
                    }
                }
            }
            m_eventsHideSlot.Clear();
            m_eventsMoveToHand.Clear();
        }
        #endregion

        #region melee
        /// <summary>
        /// Sits 90% of the way from the minimum to the full attack distance; for example, with
        /// minimum 1 and distance 3 it gives 1 + 0.9 × 2 = 2.8.
        /// </summary>
        public float IdealAttackDistance
        {
            get
            {
                float maxRange = AttackData.AttackDistance - AttackData.MinAttackDistance;

                //weight cast to end of range
                return AttackData.MinAttackDistance + 0.9f * maxRange;
            }
        }
        #endregion

        public int GetAccuracyBonus(StatBreakdown breakdown = null)
        {
            return this.GetAccuracyBonus(null, breakdown);
        }
        /// <summary>
        /// The ability defaults to the ability origin, then the triggering ability. Order: own
        /// AccuracyBonus, ability-mod accuracy, ability accuracy adjustment, then data bonus. The
        /// final cast truncates toward zero, so 7.9 becomes 7.
        /// </summary>
        public int GetAccuracyBonus(GenericAbility ability, StatBreakdown breakdown = null)
        {
            ability = ability ?? this.AbilityOrigin ?? this.TriggeringAbility;

            AdjustedValue accuracy = 0;
            accuracy.Add(this.AccuracyBonus);

            StatBreakdown.AddAdditiveBonus(breakdown, accuracy, this);

            if (ability != null)
            {
                accuracy = ability.AdjustValueByAbilityMods(accuracy, AbilityModType.AttackAccuracyBonus, breakdown);
            }
            if (ability != null)
            {
                accuracy = ability.AdjustAccuracy(accuracy, Owner, Empowered, ShapeAdjust, breakdown);
            }

            accuracy.Add(AttackData.GetAccuracyBonus(breakdown));

            return (int)(float)accuracy;
        }

        /// <summary>
        /// Fixed speed used for every push started through PushEnemy.
        /// </summary>
        public float PushSpeed
        {
            get { return 15.0f; }
        }

        #region Power Level

        /// <summary>
        /// A trap attacker uses the trap's level; an owner without stats gives 0.
        /// </summary>
        public int GetOwnerRelatedPowerLevel()
        {
            if(m_ownerAttacker is Trap)
            {
                return ((Trap)m_ownerAttacker).Level;
            }

            if (m_ownerStats == null)
            {
                return 0;
            }
            return m_ownerStats.GetRelatedPowerLevel(this, this.Empowered);
        }

        public int GetStartingPowerLevel()
        {
            if(this.AbilityOrigin != null)
            {
                return this.AbilityOrigin.AbilityLevel;
            }
            return 0;
        }

        /// <summary>
        /// Ignored for attacks that require a hit object, so their target stays on the object.
        /// </summary>
        public void OverrideTargetLocation(Vector3 targetLocation)
        {
            if(!AttackData.RequiresHitObject)
            {
                TargetLocation = targetLocation;
            }
        }

        #endregion
        #region Defenses

        /// <summary>
        /// Adds this attack's defenses and accuracies to the data's results only when the weapon
        /// attack ability overrides DefendedBy. defenses is indexed by the defense enum's value,
        /// and accuracies holds each value once.
        /// </summary>
        public virtual void GetAllDefenses(CharacterStats attacker, GenericAbility ability, bool[] defenses, IList<int> accuracies)
        {
            ability = ability ?? this.TriggeringAbility;
            this.AttackData.GetAllDefenses(attacker, ability, this, defenses, accuracies);
            if(this.TriggeringWeaponAttackAbility != null && this.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.DefendedBy != DefenseType.Count)
            {
                if(this.DefendedBy != DefenseType.None)
                {
                    defenses[(int)this.DefendedBy] = true;
                    int accuracy = attacker.CalculateAccuracyForUi(this, ability, null);
                    if(!accuracies.Contains(accuracy))
                    {
                        accuracies.Add(accuracy);
                    }
                }
                if(this.AfflictionsDefendedBy != DefenseType.None)
                {
                    defenses[(int)this.AfflictionsDefendedBy] = true;
                    int accuracy = attacker.CalculateAccuracyForUi(this, ability, null);
                    if (!accuracies.Contains(accuracy))
                    {
                        accuracies.Add(accuracy);
                    }
                }
            }
        }

        #endregion
        #region IStatusEffectOrigin

        /// <summary>
        /// The IStatusEffectOrigin members all defer to Origin, so an attack spawned from an
        /// ability reports that ability's duration override and effect-clear handling.
        /// </summary>
        public IStatusEffectOrigin GetOrigin()
        {
            return this.Origin;
        }

        /// <summary>
        /// Owner first; otherwise the origin chain is asked for its owner.
        /// </summary>
        public GameObject GetStatusEffectOriginGameObjectOwner()
        {
            if (this.Owner != null)
            {
                return this.Owner;
            }
            else if (this.Origin != null)
            {
                return this.Origin.GetStatusEffectOriginGameObjectOwner();
            }
            return null;
        }

        public float GetStatusEffectDurationOverride()
        {
            return this.Origin == null ? 0.0f : this.Origin.GetStatusEffectDurationOverride();
        }

        public void OnEffectClear(StatusEffectInstance statusEffect)
        {
            if (this.Origin != null)
            {
                this.Origin.OnEffectClear(statusEffect);
            }
        }
        #endregion
        #region IInspectable

        public FormattableTarget GetSelfTarget()
        {
            return StatBlockUtils.TARGET_SELF;
        }

        /// <summary>
        /// Color symbols are stripped from the data's stat text.
        /// </summary>
        public string GetStatBlock(GameObject owner)
        {
            return NGUITools.StripColorSymbols(AttackData.GetString(this, this.Owner, null, null, StatBlockUtils.StringKeyColors.Default));
        }

        public string GetTypeBlock()
        {
            return string.Empty;
        }

        public string GetFlavorText()
        {
            return string.Empty;
        }
        /// <summary>
        /// Prefers the triggering ability's name, then the origin's; both GetName and GetSpriteIcon
        /// give empty values when neither exists.
        /// </summary>
        public string GetName(Gender gender)
        {
            if (this.TriggeringAbility != null)
            {
                return this.TriggeringAbility.GetName(gender);
            }
            else if (this.Origin != null)
            {
                return this.Origin.GetName(gender);
            }
            return string.Empty;
        }
        public SpriteKey GetSpriteIcon()
        {
            if (this.TriggeringAbility != null)
            {
                return this.TriggeringAbility.GetSpriteIcon();
            }
            else if (this.Origin != null)
            {
                return this.Origin.GetSpriteIcon();
            }
            return SpriteKey.Empty;
        }

        public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
        {
            this.AttackData.GetString(this, owner == null ? this.Owner : owner, stringEffects, null, StatBlockUtils.StringKeyColors.Default);
            return stringEffects;
        }

        public InspectWindowType GetInspectWindowType()
        {
            return InspectWindowType.Small;
        }

        public string GetString(StringEffects stringEffects, GameObject owner, StatusEffectContext context, StatBlockUtils.StringKeyColors color)
        {
            return this.AttackData.GetString(this, owner, stringEffects, context, color);
        }
        #endregion


        #region Persistence
        /// <summary>
        /// Load records the version it was called with before dispatching on it.
        /// </summary>
        [System.NonSerialized]
        private int m_loadVersion;

        public const int SaveVersion = 1;

        /// <summary>
        /// Both fields are NonSerialized, so they are written and read only by the hand-written
        /// Save and Load code below.
        /// </summary>
        [Serializable]
        private class PersistentData
        {
            [System.NonSerialized]
            public AttackBaseGameData AttackData = AttackBaseGameData.Empty;

            [System.NonSerialized]
            public SavedGameObject m_owner = new SavedGameObject();
        }

        [UnityEngine.HideInInspector]
        private PersistentData m_persistentAttackBase = new PersistentData();

        /// <summary>
        /// Lives in the persistent block so the owner is saved with the attack; the Owner property
        /// reaches the object through it.
        /// </summary>
        private SavedGameObject m_owner
        {
            get { return m_persistentAttackBase.m_owner; }
            set { m_persistentAttackBase.m_owner = value; }
        }

        public override System.Guid GetTypeID()
        {
            return TypeID;
        }
        public override int GetSaveVersion()
        {
            return AttackBase.SaveVersion;
        }
        /// <summary>
        /// Layout: base version, base data, attack data GUID (empty when null), owner version,
        /// owner data. LoadVersion1 reads the same fields in this order.
        /// </summary>
        public override void Save(System.IO.BinaryWriter writer)
        {
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());

            base.Save(writer);
            if(m_persistentAttackBase.AttackData != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentAttackBase.AttackData.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, System.Guid.Empty);
            }

            PersistentUtils.WriteInt(writer, m_persistentAttackBase.m_owner.GetSaveVersion());
            m_persistentAttackBase.m_owner.PreSave();
            m_persistentAttackBase.m_owner.Save(writer);
        }

        /// <summary>
        /// The JSON form writes the attack data GUID as "AttackData" between the base fields and
        /// the owner, with a comma separator.
        /// </summary>
        public override void SaveJson(StringBuilder writer)
        {
            base.SaveJson(writer);
            if (m_persistentAttackBase.AttackData != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "AttackData", m_persistentAttackBase.AttackData.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "AttackData", System.Guid.Empty);
            }
            PersistentUtils.WriteJsonComma(writer);

            m_persistentAttackBase.m_owner.PreSave();
            m_persistentAttackBase.m_owner.SaveJson(writer);
        }

        /// <summary>
        /// Version 1 is the only layout accepted; any other version throws.
        /// </summary>
        public override void Load(System.IO.BinaryReader reader, int version)
        {
            m_loadVersion = version;

            switch (m_loadVersion)
            {
                case (1):
                    {
                        LoadVersion1(reader);
                    }
                    break;

                default:
                    {
                        throw (new System.Exception("Invalid version number " + version.ToString() + " passed into AttackBase."));
                    }
            }
        }

        public override void LoadJson(JsonTextReader jsonReader)
        {

        }


        /// <summary>
        /// Mirrors Save field by field. The owner is loaded straight into its SavedGameObject, so
        /// the Owner setter and its component caching do not run here.
        /// </summary>
        private void LoadVersion1(System.IO.BinaryReader reader)
        {
            int version;

            version = PersistentUtils.ReadInt(reader);
            base.Load(reader, version);

            // A GUID that matches no data object leaves AttackBaseGameData.Empty instead of null,
            // so members that read AttackData do not meet null after loading.
            m_persistentAttackBase.AttackData = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as AttackBaseGameData;
            if (m_persistentAttackBase.AttackData == null)
            {
                m_persistentAttackBase.AttackData = AttackBaseGameData.Empty;
            }


            version = PersistentUtils.ReadInt(reader);
            m_persistentAttackBase.m_owner.Load(reader, version);
        }
        #endregion
    }
}
