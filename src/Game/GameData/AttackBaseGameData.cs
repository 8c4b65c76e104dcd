/*
 * Wraps one attack definition for gameplay and tooltips. Nearly every property forwards to the
 * AttackBaseComponent that AssignComponentLinks finds, and AttackBaseComponent.Empty stands in
 * when there is none. On top of that data the class answers combat questions: hostility, target
 * validity, range, bounce count, animation and recovery timing, and penetration. It also builds
 * the stat-block text for UI. Linked attacks (AttackOnImpact, ExtraAttack and the attacks carried
 * by status effects) are reached through GetAdditionalAttacks, whose reentrancy flag stops cycles,
 * so many queries recurse through it. Keywords are gathered once into a cached set the first time
 * they are requested.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Onyx;
using Game.UI;

namespace Game.GameData
{
	/// <summary>
	/// Attack Data GameData class
	/// </summary>
	public class AttackBaseGameData : GameDataObject, IKeywordSource, IStatusEffectContextDataSource, IStatusEffectOriginLite, IStatusEffectContextSource, IDisplayName, IIcon
	{
		public const string DataTypeID = "78969bd4-db6f-4684-8cb5-c55f8758c36f";
		public const string BundleName = "attacks";

		/// <summary>
		/// Backing field for Empty, created on the first read and reused after that.
		/// </summary>
		private static AttackBaseGameData s_empty;

		/// <summary>
		/// Becomes true once CacheKeywords has filled m_cachedKeywords. Nothing in this class
		/// resets it, so the set reflects the data as it was on the first keyword query.
		/// </summary>
		private bool m_keywordsCached;
		private HashSet<KeywordGameData> m_cachedKeywords = new HashSet<KeywordGameData>();
		/// <summary>
		/// Reentrancy flag for GetAdditionalAttacks. It is true while an enumeration over this
		/// instance is in progress, so a nested enumeration of the same object yields nothing
		/// instead of looping forever.
		/// </summary>
		private bool m_loopedAttack;

		/// <summary>
		/// Built lazily and initialised through InitEmptyGameDataObject, giving callers a shared
		/// non-null placeholder instead of null.
		/// </summary>
		public static AttackBaseGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackBaseGameData();
					s_empty.InitEmptyGameDataObject();
				}

				return s_empty;
			}
		}
		
		static AttackBaseGameData()
		{
		}

		public AttackBaseGameData()
		{
		}

		/// <summary>
		/// Stays null until AssignComponentLinks runs, so every forwarding property below throws if
		/// it is read before linking.
		/// </summary>
		public AttackBaseComponent AttackBaseComponent
		{
			get;
			private set;
		}

		public List<KeywordGameData> Keywords
		{
			get { return AttackBaseComponent.Keywords; }
		}

		public float AttackDistance
		{
			get { return AttackBaseComponent.AttackDistance; }
		}

		public float MinAttackDistance
		{
			get { return AttackBaseComponent.MinAttackDistance; }
		}

		public AttackVariationGameData AttackVariation
		{
			get { return AttackBaseComponent.AttackVariation; }
		}

		public Guid AttackVariationID
		{
			get { return AttackBaseComponent.AttackVariationID; }
		}

		public bool UseParentEquippableHand
		{
			get { return AttackBaseComponent.UseParentEquippableHand; }
		}

		public CastSpeedGameData CastSpeed
		{
			get { return AttackBaseComponent.CastSpeed; }
		}

		public Guid CastSpeedID
		{
			get { return AttackBaseComponent.CastSpeedID; }
		}

		public RecoveryTimeGameData RecoveryTime
		{
			get { return AttackBaseComponent.RecoveryTime; }
		}

		public Guid RecoveryTimeID
		{
			get { return AttackBaseComponent.RecoveryTimeID; }
		}

		public float ImpactDelay
		{
			get { return AttackBaseComponent.ImpactDelay; }
		}

		public AttackForcedTarget ForcedTarget
		{
			get { return AttackBaseComponent.ForcedTarget; }
		}

		public TargetType AffectedTargetType
		{
			get { return AttackBaseComponent.AffectedTargetType; }
		}

		public PrerequisiteData AffectedTargetConditional
		{
			get { return AttackBaseComponent.AffectedTargetConditional; }
		}

		public DeathState AffectedTargetDeathState
		{
			get { return AttackBaseComponent.AffectedTargetDeathState; }
		}

		public HostilityType HostilityOverride
		{
			get { return AttackBaseComponent.HostilityOverride; }
		}

		public float PushDistance
		{
			get { return AttackBaseComponent.PushDistance; }
		}

		public bool FaceTarget
		{
			get { return AttackBaseComponent.FaceTarget; }
		}

		public float AccuracyBonus
		{
			get { return AttackBaseComponent.AccuracyBonus; }
		}

		public float PenetrationRating
		{
			get { return AttackBaseComponent.PenetrationRating; }
		}

		public DamageData DamageData
		{
			get { return AttackBaseComponent.DamageData; }
		}

		public bool RequiresHitObject
		{
			get { return AttackBaseComponent.RequiresHitObject; }
		}

		public bool DoesDamage
		{
			// All three conditions must hold. For example, DamageData.DoesDamage true with
			// DamageType None still gives false, and so does any attack flagged
			// DoesNotApplyDamage.
			get { return (!DoesNotApplyDamage && DamageData.DamageType != DamageType.None && DamageData.DoesDamage); }
		}

		public bool DoesDamageExceptRaw
		{
			// Same as DoesDamage, but Raw damage is excluded. GetAllDamages and
			// GetPenetrationString use it to decide whether to show penetration.
			get { return ((DoesDamage) && (DamageData.DamageType != DamageType.Raw)); }
		}
		
		/// <summary>
		/// Scans only this attack's own StatusEffects, not the linked attacks, and returns on the
		/// first damage-dealing entry. The count is read once before the loop.
		/// </summary>
		public bool HasOffensiveDamageDealingStatusEffect
		{
			get
			{
				List<StatusEffectGameData> statusEffects = StatusEffects;
				for (int i = 0, c = statusEffects.Count; i < c; i++)
				{
					if (statusEffects[i].IsDamageDealing) { return true; }
				}
				return false;
			}
		}
		
		/// <summary>
		/// Raw-excluding version of the scan above. Paired with DoesDamageExceptRaw, it decides
		/// whether penetration is relevant at all.
		/// </summary>
		public bool HasOffensiveDamageDealingStatusEffectExceptRaw
		{
			get
			{
				List<StatusEffectGameData> statusEffects = StatusEffects;
				for (int i = 0, c = statusEffects.Count; i < c; i++)
				{
					if (statusEffects[i].IsDamageDealingExceptRaw) { return true; }
				}
				return false;
			}
		}

		public List<KeywordGameData> StatusEffectKeywords
		{
			get { return AttackBaseComponent.StatusEffectKeywords; }
		}

		public List<StatusEffectGameData> StatusEffects
		{
			get { return AttackBaseComponent.StatusEffects; }
		}

		public bool RandomizeStatusEffect
		{
			get { return AttackBaseComponent.RandomizeStatusEffect; }
		}

		public bool CanGraze
		{
			get { return AttackBaseComponent.CanGraze; }
		}

		public bool CanCrit
		{
			get { return AttackBaseComponent.CanCrit; }
		}

		public DefenseType DefendedBy
		{
			get { return AttackBaseComponent.DefendedBy; }
		}

		public DefenseType AfflictionsDefendedBy
		{
			get { return AttackBaseComponent.AfflictionsDefendedBy; }
		}

		public AfflictionModifier AfflictionApplicationModifier
		{
			get { return AttackBaseComponent.AfflictionApplicationModifier; }
		}

		public string SubstituteHitVisualEffect
		{
			get { return AttackBaseComponent.SubstituteHitVisualEffect; }
		}

		public AttackBaseVisualEffect[] VisualEffects
		{
			get { return AttackBaseComponent.VisualEffects; }
		}

		public AttackBaseGameData AttackOnImpact
		{
			get { return AttackBaseComponent.AttackOnImpact; }
		}

		public Guid AttackOnImpactID
		{
			get { return AttackBaseComponent.AttackOnImpactID; }
		}

		public AttackBaseGameData ExtraAttack
		{
			get { return AttackBaseComponent.ExtraAttack; }
		}

		public Guid ExtraAttackID
		{
			get { return AttackBaseComponent.ExtraAttackID; }
		}

		public EffectAttachType LaunchBone
		{
			get { return AttackBaseComponent.LaunchBone; }
		}

		public EffectAttachType HitBone
		{
			get { return AttackBaseComponent.HitBone; }
		}

		public ScreenShakeType OnHitShakeDuration
		{
			get { return AttackBaseComponent.OnHitShakeDuration; }
		}

		public ScreenShakeType OnHitShakeStrength
		{
			get { return AttackBaseComponent.OnHitShakeStrength; }
		}

		public NoiseLevelGameData NoiseLevel
		{
			get { return AttackBaseComponent.NoiseLevel; }
		}

		public Guid NoiseLevelID
		{
			get { return AttackBaseComponent.NoiseLevelID; }
		}

		public bool AllReactNoise
		{
			get { return AttackBaseComponent.AllReactNoise; }
		}

		public HitType InterruptsOn
		{
			get { return AttackBaseComponent.InterruptsOn; }
		}

		public HitReactType InterruptType
		{
			get { return AttackBaseComponent.InterruptType; }
		}

		public float TargetAngle
		{
			get { return AttackBaseComponent.TargetAngle; }
		}

		public bool ApplyOnceOnly
		{
			get { return AttackBaseComponent.ApplyOnceOnly; }
		}

		public bool PathsToTarget
		{
			get { return AttackBaseComponent.PathsToTarget; }
		}

		public bool HideFromCombatLog
		{
			get { return AttackBaseComponent.HideFromCombatLog; }
		}

		public bool AdditionalAttackOnTooltip
		{
			get { return AttackBaseComponent.AdditionalAttackOnTooltip; }
		}

		public bool DoesNotApplyDamage
		{
			get { return AttackBaseComponent.DoesNotApplyDamage; }
		}

		public bool TreatAsWeapon
		{
			get { return AttackBaseComponent.TreatAsWeapon; }
		}

		public BounceAttackData BounceData
		{
			get { return AttackBaseComponent.BounceData; }
		}

		public PrerequisiteData AttackValidityConditional
		{
			get { return AttackBaseComponent.AttackValidityConditional; }
		}

		/// <summary>
		/// The base links must be assigned first. The component lookup then falls back to the
		/// shared empty component, so the forwarding properties read defaults instead of failing on
		/// null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackBaseComponent = GetComponent(typeof(AttackBaseComponent)) as AttackBaseComponent;

			if (AttackBaseComponent == null)
			{
				AttackBaseComponent = Game.GameData.AttackBaseComponent.Empty;
			}
		}

		/// <summary>
		/// Marks every defense this attack and its tooltip-visible linked attacks are checked
		/// against. The flags go into a caller-owned array indexed by the DefenseType value, so the
		/// array must be longer than the largest value used. Accuracy values are added to
		/// accuracies only when not already present. Linked attacks are visited with a null
		/// instance and the ability already resolved here.
		/// </summary>
		public virtual void GetAllDefenses(CharacterStats attacker, GenericAbility ability, AttackBase instance, bool[] defenses, IList<int> accuracies)
		{
			// When ability is null, instance must be non-null, because its AbilityOrigin is read
			// as the fallback.
			ability = ability ?? instance.AbilityOrigin;

			if (DefendedBy != DefenseType.None)
			{
				defenses[(int)DefendedBy] = true;
				// Both defense branches compute the same UI accuracy. The Contains check keeps
				// accuracies free of repeats: an attack defended by two defenses at accuracy 60
				// adds 60 once.
				int accuracy = attacker.CalculateAccuracyForUi(instance, this, ability, null, null);

				if (!accuracies.Contains(accuracy))
				{
					accuracies.Add(accuracy);
				}
			}

			if (AfflictionsDefendedBy != DefenseType.None)
			{
				defenses[(int)AfflictionsDefendedBy] = true;
				int accuracy = attacker.CalculateAccuracyForUi(instance, this, ability, null, null);

				if (!accuracies.Contains(accuracy))
				{
					accuracies.Add(accuracy);
				}
			}

			foreach (AttackBaseGameData attack in GetAdditionalAttacksForTooltip())
			{
				attack.GetAllDefenses(attacker, ability, null, defenses, accuracies);
			}
		}

		/// <summary>
		/// The lists are passed by ref so they are only allocated, with capacity 2, when there is
		/// something to add. A caller passing null gets null back if nothing applies. Linked
		/// tooltip attacks are then visited with the same ability data and a null instance, so each
		/// appends its own entries after this one's.
		/// </summary>
		public virtual void GetAllDamages(CharacterStats attacker, GenericAbilityGameData abilityData, AttackBase instance, ref List<string> damages, ref List<string> penetrations)
		{
			WeaponAttackAbilityGameData abilityWeaponData = abilityData as WeaponAttackAbilityGameData;

			if (DoesDamage)
			{
				// Starts at a neutral 1. Only a weapon-attack ability replaces it with its
				// BonusDamageMultiplier.
				float damageMultiplier = 1f;

				if (abilityWeaponData != null)
				{
					damageMultiplier = abilityWeaponData.BonusDamageMultiplier;
				}

				if (damages == null)
				{
					damages = new List<string>(2);
				}

				damages.Add(DamageData.GetString(attacker, null, this, instance, damageMultiplier));
			}

			if (DoesDamageExceptRaw || HasOffensiveDamageDealingStatusEffectExceptRaw)
			{
				if (penetrations == null)
				{
					penetrations = new List<string>(2);
				}

				// Penetration is built in a breakdown so the text can show how the total was
				// reached. A weapon ability's BonusPenetration is recorded as an extra additive
				// line on top of CalculatePenetration.
				StatBreakdown breakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
				AdjustedValue totalPenetration = CalculatePenetration(instance, attacker ? attacker.gameObject : null, null, breakdown);

				if (abilityWeaponData != null)
				{
					totalPenetration +=
						StatBreakdown.AddAdditiveBonus(breakdown, abilityWeaponData.BonusPenetration, abilityWeaponData);
				}

				// Total is set after the weapon bonus is added, so the formatted breakdown matches
				// the full sum.
				breakdown.Total = totalPenetration;

				// Each penetration entry is the formatted breakdown followed by the damage type
				// text.
				string penetrationString = TextUtils.FormatBase(breakdown) +
				                           DamageData.GetDamageTypeString();
				penetrations.Add(penetrationString);
			}

			foreach(AttackBaseGameData attack in GetAdditionalAttacksForTooltip())
			{
				attack.GetAllDamages(attacker, abilityData, null, ref damages, ref penetrations);
			}
		}

		/// <summary>
		/// AccuracyBonus is a float rounded with Mathf.RoundToInt, which rounds halves to the even
		/// integer (2.5 gives 2, 3.5 gives 4). The rounded value is what gets recorded in the
		/// optional breakdown.
		/// </summary>
		public int GetAccuracyBonus(StatBreakdown breakdown = null)
		{
			return StatBreakdown.AddAdditiveBonus(breakdown, Mathf.RoundToInt(AccuracyBonus), this);
		}

		/// <summary>
		/// HostilityOverride decides first: Hostile always returns true, Calculated goes on to the
		/// checks below, and any other value returns false. The checks run in this order: damage,
		/// any non-zero push (a pull included), any interrupt, then hostile status effects, then
		/// linked attacks. The first one that matches wins.
		/// </summary>
		public virtual bool IsHostile(IStatusEffectOrigin origin, GameObject target)
		{
			switch (HostilityOverride)
			{
				case HostilityType.Hostile:
					return true;
				case HostilityType.Calculated:
					break;
				default:
					return false;
			}

			if (DoesDamage)
			{
				return true;
			}

			if (PushDistance != 0)
			{
				return true;
			}

			if (InterruptsOn != HitType.None)
			{
				return true;
			}

			if (StatusEffects.Count > 0)
			{
				// When the target has no CharacterStats, targetStats is null and any hostile
				// status effect counts without the CanApplyHostilityCheck test.
				CharacterStats targetStats = ComponentUtils.GetComponent<CharacterStats>(target);

				foreach (StatusEffectGameData effect in StatusEffects)
				{
					if (effect != null)
					{
						if (effect.IsHostile)
						{
							if (targetStats == null || effect.CanApplyHostilityCheck(targetStats, origin, targetStats))
							{
								return true;
							}
						}
					}
				}
			}

			// ExcludeStatusEffects limits this to AttackOnImpact and ExtraAttack; the attacks
			// carried by status effects are not asked. Recursion ends through the
			// GetAdditionalAttacks reentrancy flag when the links form a cycle.
			foreach (AttackBaseGameData attack in GetAdditionalAttacks(AdditionalAttacksFlags.ExcludeStatusEffects))
			{
				if (attack.IsHostile(origin, target))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Looks for AoE data one level deep, in priority order: this attack, then AttackOnImpact,
		/// then ExtraAttack. Empty data objects are treated like null, and null is returned instead
		/// of an empty object.
		/// </summary>
		public AttackAOEGameData GetAttackAOEGameData()
		{
			AttackAOEGameData attackImpactAoe = this as AttackAOEGameData;
			if (DataObject.IsNullOrEmpty(attackImpactAoe))
				attackImpactAoe = AttackOnImpact as AttackAOEGameData;
			if (DataObject.IsNullOrEmpty(attackImpactAoe))
				attackImpactAoe = ExtraAttack as AttackAOEGameData;
			
			if (!DataObject.IsNullOrEmpty(attackImpactAoe))
				return attackImpactAoe;

			return null;
		}

		/// <summary>
		/// A caster carrying an AttacksTargetAll status widens the target type. Self stays Self;
		/// NotSelf, AllyNotSelf and AllyNotSelfOrHostile all become NotSelf; any other type becomes
		/// All. For example, AllyNotSelfOrHostile becomes NotSelf. Without that status, or without
		/// a StatusEffectManager, the configured type is returned.
		/// </summary>
		public TargetType GetAffectedTargetType(GameObject caster)
		{
			StatusEffectManager casterStatusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(caster);

			if (casterStatusEffectManager != null && casterStatusEffectManager.HasStatusEffectByType(StatusEffectType.AttacksTargetAll))
			{
				switch (AffectedTargetType)
				{
					case TargetType.Self:
						return TargetType.Self;
					case TargetType.NotSelf:
					case TargetType.AllyNotSelf:
					case TargetType.AllyNotSelfOrHostile:
						return TargetType.NotSelf;
					default:
						return TargetType.All;
				}
			}

			return AffectedTargetType;
		}

		/// <summary>
		/// A null StatusEffects list gives false, but each entry in the list is expected to be
		/// non-null.
		/// </summary>
		public bool HasStatusEffectOfType(StatusEffectType effectType)
		{
			if (StatusEffects != null)
			{
				for (int i = 0; i < StatusEffects.Count; i++)
				{
					if (StatusEffects[i].StatusEffectType == effectType)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Resolves where the attack starts. Root returns the caster's own transform directly.
		/// Otherwise it tries the bone on the equipped item's renderer when origin is an
		/// Equippable, then the same bone on the caster, then the caster's transform. caster must
		/// be non-null.
		/// </summary>
		public virtual Transform GetLaunchTransform(GameObject caster, IStatusEffectOrigin origin)
		{
			if (LaunchBone == EffectAttachType.Root)
			{
				return caster.transform;
			}

			Transform launchTransform = null;
			AnimationBoneMapper boneMapper = ComponentUtils.GetComponent<AnimationBoneMapper>(caster);

			if (boneMapper)
			{
				Equippable equippable = origin as Equippable;
				if(equippable?.ItemRenderer != null)
				{
					launchTransform = boneMapper.GetBone(equippable.ItemRenderer.gameObject, LaunchBone);
				}

				if(launchTransform == null)
				{
					launchTransform = boneMapper.GetBone(LaunchBone);
				}
			}

			if (launchTransform == null)
			{
				launchTransform = caster.transform;
			}

			if (launchTransform != null)
			{
				// A bone whose position has any NaN component is treated as invalid. The error is
				// logged and the caster's transform is used instead, so later position maths works
				// with real numbers.
				if (float.IsNaN(launchTransform.position.x) || float.IsNaN(launchTransform.position.y) ||
				    float.IsNaN(launchTransform.position.z))
				{
					Debug.LogError("Attack from '" + caster + "' doesn't have a valid LaunchTransform. Reverting to the owner's transform.");

					launchTransform = caster.transform;
				}
			}

			return launchTransform;
		}

		/// <summary>
		/// Only attacks forced onto the caster ignore range. GetRangeString relies on this to hide
		/// the range line.
		/// </summary>
		public virtual bool IsRangeUsed
		{
			get { return (ForcedTarget != AttackForcedTarget.Self); }
		}

		/// <summary>
		/// Records AttackDistance as the base value of the optional breakdown. It is virtual, so
		/// derived attack types can supply a different distance.
		/// </summary>
		public virtual AdjustedValue GetTotalAttackDistance(GameObject attacker, AttackBase instance, StatBreakdown breakdown = null)
		{
			return StatBreakdown.SetBaseValue(breakdown, AttackDistance);
		}

		/// <summary>
		/// True when bounce data exists and is not flagged NeverBounce.
		/// </summary>
		public bool CanBounce
		{
			get
			{
				return (BounceData != null) && !BounceData.NeverBounce;
			}
		}

		/// <summary>
		/// Convenience overload: the caster comes from instance.Owner and the ability from
		/// instance.AbilityOrigin. With a null instance both are null, so the other overload
		/// returns the configured bounce count unadjusted.
		/// </summary>
		public int GetMaxBounces(AttackBase instance, bool empowered, StatBreakdown breakdown = null)
		{
			return GetMaxBounces(instance == null ? null : instance.Owner,
				instance,
				instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData,
				empowered, breakdown);
		}
		
		/// <summary>
		/// Starts from BounceData.Bounces, or 0 with no bounce data. The ability may adjust the
		/// count only when the caster has CharacterStats, an ability is given and the base is above
		/// zero, so an attack configured with 0 bounces stays at 0. The power level passed in
		/// depends on empowered.
		/// </summary>
		public int GetMaxBounces(GameObject caster, AttackBase instance, GenericAbilityGameData ability, bool empowered, StatBreakdown breakdown = null)
		{
			int totalBounceCount = StatBreakdown.SetBaseValue(breakdown, BounceData == null ? 0 : BounceData.Bounces);

			CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(caster);
			if (casterStats != null && ability != null && totalBounceCount > 0)
			{  // Bring in the ability being used to check for changes in the # of bounces.
				totalBounceCount = (int)ability.AdjustBounceCount(totalBounceCount, casterStats.GetRelatedPowerLevel(ability, empowered), breakdown);
			}
			return totalBounceCount;
		}

		/// <summary>
		/// Melee attacks measure from the edge of the attacker's selection circle. For example, a
		/// distance of 1.5 with an attacker radius of 0.5 gives 2.0. Other attack types use the
		/// distance as is.
		/// </summary>
		private float GetMeasuredAttackDistance(GameObject attacker, AttackBase instance)
		{
			float attackDistance = GetTotalAttackDistance(attacker, instance);

			if (this is AttackMeleeGameData)
			{
				// Get the Radius from our attacker's selection circle.
				ISelectionCircle selectionCircle = ComponentUtils.GetComponent<ISelectionCircle>(attacker);

				if (selectionCircle != null)
				{
					attackDistance += selectionCircle.Radius;
				}
			}

			return attackDistance;
		}

		/// <summary>
		/// Compares squared distances to avoid a square root, and the boundary counts as in range.
		/// With a range of 2, a point whose squared distance is 4 passes (4 &lt;= 4). A null
		/// attacker is never in range.
		/// </summary>
		public bool IsInRange(GameObject attacker, Vector3 targetLocation, AttackBase instance)
		{
			if (attacker == null)
			{
				return false;
			}

			float attackDistance = GetMeasuredAttackDistance(attacker, instance);

			return Onyx.Math.Distance2DSquared(attacker.transform.position, targetLocation) <= attackDistance * attackDistance;
		}

		/// <summary>
		/// Adds the target's selection-circle radius so that reaching the target's edge is enough.
		/// For melee both radii are added: range 1.5 with radii 0.5 and 1.0 allows 3.0. target must
		/// be non-null, since its transform is read.
		/// </summary>
		public bool IsInRange(GameObject attacker, GameObject target, AttackBase instance)
		{
			if (attacker == null)
			{
				return false;
			}

			float attackDistance = GetMeasuredAttackDistance(attacker, instance);

			// Get the Radius from our target's selection circle and add it to our ability range so we can attack anywhere on the target.
			ISelectionCircle selectionCircle = ComponentUtils.GetComponent<ISelectionCircle>(target);

			if (selectionCircle != null)
			{
				attackDistance += selectionCircle.Radius;
			}

			return Onyx.Math.Distance2DSquared(attacker.transform.position, target.transform.position) <= attackDistance * attackDistance;
		}

		/// <summary>
		/// The target is passed as both the target and the third argument of the prerequisite
		/// check.
		/// </summary>
		public bool IsValidAttack(GameObject caster, GameObject target)
		{
			return Prerequisites.PassesPrerequisites(caster, target, target, AttackValidityConditional);
		}

		public bool HasForcedTarget
		{
			get { return (ForcedTarget != AttackForcedTarget.None); }
		}

		/// <summary>
		/// Maps the forced-target setting to an actual object. None, and any value not listed,
		/// gives null, which callers can treat as no forced target.
		/// </summary>
		public GameObject GetForcedTarget(GameObject owner)
		{
			switch (ForcedTarget)
			{
				case AttackForcedTarget.Self:
					return owner;
				case AttackForcedTarget.AnimalCompanion:
					return GameUtilities.FindAnimalCompanion(owner);
				case AttackForcedTarget.AnimalCompanionMaster:
					return GameUtilities.FindMaster(owner);
				default:
					return null;
			}
		}

		/// <summary>
		/// Uses the caster-adjusted target type, so an AttacksTargetAll status on the caster widens
		/// what counts as valid.
		/// </summary>
		public bool IsValidTarget(GameObject target, GameObject caster, GenericAbility abilityOrigin)
		{
			return IsValidTarget(target, caster, abilityOrigin, GetAffectedTargetType(caster));
		}

		/// <summary>
		/// The checks run cheapest first and the first failure returns false: null or inactive
		/// target, no Health, death state, immunity, an effect already applied by this ability,
		/// target type, then prerequisites. A target that fails IsTargetable for the death state is
		/// still allowed when it is the caster and meets the death-state requirement.
		/// </summary>
		public bool IsValidTarget(GameObject target, GameObject caster, GenericAbility abilityOrigin, TargetType validType)
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}

			Health targetHealth = target.GetComponent<Health>();
			if (targetHealth == null)
			{
				return false;
			}

			if (!targetHealth.IsTargetable(AffectedTargetDeathState))
			{
				if (target != caster || !targetHealth.MeetsDeathStateRequirement(AffectedTargetDeathState))
				{
					return false;
				}
			}

			// Targets without CharacterStats skip both the immunity check and the ApplyOnceOnly
			// check.
			CharacterStats targetStats = target.GetComponent<CharacterStats>();
			if (targetStats != null && targetStats.IsImmuneToAttacks)
			{
				return false;
			}

			if (ApplyOnceOnly)
			{
				// With ApplyOnceOnly, a target already carrying any status effect whose origin is
				// this ability is rejected. This needs both an ability origin and target stats.
				if (abilityOrigin != null && targetStats != null && targetStats.StatusEffectManager.HasStatusEffectByOrigin(abilityOrigin))
				{
					return false;
				}
			}

			if (!AttackUtils.IsValidTargetType(target, caster, validType))
			{
				return false;
			}

			return Prerequisites.PassesPrerequisites(caster, target, target, AffectedTargetConditional);
		}

		/// <summary>
		/// DecisionTreeIsValidTarget is the version of IsValidTarget that the Decision can call
		/// It is derived from the existing IsValidTarget(GameObject, GameObject, GenericAbility) but optimized for Faction/
		/// CharacterStats and no AttackDistance calcs
		/// </summary>
		/// <param name="target">The target Faction</param>
		/// <param name="caster">The caster Faction</param>
		/// <param name="abilityOrigin">The ability that triggered this attack</param>
		/// <param name="ignoreAttackPrerequisites">If true then this method will ignore the AffectedTargetConditional pre-reqs</param>
		/// <returns>True if the target is valid for this attack</returns>
		public bool DecisionTreeIsValidTarget(Faction target, Faction caster, GenericAbility abilityOrigin,
			bool ignoreAttackPrerequisites = false)
		{
			// Death states other than Alive, Dead and Unconscious pass this switch unchecked.
			// Unlike IsValidTarget, this path does not check activity, immunity or target type.
			// Its only targetability test is NonTargetable, and only against hostile targets.
			switch (AffectedTargetDeathState)
			{
				case DeathState.Alive:
					if (target.Health.IsDeadOrUnconscious)
						return false;
					break;
				case DeathState.Dead:
					if (!target.Health.IsDead)
						return false;
					break;
				case DeathState.Unconscious:
					if (!target.Health.IsUnconsciousButNotDead)
						return false;
					break;
			}

			if (ApplyOnceOnly)
			{
				if (abilityOrigin != null && target.CharacterStats != null &&
					target.CharacterStats.StatusEffectManager.HasStatusEffectByOrigin(abilityOrigin))
				{
					return false;
				}
			}

			if (caster.GetRelationship(target) == Relationship.Hostile)
			{
				// Reached only for hostile relationships. Here target.CharacterStats is read
				// without a null check.
				if (target.CharacterStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.NonTargetable))
					return false;
			}

			if (ignoreAttackPrerequisites)
				return true;

			bool passesPrereqs =
				Prerequisites.PassesPrerequisites(caster.gameObject, target.gameObject,
					target.gameObject, AffectedTargetConditional);
			return passesPrereqs;
		}

		/// <summary>
		/// All five ValidTarget helpers go through GetAffectedTargetType, so each reflects an
		/// AttacksTargetAll status on the caster.
		/// </summary>
		public bool ValidTargetSelf(GameObject caster)
		{
			return TargetTypeUtils.ValidTargetSelf(GetAffectedTargetType(caster));
		}

		public bool ValidTargetAny(GameObject caster)
		{
			return TargetTypeUtils.ValidTargetAny(GetAffectedTargetType(caster));
		}

		public bool ValidTargetAlly(GameObject caster)
		{
			return TargetTypeUtils.ValidTargetAlly(GetAffectedTargetType(caster));
		}

		public bool ValidTargetHostile(GameObject caster)
		{
			return TargetTypeUtils.ValidTargetHostile(GetAffectedTargetType(caster));
		}

		public bool ValidTargetFriendly(GameObject caster)
		{
			return TargetTypeUtils.ValidTargetFriendly(GetAffectedTargetType(caster));
		}

		/// <summary>
		/// Fills the keyword cache on first use, then answers with a set lookup.
		/// </summary>
		public virtual bool HasKeyword(KeywordGameData keyword)
		{
			CacheKeywords();
			return m_cachedKeywords.Contains(keyword);
		}

		// IKeywordSource interface

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			// Returns the cached set itself rather than a copy.
			CacheKeywords();
			return m_cachedKeywords;
		}

		/// <summary>
		/// Collects, once, this attack's own Keywords, the Keywords of each of its status effects
		/// and everything AttackOnImpact reports through its own cache. ExtraAttack is not
		/// included. Each status effect's Keywords list is expected to be non-null. The HashSet
		/// drops repeats, so a keyword found in two places is stored once.
		/// </summary>
		private void CacheKeywords()
		{
			if (!m_keywordsCached)
			{
				if (Keywords != null)
				{
					for (int i = 0; i < Keywords.Count; i++)
					{
						m_cachedKeywords.Add(Keywords[i]);
					}
				}

				if (StatusEffects != null)
				{
					for (int i = 0; i < StatusEffects.Count; i++)
					{
						List<KeywordGameData> effectKeywords = StatusEffects[i].Keywords;
						for (int j = 0; j < effectKeywords.Count; j++)
						{
							m_cachedKeywords.Add(effectKeywords[j]);
						}
					}
				}

				if (!DataObject.IsNullOrEmpty(AttackOnImpact))
				{
					foreach (KeywordGameData keyword in AttackOnImpact.GetKeywords())
					{
						m_cachedKeywords.Add(keyword);
					}
				}

				m_keywordsCached = true;
			}
		}

		/// <summary>
		/// Checks this attack's damage type, then recurses through every linked attack, those
		/// carried by status effects included. The reentrancy flag in GetAdditionalAttacks ends
		/// recursion if the links loop back.
		/// </summary>
		public virtual bool HasDamageType(DamageType damageType)
		{
			// Check our primary damage type.
			if ((DamageData != null) && (DamageData.DamageType == damageType))
			{
				return true;
			}

			// Check our ancillary attacks that resolve at the same time as this attack.
			foreach (AttackBaseGameData attackData in GetAdditionalAttacks())
			{
				if (attackData.HasDamageType(damageType))
				{
					return true;
				}
			}

			// If our damage types are truly different, then none of the above checks will find anything.
			return false;
		}

		/// <summary>
		/// Looks for any status effect with the Expires duration type, first on this attack, then
		/// recursively on its linked attacks.
		/// </summary>
		public virtual bool HasStatusEffectWithDuration()
		{
			List<StatusEffectGameData> statusEffects = StatusEffects;
			for (int i = 0, c = statusEffects.Count; i < c; i++)
			{
				if (statusEffects[i].DurationType == StatusEffectDurationType.Expires) { return true; }
			}

			// Check our ancillary attacks that resolve at the same time as this attack.
			foreach (AttackBaseGameData attackData in GetAdditionalAttacks())
			{
				if (attackData.HasStatusEffectWithDuration())
				{
					return true;
				}
			}

			return false;
		}

		public bool IsCastSpeedInstant(GameObject owner)
		{
			// A cast speed of 0 or less counts as instant.
			return CastSpeed.Duration <= 0;
		}

		/// <summary>
		/// A live instance's AttackVariation takes precedence over the data's own. The pre-hit
		/// duration is returned without the caster adjustments.
		/// </summary>
		public AdjustedValue GetBaseAnimationHitTime(AttackBase instance, GameObject owner)
		{
			AttackVariationGameData attackVariation = instance == null ? AttackVariation : instance.AttackVariation;
			return attackVariation.GetPreHitDuration(owner);
		}

		/// <summary>
		/// When the animation loops and the cast speed has a positive duration, the cast duration
		/// is used instead of the pre-hit duration. For example, a cast speed of 3 s with a pre-hit
		/// of 1 s gives 3 s. Either choice becomes the base value of the breakdown.
		/// </summary>
		public AdjustedValue GetBaseAnimationHitDuration(AttackBase instance, GameObject owner, StatBreakdown breakdown = null)
		{
			AttackVariationGameData attackVariation = instance == null ? AttackVariation : instance.AttackVariation;

			if (attackVariation.GetSupportsLooping(owner) && CastSpeed.Duration > 0)
			{
				// If our animation is looping, we need to the cast time to determine our duration, not the pre-hit.

				// If we looping due to internal mechanics and there is a non-Instant cast speed without a loop hook
				// then the looping should be determined by the cast speed.
				return StatBreakdown.SetBaseValue(breakdown, CastSpeed.Duration);
			}

			return StatBreakdown.SetBaseValue(breakdown, attackVariation.GetPreHitDuration(owner));
		}

		/// <summary>
		/// The caster's CharacterStats then adjusts the base duration, recording into the same
		/// breakdown. Without stats the base is returned unchanged.
		/// </summary>
		public AdjustedValue GetAnimationHitDuration(AttackBase instance, GameObject owner, StatBreakdown breakdown = null)
		{
			AdjustedValue baseAnimationDuration = GetBaseAnimationHitDuration(instance, owner, breakdown);

			CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(owner);

			if (casterStats != null)
			{
				baseAnimationDuration = casterStats.AdjustAttackDuration(baseAnimationDuration, instance, breakdown);
			}

			return baseAnimationDuration;
		}

		// Duration of the loop portion of a looping attack
		public AdjustedValue GetAnimationLoopTime(AttackBase instance, GameObject owner)
		{
			// Subtracts the unadjusted pre-hit time from the adjusted hit duration. A looping cast
			// of 3 s with a 1 s pre-hit and no adjustment gives 2 s. A non-looping attack with no
			// adjustment gives 0.
			return GetAnimationHitDuration(instance, owner) - (float)GetBaseAnimationHitTime(instance, owner);
		}

		public AdjustedValue GetRecoveryDuration(AttackBase instance, StatBreakdown breakdown = null)
		{
			// instance must be non-null. It counts as a weapon attack when it has a WeaponOrigin.
			return GetRecoveryDuration(instance, instance.Owner, instance.WeaponOrigin != null, breakdown);
		}

		/// <summary>
		/// The base is the instance's RecoveryTime, or the data's own when there is no instance. If
		/// that is empty, the base becomes the base hit duration times the global recovery
		/// multiplier: 1.2 s with a multiplier of 0.5 gives 0.6 s. The caster's stats then adjust
		/// it. Any result at or below float.Epsilon returns 0.
		/// </summary>
		public AdjustedValue GetRecoveryDuration(AttackBase instance, GameObject owner, bool isWeapon, StatBreakdown breakdown = null)
		{
			CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(owner);

			float duration;
			RecoveryTimeGameData recoveryTime = instance == null ? RecoveryTime : instance.RecoveryTime;

			if (!DataObject.IsNullOrEmpty(recoveryTime))
			{
				duration = recoveryTime.Duration;
			}
			else
			{
				duration = (float)GetBaseAnimationHitDuration(instance, owner) * GlobalGameSettingsGameData.Instance.GlobalRecoveryMultiplier;
			}

			AdjustedValue recoveryDuration = StatBreakdown.SetBaseValue(breakdown, duration);

			if (casterStats != null)
			{
				recoveryDuration = casterStats.AdjustRecoveryTime(recoveryDuration, instance, this, isWeapon, breakdown);
			}

			if (recoveryDuration > float.Epsilon)
			{
				// A positive recovery with a NegateNextRecovery status returns 0 and clears every
				// status of that type. Any call that reaches this point with such a caster
				// consumes those statuses, including the one made when building the tooltip
				// through AddRecoveryTimeString.
				if (casterStats != null && casterStats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.NegateNextRecovery))
				{
					// Clear ALL NegateNextRecovery statuses so that extra instances don't drop through.
					casterStats.StatusEffectManager.ClearStatusEffectsByType(StatusEffectType.NegateNextRecovery);
					return 0f;
				}
				if (recoveryDuration < 0)
				{
					return 0f;
				}
				return recoveryDuration;
			}

			return 0f;
		}

		public AdjustedValue CalculatePenetration(AttackBase attack, GameObject owner, StatusEffectContext context = null, StatBreakdown breakdown = null)
		{
			// Penetration is built in stages, each recorded in the optional breakdown. The stages
			// are: the base rating, the adjustment from the attack's ability origin, the
			// adjustment from its triggering ability, status-effect modifiers, then the flat
			// difficulty and level-scaling bonuses from the owner's CharacterStats.
			AdjustedValue penetration = StatBreakdown.SetBaseValue(breakdown, PenetrationRating);

			if (attack != null)
			{
				if (attack.AbilityOrigin != null)
				{
					penetration = attack.AbilityOrigin.AdjustPenetration(penetration, owner, attack.Empowered, attack.ShapeAdjust, breakdown);
				}
				
				if (attack.TriggeringAbility != null)
				{
					penetration = attack.TriggeringAbility.AdjustPenetration(penetration, owner, attack.Empowered, attack.ShapeAdjust, breakdown);
				}
			}

			if (context == null)
			{
				// With no context given, the owner's StatusEffectManager serves as the
				// status-effect context. If the owner has none, the status-effect stage is
				// skipped.
				context = ComponentUtils.GetComponent<StatusEffectManager>(owner);
			}

			if (context != null)
			{
				penetration = context.CalculateStatValueForAttack(penetration, StatusEffectType.PenetrationRating, attack, this, breakdown);
				// The multiplier scales the base and the additive bonuses are added after it: a base
				// of 5 with +2 from status effects and a 1.5 multiplier gives 9.5, before the flat
				// bonuses.
				penetration.Multiply(context.CalculateStatValueForAttack(StatusEffectType.PenetrationMult, attack, this, breakdown));
			}

			CharacterStats characterStats = ComponentUtils.GetComponent<CharacterStats>(owner);
			// Uses Unity's object truthiness, so an owner without CharacterStats gets no
			// difficulty or level-scaling bonus.
			if (characterStats)
			{
				penetration.Add(StatBreakdown.AddAdditiveBonus(
					breakdown,
					characterStats.DifficultyPenetrationBonus,
					GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)
				));

				penetration.Add(StatBreakdown.AddAdditiveBonus(
					breakdown,
					characterStats.LevelScalingPenetrationBonus,
					GuiStringTable.GetText(3498)
				));
			}

			return penetration;
		}

		/// <summary>
		/// Reports the TreatAsWeapon setting.
		/// </summary>
		public virtual bool IsNormalAttack { get { return TreatAsWeapon;  } }

		/// <summary>
		/// The base attack never allows shape adjustment for any ability. The method is virtual so
		/// derived types can answer differently.
		/// </summary>
		public virtual bool CanShapeAdjust(GenericAbilityGameData abilityData)
		{
			return false;
		}

		/// <summary>
		/// Returns an empty name for every gender.
		/// </summary>
		public string GetName(Gender gender)
		{
			return String.Empty;
		}

		public void GetContextStatusEffectData(List<StatusEffectGameData> buffer)
		{
			// Appends to the caller's buffer without clearing it first, so the caller decides
			// whether entries accumulate.
			buffer.AddRange(StatusEffects);
		}

		protected void AddStringEffect(string target, string effect, bool hostile, StringEffects stringEffects)
		{
			// Records the effect with this attack as its source under the given target key.
			StatBlockUtils.AddStringEffect(target, new StringEffect(effect, this, hostile), stringEffects);
		}

		public string GetString(AttackBase instance, GameObject character, StringEffects stringEffects, StatusEffectContext context, StatBlockUtils.StringKeyColors color)
		{
			GenericAbilityGameData abilityData = null;
			if (instance != null && instance.AbilityOrigin != null) abilityData = instance.AbilityOrigin.GenericAbilityData;
			// The text is treated as weapon text only when the instance has a weapon origin and no
			// ability origin. A null instance means non-weapon text with no ability data.
			return GetString(instance, abilityData, instance != null && instance.WeaponOrigin != null && instance.AbilityOrigin == null, character, stringEffects, context, color);
		}
		
		/// <summary>
		/// Builds the stat-block text in one of two orders. Weapon text goes damage, penetration,
		/// range, one main effect line, hit time, recovery, area, duration, interrupt. Ability text
		/// goes hit time and recovery (skipped for passive abilities), range, area, duration,
		/// interrupt, penetration. Both then add effects into stringEffects, and the final TrimEnd
		/// removes the newline left by the last AppendLine.
		/// </summary>
		public string GetString(AttackBase instance, GenericAbilityGameData abilityData, bool isWeapon, GameObject character, StringEffects stringEffects, StatusEffectContext context, StatBlockUtils.StringKeyColors color)
		{
			StringBuilder stringBuilder = new StringBuilder();
			AttackRangedGameData attackRangedGameData = this as AttackRangedGameData;
			AttackRanged attackRangedInstance = instance as AttackRanged;

			CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(character);

			if (isWeapon)
			{
				if (DoesDamage && AffectsTarget())
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
						GuiStringTable.GetText(428), color, DamageData.GetString(casterStats, context, this, instance)
						));
				}

				var penetrationmessage = GetPenetrationString(instance, character, context, color);
				if (!string.IsNullOrEmpty(penetrationmessage))
				{
					stringBuilder.AppendLine(penetrationmessage);
				}

				string rangeString = GetRangeString(instance, character, abilityData, color);

				string rangedar;
				// With bounces, a multi-hit ranged attack shows a damage multiplier line; any
				// other attack has its bounce range joined to the range text with " + ".
				int maxBounces = GetMaxBounces(instance, false);
				if (maxBounces > 0)
				{
					rangedar = string.Empty;
					// A live ranged instance's IsMultiHit overrides the value in the data.
					if ((attackRangedGameData != null) && ( attackRangedInstance != null ? attackRangedInstance.IsMultiHit : attackRangedGameData.IsMultiHit ))
					{
						// Only add the damage multiplier string if it exists for multi-strike attacks that have additional targets.
						if (attackRangedGameData.BounceData.Multiplier != 1)
						{
							stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
								GuiStringTable.GetText(2407),
								color,
								GuiStringTable.Format(1329, TextUtils.MultiplierAsPercentBonus(attackRangedGameData.BounceData.Multiplier))
								));
						}
					}
					else
					{
						rangedar = GuiStringTable.Format(1626, TextUtils.FormatDistance(BounceData.Range));
					}

					rangeString = TextUtils.Join(" + ", rangeString, rangedar);
				}

				if (!string.IsNullOrEmpty(rangeString))
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(444), color, rangeString));
				}
				
				if (AffectsTarget() && stringEffects != null)
				{  // So that the string effects can be generated for the rest of these.
					AddEffects(instance, GetMainTargetString(instance), character, 1f, stringEffects, TargetType.None, context);
				}
				
				if (AffectsTarget() && stringEffects != null)
				{
					// In the scenario that a target qualifier needs to be the same for display, we remove duplications
					// here to prevent the need for special target qualifiers just for status effect additions like Radius.
					foreach (KeyValuePair<string, List<StringEffect>> effect in stringEffects.Effects)
					{
						if (effect.Value.Count >= 2)
						{
							// Entries are removed from the end down to index 1, so only the first
							// effect stays under each target key.
							for (int i = effect.Value.Count - 1; i > 0; i--)
							{
								StatBlockUtils.RemoveStringEffect(effect.Key, effect.Value[i], stringEffects);
							}
						}
						string stringEffect = UIItemInspectStringEffect.GetEffectsString(casterStats, instance, effect.Value, context);
						// Keeps only the text after the first '|' and drops that segment's first
						// character: "Foe| Burn" becomes "Burn". Glossary link tags are then
						// added. The following step keeps only the first line.
						if (stringEffect.Contains('|'))
						{
							stringEffect = stringEffect.Split('|')[1].Substring(1);
							stringEffect = Glossary.AddUrlTags(stringEffect);
						}
						if (stringEffect.Contains("\n"))
						{
							stringEffect = stringEffect.Substring(0, stringEffect.IndexOf("\n"));
						}
						if (!string.IsNullOrEmpty(stringEffect))
						{
							stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(4455), color, stringEffect));
						}
						// Clearing the key removes the effects used for this summary, and
						// AddEffects fills stringEffects again further down.
						StatBlockUtils.ClearStringEffect(effect.Key, stringEffects);
						break; // only display one effect
					}
				}
				
				int animationHitDurationStringIndex;
				// In this branch isWeapon is true, so the label index resolves to 3059.
				if (isWeapon)
				{
					animationHitDurationStringIndex = 3059;
				}
				else
				{
					animationHitDurationStringIndex = 3058;
				}

				StatBreakdown animationHitBreakdown = new StatBreakdown(StringTableType.Gui, animationHitDurationStringIndex);
				animationHitBreakdown.SetFormatSeconds();
				// Filling the breakdown and its total together lets the line show both the final
				// seconds and how they were reached.
				animationHitBreakdown.Total = GetAnimationHitDuration(instance, character, animationHitBreakdown);

				if (animationHitBreakdown.Total <= 0)
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
					                 	GuiStringTable.GetText(animationHitDurationStringIndex),
					                 	color,
					                 	GuiStringTable.GetText(1507) // N/A
					                 	));
				}
				else
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
					                 	GuiStringTable.GetText(animationHitDurationStringIndex),
					                 	color,
					                 	StatBlockUtils.FormatBase(
					                 		GuiStringTable.Seconds(animationHitBreakdown.Total),
					                 		animationHitBreakdown.GetString(GuiStringTable.Comma(), false),
					                 		StatBlockUtils.GetAdjustedValueLinkProtocol(animationHitBreakdown.BaseValue, animationHitBreakdown.Total))
					                 	));
				}

				AddRecoveryTimeString(stringBuilder, instance, character, isWeapon, color);

				string aoeString = GetAoeString(instance, character, color);
				AttackBaseGameData attack;
				// Each linked attack contributes its own area text, joined with " + ". The
				// enumerator is disposed by using, which runs the finally in GetAdditionalAttacks
				// and clears the reentrancy flag.
				using (IEnumerator<AttackBaseGameData> attackIterator = GetAdditionalAttacks().GetEnumerator())
				{
					while (attackIterator.MoveNext())
					{
						attack = attackIterator.Current;
						string additionalAoeString = attack.GetAoeString(instance, character, color);
						aoeString = TextUtils.Join(" + ", aoeString, additionalAoeString);
					}
				}
				StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui);
				// This bounce count is reused below for the bounce-target effects.
				breakdown.Total = GetMaxBounces(instance, false, breakdown);
				if (attackRangedGameData != null && ( attackRangedInstance != null ? attackRangedInstance.IsMultiHit : attackRangedGameData.IsMultiHit ) && breakdown.Total > 0)
				{
					// Skip appending Max Bounce Count of multi-strike attacks, as Max Hits will be shown.
					if (!string.IsNullOrEmpty(aoeString))
						aoeString += GuiStringTable.Comma();
					aoeString += GuiStringTable.Format(2406, TextUtils.FormatBase(breakdown));
				}
				if (!string.IsNullOrEmpty(aoeString))
				{
					// Attacks that need a hit object are prefixed with which objects qualify: text
					// 1595 when any target is valid, otherwise text 1600 filled with the
					// valid-target description.
					if (RequiresHitObject)
					{
						string scaredstring;
						if (TargetTypeUtils.ValidTargetAny(AffectedTargetType))
						{
							scaredstring = GuiStringTable.GetText(1595);
						}
						else
						{
							scaredstring = GuiStringTable.Format(1600, TargetTypeUtils.GetValidTargetString(AffectedTargetType));
						}
						aoeString = scaredstring + " + " + aoeString;
					}
					stringBuilder.AppendLine(StatBlockUtils.FormatWC(GuiStringTable.GetText(1590), color, aoeString));
				}

				string durationString = GetDurationString(instance, character, color);
				if (!string.IsNullOrEmpty(durationString))
				{
					stringBuilder.AppendLine(durationString);
				}

				if (InterruptsOn != HitType.None)
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2587), color, GuiStringTable.GetHitTypeString(InterruptsOn)));
				}
				if (stringEffects != null)
				{
					if (AffectsTarget())
					{
						AddEffects(instance, GetMainTargetString(instance), character, 1f, stringEffects, TargetType.None, context);
					}
					if (breakdown.Total > 0 && RequiresHitObject)
					{
						// The bounce targets are labelled with the bounce count. Their effects use
						// the bounce damage multiplier, and the target type is forced to NotSelf
						// when bounces always go to enemies.
						FormattableTarget targetstring = new FormattableTarget(GuiStringTable.GetText(1613) + GuiStringTable.Format(1731, GuiStringTable.Format(1278, breakdown.Total)), GuiStringTable.GetText(1608) + GuiStringTable.Format(1731, GuiStringTable.Format(1278, breakdown.Total)));
						AddEffects(instance, targetstring, character, BounceData.Multiplier, stringEffects, BounceData.AlwaysBounceAtEnemies ? TargetType.NotSelf : TargetType.None, context);
					}
					// Called only for their effect on stringEffects; the text they return is
					// discarded. Each receives the matching child of the live instance when there
					// is one.
					if (!DataObject.IsNullOrEmpty(ExtraAttack))
						ExtraAttack.GetString(instance == null ? null : instance.ExtraAttack, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					if (!DataObject.IsNullOrEmpty(AttackOnImpact))
						AttackOnImpact.GetString(instance == null ? null : instance.AttackOnImpact, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					GetAdditionalEffects(instance, stringEffects, character);
				}
			}
			else
			{
				// Hit time and recovery are shown unless the ability data is present and passive.
				// Missing or empty ability data still shows them.
				if (DataObject.IsNullOrEmpty(abilityData) || !abilityData.IsPassive)
				{
					int animationHitDurationStringIndex;
					if (isWeapon)
					{
						animationHitDurationStringIndex = 3059;
					}
					else
					{
						animationHitDurationStringIndex = 3058;
					}

					StatBreakdown animationHitBreakdown = new StatBreakdown(StringTableType.Gui, animationHitDurationStringIndex);
					animationHitBreakdown.SetFormatSeconds();
					animationHitBreakdown.Total = GetAnimationHitDuration(instance, character, animationHitBreakdown);

					if (animationHitBreakdown.Total <= 0)
					{
						stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
											GuiStringTable.GetText(animationHitDurationStringIndex),
											color,
											GuiStringTable.GetText(1507) // N/A
											));
					}
					else
					{
						stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
											GuiStringTable.GetText(animationHitDurationStringIndex),
											color,
											StatBlockUtils.FormatBase(
												GuiStringTable.Seconds(animationHitBreakdown.Total),
												animationHitBreakdown.GetString(GuiStringTable.Comma(), false),
												StatBlockUtils.GetAdjustedValueLinkProtocol(animationHitBreakdown.BaseValue, animationHitBreakdown.Total))
											));
					}

					AddRecoveryTimeString(stringBuilder, instance, character, isWeapon, color);
				}

				string rangeString = GetRangeString(instance, character, abilityData, color);

				string rangedar;
				int maxBounces = GetMaxBounces(instance, false);
				if (maxBounces > 0)
				{
					rangedar = string.Empty;
					if ((attackRangedGameData != null) && ( attackRangedInstance != null ? attackRangedInstance.IsMultiHit : attackRangedGameData.IsMultiHit ))
					{
						// Only add the damage multiplier string if it exists for multi-strike attacks that have additional targets.
						if (attackRangedGameData.BounceData.Multiplier != 1)
						{
							stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
								GuiStringTable.GetText(2407),
								color,
								GuiStringTable.Format(1329, TextUtils.MultiplierAsPercentBonus(attackRangedGameData.BounceData.Multiplier))
								));
						}
					}
					else
					{
						rangedar = GuiStringTable.Format(1626, TextUtils.FormatDistance(BounceData.Range));
					}

					rangeString = TextUtils.Join(" + ", rangeString, rangedar);
				}

				if (!string.IsNullOrEmpty(rangeString))
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(444), color, rangeString));
				}

				string aoeString = GetAoeString(instance, character, color);
				AttackBaseGameData attack;
				using (IEnumerator<AttackBaseGameData> attackIterator = GetAdditionalAttacks().GetEnumerator())
				{
					while (attackIterator.MoveNext())
					{
						attack = attackIterator.Current;
						string additionalAoeString = attack.GetAoeString(instance, character, color);
						aoeString = TextUtils.Join(" + ", aoeString, additionalAoeString);
					}
				}
				StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui);
				breakdown.Total = GetMaxBounces(instance, false, breakdown);
				if (attackRangedGameData != null && ( attackRangedInstance != null ? attackRangedInstance.IsMultiHit : attackRangedGameData.IsMultiHit ) && breakdown.Total > 0)
				{
					// Skip appending Max Bounce Count of multi-strike attacks, as Max Hits will be shown.
					if (!string.IsNullOrEmpty(aoeString))
						aoeString += GuiStringTable.Comma();
					aoeString += GuiStringTable.Format(2406, TextUtils.FormatBase(breakdown));
				}
				if (!string.IsNullOrEmpty(aoeString))
				{
					if (RequiresHitObject)
					{
						string scaredstring;
						if (TargetTypeUtils.ValidTargetAny(AffectedTargetType))
						{
							scaredstring = GuiStringTable.GetText(1595);
						}
						else
						{
							scaredstring = GuiStringTable.Format(1600, TargetTypeUtils.GetValidTargetString(AffectedTargetType));
						}
						aoeString = scaredstring + " + " + aoeString;
					}
					stringBuilder.AppendLine(StatBlockUtils.FormatWC(GuiStringTable.GetText(1590), color, aoeString));
				}

				string durationString = GetDurationString(instance, character, color);
				if (!string.IsNullOrEmpty(durationString))
				{
					stringBuilder.AppendLine(durationString);
				}

				if (InterruptsOn != HitType.None)
				{
					stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2587), color, GuiStringTable.GetHitTypeString(InterruptsOn)));
				}

				// In ability text, penetration comes after the interrupt line rather than near the
				// top.
				var penetrationmessage = GetPenetrationString(instance, character, context, color);
				if (!string.IsNullOrEmpty(penetrationmessage))
				{
					stringBuilder.AppendLine(penetrationmessage);
				}

				if (stringEffects != null)
				{
					if (AffectsTarget())
					{
						AddEffects(instance, GetMainTargetString(instance), character, 1f, stringEffects, TargetType.None, context);
					}
					if (breakdown.Total > 0 && RequiresHitObject)
					{
						FormattableTarget targetstring = new FormattableTarget(GuiStringTable.GetText(1613) + GuiStringTable.Format(1731, GuiStringTable.Format(1278, breakdown.Total)), GuiStringTable.GetText(1608) + GuiStringTable.Format(1731, GuiStringTable.Format(1278, breakdown.Total)));
						AddEffects(instance, targetstring, character, BounceData.Multiplier, stringEffects, BounceData.AlwaysBounceAtEnemies ? TargetType.NotSelf : TargetType.None, context);
					}
					if (!DataObject.IsNullOrEmpty(ExtraAttack))
						ExtraAttack.GetString(instance == null ? null : instance.ExtraAttack, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					if (!DataObject.IsNullOrEmpty(AttackOnImpact))
						AttackOnImpact.GetString(instance == null ? null : instance.AttackOnImpact, character, stringEffects, context, StatBlockUtils.StringKeyColors.Default);
					GetAdditionalEffects(instance, stringEffects, character);
				}
			}
			return stringBuilder.ToString().TrimEnd();
		}

		/// <summary>
		/// Fills a breakdown through GetRecoveryDuration and shows total seconds with the breakdown
		/// details. That call can consume NegateNextRecovery statuses on the character.
		/// </summary>
		protected virtual void AddRecoveryTimeString(StringBuilder stringBuilder, AttackBase instance, GameObject character, bool isWeapon, StatBlockUtils.StringKeyColors color)
		{
			StatBreakdown recoveryTimeBreakdown = new StatBreakdown(StringTableType.Gui, 1542);
			recoveryTimeBreakdown.SetFormatSeconds();
			recoveryTimeBreakdown.Total = GetRecoveryDuration(instance, character, isWeapon, recoveryTimeBreakdown);
			stringBuilder.AppendLine(StatBlockUtils.FormatPropertyWC(
				GuiStringTable.GetText(1542),
				color,
				StatBlockUtils.FormatBase(
					GuiStringTable.Seconds(recoveryTimeBreakdown.Total),
					recoveryTimeBreakdown.GetString(GuiStringTable.Comma(), false),
					StatBlockUtils.GetAdjustedValueLinkProtocol(recoveryTimeBreakdown.BaseValue, recoveryTimeBreakdown.Total))
				));
		}

		protected virtual bool AffectsTarget()
		{
			// The base attack affects its target. When this returns false, GetString omits the
			// damage line and the main-target effects.
			return true;
		}

		/// <summary>
		/// Adds this attack's effects to stringEffects under a target label. An explicit
		/// externalTargets value replaces the caster-adjusted target type. Damage takes priority;
		/// otherwise an attack that is defended against and interrupts gets an interrupt entry.
		/// Status effects are listed next and the push entry last.
		/// </summary>
		public void AddEffects(AttackBase instance, FormattableTarget formatTarget, GameObject character, float bounceDamageMult, StringEffects stringEffects, TargetType externalTargets = TargetType.None, StatusEffectContext context = null)
		{
			CharacterStats casterStats = ComponentUtils.GetComponent<CharacterStats>(character);

			TargetType targetType = (externalTargets == TargetType.None) ? GetAffectedTargetType(character) : externalTargets;
			string target = formatTarget.GetText(targetType);

			// Unlike DoesDamage, this does not consult DoesNotApplyDamage, so damage text can
			// appear for such attacks. It also returns false when DamageData is null instead of
			// throwing.
			bool doesDamage = (DamageData != null && DamageData.DamageType != DamageType.None && DamageData.DoesDamage);

			if (doesDamage)
			{
				AddStringEffect(target, DamageData.GetString(casterStats, context, this, instance, bounceDamageMult), true, stringEffects);
			}
			else if (DefendedBy != DefenseType.None && InterruptsOn != HitType.None)
			{
				AddStringEffect(target, GuiStringTable.GetText(4384), true, stringEffects);
			}

			int altpushString = 1614;
			float pushDistance = PushDistance;
			// A negative push is shown as a positive distance with the alternate text: -2 becomes
			// 2 with string 1901.
			if (pushDistance < 0)
			{
				pushDistance *= -1f;
				altpushString = 1901;
			}
			string pushdistancestring = GuiStringTable.Format(altpushString, TextUtils.FormatDistance(pushDistance));

			string randomizeString = string.Empty;

			if (this.RandomizeStatusEffect)
			{
				randomizeString = GuiStringTable.GetText(4998);
			}

			// The live instance, when present, is the origin used to format the status effects;
			// otherwise this data is.
			StatusEffectTextUtility.ListToStringEffects(new StatusEffectListFormatProvider((StatusEffectFormatMode.Cooldown | StatusEffectFormatMode.Purifies), instance == null ? this : (IStatusEffectOriginLite)instance), StatusEffects, this, formatTarget, randomizeString, targetType, stringEffects);

			if (PushDistance != 0)
			{
				AddStringEffect(target, pushdistancestring, true, stringEffects);
			}
		}

		public IEnumerable<AttackBaseGameData> GetAdditionalAttacks()
		{
			// No filtering: every linked attack, including those carried by status effects.
			return GetAdditionalAttacks(AdditionalAttacksFlags.None);
		}

		public IEnumerable<AttackBaseGameData> GetAdditionalAttacksForTooltip()
		{
			// Only linked attacks flagged AdditionalAttackOnTooltip.
			return GetAdditionalAttacks(AdditionalAttacksFlags.Tooltip);
		}

		/// <summary>
		/// Iterator, so the guard runs on the first MoveNext rather than at the call. The flag
		/// stays set until enumeration ends or the enumerator is disposed, and a nested enumeration
		/// of the same instance yields nothing. For example, if A's AttackOnImpact is B and B's
		/// ExtraAttack is A, HasDamageType on A visits B, B asks for A's attacks, gets none, and
		/// the recursion stops. Enumerators must be disposed (foreach does this), or later calls
		/// yield nothing.
		/// </summary>
		public virtual IEnumerable<AttackBaseGameData> GetAdditionalAttacks(AdditionalAttacksFlags flags)
		{
			if (m_loopedAttack == true)
			{
				yield break;
			}

			m_loopedAttack = true;

			try
			{
				var isTooltip = (flags & AdditionalAttacksFlags.Tooltip) == AdditionalAttacksFlags.Tooltip;

				if (!DataObject.IsNullOrEmpty(AttackOnImpact))
				{
					// In tooltip mode a linked attack is yielded only if it opts in through
					// AdditionalAttackOnTooltip. Otherwise it is always yielded.
					if ((AttackOnImpact.AdditionalAttackOnTooltip == true) ||
						(isTooltip == false))
					{
						yield return AttackOnImpact;
					}
				}

				if (!DataObject.IsNullOrEmpty(ExtraAttack))
				{
					if ((ExtraAttack.AdditionalAttackOnTooltip == true) ||
						(isTooltip == false))
					{
						yield return ExtraAttack;
					}
				}

				// Attacks carried by status effects come last and are left out when
				// ExcludeStatusEffects is set.
				if ((flags & AdditionalAttacksFlags.ExcludeStatusEffects) == 0)
				{
					foreach (StatusEffectGameData statusEffect in StatusEffects)
					{
						if (!DataObject.IsNullOrEmpty(statusEffect.AttackValue))
						{
							if ((statusEffect.AttackValue.AdditionalAttackOnTooltip == true) ||
								(isTooltip == false))
							{
								yield return statusEffect.AttackValue;
							}
						}
					}
				}
			}
			finally
			{
				m_loopedAttack = false;
			}
		}

		/// <summary>
		/// The base attack adds no extra effects.
		/// </summary>
		public virtual void GetAdditionalEffects(AttackBase instance, StringEffects stringEffects, GameObject character)
		{
			// Override me when needed
		}

		protected virtual string GetRangeString(AttackBase instance, GameObject character, GenericAbilityGameData ability, StatBlockUtils.StringKeyColors color)
		{
			// With no ability given, the instance's ability origin is used.
			if (ability == null) ability = instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData;
			// Hides the range for self-forced attacks and for distances of 1 or less: 1 gives no
			// text, 1.5 is shown. Modal and passive abilities also show no range. The distance is
			// computed again below so the breakdown is filled.
			if (!IsRangeUsed || GetTotalAttackDistance(character, instance) <= 1)
			{
				return string.Empty;
			}

			if (ability != null)
			{
				if (ability.IsModal || ability.IsPassive)
				{
					return string.Empty;
				}
			}

			StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui);
			breakdown.SetFormatMeters();
			breakdown.Total = GetTotalAttackDistance(character, instance, breakdown);
			return TextUtils.FormatBase(breakdown);
		}

		/// <summary>
		/// Describes only the bounce area, and only for attacks that need a hit object. A total
		/// above 1 picks the plural text, and bounces that always target enemies use their own
		/// text. For example, 3 enemy bounces use 1602 and 1 uses 1601.
		/// </summary>
		protected virtual string GetAoeString(AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color)
		{
			string aoeString = string.Empty;

			StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui);
			breakdown.Total = GetMaxBounces(instance, false, breakdown);

			if (breakdown.Total > 0 && RequiresHitObject)
			{
				if (BounceData.AlwaysBounceAtEnemies)
				{
					aoeString = GuiStringTable.Format((breakdown.Total > 1 ? 1602 : 1601), TextUtils.FormatBase(breakdown), GuiStringTable.GetText(1598) /* enemies */);
				}
				else
				{
					aoeString = GuiStringTable.Format((breakdown.Total > 1 ? 1608 : 1607), TextUtils.FormatBase(breakdown));
				}
			}

			return aoeString;
		}

		/// <summary>
		/// Self and AnimalCompanion wrap the area text in a phrase chosen by the caster's gender.
		/// Every other forced target returns it unchanged.
		/// </summary>
		public string FormatAoeFromTarget(GameObject caster, string aoe)
		{
			switch (ForcedTarget)
			{
				case AttackForcedTarget.Self:
					return Onyx.StringUtility.Format(GuiStringTable.GetText(1592, CharacterStatsUtility.GetGender(caster)), aoe);
				case AttackForcedTarget.AnimalCompanion:
					return Onyx.StringUtility.Format(GuiStringTable.GetText(2456, CharacterStatsUtility.GetGender(caster)), aoe);
				case AttackForcedTarget.AnimalCompanionMaster:
					return aoe;
				default:
					return aoe;
			}
		}

		public virtual string GetDurationString(AttackBase instance, GameObject character, StatBlockUtils.StringKeyColors color)
		{
			// The base attack reports no duration.
			return string.Empty;
		}

		/// <summary>
		/// Shows this attack's own penetration when it deals non-raw damage, directly or through a
		/// status effect. Otherwise it returns ExtraAttack's penetration text, and only if there is
		/// no ExtraAttack does it try AttackOnImpact, so at most one line is produced.
		/// </summary>
		public virtual string GetPenetrationString(AttackBase instance, GameObject character, StatusEffectContext context, StatBlockUtils.StringKeyColors color)
		{
			if (DoesDamageExceptRaw || HasOffensiveDamageDealingStatusEffectExceptRaw)
			{
				StatBreakdown penetrationBreakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();
				penetrationBreakdown.Total = CalculatePenetration(instance, character, context, penetrationBreakdown);

				return StatBlockUtils.FormatPropertyWC(GuiStringTable.GetText(2585), color, TextUtils.FormatBase(penetrationBreakdown));
			}
			
			if (!DataObject.IsNullOrEmpty(ExtraAttack))
				return ExtraAttack.GetPenetrationString(instance == null ? null : instance.ExtraAttack, character, context, color);

			if (!DataObject.IsNullOrEmpty(AttackOnImpact))
				return AttackOnImpact.GetPenetrationString(instance == null ? null : instance.AttackOnImpact, character, context, color);

			return string.Empty;
		}

		/// <summary>
		/// Self-forced attacks use the ability's own self-target label when ability data is
		/// available. Animal-companion attacks use the companion label, and every other attack uses
		/// the general label.
		/// </summary>
		public virtual FormattableTarget GetMainTargetString(AttackBase instance)
		{

			if (ForcedTarget == AttackForcedTarget.Self)
			{
				GenericAbilityGameData abilityData = instance == null || instance.AbilityOrigin == null ? null : instance.AbilityOrigin.GenericAbilityData;
				return abilityData == null ? StatBlockUtils.TARGET_SELF : abilityData.GetSelfTarget();
			}
			if (ForcedTarget == AttackForcedTarget.AnimalCompanion)
			{
				return StatBlockUtils.TARGET_ANIMALCOMPANION;
			}
			return StatBlockUtils.GENERAL_TARGET;
		}

		protected string GetTargetQualifiers()
		{
			return string.Empty;
		}

		public FormattableTarget GetSelfTarget()
		{
			return StatBlockUtils.TARGET_SELF;
		}

		#region IIcon Members

		public SpriteKey GetSpriteIcon()
		{
			// The default key, meaning this attack data supplies no icon of its own.
			return default(SpriteKey);
		}

		#endregion

	}
}
