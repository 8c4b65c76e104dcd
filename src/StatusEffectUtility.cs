/*
 * Combines status effects into stat values, decides whether an effect's attack and target filters
 * match an attack, and offers small predicates and type mappings over status effect data.
 * CalculateValueForStat walks a list of effect instances. It applies stacking effects at once and
 * keeps only the strongest non-stacking bonus and penalty, reporting each effect to a
 * StatBreakdown as active, suspended, suppressed or failed through CalculateValueForStatusEffect
 * and AddInactiveEffectToBreakdown. The attack filter checks read the attack under test from the
 * static fields FilterAttack and FilterAttackData, which the wrappers taking an attack set before
 * each check and clear after it. Predicate getters cache one delegate per key in static
 * dictionaries, and the marked-prey check reuses one static scratch list.
 */
using Game;
using Game.GameData;
using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;


public static class StatusEffectUtility
{
    /// <summary>
    /// Runs the full calculation with a default query, so only effects whose query match comes back
    /// as zero are treated as applicable.
    /// </summary>
    public static AdjustedValue CalculateValueForStat(AdjustedValue statValue,
                                                      StatusEffectType stat,
                                                      List<StatusEffectInstance> statusEffectList,
                                                      StatBreakdown breakdown = null)
    {
        return StatusEffectUtility.CalculateValueForStat(statValue, stat, statusEffectList, default(StatusEffectQueryParams), breakdown);
    }

    public static AdjustedValue CalculateValueForStat(AdjustedValue statValue,
                                                      StatusEffectType stat,
                                                      List<StatusEffectInstance> statusEffectList,
                                                      StatusEffectQueryParams queryParams,
                                                      StatBreakdown breakdown = null)
    {
        // The neutral value for the stat's operator: 0 for additive stats and 1 for multiplicative
        // ones. It splits non-stacking effects into bonuses above it and penalties below it.
        float defaultValue = StatusEffectUtility.GetStatusEffectDefaultValue(stat);
        // Each holder remembers the single non-stacking effect that will win, with its value. A
        // null StatusEffect means no candidate has been seen yet.
        StackingStatusEffectData strongestBonus;
        StackingStatusEffectData strongestPenalty;
        strongestBonus = default(StackingStatusEffectData);
        strongestPenalty = default(StackingStatusEffectData);

        foreach (StatusEffectInstance statusEffectInstance in statusEffectList)
        {
            // Effects for other stats are skipped entirely and never reach the breakdown.
            if (statusEffectInstance.GameData.StatusEffectType == stat)
            {
                // The value is computed before the applied check, so suspended effects still show
                // their value in the breakdown.
                float value = (float)statusEffectInstance.CalculateValue(null);

                // An effect that is present but not applied changes nothing and is only listed as
                // suspended.
                if (!statusEffectInstance.IsApplied)
                {
                    StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, value, breakdown, StatBreakdown.BonusState.SuspendedByEffect);
                }
                else
                {
                    // Match returns flags naming the query parameters that failed, and zero means
                    // every parameter matched. A result with only other flags set and no
                    // UsesAttackFilter adds nothing, not even a breakdown entry.
                    var match = queryParams.Match(statusEffectInstance);
                    if (match == 0)
                    {
                        // Stacking effects are applied in list order as they are met. Non-stacking
                        // ones are only collected here and applied after the loop.
                        if (statusEffectInstance.ShouldStack)
                        {
                            statValue = StatusEffectUtility.CalculateValueForStatusEffect(statValue, statusEffectInstance, value, breakdown);
                        }
                        else if (value > defaultValue)
                        {
                            // A strict comparison, so on a tie the effect seen first keeps the
                            // slot and the later one is suppressed.
                            if (strongestBonus.StatusEffect == null || value > strongestBonus.Value)
                            {
                                // The displaced winner is moved into the breakdown as suppressed,
                                // with its value computed again rather than taken from the holder.
                                if (strongestBonus.StatusEffect != null)
                                {
                                    float adjustedValue = (float)strongestBonus.StatusEffect.CalculateValue(null);
                                    StatusEffectUtility.AddInactiveEffectToBreakdown(strongestBonus.StatusEffect, adjustedValue, breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
                                }
                                strongestBonus.StatusEffect = statusEffectInstance;
                                strongestBonus.Value = value;
                            }
                            else
                            {
                                StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, value, breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
                            }
                        }
                        else if (value < defaultValue)
                        {
                            // Mirrors the bonus case. A lower value is a stronger penalty, so the
                            // smallest value below the default wins, and ties keep the earlier
                            // effect.
                            if (strongestPenalty.StatusEffect == null || value < strongestPenalty.Value)
                            {
                                if (strongestPenalty.StatusEffect != null)
                                {
                                    float adjustedValue = (float)strongestPenalty.StatusEffect.CalculateValue(null);
                                    StatusEffectUtility.AddInactiveEffectToBreakdown(strongestPenalty.StatusEffect, adjustedValue, breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
                                }
                                strongestPenalty.StatusEffect = statusEffectInstance;
                                strongestPenalty.Value = value;
                            }
                            else
                            {
                                StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, value, breakdown, StatBreakdown.BonusState.SuppressedByStackingRules);
                            }
                        }
                    }
                    else if ((match & StatusEffectDataType.UsesAttackFilter) != 0)
                    {
                        // A failed effect whose filter source is ParentEquippable is skipped, so
                        // it appears nowhere in the breakdown.
                        if (statusEffectInstance.GameData.AttackFilter.Source == AttackOriginCategory.ParentEquippable)
                        {
                            continue;
                        }
                        StatusEffectUtility.AddInactiveEffectToBreakdown(statusEffectInstance, value, breakdown, StatBreakdown.BonusState.ConditionalFailed);
                    }
                }
            }
        }

        // The winning bonus is applied after all stacking effects and before the winning penalty.
        if (strongestBonus.StatusEffect != null)
        {
            statValue = StatusEffectUtility.CalculateValueForStatusEffect(statValue, strongestBonus.StatusEffect, strongestBonus.Value, breakdown);
        }

        if (strongestPenalty.StatusEffect != null)
        {
            statValue = StatusEffectUtility.CalculateValueForStatusEffect(statValue, strongestPenalty.StatusEffect, strongestPenalty.Value, breakdown);
        }

        return statValue;
    }

