/*
 * Holds every value an attack shares: its range and timing, targeting, accuracy and damage, status
 * effects, visual effects, follow-up attacks, noise and interrupts. References to other game data
 * sit in private fields behind getters that substitute each type's Empty object for null. A paired
 * ID property reads through that getter. An attack with nothing set therefore still returns usable
 * objects and IDs rather than null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackBaseComponent : GameDataComponent
	{
		public static AttackBaseComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackBaseComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Lists and arrays start out empty and are never null by default, so callers can iterate
		/// them without checks.
		/// </summary>
		public List<KeywordGameData> Keywords { get; private set; } = new List<KeywordGameData>();
		public float AttackDistance { get; private set; }
		public float MinAttackDistance { get; private set; }
		public AttackVariationGameData AttackVariation
		{
			get { return m_attackVariation ?? AttackVariationGameData.Empty; }
			// Each reference property follows this pattern: null in the field reads as the type's
			// Empty, and the matching ID property returns that object's ID.
			private set { m_attackVariation = value; }
		}
		public Guid AttackVariationID { get { return AttackVariation.ID; } }
		public bool UseParentEquippableHand { get; private set; }
		public CastSpeedGameData CastSpeed
		{
			get { return m_castSpeed ?? CastSpeedGameData.Empty; }
			private set { m_castSpeed = value; }
		}
		public Guid CastSpeedID { get { return CastSpeed.ID; } }
		public RecoveryTimeGameData RecoveryTime
		{
			get { return m_recoveryTime ?? RecoveryTimeGameData.Empty; }
			private set { m_recoveryTime = value; }
		}
		public Guid RecoveryTimeID { get { return RecoveryTime.ID; } }
		public float ImpactDelay { get; private set; }
		public AttackForcedTarget ForcedTarget { get; private set; }
		public TargetType AffectedTargetType { get; private set; }
		/// <summary>
		/// Both conditional blocks start as fresh PrerequisiteData objects, one per component, not
		/// shared.
		/// </summary>
		public PrerequisiteData AffectedTargetConditional { get; private set; } = new PrerequisiteData();
		public DeathState AffectedTargetDeathState { get; private set; }
		public HostilityType HostilityOverride { get; private set; }
		public float PushDistance { get; private set; }
		/// <summary>
		/// FaceTarget, CanGraze, CanCrit and PathsToTarget default to true, so an attack with
		/// nothing set turns to face its target, can graze and crit, and paths to its target.
		/// </summary>
		public bool FaceTarget { get; private set; } = true;
		public float AccuracyBonus { get; private set; }
		public float PenetrationRating { get; private set; }
		public DamageData DamageData { get; private set; } = new DamageData();
		public bool RequiresHitObject { get; private set; }
		public List<KeywordGameData> StatusEffectKeywords { get; private set; } = new List<KeywordGameData>();
		public List<StatusEffectGameData> StatusEffects { get; private set; } = new List<StatusEffectGameData>();
		public bool RandomizeStatusEffect { get; private set; }
		public bool CanGraze { get; private set; } = true;
		public bool CanCrit { get; private set; } = true;
		/// <summary>
		/// Both defense selectors default to DefenseType.None rather than to the enum's zero value.
		/// </summary>
		public DefenseType DefendedBy { get; private set; } = DefenseType.None;
		public DefenseType AfflictionsDefendedBy { get; private set; } = DefenseType.None;
		public AfflictionModifier AfflictionApplicationModifier { get; private set; }
		public string SubstituteHitVisualEffect { get; private set; } = string.Empty;
		public AttackBaseVisualEffect[] VisualEffects { get; private set; } = new AttackBaseVisualEffect[0];
		public AttackBaseGameData AttackOnImpact
		{
			// AttackOnImpact and ExtraAttack point at other attack definitions; when unset they
			// read as AttackBaseGameData.Empty.
			get { return m_attackOnImpact ?? AttackBaseGameData.Empty; }
			private set { m_attackOnImpact = value; }
		}
		public Guid AttackOnImpactID { get { return AttackOnImpact.ID; } }
		public AttackBaseGameData ExtraAttack
		{
			get { return m_extraAttack ?? AttackBaseGameData.Empty; }
			private set { m_extraAttack = value; }
		}
		public Guid ExtraAttackID { get { return ExtraAttack.ID; } }
		public EffectAttachType LaunchBone { get; private set; }
		public EffectAttachType HitBone { get; private set; }
		public ScreenShakeType OnHitShakeDuration { get; private set; }
		public ScreenShakeType OnHitShakeStrength { get; private set; }
		public NoiseLevelGameData NoiseLevel
		{
			get { return m_noiseLevel ?? NoiseLevelGameData.Empty; }
			private set { m_noiseLevel = value; }
		}
		public Guid NoiseLevelID { get { return NoiseLevel.ID; } }
		public bool AllReactNoise { get; private set; }
		public HitType InterruptsOn { get; private set; }
		public HitReactType InterruptType { get; private set; }
		public float TargetAngle { get; private set; }
		public bool ApplyOnceOnly { get; private set; }
		public bool PathsToTarget { get; private set; } = true;
		public bool HideFromCombatLog { get; private set; }
		public bool AdditionalAttackOnTooltip { get; private set; }
		public bool DoesNotApplyDamage { get; private set; }
		public bool TreatAsWeapon { get; private set; }
		public BounceAttackData BounceData { get; private set; } = new BounceAttackData();
		public PrerequisiteData AttackValidityConditional { get; private set; } = new PrerequisiteData();

		/// <summary>
		/// These backing fields stay null when unset; only the getters above apply the Empty
		/// substitution.
		/// </summary>
		private AttackVariationGameData m_attackVariation;
		private CastSpeedGameData m_castSpeed;
		private RecoveryTimeGameData m_recoveryTime;
		private AttackBaseGameData m_attackOnImpact;
		private AttackBaseGameData m_extraAttack;
		private NoiseLevelGameData m_noiseLevel;

		private static AttackBaseComponent s_empty = null;
	}
}
