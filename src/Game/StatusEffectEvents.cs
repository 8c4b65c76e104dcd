/*
 * Routes status-effect triggers to handlers that apply further effects, counterattack, shield,
 * redirect, convert or reflect damage. The static constructor fills two tables: fixed handlers
 * keyed by the pair of effect type and event type, and dynamic handlers keyed by effect type
 * alone, whose trigger event comes from each effect's EventValue data. FireEvent checks both
 * tables for one effect instance and event, so a type listed in both would run two handlers. Most
 * handlers first skip stacked children unless the data lets them apply effects, then check hit,
 * filter and chance before acting. Handlers on OnPostDamageCalculated edit the shared DamageInfo
 * in place, so code reading it afterwards sees the changed damage.
 */
using System.Collections.Generic;
using Game;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game {
public static class StatusEffectEvents {
	/// <summary>
	/// Handlers whose trigger event is data-driven; looked up by effect type only, and FireEvent
	/// runs one only when the event equals the effect's EventValue.
	/// </summary>
	static Dictionary<StatusEffectType, StatusEffectEvent> s_dynamicEvents = DictionaryHelper.CreateWithEnumKey<StatusEffectType, StatusEffectEvent>();

	/// <summary>
	/// Key pairing effect type and event type for s_events; implementing IEquatable lets Dictionary
	/// compare keys without boxing the struct.
	/// </summary>
	struct StatusEffectEventKey : System.IEquatable<StatusEffectEventKey> {
		public readonly StatusEffectType EffectType;
		public readonly StatusEffectEventType EventType;
		/// <summary>
		/// Computed once in the constructor; the fields it is built from are readonly, so it stays
		/// valid for the key's lifetime.
		/// </summary>
		int m_hashCode;

		public StatusEffectEventKey(StatusEffectType effectType, StatusEffectEventType triggerType) {
			EffectType = effectType;
			EventType = triggerType;
			// Different pairs can share a hash: with enum hashes 16 and 1 the hash is 16+13=29,
			// the same as 3 and 2 (3+26). Equals tells such keys apart.
			m_hashCode = EffectType.GetHashCode() + (EventType.GetHashCode() * 13);
		}

		public override bool Equals(object obj) {
			if (obj is StatusEffectEventKey) {
				var other = (StatusEffectEventKey)obj;
				return this.Equals(other);
			}
			return false;
		}
		public bool Equals(StatusEffectEventKey other) {
			return (other.EffectType == this.EffectType) && (other.EventType == this.EventType);
		}
		public override int GetHashCode() {
			return m_hashCode;
		}
		public static bool operator ==(StatusEffectEventKey a, StatusEffectEventKey b) { return a.Equals(b); }
		public static bool operator !=(StatusEffectEventKey a, StatusEffectEventKey b) { return !a.Equals(b); }
	}

	static Dictionary<StatusEffectEventKey, StatusEffectEvent> s_events = new Dictionary<StatusEffectEventKey, StatusEffectEvent>();

	public delegate void StatusEffectEvent(StatusEffectInstance statusEffect, DamageInfo damageInfo);

	/// <summary>
	/// Runs once before the class is first used; several types share one handler, which then
	/// branches on StatusEffectType itself.
	/// </summary>
	static StatusEffectEvents() {
		RegisterDynamic(StatusEffectType.ApplyStatusEffectOnEvent, OnEventApplyStatusEffects);
		RegisterDynamic(StatusEffectType.ApplyStatusEffectOnEventWithChance, OnEventApplyStatusEffects);
		RegisterDynamic(StatusEffectType.ApplyStatusEffectToEnemyOnEvent, OnEventApplyStatusEffects);
		RegisterDynamic(StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance, OnEventApplyStatusEffects);
		RegisterDynamic(StatusEffectType.WillApplyStatusEffectWithParentValueOnEvent, OnEventApplyStatusEffectWithParentValue);
		RegisterDynamic(StatusEffectType.AttackEnemyOnEvent, OnEventRetaliate);
		RegisterDynamic(StatusEffectType.AttackEnemyOnEventWithChance, OnEventRetaliate);
		RegisterDynamic(StatusEffectType.AttackTargetOnEvent, OnEventAttackTarget);

		// The four damage-based variants share one handler, which picks the side that receives the
		// effects from the type.
		Register(StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved, StatusEffectEventType.OnDamaged, OnDamageApplyStatusEffectsByDamage);
		Register(StatusEffectType.ApplyStatusEffectToSelfByDamageDealt, StatusEffectEventType.OnDealsDamage, OnDamageApplyStatusEffectsByDamage);
		Register(StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved, StatusEffectEventType.OnDamaged, OnDamageApplyStatusEffectsByDamage);
		Register(StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt, StatusEffectEventType.OnDealsDamage, OnDamageApplyStatusEffectsByDamage);
		Register(StatusEffectType.ApplyStatusEffectToSelfByDamageTypeReceived, StatusEffectEventType.OnDamaged, OnDamageApplyStatusEffectsByDamageType);
		// Runs after damage is calculated, so the handler works on FinalAdjustedDamage already
		// computed.
		Register(StatusEffectType.DamageShield, StatusEffectEventType.OnPostDamageCalculated, OnBeforeDamageCalculatedDamageShield);
		Register(StatusEffectType.TransferDamageReceivedToOwner, StatusEffectEventType.OnPostDamageCalculated, OnTransferDamageToOwner);
		Register(StatusEffectType.ConvertDamageToHealing, StatusEffectEventType.OnPostDamageCalculated, OnConvertDamageToHealing);
		Register(StatusEffectType.AttackReflectChance, StatusEffectEventType.OnPostIncomingAttackRoll, OnAttackReflect);
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so each effect type may be registered here at most
	/// once.
	/// </summary>
	static void RegisterDynamic(StatusEffectType effectType, StatusEffectEvent eventCode) {
		s_dynamicEvents.Add(effectType, eventCode);
	}

	/// <summary>
	/// Likewise throws if the same effect and event pair is registered twice.
	/// </summary>
	static void Register(StatusEffectType effectType, StatusEffectEventType eventType, StatusEffectEvent eventCode) {
		s_events.Add(new StatusEffectEventKey(effectType, eventType), eventCode);
	}

	/// <summary>
	/// The fixed table is tried first, then the dynamic table; the out variable is reused for both
	/// delegate lookups.
	/// </summary>
	public static void FireEvent(StatusEffectInstance statusEffect, StatusEffectEventType triggerEvent, DamageInfo damageInfo) {
		StatusEffectEvent statusEffectType;
		if (s_events.TryGetValue(new StatusEffectEventKey(statusEffect.GameData.StatusEffectType, triggerEvent), out statusEffectType)) {
			statusEffectType(statusEffect, damageInfo);
		}
		if ((statusEffect.GameData.EventValue == triggerEvent) && s_dynamicEvents.TryGetValue(statusEffect.GameData.StatusEffectType, out statusEffectType)) {
			statusEffectType(statusEffect, damageInfo);
		}
	}

	/// <summary>
	/// When IsEventEnemyTarget holds for the EventValue, the attacker is self and the one hit is
	/// the enemy; otherwise the one hit is self and the attacker the enemy. With no DamageInfo,
	/// enemy is null and self is the effect's own target object.
	/// </summary>
	static void GetTargetsForEvent(DamageInfo damageInfo, StatusEffectInstance statusEffect, out GameObject self, out GameObject enemy) {
		if (StatusEffectUtility.IsEventEnemyTarget(statusEffect.GameData.EventValue)) {
			enemy = (damageInfo == null) ? null : damageInfo.Target;
			self = (damageInfo == null) ? statusEffect.Target.GetStatusEffectTargetGameObject() : damageInfo.Attacker;
		} else {
			enemy = (damageInfo == null) ? null : damageInfo.Attacker;
			self = (damageInfo == null) ? statusEffect.Target.GetStatusEffectTargetGameObject() : damageInfo.Target;
		}
	}

	/// <summary>
	/// Serves the four apply-on-event types; the WithChance ones roll first, and the ToEnemy ones
	/// send the effects to the enemy side instead of self.
	/// </summary>
	static void OnEventApplyStatusEffects(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if (!MatchesFilter(statusEffect, damageInfo)) {
			return;
		}

		if ((statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectOnEventWithChance) || (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance)) {
			float randomValue = OEIRandom.FloatValue();
			float chance = (float)statusEffect.CalculateValue();
			// The effect goes on only when the roll is below the computed chance: with chance 0.3,
			// a roll of 0.25 passes and 0.3 fails.
			if (randomValue >= chance) {
				return;
			}
		}

		GameObject self;
		GameObject target;
		GetTargetsForEvent(damageInfo, statusEffect, out self, out target);

		StatusEffectManager statusEffectManager;
		if ((statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEvent) || (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyOnEventWithChance)) {
			statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(target);
		} else {
			statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(self);
		}
		// Without a StatusEffectManager on the chosen object nothing is added.
		if (statusEffectManager != null) {
			for (int i = 0; i < statusEffect.GameData.StatusEffectsValue.Count; ++i) {
				// Each listed effect is added with this effect as origin and carries its Empowered
				// and ShapeAdjust values.
				statusEffectManager.AddNewEffect(statusEffect.GameData.StatusEffectsValue[i], statusEffect, statusEffect.Empowered, statusEffect.ShapeAdjust);
			}
		}
	}

	/// <summary>
	/// Counterattacks the enemy side, but only for a hostile attack with a known attacker; a null
	/// DamageInfo also ends here.
	/// </summary>
	static void OnEventRetaliate(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if (!MatchesFilter(statusEffect, damageInfo)) {
			return;
		}

		if ((damageInfo == null) || (damageInfo.Attacker == null) || (!damageInfo.AttackIsHostile)) {
			return;
		}

		if(statusEffect.GameData.StatusEffectType == StatusEffectType.AttackEnemyOnEventWithChance) {
			float randomValue = OEIRandom.FloatValue();
			float chance = (float)statusEffect.CalculateValue();
			if (randomValue >= chance) {
				return;
			}
		}

		GameObject self;
		GameObject target;
		GetTargetsForEvent(damageInfo, statusEffect, out self, out target);
		// target is the enemy side from GetTargetsForEvent, which for a received hit is the
		// attacker.
		statusEffect.PerformAttack(target);
	}

	/// <summary>
	/// Attacks the effect's own target object, with no chance roll and no hostility check.
	/// </summary>
	static void OnEventAttackTarget(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if (!MatchesFilter(statusEffect, damageInfo)) {
			return;
		}

		statusEffect.PerformAttack(statusEffect.Target.GetStatusEffectTargetGameObject());
	}

	/// <summary>
	/// Scales the applied effects by how much matching damage the hit did; misses, zero final
	/// damage and a null DamageInfo are ignored.
	/// </summary>
	static void OnDamageApplyStatusEffectsByDamage(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if ((damageInfo == null) || (damageInfo.HitType == HitType.Miss) || (damageInfo.FinalAdjustedDamage == 0.0f))
			return;

		if (StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData)) {
			float damageAmount = 0.0f;
			if (StatusEffectUtility.IsStatusEffectDamageType(statusEffect, damageInfo.DamageType)) {
				damageAmount = damageInfo.ArmorAdjustedDamage;
			}

			// ProcDamage is indexed by DamageType value; each nonzero entry of a matching type
			// adds to the total. Example: main type matches with 20 armor-adjusted damage and a
			// matching proc entry holds 5, giving 25; with CalculateValue 0.5 each effect gets a
			// value override of 12.5.
			for (var i = 0; i < damageInfo.ProcDamage.Length; ++i) {
				if (damageInfo.ProcDamage[i] != 0.0f) {
					if (StatusEffectUtility.IsStatusEffectDamageType(statusEffect, (DamageType)i)) {
						damageAmount += damageInfo.ProcDamage[i];
					}
				}
			}

			// Can be 0 if damage types don't match.
			if (damageAmount == 0.0f)
				return;

			StatusEffectManager statusEffectManager = null;
			// DamageDealt-to-enemy and DamageReceived-to-self both land on the one hit; the other
			// two land on the attacker. Any other type leaves the manager null and adds nothing.
			if ((statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyByDamageDealt) || (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToSelfByDamageRecieved)) {
				statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Target);
			} else if ((statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToSelfByDamageDealt) || (statusEffect.GameData.StatusEffectType == StatusEffectType.ApplyStatusEffectToEnemyByDamageRecieved)) {
				statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Attacker);
			}
			if (statusEffectManager != null) {
				for (int i = 0; i < statusEffect.GameData.StatusEffectsValue.Count; ++i) {
					statusEffectManager.AddNewEffectWithValueOverride(statusEffect.GameData.StatusEffectsValue[i], statusEffect, damageAmount * (float)statusEffect.CalculateValue(), statusEffect.Empowered, statusEffect.ShapeAdjust);
				}
			}
		}
	}

	/// <summary>
	/// Applies each listed effect to this effect's own target with CalculateValue as the value
	/// override, unscaled by damage and with no chance roll.
	/// </summary>
	static void OnEventApplyStatusEffectWithParentValue(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if (!MatchesFilter(statusEffect, damageInfo)) {
			return;
		}

		var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(statusEffect.Target.GetStatusEffectTargetGameObject());
		for (int i = 0; i < statusEffect.GameData.StatusEffectsValue.Count; ++i) {
			statusEffectManager.AddNewEffectWithValueOverride(statusEffect.GameData.StatusEffectsValue[i], statusEffect, (float)statusEffect.CalculateValue(), statusEffect.Empowered, statusEffect.ShapeAdjust);
		}
	}

	/// <summary>
	/// Applies each listed effect to the one hit, overriding its damage type with the incoming
	/// hit's DamageType.
	/// </summary>
	static void OnDamageApplyStatusEffectsByDamageType(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if ((damageInfo == null) || (damageInfo.HitType == HitType.Miss) || (damageInfo.FinalAdjustedDamage == 0.0f))
			return;

		if (StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData)) {
			var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(damageInfo.Target);
			if (statusEffectManager != null) {
				for (int i = 0; i < statusEffect.GameData.StatusEffectsValue.Count; ++i) {
					statusEffectManager.AddNewEffectWithDamageTypeOverride(statusEffect.GameData.StatusEffectsValue[i], statusEffect, damageInfo.DamageType, statusEffect.Empowered, statusEffect.ShapeAdjust);
				}
			}
		}
	}

	/// <summary>
	/// Absorbs damage of matching type and attack filter. With shield 30, a hit of 20 is fully
	/// absorbed and the shield stays; a hit of 45 passes 15 through and the effect is removed.
	/// </summary>
	static void OnBeforeDamageCalculatedDamageShield(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		// The gate uses DamageAmount, while the absorbing below works on FinalAdjustedDamage.
		if ((damageInfo == null) || (damageInfo.HitType == HitType.Miss) || (damageInfo.DamageAmount <= 0.0f))
			return;

		if (StatusEffectUtility.IsStatusEffectDamageType(statusEffect, damageInfo.DamageType) && StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData)) {
			var shieldValue = (float)statusEffect.CalculateValue();
			float damage = damageInfo.FinalAdjustedDamage;
			if (damage < shieldValue) {
				// This branch reports the damage taken in full; the other branch reports the
				// shield value.
				Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(1330), IDisplayNameUtilities.GetName(statusEffect), damage.ToString("#0")), statusEffect.Target.GetStatusEffectTargetGameObject(), Color.white, new Console.BatchedAttackData(damageInfo));
				damageInfo.FinalAdjustedDamage = 0.0f;
				damageInfo.AttackAbsorbed = true;
			} else {
				Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(1331), IDisplayNameUtilities.GetName(statusEffect), shieldValue.ToString("#0")), statusEffect.Target.GetStatusEffectTargetGameObject(), Color.white, new Console.BatchedAttackData(damageInfo));
				damageInfo.FinalAdjustedDamage -= shieldValue;
				statusEffect.Remove();
			}
			// The full pre-shield damage is added in both branches; shieldValue itself is
			// recomputed through CalculateValue on every hit.
			statusEffect.GeneralTracker += damage;
		}
	}

	/// <summary>
	/// Moves part of the final damage to the effect's origin owner; if the owner is missing,
	/// unconscious or dead the target keeps all of it.
	/// </summary>
	static void OnTransferDamageToOwner(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if ((damageInfo == null) || (damageInfo.HitType == HitType.Miss) || (damageInfo.FinalAdjustedDamage <= 0.0f))
			return;

		var ownerGameObject = statusEffect.GetStatusEffectOriginGameObjectOwner();
		if (ownerGameObject != null) {
			var health = ownerGameObject.GetComponent<Health>();
			if ((health != null) && (!health.IsUnconscious) && (!health.IsDead)) {
				var percent = (float)statusEffect.CalculateValue();
				// Percent is the share sent to the owner: with 0.25, 100 damage sends 25 to the
				// owner and leaves 75 on the target.
				var newDamage = damageInfo.FinalAdjustedDamage * percent;

				// Both damage figures are scaled by the same factor so they stay in step.
				damageInfo.FinalAdjustedDamage *= (1.0f - percent);
				damageInfo.ArmorAdjustedDamage *= (1.0f - percent);
				// The owner takes the share as the effect's own DamageTypeValue, with the effect
				// as source, not as the original hit's type.
				health.DoDamage(newDamage, statusEffect.GameData.DamageTypeValue, statusEffect);
			}
		}
	}

	/// <summary>
	/// Replaces matching final damage with a negative amount: with multiplier 0.5, 40 damage
	/// becomes -20, and the message shows 20.
	/// </summary>
	static void OnConvertDamageToHealing(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if ((damageInfo == null) || (damageInfo.HitType == HitType.Miss) || (damageInfo.FinalAdjustedDamage <= 0.0f))
			return;

		if (StatusEffectUtility.IsStatusEffectDamageType(statusEffect, damageInfo.DamageType) && StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect, damageInfo.Attack, damageInfo.AttackData)) {
			var multiplier = (float)statusEffect.CalculateValue();
			var newDamage = -damageInfo.FinalAdjustedDamage * multiplier;
			damageInfo.FinalAdjustedDamage = newDamage;
			Console.AddBatchedMessage(Console.Format(GuiStringTable.GetTextWithLinks(3362), IDisplayNameUtilities.GetName(statusEffect), (-newDamage).ToString("#0")), statusEffect.Target.GetStatusEffectTargetGameObject(), Color.white, new Console.BatchedAttackData(damageInfo));
		}
	}

	/// <summary>
	/// Reflects an attack that needs a hit object, at most until GeneralTracker reaches the
	/// extra-value cap; a cap of 0 means no cap.
	/// </summary>
	static void OnAttackReflect(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if ((statusEffect.StackedParent != null) && (!statusEffect.GameData.StackedChildrenApplyEffects)) {
			return;
		}
		if ((damageInfo == null) || (damageInfo.Attack == null) || (!damageInfo.Attack.AttackData.RequiresHitObject))
			return;

		// The clone made below is flagged ReflectedAttack, so this check stops it being reflected
		// back again; self-targeted attacks are skipped too.
		if ((damageInfo.Attack.ReflectedAttack) || (damageInfo.Attacker == damageInfo.Target))
			return;

		if (!MatchesFilter(statusEffect, damageInfo)) {
			return;
		}

		var randomValue = OEIRandom.FloatValue();
		var chance = (float)statusEffect.CalculateValue();
		if (randomValue >= chance) {
			return;
		}

		var maxReducedAmount = statusEffect.CalculateExtraValue();
		if ((maxReducedAmount != 0.0f) && (statusEffect.GeneralTracker >= maxReducedAmount)) {
			return;
		}

		// The original hit is turned into a reflected miss with its effects negated, and the
		// hit-type multiplier is reapplied to match.
		damageInfo.IsMiss = true;
		damageInfo.NegateEffects = true;
		damageInfo.IsReflected = true;
		damageInfo.ApplyHitTypeDamageMultiplier(null);
		var newAttack = damageInfo.Attack.Clone();
		newAttack.ReflectedAttack = true;
		newAttack.ReflectedOwner = statusEffect.Target.GetStatusEffectTargetGameObject();
		// The copy resolves at once against the original attacker, owned by the reflecting target.
		newAttack.ResolveImmediately(damageInfo.Attacker);

		var powerLevel = damageInfo.Attack.GetOwnerRelatedPowerLevel();
		// Each reflection adds the attack's owner power level; with a cap of 10 and power 4 per
		// attack, the third reflection brings the tracker to 12 and removes the effect.
		statusEffect.GeneralTracker += powerLevel;
		if ((maxReducedAmount != 0.0f) && (statusEffect.GeneralTracker >= maxReducedAmount)) {
			statusEffect.Remove();
		}
	}

	/// <summary>
	/// A null DamageInfo counts as a match, so events without damage are never filtered out.
	/// </summary>
	public static bool MatchesFilter(StatusEffectInstance statusEffect, DamageInfo damageInfo) {
		if (damageInfo == null)
			return true;

		if (damageInfo.Attack == null) {
			var effectFlags = StatusEffectManager.GetStatusEffectTypeParameterFlags(statusEffect.StatusEffectType);
			// With no attack to test, a type that uses an attack filter fails if that filter is
			// set; otherwise only the target filter on attacker and target decides.
			if ((effectFlags & StatusEffectDataType.UsesAttackFilter) != 0) {
				if (!statusEffect.GameData.AttackFilter.IsEmpty) {
					return false;
				}
			}
			return StatusEffectUtility.DoesStatusEffectTargetFilterMatch(statusEffect.GameData, damageInfo.Attacker, damageInfo.Target);
		}

		StatusEffectQueryParams queryParams = new StatusEffectQueryParams {
			FilterAttack = damageInfo.Attack,
			FilterAttackData = damageInfo.AttackData,
			HitType = damageInfo.HitType,
		};

		// A result of 0 from Match is treated as a match.
		return (queryParams.Match(statusEffect) == 0);
	}
}
}