    /// <summary>
    /// Applies one effect's value to the stat using the operator registered for the effect's type,
    /// and records it as active. The value handed to Add or Multiply is whatever the breakdown
    /// helper returns, so the helper sits in the data path even when no breakdown is given.
    /// Operator types other than the three handled leave the stat unchanged.
    /// </summary>
    public static AdjustedValue CalculateValueForStatusEffect(AdjustedValue statValue,
                                                              StatusEffectInstance instance,
                                                              float adjustedValue,
                                                              StatBreakdown breakdown = null)
    {
        StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(instance.StatusEffectType).OperatorType;
        if (operatorType == StatusEffectStatModOperatorType.Add)
        {
            statValue.Add(StatBreakdown.AddAdditiveBonus(breakdown, adjustedValue, instance, StatBreakdown.BonusState.Active));
        }
        else if (operatorType == StatusEffectStatModOperatorType.Multiply)
        {
            statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, adjustedValue, instance, StatBreakdown.BonusState.Active));
        }
        else if (operatorType == StatusEffectStatModOperatorType.MultiplySquareRoot)
        {
            // The square root is taken before multiplying, so a value of 2.25 multiplies the stat
            // by 1.5, and 4 by 2.
            statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, Mathf.Sqrt(adjustedValue), instance, StatBreakdown.BonusState.Active));
        }

        return statValue;
    }

    /// <summary>
    /// Records an effect that does not change the stat, with the same operator handling as
    /// CalculateValueForStatusEffect, so a suppressed square-root effect is listed with its root.
    /// The helpers' return values are dropped here.
    /// </summary>
    public static void AddInactiveEffectToBreakdown(StatusEffectInstance instance, float adjustedValue, StatBreakdown breakdown, StatBreakdown.BonusState bonusState)
    {
        StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(instance.StatusEffectType).OperatorType;
        if (operatorType == StatusEffectStatModOperatorType.Add)
        {
            StatBreakdown.AddAdditiveBonus(breakdown, adjustedValue, instance, bonusState);
        }
        else if (operatorType == StatusEffectStatModOperatorType.Multiply)
        {
            StatBreakdown.AddMultiplicativeBonus(breakdown, adjustedValue, instance, bonusState);
        }
        else if (operatorType == StatusEffectStatModOperatorType.MultiplySquareRoot)
        {
            StatBreakdown.AddMultiplicativeBonus(breakdown, Mathf.Sqrt(adjustedValue), instance, bonusState);
        }
    }

    /// <summary>
    /// Data-level variant with a default query. It works on effect definitions rather than live
    /// instances and takes an origin for value calculation.
    /// </summary>
    public static AdjustedValue CalculateValueForStat(IStatusEffectOrigin origin,
                                                      AdjustedValue statValue,
                                                      StatusEffectType stat,
                                                      List<StatusEffectGameData> statusEffectList,
                                                      IDisplayName effectOwner,
                                                      StatBreakdown breakdown = null)
    {
        return StatusEffectUtility.CalculateValueForStat(origin, statValue, stat, statusEffectList, default(StatusEffectQueryParams), effectOwner, breakdown);
    }

    /// <summary>
    /// Applies every matching definition with no stacking rules, so two definitions of the same
    /// stat both count. Each is listed under effectOwner rather than under an effect instance, and
    /// no inactive entries are written.
    /// </summary>
    public static AdjustedValue CalculateValueForStat(IStatusEffectOrigin origin,
                                                      AdjustedValue statValue,
                                                      StatusEffectType stat,
                                                      List<StatusEffectGameData> statusEffectList,
                                                      StatusEffectQueryParams queryParams,
                                                      IDisplayName effectOwner,
                                                      StatBreakdown breakdown = null)
    {
        // The operator is looked up once from the stat itself, since every definition that passes
        // the type check has that same type.
        StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(stat).OperatorType;
        foreach (StatusEffectGameData statusEffectGameData in statusEffectList)
        {
            // Here Match returns a bool and takes the origin, unlike the instance query, which
            // returns failure flags.
            if (statusEffectGameData.StatusEffectType == stat && queryParams.Match(statusEffectGameData, origin))
            {
                float value = (float)statusEffectGameData.CalculateValue(origin, null, false, 1f, null);
                if (operatorType == StatusEffectStatModOperatorType.Add)
                {
                    statValue.Add(StatBreakdown.AddAdditiveBonus(breakdown, value, effectOwner));
                }
                else if (operatorType == StatusEffectStatModOperatorType.Multiply)
                {
                    statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, value, effectOwner));
                }
                else if (operatorType == StatusEffectStatModOperatorType.MultiplySquareRoot)
                {
                    statValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, Mathf.Sqrt(value), effectOwner));
                }
            }
        }

        return statValue;
    }

    /// <summary>
    /// Reports whether any applied effect of the stat exists, using a default query.
    /// </summary>
    public static bool HasStatusEffect(StatusEffectType stat, List<StatusEffectInstance> statusEffectList)
    {
        return StatusEffectUtility.HasStatusEffect(stat, statusEffectList, default(StatusEffectQueryParams));
    }

    /// <summary>
    /// Stops at the first effect that is applied, of the stat's type, and matches every query
    /// parameter. An empty list returns false.
    /// </summary>
    public static bool HasStatusEffect(StatusEffectType stat, List<StatusEffectInstance> statusEffectList, StatusEffectQueryParams queryParams)
    {
        int count = statusEffectList.Count;
        for (int i = 0; i < count; i++)
        {
            StatusEffectInstance statusEffectInstance = statusEffectList[i];
            if (statusEffectInstance.IsApplied && statusEffectInstance.GameData.StatusEffectType == stat && queryParams.Match(statusEffectInstance) == StatusEffectDataType.None)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Definition variant. There is no applied state to test, and Match receives a null origin.
    /// </summary>
    public static bool HasStatusEffect(StatusEffectType stat, List<StatusEffectGameData> statusEffectList, StatusEffectQueryParams queryParams)
    {
        int count = statusEffectList.Count;
        for (int i = 0; i < count; i++)
        {
            StatusEffectGameData effectData = statusEffectList[i];
            if (effectData.StatusEffectType == stat && queryParams.Match(effectData, null))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when the effect uses its status-effect list as children and some entry of the list
    /// has game data among those children. An empty list gives false.
    /// </summary>
    public static bool HasChildEffect(IStatusEffectDisplayCommon effect, List<IStatusEffectDisplayCommon> list)
    {
        if (effect.GameData.UseStatusEffectValueAs != StatusEffectChildUsageType.Child)
        {
            return false;
        }

        foreach (IStatusEffectDisplayCommon statusEffectDisplayCommon in list)
        {
            if (effect.GameData.StatusEffectsValue.Contains(statusEffectDisplayCommon.GameData))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Additive stats start from 0 and every other operator from 1, so adding 0 or multiplying by 1
    /// leaves a stat as it was.
    /// </summary>
    public static float GetStatusEffectDefaultValue(StatusEffectType effectType)
    {
        StatusEffectStatModOperatorType operatorType = StatusEffectManager.GetTypeData(effectType).OperatorType;
        return (operatorType == StatusEffectStatModOperatorType.Add) ? 0f : 1f;
    }

    /// <summary>
    /// Lists the attack and damage events for which this returns true. Every other event type
    /// returns false.
    /// </summary>
    public static bool IsEventEnemyTarget(StatusEffectEventType eventType)
    {
        return eventType == StatusEffectEventType.OnLaunchesAttack
            || eventType == StatusEffectEventType.OnActivateAttack
            || eventType == StatusEffectEventType.OnBeforeAttackRollCalculated
            || eventType == StatusEffectEventType.OnScoringGrazeHitOrCriticalHit
            || eventType == StatusEffectEventType.OnScoringHitOrCriticalHit
            || eventType == StatusEffectEventType.OnScoringCriticalHit
            || eventType == StatusEffectEventType.OnDealsDamage
            || eventType == StatusEffectEventType.OnScoringKill
            || eventType == StatusEffectEventType.OnPrimaryAttackHit
            || eventType == StatusEffectEventType.OnSecondaryAttackHit
            || eventType == StatusEffectEventType.OnPrimaryAttackCrit
            || eventType == StatusEffectEventType.OnSecondaryAttackCrit
            || eventType == StatusEffectEventType.OnSuccessfulInterrupt;
    }

    /// <summary>
    /// IsStatusEffectHostile and IsStatusEffectBeneficial are exact opposites over the IsHostile
    /// flag.
    /// </summary>
    public static bool IsStatusEffectHostile(StatusEffectInstance statusEffect)
    {
        return statusEffect.GameData.IsHostile;
    }

    public static bool IsStatusEffectBeneficial(StatusEffectInstance statusEffect)
    {
        return !statusEffect.GameData.IsHostile;
    }

    /// <summary>
    /// Afflictions and inspirations share the IsAffliction flag and are told apart only by
    /// IsHostile: hostile ones are afflictions, non-hostile ones inspirations.
    /// </summary>
    public static bool IsStatusEffectAffliction(StatusEffectInstance statusEffect)
    {
        return statusEffect.GameData.IsHostile && statusEffect.GameData.IsAffliction;
    }

    public static bool IsStatusEffectInspiration(StatusEffectInstance statusEffect)
    {
        return !statusEffect.GameData.IsHostile && statusEffect.GameData.IsAffliction;
    }

    public static bool IsStatusEffectDOT(StatusEffectInstance statusEffect)
    {
        return statusEffect.GameData.IsDOT;
    }

    public static bool IsStatusEffectNotFromSpell(StatusEffectInstance statusEffect)
    {
        return !StatusEffectUtility.IsStatusEffectFromSpell(statusEffect);
    }

    /// <summary>
    /// Covers both weapon slots, primary and secondary.
    /// </summary>
    public static bool IsStatusEffectSummonWeapon(StatusEffectInstance statusEffect)
    {
        return statusEffect.GameData.StatusEffectType == StatusEffectType.SummonWeaponPrimarySlot || statusEffect.GameData.StatusEffectType == StatusEffectType.SummonWeaponSecondarySlot;
    }

    /// <summary>
    /// True when the effect's origin chain holds an AuraAbility.
    /// </summary>
    public static bool IsStatusEffectFromAura(StatusEffectInstance statusEffect)
    {
        return statusEffect.HasOriginOfType<AuraAbility>();
    }

    /// <summary>
    /// Wrapper that supplies the attack under test through the static fields, because the filter
    /// overloads below read the attack from there rather than from parameters.
    /// </summary>
    public static bool DoesStatusEffectAttackFilterMatch(StatusEffectInstance statusEffect, AttackBase attack, AttackBaseGameData attackData)
    {
        StatusEffectUtility.FilterAttack = attack;
        StatusEffectUtility.FilterAttackData = attackData;
        // Both fields are reset in the finally block.
        bool result;
        try
        {
            result = StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect);
        }
        finally
        {
            StatusEffectUtility.FilterAttack = null;
            StatusEffectUtility.FilterAttackData = null;
        }

        return result;
    }

    /// <summary>
    /// Same wrapper for a definition and origin without a live instance.
    /// </summary>
    public static bool DoesStatusEffectAttackFilterMatch(StatusEffectGameData effectData, IStatusEffectOrigin origin, AttackBase attack, AttackBaseGameData attackData)
    {
        StatusEffectUtility.FilterAttack = attack;
        StatusEffectUtility.FilterAttackData = attackData;
        bool result;
        try
        {
            result = StatusEffectUtility.DoesStatusEffectAttackFilterMatch(effectData, origin);
        }
        finally
        {
            StatusEffectUtility.FilterAttack = null;
            StatusEffectUtility.FilterAttackData = null;
        }

        return result;
    }

    /// <summary>
    /// Effect types that do not use an attack filter always pass. Otherwise the attack filter is
    /// tested against the effect's target object, and then the target filter, but only when an
    /// attack is set.
    /// </summary>
    public static bool DoesStatusEffectAttackFilterMatch(StatusEffectInstance statusEffect)
    {
        if (StatusEffectManager.DoesStatusEffectTypeUseParameter(statusEffect.GameData.StatusEffectType, StatusEffectDataType.UsesAttackFilter))
        {
            GameObject statusEffectTargetGameObject = statusEffect.Target.GetStatusEffectTargetGameObject();

            if (!StatusEffectUtility.DoesStatusEffectAttackFilterMatch(statusEffect.GameData, statusEffect.Origin, statusEffectTargetGameObject))
            {
                return false;
            }

            // The target filter is given the attacking owner and the attack's current target, so
            // it judges whom the attack is aimed at, not whom the effect sits on.
            if (StatusEffectUtility.FilterAttack != null && !StatusEffectUtility.DoesStatusEffectTargetFilterMatch(statusEffect.GameData, StatusEffectUtility.FilterAttack.Owner, StatusEffectUtility.FilterAttack.CurrentTarget))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Definition check with no target object. A null target is passed to the attack filter, and
    /// any definition that has a non-empty target filter is treated as not matching.
    /// </summary>
    public static bool DoesStatusEffectAttackFilterMatch(StatusEffectGameData effectData, IStatusEffectOrigin origin)
    {
        if (StatusEffectManager.DoesStatusEffectTypeUseParameter(effectData.StatusEffectType, StatusEffectDataType.UsesAttackFilter))
        {
            if (!StatusEffectUtility.DoesStatusEffectAttackFilterMatch(effectData, origin, null))
            {
                return false;
            }

            StatusEffectAttackTargetFilter attackTargetFilter = effectData.AttackTargetFilter;
            if (!attackTargetFilter.IsEmpty)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs the filter's checks in order and returns false at the first one that fails. The chance
    /// roll comes first, so each call uses a fresh random roll, and two calls for the same effect
    /// and attack can disagree.
    /// </summary>
    public static bool DoesStatusEffectAttackFilterMatch(StatusEffectGameData effectData, IStatusEffectOrigin origin, GameObject target)
    {
        StatusEffectAttackFilter attackFilter = effectData.AttackFilter;

        if (!OEIRandom.Chance(attackFilter.ChanceToApply))
        {
            return false;
        }

        // Keywords are searched on the live attack and then on the attack data. The scan stops at
        // the first keyword found. With And logic, a keyword missing before that point returns
        // false.
        if (!attackFilter.Keywords.IsNullOrEmpty())
        {
            bool keywordMatch = false;

            if (StatusEffectUtility.FilterAttack != null)
            {
                for (int i = 0; i < attackFilter.Keywords.Count; i++)
                {
                    if (StatusEffectUtility.FilterAttack.HasKeyword(attackFilter.Keywords[i]))
                    {
                        keywordMatch = true;
                        break;
                    }
                    else if (attackFilter.KeywordLogic == LogicalOperator.And)
                    {
                        return false;
                    }
                }
            }

            // A keyword filter cannot pass without attack data, even if the live attack already
            // matched.
            if (StatusEffectUtility.FilterAttackData != null)
            {
                for (int i = 0; i < attackFilter.Keywords.Count; i++)
                {
                    if (StatusEffectUtility.FilterAttackData.HasKeyword(attackFilter.Keywords[i]))
                    {
                        keywordMatch = true;
                        break;
                    }
                    else if (attackFilter.KeywordLogic == LogicalOperator.And)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            // Or needs a match on either source. Not fails when any keyword matched.
            if (!keywordMatch && attackFilter.KeywordLogic == LogicalOperator.Or)
            {
                return false;
            }

            if (keywordMatch && attackFilter.KeywordLogic == LogicalOperator.Not)
            {
                return false;
            }
        }

        // Race and kith are read from the stats of the attack's owner, so they test the attacker,
        // not the target. With no attack set, the check fails.
        if (attackFilter.Race != Race.None)
        {
            CharacterStats attackOwnerStats = StatusEffectUtility.FilterAttack != null ? ComponentUtils.GetComponent<CharacterStats>(StatusEffectUtility.FilterAttack.Owner) : null;
            if (attackOwnerStats == null || attackFilter.Race != attackOwnerStats.CharacterRace)
            {
                return false;
            }
        }

        if (attackFilter.IsKith)
        {
            CharacterStats attackOwnerStats = StatusEffectUtility.FilterAttack != null ? ComponentUtils.GetComponent<CharacterStats>(StatusEffectUtility.FilterAttack.Owner) : null;
            if (attackOwnerStats == null || !attackOwnerStats.RaceData.IsKith)
            {
                return false;
            }
        }

        // With a range set, Melee requires melee attack data and any other range requires
        // non-melee data. Null data counts as non-melee, so a null attack passes a non-melee range
        // but fails Melee.
        if (attackFilter.Range != AttackRangeCategory.None && (attackFilter.Range == AttackRangeCategory.Melee) != (StatusEffectUtility.FilterAttackData is AttackMeleeGameData))
        {
            return false;
        }

        // Source checks: Weapon needs a normal attack, TwoHandedWeapon needs a two-handed
        // equippable origin, and Spell needs an ability origin that is a spell.
        if (attackFilter.Source == AttackOriginCategory.Weapon)
        {
            if (StatusEffectUtility.FilterAttack == null || !StatusEffectUtility.FilterAttack.IsNormalAttack)
            {
                return false;
            }
        }
        else if (attackFilter.Source == AttackOriginCategory.TwoHandedWeapon)
        {
            if (StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.EquippableOrigin == null || !StatusEffectUtility.FilterAttack.EquippableOrigin.IsTwoHanded)
            {
                return false;
            }
        }
        else if (attackFilter.Source == AttackOriginCategory.ProficientWeapon)
        {
            if (PartyManager.Instance.IsActivePartyMember(target))
            {
                StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(target);

                if (statusEffectManager == null)
                {
                    return false;
                }

                Weapon weapon = StatusEffectUtility.FilterAttack == null ? null : StatusEffectUtility.FilterAttack.WeaponOrigin;
                AttackMelee attackMelee = StatusEffectUtility.FilterAttack as AttackMelee;
                // Unarmed melee attacks are judged by an Unarmed proficiency. Otherwise a weapon
                // is needed, and universal weapons count as proficient without a proficiency
                // effect.
                if (attackMelee != null && attackMelee.AttackMeleeData.IsUnarmed)
                {
                    if (!statusEffectManager.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
                    {
                        WeaponType = WeaponType.Unarmed
                    }))
                    {
                        return false;
                    }
                }
                else if (weapon == null || (!weapon.IsUniversalType && !statusEffectManager.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
                {
                    WeaponType = weapon.EquipmentType
                })))
                {
                    return false;
                }
            }
        }
        else if (attackFilter.Source == AttackOriginCategory.NonproficientWeapon)
        {
            if (PartyManager.Instance.IsActivePartyMember(target))
            {
                StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(target);

                if (statusEffectManager == null)
                {
                    return false;
                }

                Weapon weapon = StatusEffectUtility.FilterAttack == null ? null : StatusEffectUtility.FilterAttack.WeaponOrigin;
                AttackMelee attackMelee = StatusEffectUtility.FilterAttack as AttackMelee;
                if (attackMelee != null && attackMelee.AttackMeleeData.IsUnarmed)
                {
                    if (statusEffectManager.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
                    {
                        WeaponType = WeaponType.Unarmed
                    }))
                    {
                        return false;
                    }
                }
                else if (weapon == null || weapon.IsUniversalType || statusEffectManager.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams
                {
                    WeaponType = weapon.EquipmentType
                }))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (attackFilter.Source == AttackOriginCategory.Spell)
        {
            if (StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.AbilityOrigin == null || !StatusEffectUtility.FilterAttack.AbilityOrigin.IsSpell)
            {
                return false;
            }
        }
        else if (attackFilter.Source == AttackOriginCategory.ParentEquippable)
        {
            // Passes only when the attack comes from the very equippable that granted this effect.
            if (StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.EquippableOrigin == null || StatusEffectUtility.FilterAttack.EquippableOrigin != origin.GetOriginOfType<Equippable>())
            {
                return false;
            }
        }

        // An empty class type means no class restriction. Otherwise the attack's ability must
        // belong to that class.
        if (!DataObject.IsNullOrEmpty(attackFilter.ClassType))
        {
            if (StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.AbilityOrigin == null || StatusEffectUtility.FilterAttack.AbilityOrigin.AbilityClass != attackFilter.ClassType)
            {
                return false;
            }
        }

        if (attackFilter.Empowered)
        {
            if (StatusEffectUtility.FilterAttack == null || !StatusEffectUtility.FilterAttack.Empowered)
            {
                return false;
            }
        }

        if (attackFilter.Disengagement)
        {
            if (StatusEffectUtility.FilterAttack == null || !StatusEffectUtility.FilterAttack.IsDisengagementAttack)
            {
                return false;
            }
        }

        // Stealth is tested on the target object, not on the attacker. Either stealth mode or
        // invisibility is enough, both honouring the filter's linger setting, and an attack must
        // still be set.
        if (attackFilter.Stealthed)
        {
            CharacterStats characterStats = ComponentUtils.GetComponent<CharacterStats>(target);
            if (StatusEffectUtility.FilterAttack == null || characterStats == null || (!Stealth.IsInStealthMode(target, attackFilter.UseStealthLinger) && !characterStats.IsInvisible(attackFilter.UseStealthLinger)))
            {
                return false;
            }
        }

        // SingleTarget rejects area attacks and AOE requires them. Both fail when no attack is
        // set.
        if (attackFilter.TargetType == AttackTargetCategory.SingleTarget)
        {
            if (StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack is AttackAOE)
            {
                return false;
            }
        }
        else if (attackFilter.TargetType == AttackTargetCategory.AOE)
        {
            if (StatusEffectUtility.FilterAttack == null || !(StatusEffectUtility.FilterAttack is AttackAOE))
            {
                return false;
            }
        }

        // The attack owner's power level is the left-hand value compared with the filter's level.
        // A filter level of 0 or less turns the check off.
        if (attackFilter.PowerLevel > 0)
        {
            if (StatusEffectUtility.FilterAttack == null || !Conditionals.CompareFloat((float)StatusEffectUtility.FilterAttack.GetOwnerRelatedPowerLevel(), attackFilter.PowerLevel, attackFilter.PowerLevelOperator))
            {
                return false;
            }
        }

        if (attackFilter.DefendedBy != DefenseType.None)
        {
            if (StatusEffectUtility.FilterAttack == null || StatusEffectUtility.FilterAttack.DefendedBy != attackFilter.DefendedBy)
            {
                return false;
            }
        }

        // Unlike most checks, this one is skipped rather than failed when no attack is set.
        // Hostility is judged against the attack's target object.
        if (attackFilter.AttackHostility != HostilityType.All && StatusEffectUtility.FilterAttack != null)
        {
            bool attackHostility = StatusEffectUtility.FilterAttack.IsHostile(StatusEffectUtility.FilterAttack.TargetObject);
            if ((attackHostility && attackFilter.AttackHostility == HostilityType.NonHostile) || (!attackHostility && attackFilter.AttackHostility == HostilityType.Hostile))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Checks an attack's target against the effect's target filter. Owner is the attacker. Each
    /// check returns false on failure, and most of them fail when the target has no CharacterStats.
    /// </summary>
    public static bool DoesStatusEffectTargetFilterMatch(StatusEffectGameData effectData, GameObject owner, GameObject target)
    {
        StatusEffectAttackTargetFilter attackTargetFilter = effectData.AttackTargetFilter;
        CharacterStats characterStats = ComponentUtils.GetComponent<CharacterStats>(target);

        if (!attackTargetFilter.Keywords.IsNullOrEmpty())
        {
            bool keywordMatch = false;

            if (characterStats != null)
            {
                for (int i = 0; i < attackTargetFilter.Keywords.Count; i++)
                {
                    // A keyword counts when the target has it itself or carries any status effect
                    // with that keyword. With no stats the loop is skipped, so Or fails and Not
                    // passes.
                    if (characterStats.HasKeyword(attackTargetFilter.Keywords[i]) || characterStats.StatusEffectManager.HasStatusEffectWithKeyword(attackTargetFilter.Keywords[i]))
                    {
                        keywordMatch = true;
                        break;
                    }
                    else if (attackTargetFilter.KeywordLogic == LogicalOperator.And)
                    {
                        return false;
                    }
                }
            }

            if (!keywordMatch && attackTargetFilter.KeywordLogic == LogicalOperator.Or)
            {
                return false;
            }

            if (keywordMatch && attackTargetFilter.KeywordLogic == LogicalOperator.Not)
            {
                return false;
            }
        }

        if (attackTargetFilter.Race != Race.None)
        {
            if (characterStats == null || attackTargetFilter.Race != characterStats.CharacterRace)
            {
                return false;
            }
        }

        if (attackTargetFilter.IsKith)
        {
            if (characterStats == null || !characterStats.RaceData.IsKith)
            {
                return false;
            }
        }

        // The target's current health ratio is the left-hand value compared with the filter's
        // threshold. A threshold of 0 or less turns the check off.
        if (attackTargetFilter.HealthPercentage > 0f)
        {
            Health health = ComponentUtils.GetComponent<Health>(characterStats);
            if (health == null || !Conditionals.CompareFloat(health.CurrentHealthRatio, attackTargetFilter.HealthPercentage, attackTargetFilter.HealthOperator))
            {
                return false;
            }
        }

        // The filter distance is widened by the radius of each side that has a Mover, so it
        // measures roughly edge to edge. For example, a distance of 2 with radii 0.5 and 0.5
        // becomes 3, and a squared 2D distance of 8 is compared with 9.
        if (attackTargetFilter.Distance > 0f)
        {
            if (characterStats == null)
            {
                return false;
            }

            float radiusAdjust = 0f;

            Mover ownerMover = ComponentUtils.GetComponent<Mover>(owner);
            if (ownerMover)
            {
                radiusAdjust += ownerMover.Radius;
            }

            Mover targetMover = ComponentUtils.GetComponent<Mover>(target);
            if (targetMover)
            {
                radiusAdjust += targetMover.Radius;
            }

            float adjustedDistance = attackTargetFilter.Distance + radiusAdjust;
            // Squared values are compared, which keeps the square root out and leaves the order of
            // the comparison the same for non-negative distances.
            float distanceSq = Onyx.Math.Distance2DSquared(owner.transform.position, target.transform.position);
            if (!Conditionals.CompareFloat(distanceSq, adjustedDistance * adjustedDistance, attackTargetFilter.DistanceOperator))
            {
                return false;
            }
        }

        if (attackTargetFilter.HasDOT == true)
        {
            if (characterStats == null || !characterStats.StatusEffectManager.HasStatusEffect(StatusEffectUtility.IsStatusEffectDOT))
            {
                return false;
            }
        }

        // Marked means the target carries a MarkedPrey effect whose origin is owned by the
        // attacker or by the attacker's master.
        if (attackTargetFilter.IsMarked)
        {
            bool markedByCaster = false;

            if (characterStats != null)
            {
                // The shared scratch list is cleared before and after use so it holds nothing
                // between calls.
                StatusEffectUtility.s_statusEffectInstances.Clear();
                characterStats.StatusEffectManager.FindStatusEffectsByType(StatusEffectType.MarkedPrey, StatusEffectUtility.s_statusEffectInstances);
                int count = StatusEffectUtility.s_statusEffectInstances.Count;
                for (int i = 0; i < count; i++)
                {
                    StatusEffectInstance item = StatusEffectUtility.s_statusEffectInstances[i];

                    if (item.Origin.GetStatusEffectOriginGameObjectOwner() == owner || item.Origin.GetStatusEffectOriginGameObjectOwner() == GameUtilities.FindMaster(owner, false))
                    {
                        markedByCaster = true;
                        break;
                    }
                }

                StatusEffectUtility.s_statusEffectInstances.Clear();
            }

            if (!markedByCaster)
            {
                return false;
            }
        }

        // Both sides need a Faction component. Hostility is the caster's relationship toward the
        // target, and only Hostile counts as hostile.
        if (attackTargetFilter.TargetHostility != HostilityType.All)
        {
            Faction casterFaction = ComponentUtils.GetComponent<Faction>(owner);
            Faction targetFaction = ComponentUtils.GetComponent<Faction>(target);

            if (casterFaction == null || targetFaction == null)
            {
                return false;
            }

            bool isTargetHostile = casterFaction.GetRelationship(targetFaction) == Relationship.Hostile;
            if ((isTargetHostile && attackTargetFilter.TargetHostility == HostilityType.NonHostile) || (!isTargetHostile && attackTargetFilter.TargetHostility == HostilityType.Hostile))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True only when the origin chain holds an ability flagged as a spell. Effects with no ability
    /// origin are not from a spell.
    /// </summary>
    public static bool IsStatusEffectFromSpell(StatusEffectInstance statusEffect)
    {
        GenericAbility originOfType = statusEffect.Origin.GetOriginOfType<GenericAbility>();
        return originOfType != null && originOfType.IsSpell;
    }

    /// <summary>
    /// True when the origin chain holds a consumable of a food type.
    /// </summary>
    public static bool IsStatusEffectFromFood(StatusEffectInstance statusEffect)
    {
        Consumable originOfType = statusEffect.Origin.GetOriginOfType<Consumable>();
        return originOfType != null && Consumable.IsFoodType(originOfType.ConsumableType);
    }

    /// <summary>
    /// Returns one cached predicate per damage type, so repeated queries reuse the same delegate
    /// instead of creating a new closure each time.
    /// </summary>
    public static Predicate<StatusEffectInstance> GetStatusEffectDamageTypePredicate(DamageType damageType)
    {
        Predicate<StatusEffectInstance> predicate;
        if (StatusEffectUtility.s_statusEffectDamageTypePredicates.TryGetValue(damageType, out predicate))
        {
            return predicate;
        }

        predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectDamageType(instance, damageType));
        StatusEffectUtility.s_statusEffectDamageTypePredicates[damageType] = predicate;
        return predicate;
    }

    /// <summary>
    /// An instance override replaces the definition's damage type when set. All matches every query
    /// and None matches none, under both the override and the definition.
    /// </summary>
    public static bool IsStatusEffectDamageType(StatusEffectInstance statusEffect, DamageType damageType)
    {
        if (statusEffect.UseOverrideDamageType)
        {
            if (statusEffect.DamageTypeOverride == DamageType.All)
            {
                return true;
            }

            if (statusEffect.DamageTypeOverride == DamageType.None)
            {
                return false;
            }

            return statusEffect.DamageTypeOverride == damageType;
        }
        else
        {
            return StatusEffectUtility.IsStatusEffectDamageType(statusEffect.GameData, damageType);
        }
    }

    public static bool IsStatusEffectDamageType(StatusEffectGameData effectData, DamageType damageType)
    {
        if (effectData.DamageTypeValue == DamageType.All)
        {
            return true;
        }

        if (effectData.DamageTypeValue == DamageType.None)
        {
            return false;
        }

        return effectData.DamageTypeValue == damageType;
    }

    public static bool IsStatusEffectKeywordValue(StatusEffectInstance statusEffect, KeywordGameData keywordData)
    {
        return StatusEffectUtility.IsStatusEffectKeywordValue(statusEffect.GameData, keywordData);
    }

    /// <summary>
    /// Two empty keyword values count as a match. Otherwise the effect's keyword must equal the
    /// queried one.
    /// </summary>
    public static bool IsStatusEffectKeywordValue(StatusEffectGameData effectData, KeywordGameData keywordData)
    {
        return (DataObject.IsNullOrEmpty(effectData.KeywordValue) && DataObject.IsNullOrEmpty(keywordData)) || effectData.KeywordValue == keywordData;
    }

    /// <summary>
    /// Cached like the damage-type predicates, keyed by the race data object.
    /// </summary>
    public static Predicate<StatusEffectInstance> GetStatusEffectRaceTypePredicate(RaceGameData raceType)
    {
        Predicate<StatusEffectInstance> predicate;
        if (StatusEffectUtility.s_statusEffectRaceTypePredicates.TryGetValue(raceType, out predicate))
        {
            return predicate;
        }

        predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectRace(instance, raceType));
        StatusEffectUtility.s_statusEffectRaceTypePredicates[raceType] = predicate;
        return predicate;
    }

    public static bool IsStatusEffectRace(StatusEffectInstance statusEffect, RaceGameData raceType)
    {
        return StatusEffectUtility.IsStatusEffectRace(statusEffect.GameData, raceType);
    }

    /// <summary>
    /// An effect with no race matches no race. The queried race data is converted to Race for the
    /// comparison.
    /// </summary>
    public static bool IsStatusEffectRace(StatusEffectGameData effectData, RaceGameData raceType)
    {
        if (effectData.RaceValue == Race.None)
        {
            return false;
        }

        return effectData.RaceValue == (Race)raceType;
    }

    /// <summary>
    /// Cached per class data object, with the dictionary presized to the number of classes.
    /// </summary>
    public static Predicate<StatusEffectInstance> GetStatusEffectCharacterClassPredicate(CharacterClassGameData classType)
    {
        Predicate<StatusEffectInstance> predicate;
        if (StatusEffectUtility.s_statusEffectCharacterClassPredicates.TryGetValue(classType, out predicate))
        {
            return predicate;
        }

        predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectCharacterClass(instance, classType));
        StatusEffectUtility.s_statusEffectCharacterClassPredicates[classType] = predicate;
        return predicate;
    }

    public static bool IsStatusEffectCharacterClass(StatusEffectInstance statusEffect, CharacterClassGameData classType)
    {
        return StatusEffectUtility.IsStatusEffectCharacterClass(statusEffect.GameData, classType);
    }

    public static bool IsStatusEffectCharacterClass(StatusEffectGameData effectData, CharacterClassGameData classType)
    {
        // An effect with no class value matches every class. This is the opposite of the race
        // check.
        if (DataObject.IsNullOrEmpty(effectData.ClassValue))
        {
            return true;
        }

        return effectData.ClassValue == classType;
    }

    public static bool IsStatusEffectWeaponType(StatusEffectInstance statusEffect, WeaponType weaponType)
    {
        return StatusEffectUtility.IsStatusEffectWeaponType(statusEffect.GameData, weaponType);
    }

    public static bool IsStatusEffectWeaponType(StatusEffectGameData effectData, WeaponType weaponType)
    {
        // An effect for all weapons matches every weapon query, as DamageType.All does.
        if (effectData.WeaponTypeValue == WeaponType.All)
        {
            return true;
        }

        return effectData.WeaponTypeValue == weaponType;
    }

    public static bool IsStatusEffectStatusEffectTypeValue(StatusEffectInstance statusEffect, StatusEffectType typeValue)
    {
        return StatusEffectUtility.IsStatusEffectStatusEffectTypeValue(statusEffect.GameData, typeValue);
    }

    public static bool IsStatusEffectStatusEffectTypeValue(StatusEffectGameData effectData, StatusEffectType typeValue)
    {
        return effectData.StatusEffectTypeValue == typeValue;
    }

    public static bool IsStatusEffectEquippableReferenceValue(StatusEffectInstance statusEffect, EquippableGameData equippableType)
    {
        return StatusEffectUtility.IsStatusEffectEquippableReferenceValue(statusEffect.GameData, equippableType);
    }

    /// <summary>
    /// Items are compared by ID, not by reference.
    /// </summary>
    public static bool IsStatusEffectEquippableReferenceValue(StatusEffectGameData effectData, EquippableGameData equippableType)
    {
        return equippableType.ID == effectData.ItemValueID;
    }

    /// <summary>
    /// Skills are compared by ID.
    /// </summary>
    public static bool IsStatusEffectSkill(StatusEffectGameData statusEffect, SkillGameData skill)
    {
        return statusEffect.SkillValue.ID == skill.ID;
    }

    public static bool IsStatusEffectSkill(StatusEffectInstance statusEffect, SkillGameData skill)
    {
        return StatusEffectUtility.IsStatusEffectSkill(statusEffect.GameData, skill);
    }

    /// <summary>
    /// An effect with no hit type matches any hit type.
    /// </summary>
    public static bool IsStatusEffectAttackHitType(StatusEffectGameData statusEffect, HitType hitType)
    {
        if (statusEffect.AttackHitType == HitType.None)
        {
            return true;
        }
        return statusEffect.AttackHitType == hitType;
    }

    public static bool IsStatusEffectAttackHitType(StatusEffectInstance statusEffect, HitType hitType)
    {
        return StatusEffectUtility.IsStatusEffectAttackHitType(statusEffect.GameData, hitType);
    }

    /// <summary>
    /// Keyed by the affliction's ID rather than the data object. Different objects with the same ID
    /// share the first predicate, which gives the same results because the comparison uses only the
    /// ID.
    /// </summary>
    public static Predicate<StatusEffectInstance> GetStatusEffectAfflictionTypePredicate(AfflictionTypeGameData afflictionType)
    {
        Predicate<StatusEffectInstance> predicate;

        if (StatusEffectUtility.s_statusEffectAfflictionTypePredicates.TryGetValue(afflictionType.ID, out predicate))
        {
            return predicate;
        }

        predicate = ((StatusEffectInstance instance) => StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue(instance, afflictionType));
        StatusEffectUtility.s_statusEffectAfflictionTypePredicates[afflictionType.ID] = predicate;
        return predicate;
    }

    public static bool IsStatusEffectAfflictionTypeReferenceValue(StatusEffectInstance statusEffect, AfflictionTypeGameData afflictionType)
    {
        return StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue(statusEffect.GameData, afflictionType);
    }

    public static bool IsStatusEffectAfflictionTypeReferenceValue(StatusEffectGameData effectData, AfflictionTypeGameData afflictionType)
    {
        return afflictionType.ID == effectData.AfflictionTypeValueID;
    }

    public static bool StatusEffectHasStatusEffectValue(StatusEffectInstance effectData, StatusEffectGameData targetEffect)
    {
        return StatusEffectUtility.StatusEffectHasStatusEffectValue(effectData.GameData, targetEffect);
    }

    /// <summary>
    /// Linear scan of the effect's status-effect list for the target definition by equality. An
    /// empty list returns false.
    /// </summary>
    public static bool StatusEffectHasStatusEffectValue(StatusEffectGameData statusEffect, StatusEffectGameData targetEffect)
    {
        for (int i = 0; i < statusEffect.StatusEffectsValue.Count; i++)
        {
            if (statusEffect.StatusEffectsValue[i] == targetEffect)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsStatusEffectDamageDealingExceptRaw(StatusEffectGameData statusEffect)
    {
        return statusEffect.IsDamageDealingExceptRaw;
    }

    /// <summary>
    /// Appends each distinct non-null bundle not already in the buffer. The buffer is not cleared,
    /// so bundles already in it count as present and are not added again.
    /// </summary>
    public static void GetBundles(IList<StatusEffectInstance> statusEffects, IList<StatusEffectBundle> bundleBuffer)
    {
        for (int i = 0; i < statusEffects.Count; i++)
        {
            if (statusEffects[i].Bundle != null && !bundleBuffer.Contains(statusEffects[i].Bundle))
            {
                bundleBuffer.Add(statusEffects[i].Bundle);
            }
        }
    }

    /// <summary>
    /// Resets the duration scale to 1, then sets 1.5 for a critical hit and 0.5 for a graze. The
    /// graze check runs second, so it wins if both flags are set. With no damage info the scale
    /// stays 1.
    /// </summary>
    public static void SetupStatusEffectWithDamageInfo(StatusEffectInstance instance, DamageInfo hitInfo)
    {
        instance.DurationScale = 1f;
        if (hitInfo != null)
        {
            if (hitInfo.IsCriticalHit)
            {
                instance.DurationScale = 1.5f;
            }

            if (hitInfo.IsGraze)
            {
                instance.DurationScale = 0.5f;
            }
        }
    }

    /// <summary>
    /// Maps each of the six attributes to its stat type. Any other value maps to Dexterity.
    /// </summary>
    public static StatusEffectType AttributeTypeToStatMod(AttributeType type)
    {
        switch (type)
        {
            case AttributeType.Constitution:
                return StatusEffectType.Constitution;
            case AttributeType.Dexterity:
                return StatusEffectType.Dexterity;
            case AttributeType.Intellect:
                return StatusEffectType.Intellect;
            case AttributeType.Might:
                return StatusEffectType.Might;
            case AttributeType.Perception:
                return StatusEffectType.Perception;
            case AttributeType.Resolve:
                return StatusEffectType.Resolve;
            default:
                return StatusEffectType.Dexterity;
        }
    }

    /// <summary>
    /// Inverse of AttributeTypeToStatMod for the six attribute stats. Any other stat returns
    /// AttributeType.Count.
    /// </summary>
    public static AttributeType StatModToAttributeScoreType(StatusEffectType stat)
    {
        switch (stat)
        {
            case StatusEffectType.Constitution:
                return AttributeType.Constitution;
            case StatusEffectType.Dexterity:
                return AttributeType.Dexterity;
            case StatusEffectType.Intellect:
                return AttributeType.Intellect;
            case StatusEffectType.Might:
                return AttributeType.Might;
            case StatusEffectType.Perception:
                return AttributeType.Perception;
            case StatusEffectType.Resolve:
                return AttributeType.Resolve;
            default:
                return AttributeType.Count;
        }
    }

    /// <summary>
    /// Maps the four defense stats to defense types. Any other stat gives DefenseType.None.
    /// </summary>
    public static DefenseType StatModToDefenseType(StatusEffectType stat)
    {
        switch (stat)
        {
            case StatusEffectType.Deflection:
                return DefenseType.Deflect;
            case StatusEffectType.Reflex:
                return DefenseType.Reflex;
            case StatusEffectType.Fortitude:
                return DefenseType.Fortitude;
            case StatusEffectType.Will:
                return DefenseType.Will;
            default:
                return DefenseType.None;
        }
    }

    /// <summary>
    /// Inverse of StatModToDefenseType. Any other defense, None included, maps to Deflection.
    /// </summary>
    public static StatusEffectType DefenseTypeToStatMod(DefenseType defense)
    {
        switch (defense)
        {
            case DefenseType.Deflect:
                return StatusEffectType.Deflection;
            case DefenseType.Reflex:
                return StatusEffectType.Reflex;
            case DefenseType.Fortitude:
                return StatusEffectType.Fortitude;
            case DefenseType.Will:
                return StatusEffectType.Will;
            default:
                return StatusEffectType.Deflection;
        }
    }

    /// <summary>
    /// The supplied value is the left-hand side and the effect's ExtraValue the right, so a
    /// greater-than operator asks whether extraValue exceeds the effect's ExtraValue.
    /// </summary>
    public static bool CompareExtraValue(StatusEffectInstance statusEffect, float extraValue, Operator op)
    {
        return Conditionals.CompareFloat(extraValue, statusEffect.GameData.ExtraValue, op);
    }

    /// <summary>
    /// Scratch list reused by the marked-prey check to collect effects, with an initial capacity of
    /// 20.
    /// </summary>
    private static List<StatusEffectInstance> s_statusEffectInstances = new List<StatusEffectInstance>(20);

    /// <summary>
    /// The attack under test for the filter overloads. The wrappers set both fields and reset them
    /// to null in a finally block, so outside a wrapper they read as null unless set by hand.
    /// </summary>
    public static AttackBase FilterAttack = null;
    public static AttackBaseGameData FilterAttackData = null;

    /// <summary>
    /// Predicate caches. Entries are added on first request and never removed, so each key keeps
    /// its delegate for the life of the program.
    /// </summary>
    private static Dictionary<DamageType, Predicate<StatusEffectInstance>> s_statusEffectDamageTypePredicates = DictionaryHelper.CreateWithEnumKey<DamageType, Predicate<StatusEffectInstance>>();
    private static Dictionary<RaceGameData, Predicate<StatusEffectInstance>> s_statusEffectRaceTypePredicates = new Dictionary<RaceGameData, Predicate<StatusEffectInstance>>();
    /// <summary>
    /// The class count is read once, when the type's static fields are first initialised.
    /// </summary>
    private static Dictionary<CharacterClassGameData, Predicate<StatusEffectInstance>> s_statusEffectCharacterClassPredicates = new Dictionary<CharacterClassGameData, Predicate<StatusEffectInstance>>(CustomGameDataLookup.GetAllClasses().Count);
    private static Dictionary<Guid, Predicate<StatusEffectInstance>> s_statusEffectAfflictionTypePredicates = new Dictionary<Guid, Predicate<StatusEffectInstance>>();

}
