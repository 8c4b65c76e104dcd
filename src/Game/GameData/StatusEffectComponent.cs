/*
 * Holds the authored settings of one status effect: its type, the typed values that type reads,
 * and its application, duration and stacking rules. It also holds the trigger adjustment, visuals,
 * audio and clearing flags. Every property has a private setter and starts at a default, so a
 * component that holds nothing still answers every query. Each reference to another data object
 * lives in a private field. Its property substitutes that type's Empty object for null, and the
 * matching ID property reads through it, so callers never get null. StatusEffectGameData falls
 * back to the shared Empty instance when it has no component of this type.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class StatusEffectComponent : GameDataComponent
	{
		/// <summary>
		/// Created lazily on first read and reused afterwards. Every caller gets this same
		/// all-default instance.
		/// </summary>
		public static StatusEffectComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectComponent();
				}
				return s_empty;
			}
		}

		public StatusEffectType StatusEffectType { get; private set; } = StatusEffectType.None;
		public bool IsHostile { get; private set; }
		public float BaseValue { get; private set; }
		public float ExtraValue { get; private set; }
		public DamageType DamageTypeValue { get; private set; } = DamageType.None;
		public KeywordGameData KeywordValue
		{
			// A null field means unset, and the getter returns KeywordGameData.Empty in its place.
			// KeywordValueID then reads whatever ID Empty carries. The other reference properties
			// below follow the same pattern.
			get { return m_keywordValue ?? KeywordGameData.Empty; }
			private set { m_keywordValue = value; }
		}
		public Guid KeywordValueID { get { return KeywordValue.ID; } }
		public Race RaceValue { get; private set; } = Race.None;
		public CharacterClassGameData ClassValue
		{
			get { return m_classValue ?? CharacterClassGameData.Empty; }
			private set { m_classValue = value; }
		}
		public Guid ClassValueID { get { return ClassValue.ID; } }
		public WeaponType WeaponTypeValue { get; private set; } = WeaponType.All;
		public StatusEffectType StatusEffectTypeValue { get; private set; } = StatusEffectType.None;
		public ItemGameData ItemValue
		{
			get { return m_itemValue ?? ItemGameData.Empty; }
			private set { m_itemValue = value; }
		}
		public Guid ItemValueID { get { return ItemValue.ID; } }
		public SkillGameData SkillValue
		{
			get { return m_skillValue ?? SkillGameData.Empty; }
			private set { m_skillValue = value; }
		}
		public Guid SkillValueID { get { return SkillValue.ID; } }
		public HitType AttackHitType { get; private set; } = HitType.None;
		public AfflictionTypeGameData AfflictionTypeValue
		{
			get { return m_afflictionTypeValue ?? AfflictionTypeGameData.Empty; }
			private set { m_afflictionTypeValue = value; }
		}
		public Guid AfflictionTypeValueID { get { return AfflictionTypeValue.ID; } }
		public AttackBaseGameData AttackValue
		{
			get { return m_attackValue ?? AttackBaseGameData.Empty; }
			private set { m_attackValue = value; }
		}
		public Guid AttackValueID { get { return AttackValue.ID; } }
		public OverrideAttackValue AttackOverrideValue { get; private set; } = OverrideAttackValue.NoOverride;
		public StatusEffectEventType EventValue { get; private set; } = StatusEffectEventType.None;
		/// <summary>
		/// Paired with UseStatusEffectValueAs, which starts at None.
		/// </summary>
		public List<StatusEffectGameData> StatusEffectsValue { get; private set; } = new List<StatusEffectGameData>();
		public StatusEffectChildUsageType UseStatusEffectValueAs { get; private set; } = StatusEffectChildUsageType.None;
		/// <summary>
		/// Both filters and TriggerAdjustment start as new all-default instances rather than null,
		/// so they can be read without a null check.
		/// </summary>
		public StatusEffectAttackFilter AttackFilter { get; private set; } = new StatusEffectAttackFilter();
		public StatusEffectAttackTargetFilter AttackTargetFilter { get; private set; } = new StatusEffectAttackTargetFilter();
		public StatusEffectApplyType ApplicationType { get; private set; } = StatusEffectApplyType.Immediate;
		public StatusEffectApplyBehavior ApplicationBehavior { get; private set; } = StatusEffectApplyBehavior.ApplyNew;
		public StatusEffectDurationType DurationType { get; private set; } = StatusEffectDurationType.UseDurationTime;
		public float Duration { get; private set; }
		public IntervalRateGameData IntervalRate
		{
			get { return m_intervalRate ?? IntervalRateGameData.Empty; }
			private set { m_intervalRate = value; }
		}
		public Guid IntervalRateID { get { return IntervalRate.ID; } }
		public int MaxStackQuantity { get; private set; }
		public bool StackedChildrenApplyEffects { get; private set; }
		public StatusEffectTriggerAdjustment TriggerAdjustment { get; private set; } = new StatusEffectTriggerAdjustment();
		public List<KeywordGameData> Keywords { get; private set; } = new List<KeywordGameData>();
		public MaterialReplacementGameData MaterialReplacement
		{
			get { return m_materialReplacement ?? MaterialReplacementGameData.Empty; }
			private set { m_materialReplacement = value; }
		}
		public Guid MaterialReplacementID { get { return MaterialReplacement.ID; } }
		public float OverridePenetration { get; private set; }
		/// <summary>
		/// An empty array, not null, when there are no visual effects.
		/// </summary>
		public StatusEffectVisualEffect[] VisualEffects { get; private set; } = new StatusEffectVisualEffect[0];
		public StatusEffectAudioEventListGameData AudioEventList
		{
			get { return m_audioEventList ?? StatusEffectAudioEventListGameData.Empty; }
			private set { m_audioEventList = value; }
		}
		public Guid AudioEventListID { get { return AudioEventList.ID; } }
		public PrerequisiteData ApplicationPrerequisites { get; private set; } = new PrerequisiteData();
		public bool ClearOnCombatEnd { get; private set; }
		public bool ClearOnRest { get; private set; }
		public bool ClearOnFoodRest { get; private set; }
		/// <summary>
		/// The only clearing flag that starts true, so ClearOnDeath holds unless the data sets it
		/// false.
		/// </summary>
		public bool ClearOnDeath { get; private set; } = true;
		public bool ClearWhenAttacks { get; private set; }
		public bool HideFromUI { get; private set; }
		public bool HideFromCombatLog { get; private set; }
		/// <summary>
		/// A string table ID. A negative value, including the default -1, means no override, and
		/// StatusEffectGameData.GetOverrideDescriptionString then returns an empty string.
		/// </summary>
		public int OverrideDescriptionString { get; private set; } = -1;

		/// <summary>
		/// These backing fields may stay null, so only the properties above should read them.
		/// </summary>
		private KeywordGameData m_keywordValue;
		private CharacterClassGameData m_classValue;
		private ItemGameData m_itemValue;
		private SkillGameData m_skillValue;
		private AfflictionTypeGameData m_afflictionTypeValue;
		private AttackBaseGameData m_attackValue;
		private IntervalRateGameData m_intervalRate;
		private MaterialReplacementGameData m_materialReplacement;
		private StatusEffectAudioEventListGameData m_audioEventList;

		private static StatusEffectComponent s_empty = null;
	}
}
