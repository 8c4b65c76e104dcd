/*
 * Wraps a StatusEffectComponent and exposes its settings through read-only forwarding properties.
 * On top of them it adds damage and DOT tests, the wildcard check, value and duration calculation,
 * the test for whether an effect may go on a target, and display rules. AssignComponentLinks must
 * run before any forwarding property is read, because until then StatusEffectComponent is null.
 * After it runs the property is never null, since a missing component is replaced by
 * StatusEffectComponent.Empty. Affliction queries look up the AfflictionComponent on every call
 * instead of caching it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A status effect: what it changes (its type and the parameters the type reads), for how long,
	/// how it ticks, stacks and triggers, and when it is cleared.
	/// </summary>
	public class StatusEffectGameData : GameDataObject, IKeywordSource, IStatusEffectDisplayCommon
	{
		public const string DataTypeID = "0b1c6a3e-3c55-4f52-9a87-2a7d2f6c1e04";
		public const string BundleName = "statuseffects";

		public StatusEffectGameData() {}

		/// <summary>
		/// Built once on first read and set up through InitEmptyGameDataObject. Every caller shares
		/// this one instance.
		/// </summary>
		public static StatusEffectGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Set only by AssignComponentLinks, because the setter is private.
		/// </summary>
		public StatusEffectComponent StatusEffectComponent { get; private set; }

		public StatusEffectType StatusEffectType { get { return StatusEffectComponent.StatusEffectType; } }
		public bool IsHostile { get { return StatusEffectComponent.IsHostile; } }
		public float BaseValue { get { return StatusEffectComponent.BaseValue; } }
		public float ExtraValue { get { return StatusEffectComponent.ExtraValue; } }
		public DamageType DamageTypeValue { get { return StatusEffectComponent.DamageTypeValue; } }
		public KeywordGameData KeywordValue { get { return StatusEffectComponent.KeywordValue; } }
		public Guid KeywordValueID { get { return StatusEffectComponent.KeywordValueID; } }
		public Race RaceValue { get { return StatusEffectComponent.RaceValue; } }
		public CharacterClassGameData ClassValue { get { return StatusEffectComponent.ClassValue; } }
		public Guid ClassValueID { get { return StatusEffectComponent.ClassValueID; } }
		public WeaponType WeaponTypeValue { get { return StatusEffectComponent.WeaponTypeValue; } }
		public StatusEffectType StatusEffectTypeValue { get { return StatusEffectComponent.StatusEffectTypeValue; } }
		public ItemGameData ItemValue { get { return StatusEffectComponent.ItemValue; } }
		public Guid ItemValueID { get { return StatusEffectComponent.ItemValueID; } }
		public SkillGameData SkillValue { get { return StatusEffectComponent.SkillValue; } }
		public Guid SkillValueID { get { return StatusEffectComponent.SkillValueID; } }
		public HitType AttackHitType { get { return StatusEffectComponent.AttackHitType; } }
		public AfflictionTypeGameData AfflictionTypeValue { get { return StatusEffectComponent.AfflictionTypeValue; } }
		public Guid AfflictionTypeValueID { get { return StatusEffectComponent.AfflictionTypeValueID; } }
		public AttackBaseGameData AttackValue { get { return StatusEffectComponent.AttackValue; } }
		public Guid AttackValueID { get { return StatusEffectComponent.AttackValueID; } }
		public OverrideAttackValue AttackOverrideValue { get { return StatusEffectComponent.AttackOverrideValue; } }
		public StatusEffectEventType EventValue { get { return StatusEffectComponent.EventValue; } }
		/// <summary>
		/// Returns the component's own list, so changes made through it change the data.
		/// </summary>
		public List<StatusEffectGameData> StatusEffectsValue { get { return StatusEffectComponent.StatusEffectsValue; } }
		public StatusEffectChildUsageType UseStatusEffectValueAs { get { return StatusEffectComponent.UseStatusEffectValueAs; } }
		public StatusEffectAttackFilter AttackFilter { get { return StatusEffectComponent.AttackFilter; } }
		public StatusEffectAttackTargetFilter AttackTargetFilter { get { return StatusEffectComponent.AttackTargetFilter; } }
		public StatusEffectApplyType ApplicationType { get { return StatusEffectComponent.ApplicationType; } }
		public StatusEffectApplyBehavior ApplicationBehavior { get { return StatusEffectComponent.ApplicationBehavior; } }
		public StatusEffectDurationType DurationType { get { return StatusEffectComponent.DurationType; } }
		public float Duration { get { return StatusEffectComponent.Duration; } }
		public IntervalRateGameData IntervalRate { get { return StatusEffectComponent.IntervalRate; } }
		public Guid IntervalRateID { get { return StatusEffectComponent.IntervalRateID; } }
		public int MaxStackQuantity { get { return StatusEffectComponent.MaxStackQuantity; } }
		public bool StackedChildrenApplyEffects { get { return StatusEffectComponent.StackedChildrenApplyEffects; } }
		public StatusEffectTriggerAdjustment TriggerAdjustment { get { return StatusEffectComponent.TriggerAdjustment; } }
		public List<KeywordGameData> Keywords { get { return StatusEffectComponent.Keywords; } }
		public MaterialReplacementGameData MaterialReplacement { get { return StatusEffectComponent.MaterialReplacement; } }
		public Guid MaterialReplacementID { get { return StatusEffectComponent.MaterialReplacementID; } }
		public float OverridePenetration { get { return StatusEffectComponent.OverridePenetration; } }
		public StatusEffectVisualEffect[] VisualEffects { get { return StatusEffectComponent.VisualEffects; } }
		public StatusEffectAudioEventListGameData AudioEventList { get { return StatusEffectComponent.AudioEventList; } }
		public Guid AudioEventListID { get { return StatusEffectComponent.AudioEventListID; } }
		public PrerequisiteData ApplicationPrerequisites { get { return StatusEffectComponent.ApplicationPrerequisites; } }
		public bool ClearOnCombatEnd { get { return StatusEffectComponent.ClearOnCombatEnd; } }
		public bool ClearOnRest { get { return StatusEffectComponent.ClearOnRest; } }
		public bool ClearOnFoodRest { get { return StatusEffectComponent.ClearOnFoodRest; } }
		public bool ClearOnDeath { get { return StatusEffectComponent.ClearOnDeath; } }
		public bool ClearWhenAttacks { get { return StatusEffectComponent.ClearWhenAttacks; } }
		public bool HideFromUI { get { return StatusEffectComponent.HideFromUI; } }
		public bool HideFromCombatLog { get { return StatusEffectComponent.HideFromCombatLog; } }
		public int OverrideDescriptionString { get { return StatusEffectComponent.OverrideDescriptionString; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// The as cast yields null when no component of this type is attached, and the next
			// line then substitutes the shared Empty component.
			StatusEffectComponent = GetComponent(typeof(StatusEffectComponent)) as StatusEffectComponent;
			if (StatusEffectComponent == null) StatusEffectComponent = Game.GameData.StatusEffectComponent.Empty;
		}

		public bool IsAffliction
		{
			// Searched on every read. Any AfflictionComponent makes this true, even one whose
			// AfflictionType is unset, which GetAfflictionStrength reports as -1.
			get { return GetComponent<AfflictionComponent>() != null; }
		}

		public bool IsDamageDealing
		{
			get
			{
				// DamagePlusStatusEffect counts too, but only when a damage type is set. A Damage
				// effect with DamageType.None is not damage dealing.
				return (StatusEffectType == StatusEffectType.Damage || StatusEffectType == StatusEffectType.DamagePlusStatusEffect)
					&& DamageTypeValue != DamageType.None;
			}
		}

		public bool IsDamageDealingExceptRaw
		{
			// Raw is the one damage type this test leaves out.
			get { return IsDamageDealing && DamageTypeValue != DamageType.Raw; }
		}

		/// <summary>
		/// Damage dealt a little at a time: each interval tick or spread over the duration.
		/// </summary>
		public bool IsDOT
		{
			get
			{
				// Only the plain Damage type counts, so a DamagePlusStatusEffect applied on tick
				// is not a DOT. Immediate application never makes an effect a DOT.
				return StatusEffectType == StatusEffectType.Damage
					&& (ApplicationType == StatusEffectApplyType.ApplyOnTick || ApplicationType == StatusEffectApplyType.ApplyOverTime);
			}
		}

		/// <summary>
		/// True when a parameter the effect's type reads is left at its "any" value: all damage
		/// types, every weapon type, or no keyword, race, class, item, affliction or skill.
		/// </summary>
		public bool HasWildcardParameter
		{
			get
			{
				// The flags say which parameters the effect's type reads. Each clause checks a
				// parameter only when its flag is set, so an unused parameter left at its any
				// value never counts. For example, a type flagged only UsesWeaponTypeValue with
				// WeaponTypeValue All gives true, while the same data under a type without that
				// flag gives false. HitType.None also counts as a wildcard.
				StatusEffectDataType flags = StatusEffectManager.GetStatusEffectTypeParameterFlags(StatusEffectType);
				return ((flags & StatusEffectDataType.UsesDamageTypeValue) != 0 && DamageTypeValue == DamageType.All)
					|| ((flags & StatusEffectDataType.UsesKeywordValue) != 0 && DataObject.IsNullOrEmpty(KeywordValue))
					|| ((flags & StatusEffectDataType.UsesRaceTypeValue) != 0 && RaceValue == Race.None)
					|| ((flags & StatusEffectDataType.UsesClassValue) != 0 && DataObject.IsNullOrEmpty(ClassValue))
					|| ((flags & StatusEffectDataType.UsesWeaponTypeValue) != 0 && WeaponTypeValue == WeaponType.All)
					|| ((flags & StatusEffectDataType.UsesEquippableReferenceValue) != 0 && DataObject.IsNullOrEmpty(ItemValue))
					|| ((flags & StatusEffectDataType.UsesAfflictionReferenceValue) != 0 && DataObject.IsNullOrEmpty(AfflictionTypeValue))
					|| ((flags & StatusEffectDataType.UsesSkillValue) != 0 && DataObject.IsNullOrEmpty(SkillValue))
					|| ((flags & StatusEffectDataType.UsesHitTypeValue) != 0 && AttackHitType == HitType.None);
			}
		}

		public AfflictionTypeGameData GetAfflictionType()
		{
			AfflictionComponent affliction = GetComponent<AfflictionComponent>();
			// Returns Empty rather than null when the effect has no AfflictionComponent.
			return affliction == null ? AfflictionTypeGameData.Empty : affliction.AfflictionType;
		}

		/// <summary>
		/// The affliction's place in its type's ordered list of afflictions: -1 when this is no
		/// typed affliction, 99 when the list does not hold it.
		/// </summary>
		public int GetAfflictionStrength()
		{
			AfflictionComponent affliction = GetComponent<AfflictionComponent>();
			if (affliction == null || DataObject.IsNullOrEmpty(affliction.AfflictionType))
			{
				return -1;
			}

			// Matches by DisplayName, not by reference, and the first match wins. For example, in
			// a list of three afflictions where this one's name equals the second entry's, the
			// result is 1.
			List<AfflictionGameData> afflictions = affliction.AfflictionType.Afflictions;
			for (int i = 0; i < afflictions.Count; ++i)
			{
				if (afflictions[i].DisplayName == affliction.DisplayName)
				{
					return i;
				}
			}
			return 99;
		}

		public float GetBaseValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, float shapeAdjust, StatBreakdown breakdown = null)
		{
			// The authored BaseValue goes through StatBreakdown.SetBaseValue together with the
			// optional breakdown.
			return StatBreakdown.SetBaseValue(breakdown, BaseValue);
		}

		public AdjustedValue CalculateValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, float shapeAdjust = 1f, StatBreakdown breakdown = null)
		{
			// Delegates to GetBaseValue and converts its float result back to an AdjustedValue.
			return GetBaseValue(origin, target, empowered, shapeAdjust, breakdown);
		}

		/// <summary>
		/// The authored duration, or the origin's duration override when it has one, scaled by
		/// durationScale: a 10 second effect at a scale of 1.5 lasts 15 seconds.
		/// </summary>
		public AdjustedValue CalculateDuration(IStatusEffectOrigin origin, IStatusEffectTarget target, float durationScale, bool empowered, float shapeAdjust, StatBreakdown breakdown = null)
		{
			float duration = Duration;
			if (origin != null)
			{
				// Only a positive override replaces Duration; zero or a negative value keeps the
				// authored value. For example, Duration 10 with an override of 6 gives 6, and with
				// an override of 0 gives 10.
				float overrideDuration = origin.GetStatusEffectDurationOverride();
				if (overrideDuration > 0f)
				{
					duration = overrideDuration;
				}
			}

			AdjustedValue result = StatBreakdown.SetBaseValue(breakdown, duration);
			// A scale of exactly 1 skips the multiply. With the override of 6 and a scale of 0.5,
			// the result is 3.
			if (durationScale != 1f)
			{
				result.Multiply(durationScale);
			}
			return result;
		}

		/// <summary>
		/// An effect cannot go on a target that is immune to it or that fails its application
		/// prerequisites, judged with the origin's owner as caster.
		/// </summary>
		public bool CanApplyHostilityCheck(IStatusEffectTarget target, IStatusEffectOrigin origin, IStatusEffectTarget owner)
		{
			if (target == null)
			{
				return false;
			}

			// Immunity is tested first, and only when the target's object has CharacterStats. A
			// target without CharacterStats goes straight to the prerequisites.
			GameObject targetObject = target.GetStatusEffectTargetGameObject();
			CharacterStats targetStats = ComponentUtils.GetComponent<CharacterStats>(targetObject);
			if (targetStats != null && targetStats.IsImmune(this))
			{
				return false;
			}

			// With no origin the caster is null, and with no owner the target's own object stands
			// in as owner.
			GameObject caster = origin == null ? null : origin.GetStatusEffectOriginGameObjectOwner();
			GameObject ownerObject = owner == null ? targetObject : owner.GetStatusEffectTargetGameObject();
			return Prerequisites.PassesPrerequisites(caster, targetObject, ownerObject, ApplicationPrerequisites);
		}

		public bool CanApply(IStatusEffectTarget target, IStatusEffectOrigin origin, IStatusEffectTarget owner, bool empowered, float shapeAdjust, ref string failReason)
		{
			if (!CanApplyHostilityCheck(target, origin, owner))
			{
				// failReason is written only on failure and otherwise keeps whatever the caller
				// passed. A null target is reported as nothing.
				failReason = DebugName + " cannot be applied to " + (target == null ? "nothing" : target.GetStatusEffectTargetGameObject().name);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Effects hidden from the UI still show in advanced mode, except in the combat log, which
		/// has its own flag.
		/// </summary>
		public bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode)
		{
			// The combat log flag wins over advanced mode. For example, HideFromUI set with
			// advancedMode false gives false, and HideFromCombatLog set in CombatLog mode gives
			// false even in advanced mode.
			if (mode == StatusEffectFormatMode.CombatLog && HideFromCombatLog)
			{
				return false;
			}
			return !HideFromUI || advancedMode;
		}

		public string GetOverrideDescriptionString()
		{
			return OverrideDescriptionString < 0 ? string.Empty : GuiStringTable.GetText(OverrideDescriptionString);
		}

		public string GetStatusEffectsValueString(StatusEffectFormatProvider formatProvider)
		{
			return StatusEffectTextUtility.FormatSubEffects(formatProvider, this, null);
		}

		/// <summary>
		/// Explicit implementation, reachable only through the interface. The data object serves as
		/// its own game data.
		/// </summary>
		StatusEffectGameData IStatusEffectDisplayCommon.GameData
		{
			get { return this; }
		}

		public float BaseDuration
		{
			get { return Duration; }
		}

		/// <summary>
		/// Data has not started running, so its time left is its whole duration.
		/// </summary>
		public float GetDurationLeft(IStatusEffectOrigin origin, IStatusEffectTarget target)
		{
			return GetTotalDuration(origin, target);
		}

		public float GetTotalDuration(IStatusEffectOrigin origin, IStatusEffectTarget target)
		{
			// Uses a scale of 1, no empowerment, a shape adjust of 1 and no breakdown, and relies
			// on AdjustedValue converting to float. The origin's duration override still applies.
			return CalculateDuration(origin, target, 1f, false, 1f);
		}

		public string GetDisplayString(StatusEffectFormatProvider formatProvider)
		{
			return StatusEffectTextUtility.GetDisplayString(formatProvider, this);
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			// Tests membership with the list's equality comparison for KeywordGameData.
			return Keywords.Contains(keyword);
		}

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			// Hands out the component's list itself, not a copy.
			return Keywords;
		}

		private static StatusEffectGameData s_empty = null;
	}
}
