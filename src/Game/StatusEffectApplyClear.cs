/*
 * Maps each status effect type to the code that applies its gameplay change to a target and, for
 * some types, to code that undoes it. The static constructor fills two lookup tables and two flag
 * lists once. FireApply and FireClear then look up a handler by the instance's StatusEffectType
 * and call it with the instance and the effect's value; a type with no handler is ignored.
 * Handlers reach the affected object through instance.Target and the source through
 * instance.Origin, and the change-form and spell-steal handlers keep what they did in
 * instance.CustomData so the matching clear can undo it. The clear handlers compute their results
 * as if the effect were already gone, because it still counts while they run.
 */
using Game.GameData;
using Onyx;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public static class StatusEffectApplyClear
    {
        // all statuses must have this delegate
        public delegate void StatusEffectApply(StatusEffectInstance instance, float value);

        // only statuses that require a special Clear implementation should use this delegate
        public delegate void StatusEffectClear(StatusEffectInstance instance, float value);

        // quickly look up
        private static Dictionary<Game.GameData.StatusEffectType, StatusEffectApply> s_apply = Onyx.DictionaryHelper.CreateWithEnumKey<Game.GameData.StatusEffectType, StatusEffectApply>();
        /// <summary>
        /// Holds undo handlers for only the types registered through the three-argument Register
        /// overload. FireClear finds nothing for the other types and does nothing, so a type whose
        /// apply makes a lasting change needs an entry here to be reversible.
        /// </summary>
        private static Dictionary<Game.GameData.StatusEffectType, StatusEffectClear> s_clear = Onyx.DictionaryHelper.CreateWithEnumKey<Game.GameData.StatusEffectType, StatusEffectClear>();

        // need to internal list so we don't create garbage
        private static List<Game.GameData.StatusEffectType> s_reApplyOnTriggers = new List<Game.GameData.StatusEffectType>();
        /// <summary>
        /// The two reapply lists are read by ShouldReApplyOnTriggers and ShouldReApplyOnLoad. They
        /// are filled once by the static constructor and not changed afterwards.
        /// </summary>
        private static List<Game.GameData.StatusEffectType> s_reApplyOnLoad = new List<Game.GameData.StatusEffectType>();
        /// <summary>
        /// Scratch buffers shared by OnApplySummonWeapon and OnApplyChangeForm. Each of those
        /// handlers clears both lists before filling them and again when done, so they hold no
        /// instances between calls. The capacity of 20 only sizes the first allocation.
        /// </summary>
        private static List<StatusEffectInstance> s_removeList = new List<StatusEffectInstance>(20);
        private static List<StatusEffectInstance> s_statusEffectInstances = new List<StatusEffectInstance>(20);

        /// <summary>
        /// Runs once, before the first use of the class, and fills the apply and clear tables and
        /// both reapply lists from the table below. The two flag columns map to the optional
        /// reApplyOnTriggers and reApplyOnLoad parameters of Register.
        /// </summary>
        static StatusEffectApplyClear()
        {
            //                StatusEffectType    Apply                               Unapply (optional)                      ReApplyOnTriggers   ReApplyOnLoad
            //                  |                   |                                 |                                     |                   | 
            Register(Game.GameData.StatusEffectType.MaxHealth,                       OnApplyHealthMax,                       OnClearHealthMax,                      true,               false);
            // Rows with no clear handler pass the flags straight after the apply handler, which
            // selects the two-delegate Register overload. FireClear then does nothing for that
            // type.
            Register(Game.GameData.StatusEffectType.Health,                          OnApplyHealth,                                                                 true,               false);
            Register(Game.GameData.StatusEffectType.MaxHealthMultiplier,             OnApplyHealthMultiplier,                OnClearHealthMultiplier,               true,               false);
            // Both multiplier types share one pair of handlers, which only read the instance's
            // value and the target's stats, so they behave the same whichever of the two types
            // fired.
            Register(Game.GameData.StatusEffectType.InjuryMaxHealthMultiplier,       OnApplyHealthMultiplier,                OnClearHealthMultiplier,               true,               false);
            Register(Game.GameData.StatusEffectType.Constitution,                    OnApplyConstitution,                    OnClearConstitution,                   true,               false);
            Register(Game.GameData.StatusEffectType.ReviveAndAddHealth,              OnApplyReviveAndAddHealth,                                                     false,               false);
            Register(Game.GameData.StatusEffectType.Destroy,                         OnApplyDestroy,                                                                false,              false);
            Register(Game.GameData.StatusEffectType.Invisible,                       OnApplyInvisible,                       OnClearInvisible,                      false,              true);
            Register(Game.GameData.StatusEffectType.BreakAllEngagement,              OnApplyBreakAllEngagement,                                                     false,              false);
            // The primary and secondary summon types share handlers. OnApplySummonWeapon and
            // OnClearSummonWeapon pick the slot from the instance's own type, so both rows must
            // keep the same pair.
            Register(Game.GameData.StatusEffectType.SummonWeaponPrimarySlot,         OnApplySummonWeapon,                    OnClearSummonWeapon,                   false,              false);
            Register(Game.GameData.StatusEffectType.SummonWeaponSecondarySlot,       OnApplySummonWeapon,                    OnClearSummonWeapon,                   false,              false);
            Register(Game.GameData.StatusEffectType.SummonConsumable,                OnApplySummonConsumable,                OnClearSummonConsumable,               false,              false);
            Register(Game.GameData.StatusEffectType.BonusQuickSlots,                 OnApplyBonusQuickSlots,                 OnClearBonusQuickSlots,                false,              false);
            Register(Game.GameData.StatusEffectType.Damage,                          OnApplyDamage,                                                                 true,               false);
            Register(Game.GameData.StatusEffectType.DamagePlusStatusEffect,          OnApplyDamagePlusStatusEffect,                                                 true,               false);
            // Several duration types share OnApplyAdjustDurationOfEffects, which tells them apart
            // by comparing instance.GameData.StatusEffectType inside the loop. A new type routed
            // here also needs its own branch there, or it changes nothing.
            Register(Game.GameData.StatusEffectType.AdjustDurationOfBeneficialEffects, OnApplyAdjustDurationOfEffects,                                              false,              false);
            Register(Game.GameData.StatusEffectType.AdjustDurationOfHostileEffects,  OnApplyAdjustDurationOfEffects,                                                false,              false);
            Register(Game.GameData.StatusEffectType.SuspendBeneficialEffects,        OnApplySuspendEffects,                  OnClearSuspendEffects,                 false,              false);
            Register(Game.GameData.StatusEffectType.SuspendHostileEffects,           OnApplySuspendEffects,                  OnClearSuspendEffects,                 false,              false);
            Register(Game.GameData.StatusEffectType.Push,                            OnApplyPush,                                                                   true,               false);
            Register(Game.GameData.StatusEffectType.CannotUseFoodDrinkDrugs,         OnApplyCantUseFoodDrinkDrugs,                                                  false,              false);
            Register(Game.GameData.StatusEffectType.CannotMove,                      OnApplyCannotMove,                      OnClearCannotMove,                     false,              true);
            Register(Game.GameData.StatusEffectType.TakeControl,                     OnApplyTakeControl,                     OnClearTakeControl,                    false,              false);
            Register(Game.GameData.StatusEffectType.AddWounds,                       OnApplyAddWounds,                                                              true,               false);
            Register(Game.GameData.StatusEffectType.AddFocus,                        OnApplyAddFocus,                                                               true,               false);
            Register(Game.GameData.StatusEffectType.AddPhrases,                      OnApplyAddPhrases,                                                             true,               false);
            Register(Game.GameData.StatusEffectType.AddResource,                     OnApplyAddResource,                                                            true,               false);
            Register(Game.GameData.StatusEffectType.AddEmpowerPoints,                OnApplyAddEmpowerPoints,                                                       true,               false);
            // MaxFocus uses a reset handler on apply rather than an add. OnClearMaxFocus reuses it
            // with IsApplied switched off so the focus is revalidated without this effect.
            Register(Game.GameData.StatusEffectType.MaxFocus,                        OnResetMaxFocus,                        OnClearMaxFocus,                       true,               false);
            Register(Game.GameData.StatusEffectType.ForceWalk,                       OnApplyForceWalk,                       OnClearForceWalk,                      false,              true);
            Register(Game.GameData.StatusEffectType.StatusEffectDurationAdjustment,  OnApplyAdjustDurationOfEffects,                                                 false,               false);
            Register(Game.GameData.StatusEffectType.StatusEffectDurationMultiplier, OnApplyMultiplyDurationOfEffects,                                                 false,              false);
            Register(Game.GameData.StatusEffectType.HostileEffectDurationMultiplier, OnApplyMultiplyDurationOfEffects,                                              false,              false);
            Register(Game.GameData.StatusEffectType.BeneficialEffectDurationMultiplier, OnApplyMultiplyDurationOfEffects,                                           false,              false);
            Register(Game.GameData.StatusEffectType.AfflictionTypeDurationAdjustment, OnApplyAdjustDurationOfEffects,                                               false,              false);
            Register(Game.GameData.StatusEffectType.AfflictionTypeDurationMult,      OnApplyMultiplyDurationOfEffects,                                              false,              false);
            Register(Game.GameData.StatusEffectType.SetAnimationStatus,              OnApplySetAnimationStatus,              OnClearSetAnimationStatus,             false,              false);
            Register(Game.GameData.StatusEffectType.WeaponProficiency,               OnApplyWeaponProficiency,               OnClearWeaponProficiency,              false,              false);
            Register(Game.GameData.StatusEffectType.Concentration,                   OnApplyConcentration,                   OnClearConcentration,                  false,              false);
            Register(Game.GameData.StatusEffectType.CannotEquipShields,              OnApplyCannotEquipShields,                                                     false,              false);
            Register(Game.GameData.StatusEffectType.CannotEquipOffhand,              OnApplyCannotEquipOffhand,                                                     false,              false);
            Register(Game.GameData.StatusEffectType.AfflictionImmunity,              OnApplyAfflictionImmunity,                                                     false,              false);
            Register(Game.GameData.StatusEffectType.Immunity,                        OnApplyImmunity,                                                               false,              false);
            Register(Game.GameData.StatusEffectType.InverseKeywordImmunity,          OnApplyInverseKeywordImmunity,                                                 false,              false);
            Register(Game.GameData.StatusEffectType.AfflictionResistance,            OnApplyAfflictionResistance,                                                   false,              false);
            Register(Game.GameData.StatusEffectType.DisableSpellcasting,             OnDisableSpellcasting,                                                         false,              false);
            Register(Game.GameData.StatusEffectType.ChangeForm,                      OnApplyChangeForm,                      OnClearChangeForm,                     false,              false);
            Register(Game.GameData.StatusEffectType.SpellSteal,                      OnApplySpellSteal,                      OnClearSpellSteal,                     false,              false);
            Register(Game.GameData.StatusEffectType.ScriptEvent,                     OnApplyScriptEvent,                                                            false,              false);
            Register(Game.GameData.StatusEffectType.TransitionOVS,                   OnApplyTransitionOVS,                                                          false,              false);
            Register(Game.GameData.StatusEffectType.ScaleMultiplier,                 OnApplyScaleMultiplier,                 OnClearScaleMultiplier,                false,              false);
            Register(Game.GameData.StatusEffectType.AddInjury,                       OnApplyInjury,                                                                 false,              false);
            Register(Game.GameData.StatusEffectType.AdjustSoulboundProgress,         OnAdjustSoulbindProgress,                                                   false,              false);
            Register(Game.GameData.StatusEffectType.BonusWeaponSets,                 OnApplyBonusWeaponSets,                 OnClearBonusWeaponSets,                false,              false);
        }

        /// <summary>
        /// Registers an apply handler with no clear handler, so FireClear is a no-op for this type.
        /// Each flag that is true appends the type to its reapply list.
        /// </summary>
        private static void Register(Game.GameData.StatusEffectType type, StatusEffectApply apply, bool reApplyOnTriggers = false, bool reApplyOnLoad = false)
        {
            s_apply.Add(type, apply);

            if (reApplyOnTriggers)
            {
                s_reApplyOnTriggers.Add(type);
            }

            if (reApplyOnLoad)
            {
                s_reApplyOnLoad.Add(type);
            }
        }

        /// <summary>
        /// Same as the other overload but also stores an undo handler, which FireClear will call
        /// for instances of this type.
        /// </summary>
        private static void Register(Game.GameData.StatusEffectType type, StatusEffectApply apply, StatusEffectClear clear, bool reApplyOnTriggers = false, bool reApplyOnLoad = false)
        {
            s_apply.Add(type, apply);
            s_clear.Add(type, clear);

            if (reApplyOnTriggers)
            {
                s_reApplyOnTriggers.Add(type);
            }

            if (reApplyOnLoad)
            {
                s_reApplyOnLoad.Add(type);
            }
        }

        /// <summary>
        /// Dispatches on instance.GameData.StatusEffectType. An unregistered type is skipped
        /// quietly, so missing table entries show up only as effects that change nothing.
        /// </summary>
        public static void FireApply(StatusEffectInstance statusEffect, float value)
        {
            StatusEffectApply handler;
            if (s_apply.TryGetValue(statusEffect.GameData.StatusEffectType, out handler))
            {
                handler(statusEffect, value);
            }
        }

        /// <summary>
        /// Mirrors FireApply for the undo table; types registered without a clear handler return
        /// here without doing anything.
        /// </summary>
        public static void FireClear(StatusEffectInstance statusEffect, float value)
        {
            StatusEffectClear handler;
            if (s_clear.TryGetValue(statusEffect.GameData.StatusEffectType, out handler))
            {
                handler(statusEffect, value);
            }
        }

        /// <summary>
        /// Linear List.Contains search over the types flagged in the registration table. The same
        /// holds for ShouldReApplyOnLoad.
        /// </summary>
        public static bool ShouldReApplyOnTriggers(Game.GameData.StatusEffectType type)
        {
            return s_reApplyOnTriggers.Contains(type);
        }

        public static bool ShouldReApplyOnLoad(Game.GameData.StatusEffectType type)
        {
            return s_reApplyOnLoad.Contains(type);
        }

        /// <summary>
        /// Heals the target by value without reviving it. A value of 0 returns at once, and an
        /// unconscious target is skipped, which is why OnApplyReviveAndAddHealth revives first.
        /// </summary>
        private static void OnApplyHealth(StatusEffectInstance instance, float value)
        {
            if (value == 0f)
            {
                return;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health && !health.IsUnconscious)
            {
                // The origin may be null; the heal is then credited to no one. This null check is
                // repeated in the max-health handler.
                GameObject owner = instance.Origin == null ? null : instance.Origin.GetStatusEffectOriginGameObjectOwner();
                health.AddHealth(value, owner, null, instance, Health.HealBehavior.DoNotRevive, Health.ReportingBehavior.PopoffAndCombatLog);
            }
        }

        /// <summary>
        /// Applies a maximum-health bonus and then raises current health by the same value. The
        /// cache reset comes first so the new maximum is in place before the heal. Example: max
        /// goes from 100 to 120 with the character at 100, and adding 20 puts them at 120.
        /// </summary>
        private static void OnApplyHealthMax(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health && !health.IsUnconscious)
            {
                // Clears the cached maximum so AddHealth measures against the raised maximum
                // instead of the old one.
                health.ResetCachedStats();
                GameObject owner = instance.Origin == null ? null : instance.Origin.GetStatusEffectOriginGameObjectOwner();
                health.AddHealth(value, owner, null, instance, Health.HealBehavior.DoNotRevive, Health.ReportingBehavior.PopoffOnly);
            }
        }

        /// <summary>
        /// Caps current health at the maximum without this bonus. Dead or unconscious targets are
        /// left alone.
        /// </summary>
        private static void OnClearHealthMax(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health && !health.IsDeadOrUnconscious)
            {
                health.ResetCachedStats();

                float globalHealth = health.CurrentHealth;
                // The effect still counts here, so the value is subtracted from the reported max.
                // Example: max 120 with a bonus of 20 gives 100, so health 110 drops to 100 while
                // health 90 stays.
                float maxHealth = health.GetMaxHealth() - value;

                if (globalHealth > maxHealth)
                {
                    health.SetCurrentHealth(maxHealth);
                }
            }
        }

        /// <summary>
        /// Scales current health by the same ratio as the maximum so the health fraction stays the
        /// same when the multiplier starts.
        /// </summary>
        private static void OnApplyHealthMultiplier(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            var stats = target.GetComponent<CharacterStats>();
            if (health && !health.IsUnconscious)
            {
                stats.ResetCachedHealth();
                float oldHealth = health.CurrentHealth;

                // Works out the share of the maximum that comes from the multiplier on base
                // health. Example: base 100 and value 1.5 give 50, so a max of 150 without it is
                // 100, the ratio is 1.5, and 80 health becomes 120.
                float multipliedBaseHealth = stats.BaseMaxHealth * (value - 1f);
                float maxHealth = stats.GetMaxHealth();
                float maxHealthNoMultiplier = maxHealth - multipliedBaseHealth;
                float adjustmentMult = maxHealth / maxHealthNoMultiplier;
                health.SetCurrentHealth(health.CurrentHealth * adjustmentMult);

                float newHealth = health.CurrentHealth;
                Game.UI.UIPopcornTextManager.ShowNumber(oldHealth - newHealth, target);
            }
        }

        /// <summary>
        /// This mirrors apply. The effect still counts while it clears, as OnClearHealthMax
        /// assumes, so the extra is taken off the max to get the max without it. For example, with
        /// base 100 and value 1.5, the max is 150 and without the extra 100, so the ratio is 0.667
        /// and 120 health becomes 80.
        /// </summary>
        private static void OnClearHealthMultiplier(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            var stats = target.GetComponent<CharacterStats>();
            if (health && !health.IsDeadOrUnconscious)
            {
                stats.ResetCachedHealth();
                float multipliedBaseHealth = stats.BaseMaxHealth * (value - 1f);
                float maxHealth = stats.GetMaxHealth();
                float maxHealthNoMultiplier = maxHealth - multipliedBaseHealth;
                float adjustmentMult = maxHealthNoMultiplier / maxHealth;
                health.SetCurrentHealth(health.CurrentHealth * adjustmentMult);
            }
        }

        /// <summary>
        /// Keeps the health fraction when a constitution change starts. The maximum with the effect
        /// is divided by the maximum worked out from constitution minus the value, then current
        /// health is scaled by that ratio.
        /// </summary>
        private static void OnApplyConstitution(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            CharacterStats stats = target.GetComponent<CharacterStats>();

            if (stats && health && !health.IsDeadOrUnconscious)
            {
                stats.ResetCachedHealth();
                float maxHealth = stats.GetMaxHealth();

                // The effect already counts, so subtracting value gives constitution without it.
                // The result is cast to int, so a fractional value is truncated, for example 14 -
                // 2.5 becomes 11. If the max is 120 with the effect and 100 without, 50 health
                // becomes 60.
                float newMaxHealth = stats.CalculateMaxHealth((int)(stats.Constitution - value));
                float adjustmentMult = maxHealth / newMaxHealth;
                health.SetCurrentHealth(health.CurrentHealth * adjustmentMult);
            }
        }

        /// <summary>
        /// This is the mirror of apply. The effect still counts while it clears, so the value is
        /// taken off constitution to get the max that holds once it is gone.
        /// </summary>
        private static void OnClearConstitution(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            CharacterStats stats = target.GetComponent<CharacterStats>();

            if (stats && health && !health.IsDeadOrUnconscious)
            {

                stats.ResetCachedHealth();
                float maxHealth = stats.GetMaxHealth();

                // Same derivation as apply, but with the ratio inverted. With 120 and 100, 60
                // health drops back to 50.
                float newMaxHealth = stats.CalculateMaxHealth((int)(stats.Constitution - value));
                float adjustmentMult = newMaxHealth / maxHealth;
                health.SetCurrentHealth(health.CurrentHealth * adjustmentMult);
            }
        }

        /// <summary>
        /// Revives an unconscious target that is not dead and then heals it by value.
        /// </summary>
        private static void OnApplyReviveAndAddHealth(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health && !health.IsDead && health.IsUnconscious)
            {
                GameObject owner = instance.Origin == null ? null : instance.Origin.GetStatusEffectOriginGameObjectOwner();
                health.Revive(owner);
            }

            // This runs whether or not a revive happened. OnApplyHealth skips unconscious targets,
            // so the revive has to come first for the heal to land on a downed target.
            OnApplyHealth(instance, value);
        }

        /// <summary>
        /// Kills the target, crediting the origin's owner. The value picks whether the body is
        /// destroyed in a gib.
        /// </summary>
        private static void OnApplyDestroy(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health != null)
            {
                // Value 1 gibs unless NeverGib is set on a living, conscious target. Value 2 gibs
                // only a target that is neither dead nor unconscious. Any other value kills
                // without gibbing. For example, value 2 on a target that is already unconscious
                // leaves fleshDie false.
                bool fleshDie = value == 1f && (!health.NeverGib || health.IsDeadOrUnconscious);
                if (value == 2f && !health.IsDeadOrUnconscious)
                    fleshDie = true;
                health.Kill(instance.GetStatusEffectOriginGameObjectOwner(), null, fleshDie);
            }
        }

        /// <summary>
        /// Sets the target invisible, and for party members also drops the AI's current behaviors
        /// and threats, but only on the change from visible to invisible.
        /// </summary>
        private static void OnApplyInvisible(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            var stats = target.GetComponent<CharacterStats>();
            if (stats != null)
            {
                // Records the state before the change. A target that was already invisible, or
                // that SetInvisible fails to make invisible, keeps its current AI behaviors.
                bool alreadyInvis = stats.IsInvisible(false);
                stats.SetInvisible(true);

                if (!alreadyInvis && stats.IsInvisible(false))
                {
                    var partyMember = target.GetComponent<Game.PartyMember>();
                    if (partyMember)
                    {
                        partyMember.AIController.SafePopAllBehaviors();
                        partyMember.AIController.CancelAllThreats();
                    }
                }
            }
        }

        /// <summary>
        /// Unsets invisibility without checking for other invisibility effects on the target.
        /// </summary>
        private static void OnClearInvisible(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            var stats = target.GetComponent<CharacterStats>();
            if (stats != null)
            {
                stats.SetInvisible(false);
            }
        }

        /// <summary>
        /// Breaks every engagement involving the target through the AI controller. There is no
        /// clear handler, so the engagements are not restored when the effect ends.
        /// </summary>
        private static void OnApplyBreakAllEngagement(StatusEffectInstance instance, float value)
        {
            Game.AIController.BreakAllThreats(instance.Target.GetStatusEffectTargetGameObject(), true);
        }

        /// <summary>
        /// Equips the instance's item in the alternate weapon slot for the summon type. Before that
        /// it removes other summon-weapon effects the new item would collide with, then refreshes
        /// party-member state.
        /// </summary>
        private static void OnApplySummonWeapon(StatusEffectInstance instance, float value)
        {

            var equippable = instance.GameData.ItemValue as Game.GameData.EquippableGameData;
            if (equippable.IsNullOrEmpty())
            {
                return;
            }

            Equipment equipment = instance.Target.GetStatusEffectTargetGameObject().GetComponent<Equipment>();
            if (equipment)
            {
                // Summons go into the second weapon slots: the primary type maps to PrimaryWeapon2
                // and any other type to SecondaryWeapon2. OnClearSummonWeapon repeats this mapping
                // to pop the same slot.
                Game.GameData.EquipmentSlot slot = instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.SummonWeaponPrimarySlot ?
                                             Game.GameData.EquipmentSlot.PrimaryWeapon2 : Game.GameData.EquipmentSlot.SecondaryWeapon2;

                StatusEffectManager manager = ComponentUtils.GetComponent<StatusEffectManager>(instance.Target.GetStatusEffectTargetGameObject());

                s_removeList.Clear();
                s_statusEffectInstances.Clear();
                // Collects every summon-weapon effect on the target into the shared buffer,
                // including this instance, which the loop skips.
                manager.FindStatusEffects(StatusEffectUtility.IsStatusEffectSummonWeapon, s_statusEffectInstances);
                int removeListCount = s_statusEffectInstances.Count;
                for (int i = 0; i < removeListCount; ++i)
                {
                    StatusEffectInstance statusInstance = s_statusEffectInstances[i];
                    if (statusInstance == instance)
                        continue;

                    // An existing summon is displaced if it uses the same slot type, or if the new
                    // item is permitted in both primary and secondary, in which case every other
                    // summon goes.
                    if (statusInstance.GameData.StatusEffectType == instance.GameData.StatusEffectType ||
                        equippable.EquipmentSlot == Game.GameData.PermittedEquipmentSlot.BothPrimaryAndSecondary)
                    {
                        s_removeList.Add(statusInstance);
                    }
                }

                // Removal happens only after the scan so that changes to the manager's effect list
                // cannot disturb the loop over the buffer.
                for (int i = s_removeList.Count - 1; i >= 0; --i)
                {
                    s_removeList[i].Remove(false);
                }

                // Empties both shared buffers so no instance references stay in them after this
                // call.
                s_statusEffectInstances.Clear();
                s_removeList.Clear();

                // The instance is passed with the weapon so the equipment can tie the summoned
                // item to this effect.
                equipment.PushSummonedWeapon(equippable, slot, instance);

                Game.PartyMember partyMember = instance.Target.GetStatusEffectTargetGameObject().GetComponent<Game.PartyMember>();
                if (partyMember != null)
                {
                    partyMember.UpdateStateAfterWeaponSetChange(true, false);
                }
            }
        }

        /// <summary>
        /// Pops the summoned weapon from the slot chosen by the same primary-or-secondary rule as
        /// apply, then refreshes party-member state with the first argument false.
        /// </summary>
        private static void OnClearSummonWeapon(StatusEffectInstance instance, float value)
        {
            Equipment equipment = instance.Target.GetStatusEffectTargetGameObject().GetComponent<Equipment>();
            if (equipment)
            {
                Game.GameData.EquipmentSlot slot = instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.SummonWeaponPrimarySlot ?
                                                    Game.GameData.EquipmentSlot.PrimaryWeapon2 : Game.GameData.EquipmentSlot.SecondaryWeapon2;

                equipment.PopSummonedWeapon(slot);

                Game.PartyMember partyMember = instance.Target.GetStatusEffectTargetGameObject().GetComponent<Game.PartyMember>();
                if (partyMember != null)
                {
                    partyMember.UpdateStateAfterWeaponSetChange(false, false);
                }
            }
        }

        /// <summary>
        /// Adds the instance's item to the target's quickbar. A zero count means fill to the
        /// character's MaxQuickSlots.
        /// </summary>
        private static void OnApplySummonConsumable(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            QuickbarInventory quickbarInventory = target.GetComponent<QuickbarInventory>();
            if (quickbarInventory != null && !instance.GameData.ItemValue.IsNullOrEmpty())
            {
                // The cast truncates, so 2.9 gives 2 items and 0.5 gives 0, which then falls back
                // to MaxQuickSlots.
                int itemCount = (int)value;
                if (itemCount == 0)
                {
                    itemCount = stats.MaxQuickSlots;
                }
                quickbarInventory.AddItems(instance.GameData.ItemValue, itemCount);
            }
        }

        private static void OnClearSummonConsumable(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            CharacterStats stats = target.GetComponent<CharacterStats>();
            QuickbarInventory quickbarInventory = target.GetComponent<QuickbarInventory>();
            if (quickbarInventory != null && !instance.GameData.ItemValue.IsNullOrEmpty())
            {
                // The count is derived exactly as in apply, so the clear asks to destroy the same
                // number of items that apply asked to add.
                int itemCount = (int)value;
                if (itemCount == 0)
                {
                    itemCount = stats.MaxQuickSlots;
                }
                while (itemCount > 0)
                {
                    int destroyedCount = quickbarInventory.DestroyItems(instance.GameData.ItemValue, itemCount);
                    if (destroyedCount == itemCount)
                    {
                        break;
                    }
                    itemCount = destroyedCount;
                }
            }
        }

        /// <summary>
        /// Apply and clear both recheck the slot limit against the current max. The clear hook
        /// runs while the bonus still counts, so it checks against the max without the bonus.
        /// </summary>
        private static void OnApplyBonusQuickSlots(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ValidateQuickSlots(target, 0);
        }

        private static void OnClearBonusQuickSlots(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ValidateQuickSlots(target, (int)value);
        }

        private static void OnApplyBonusWeaponSets(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ValidateWeaponSets(target, 0);
        }

        private static void OnClearBonusWeaponSets(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ValidateWeaponSets(target, (int)value);
        }

        /// <summary>
        /// Moves quickbar items whose UiSlot lies outside the allowed range into the party's
        /// inventory. Apply passes 0, and clear passes the bonus being removed.
        /// </summary>
        private static void ValidateQuickSlots(GameObject target, int removedSlots)
        {
            var quickbarInventory = target.GetComponent<QuickbarInventory>();
            if (quickbarInventory != null)
            {

                // Example: GetMaxItems returns 6 while a bonus of 2 is being cleared, so slots 4
                // and 5 (UiSlot >= 4) are emptied.
                var maxQuickSlots = quickbarInventory.GetMaxItems() - removedSlots;

                // Items are gathered first and removed afterwards, so that RemoveItem cannot shift
                // ItemList while it is being scanned.
                var itemsToRemove = new List<Item>();
                for (int i = 0; i < quickbarInventory.ItemList.Count; ++i)
                {
                    var item = quickbarInventory.ItemList[i];
                    if (item != null && item.UiSlot >= maxQuickSlots)
                    {
                        itemsToRemove.Add(item);
                    }
                }

                for (int i = 0; i < itemsToRemove.Count; ++i)
                {
                    Item newItem = quickbarInventory.RemoveItem(itemsToRemove[i]);
                    // RemoveItem's returned item, not the original reference, is the one handed to
                    // the party.
                    Onyx.SingletonBehavior<PartyManager>.Instance.PartyAddItem(newItem, target);
                }

            }
        }

        /// <summary>
        /// Re-enforces the current MaxWeaponSets, less the sets of a bonus being cleared. Nothing
        /// happens if the stats, the equipment or the party manager is missing.
        /// </summary>
        private static void ValidateWeaponSets(GameObject target, int removedSets)
        {
            var characterStats = target.GetComponent<CharacterStats>();
            var equipment = target.GetComponent<Equipment>();
            var partyManager = Onyx.SingletonBehavior<PartyManager>.Instance;
            if (characterStats != null && equipment != null && partyManager != null)
            {
                // Example: MaxWeaponSets is 4 while a bonus of 2 is cleared, and there are 4
                // weapon sets. The loop runs for indices 2 and 3, emptying both weapon slots in
                // each and giving the items to the party. If the limit is at or above the array
                // length, the loop does not run.
                var maxWeaponSets = characterStats.MaxWeaponSets - removedSets;
                // iterate from the first weapon set beyond the allowed count until length of current item sets
                for (int i = maxWeaponSets; i<equipment.CurrentItems.WeaponSets.Length; ++i)
                {
                    // Both hands of each surplus set are unequipped; each returned item goes to
                    // PartyAddItem.
                    var removedItem =  equipment.UnEquip(GameData.EquipmentSlot.PrimaryWeapon, i);
                    partyManager.PartyAddItem(removedItem, target);

                    removedItem = equipment.UnEquip(GameData.EquipmentSlot.SecondaryWeapon, i);
                    partyManager.PartyAddItem(removedItem, target);
                }

            }
        }

        /// <summary>
        /// Deals value as damage of the effect's damage type. Zero is ignored so no empty hit is
        /// reported.
        /// </summary>
        private static void OnApplyDamage(StatusEffectInstance instance, float value)
        {
            if (value == 0f)
            {
                return;
            }

            ApplyDamageHelper(instance, value);
            
        }

        /// <summary>
        /// Deals damage and then starts each child effect listed in StatusEffectsValue, using the
        /// damage actually done as the child's value. Example: a 40-point hit reduced to 30 by
        /// defenses starts every child with value 30.
        /// </summary>
        private static void OnApplyDamagePlusStatusEffect(StatusEffectInstance instance, float value)
        {
            if (value == 0f)
            {
                return;
            }
            float damageDone = ApplyDamageHelper(instance, value);

            // The child effects are added through the StatusEffectManager on the origin's owner,
            // with this instance passed as their source.
            var manager = ComponentUtils.GetComponent<StatusEffectManager>(instance.Origin.GetStatusEffectOriginGameObjectOwner());
            for (int i = 0; i < instance.GameData.StatusEffectsValue.Count; ++i)
            {
                manager.AddNewEffectWithValueOverride(instance.GameData.StatusEffectsValue[i], instance, damageDone, instance.Empowered, instance.ShapeAdjust, false);
            }
        }

        /// <summary>
        /// Builds a DamageInfo aimed at the target with the origin's owner as attacker. It returns
        /// the amount DoDamage reports, or 0 when the target has no Health component.
        /// </summary>
        private static float ApplyDamageHelper(StatusEffectInstance instance, float value)
        {
            Health target = instance.Target.GetStatusEffectTargetGameObject().GetComponent<Health>();
            if (target != null)
            {
                DamageInfo damage = new DamageInfo(target.gameObject, value, null);
                damage.Attacker = instance.GetStatusEffectOriginGameObjectOwner();
                damage.DamageType = instance.GameData.DamageTypeValue;
                // Hostility can only be switched on here: a hostile effect marks the attack
                // hostile, but a non-hostile effect leaves DamageInfo's own value in place.
                damage.AttackIsHostile = damage.AttackIsHostile || instance.GameData.IsHostile;
                // The penetration breakdown is filled by the instance, and its total is stored
                // with the breakdown so the damage calculation can read both.
                StatBreakdown pen = StatBreakdownUtility.AllocatePenetrationBreakdown();
                pen.Total = instance.CalculatePenetration(pen);
                damage.RememberPenetrationRating(pen.Total,pen);

                // DoDamage's result is converted to float so DamagePlusStatusEffect can pass it on
                // as a value override.
                return (float)target.DoDamage(damage, instance);
            }

            return 0f;
        }

        /// <summary>
        /// Adds value seconds to the timed effects on the target that match this adjuster's type.
        /// Zero returns at once.
        /// </summary>
        private static void OnApplyAdjustDurationOfEffects(StatusEffectInstance instance, float value)
        {
            if (value == 0f)
            {
                return;
            }

            // The scan runs from the last effect to the first, over the target's full effect list.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance statusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                // Only adjust timed effects
                if (statusEffect.DurationType != StatusEffectDurationType.UseDurationTime)
                {
                    continue;
                }

                // The query is keyed on the candidate effect and its affliction type, and is then
                // matched against this adjuster. A nonzero result skips the candidate.
                StatusEffectQueryParams query = new StatusEffectQueryParams();

                query.KeywordSource = statusEffect; // don't want to adjust our own effect, also prevents from adjusting effects that came from the abilities we have.
                query.AfflictionType = statusEffect.AfflictionType;

                // Only effects that match this instance's query are adjusted. Any mismatch skips
                // the effect.
                if (query.Match(instance) != 0)
                {
                    continue;
                }
                else
                {
                    // now check each type
                    if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.AdjustDurationOfHostileEffects
                        && statusEffect.GameData.IsHostile)
                    {
                        // Each branch pairs one adjuster type with its filter: hostile,
                        // beneficial, listed in this instance's status effects, or an affliction
                        // of the configured type. A candidate gets the bonus at most once per call
                        // because the branches are exclusive.
                        statusEffect.AddBonusDuration(value);
                    }

                    else if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.AdjustDurationOfBeneficialEffects
                            && statusEffect.GameData.IsHostile == false)
                    {
                        statusEffect.AddBonusDuration(value);
                    }
                    else if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.StatusEffectDurationAdjustment
                            && StatusEffectUtility.StatusEffectHasStatusEffectValue(instance, statusEffect.GameData))
                    {
                        statusEffect.AddBonusDuration(value);
                    }
                    else if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.AfflictionTypeDurationAdjustment
                            && statusEffect.IsAfflictionOfType(instance.GameData.AfflictionTypeValue))
                    {
                        statusEffect.AddBonusDuration(value);
                    }
                }
            }
        }

        /// <summary>
        /// Multiplies the total duration of matching effects by value, using the same query and
        /// type branches as the additive version. Zero returns at once.
        /// </summary>
        private static void OnApplyMultiplyDurationOfEffects(StatusEffectInstance instance, float value)
        {
            if (value == 0f)
            {
                return;
            }

            // Unlike the additive handler, this loop has no duration-type check before the query
            // match.
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance statusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                StatusEffectQueryParams query = new StatusEffectQueryParams();

                query.KeywordSource = statusEffect; // don't want to adjust our own effect, also prevents from adjusting effects that came from the abilities we have.
                query.AfflictionType = statusEffect.AfflictionType;

                if(query.Match(instance) != 0)
                {
                    continue;
                }
                else
                {
                    // now check each type
                    if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.HostileEffectDurationMultiplier
                        && statusEffect.GameData.IsHostile)
                    {
                        // Example: a 10-second hostile effect under a 1.5 multiplier gets a total
                        // duration of 15 seconds.
                        statusEffect.MultiplyTotalDuration(value);
                    }
                    else if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.BeneficialEffectDurationMultiplier
                            && statusEffect.GameData.IsHostile == false)
                    {
                        statusEffect.MultiplyTotalDuration(value);
                    }
                    else if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.StatusEffectDurationMultiplier
                            && StatusEffectUtility.StatusEffectHasStatusEffectValue(instance, statusEffect.GameData))
                    {
                        statusEffect.MultiplyTotalDuration(value);
                    }
                    else if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.AfflictionTypeDurationMult
                            && statusEffect.IsAfflictionOfType(instance.GameData.AfflictionTypeValue))
                    {
                        statusEffect.MultiplyTotalDuration(value);
                    }
                }
            }
        }

        /// <summary>
        /// Suspends every hostile or every beneficial effect on the target, depending on which
        /// suspend type this is. Suspend effects themselves are excluded, so this instance and any
        /// other suspend stay active.
        /// </summary>
        private static void OnApplySuspendEffects(StatusEffectInstance instance, float value)
        {
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance statusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.SuspendHostileEffects &&
                    statusEffect.GameData.IsHostile ||
                    instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.SuspendBeneficialEffects &&
                    !statusEffect.GameData.IsHostile)
                {
                    // Can't suspend yourself or other suspend effects
                    if (statusEffect.GameData.StatusEffectType != Game.GameData.StatusEffectType.SuspendHostileEffects &&
                        statusEffect.GameData.StatusEffectType != Game.GameData.StatusEffectType.SuspendBeneficialEffects)
                    {
                        // Suspension is not recorded here; OnClearSuspendEffects chooses what to
                        // resume by comparing application times.
                        statusEffect.Suspend();
                    }
                }
            }
        }

        /// <summary>
        /// Resumes effects of the same hostility that were applied no later than this suspend
        /// effect. Effects added afterwards are left untouched.
        /// </summary>
        private static void OnClearSuspendEffects(StatusEffectInstance instance, float value)
        {
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance statusEffect = instance.Target.StatusEffectManager.StatusEffects[i];

                if (instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.SuspendHostileEffects &&
                    statusEffect.GameData.IsHostile ||
                    instance.GameData.StatusEffectType == Game.GameData.StatusEffectType.SuspendBeneficialEffects &&
                    !statusEffect.GameData.IsHostile)
                {
                    // Only unsuspend effects that were already present as this effect was applied
                    if (statusEffect.ApplicationTime <= instance.ApplicationTime)
                    {
                        statusEffect.Unsuspend();
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the target away from the origin owner's position. Value is the push strength and
        /// ExtraValue is passed as the helper's last argument; zero value does nothing.
        /// </summary>
        private static void OnApplyPush(StatusEffectInstance instance, float value)
        {
            if (value == 0f)
            {
                return;
            }

            GameObject attacker = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();

            if (target != null && attacker != null)
            {
                // The push needs both objects; it is skipped if either the target or the attacker
                // resolves to null.
                AttackBase.PushEnemyHelper(target, attacker.transform.position, value, instance.GameData.ExtraValue);
            }
        }

        /// <summary>
        /// Removes existing food, drink and drug effects from the target at the moment this effect
        /// starts. There is no clear handler and nothing here blocks later ones.
        /// </summary>
        private static void OnApplyCantUseFoodDrinkDrugs(StatusEffectInstance instance, float value)
        {
            StatusEffectManager manager = instance.Target.StatusEffectManager;
            manager.ClearStatusEffects(StatusEffectUtility.IsStatusEffectFromFood);
        }

        /// <summary>
        /// Freezing goes through paired add and remove calls on the Mover; OnClearCannotMove makes
        /// the matching remove call.
        /// </summary>
        private static void OnApplyCannotMove(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover != null)
            {
                mover.AddFrozenEffect();
            }
        }

        private static void OnClearCannotMove(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover != null)
            {
                mover.RemoveFrozenEffect();
            }
        }

        /// <summary>
        /// Moves the target onto the origin's team and rebuilds its AI for the new side. Selection
        /// and behaviors are reset first through PrepareToChangeTeams.
        /// </summary>
        private static void OnApplyTakeControl(StatusEffectInstance instance, float value)
        {
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            // Runs before the team change so the target is deselected and its old behaviors are
            // popped while it is still on its original side.
            PrepareToChangeTeams(target);

            Faction originFaction = ComponentUtils.GetComponent<Faction>(origin);
            Faction targetFaction = ComponentUtils.GetComponent<Faction>(target);
            if (originFaction != null && targetFaction != null)
            {
                // TemporarilyChangeTeam is paired with PopTemporaryTeam in the clear handler. It
                // is skipped when either object lacks a Faction.
                targetFaction.TemporarilyChangeTeam(originFaction.CurrentTeam);
            }

            // The branches depend on party membership: a party origin taking an outsider, or an
            // outside origin taking a party member. When both or neither are in the party, only
            // the team change and the reset above happen.
            bool originIsActivePartyMember = SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(origin);
            bool targetIsActivePartyMember = SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(target);

            // Ally controlling an Enemy
            if (originIsActivePartyMember && !targetIsActivePartyMember)
            {
                // The controlled enemy loses every behavior including its default, idles by
                // default, and is pushed a preparing-to-act behavior that requests help from the
                // origin with the flag false.
                AIController ai = ComponentUtils.GetComponent<AIController>(target);
                if (ai)
                {
                    ai.BehaviorStack.ClearAllBehaviorsIncludingDefaultBehavior();
                    ai.BehaviorStack.SetDefaultBehavior(AIBehaviorManager.AllocateIdleBehavior());
                    var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest(origin, false);
                    ai.BehaviorStack.PushBehavior(behavior, true);
                }
            }
            // Enemy controlling an Ally
            else if (!originIsActivePartyMember)
            {
                if (targetIsActivePartyMember)
                {
                    // The ally stays in the party but can no longer be controlled. Auto-attack is
                    // forced to Aggressive and class decision trees are set, so the AI runs it for
                    // the origin's side.
                    SingletonBehavior<PartyManager>.Instance.SetPartyMemberStatus(target, Game.GameData.PartyMemberStatus.ActiveNotControllable);

                    targetFaction.AIController.GetAutoAttackSettings().OverrideSettings(Game.GameData.AutoAttackType.Aggressive);
                    targetFaction.AIController.SetClassDecisionTrees();

                    var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest(origin, true);
                    targetFaction.AIController.BehaviorStack.PushBehavior(behavior, true);
                }
            }
        }

        /// <summary>
        /// Returns the target to its own team and undoes the party-side changes made on apply.
        /// </summary>
        private static void OnClearTakeControl(StatusEffectInstance instance, float value)
        {
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();

            // Check if origin is a trap, and use owner instead
            var trap = ComponentUtils.GetComponent<Trap>(origin);
            // When the origin owner is a trap, the trap's owner is used instead, so the enemy's
            // new preferred target is a character.
            if (trap != null)
            {
                origin = trap.Owner;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            PrepareToChangeTeams(target);

            Faction originFaction = ComponentUtils.GetComponent<Faction>(origin);
            Faction targetFaction = ComponentUtils.GetComponent<Faction>(target);
            if (targetFaction != null)
            {
                // Pops the team pushed on apply. It is skipped only if the target has no Faction.
                targetFaction.PopTemporaryTeam();
            }

            bool isPartyMember = SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(target);
            if (isPartyMember)
            {
                // Only a party member still marked ActiveNotControllable is made Active again with
                // its auto-attack override removed, so another system's status is not overwritten.
                if (SingletonBehavior<PartyManager>.Instance.GetPartyMemberStatus(target) == Game.GameData.PartyMemberStatus.ActiveNotControllable)
                {
                    SingletonBehavior<PartyManager>.Instance.SetPartyMemberStatus(target, Game.GameData.PartyMemberStatus.Active);
                    targetFaction.AIController.GetAutoAttackSettings().ClearOverrideSettings();
                }
            }
            else
            {
                // Non-party targets are pushed to act with the origin's faction as preferred
                // target.
                var behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget(originFaction, true);
                targetFaction.AIController.BehaviorStack.PushBehavior(behavior, true);
            }
        }

        /// <summary>
        /// Shared by apply and clear: deselects the target if it is a party member and pops its AI
        /// behaviors so nothing queued on the old team carries over.
        /// </summary>
        private static void PrepareToChangeTeams(GameObject target)
        {
            SingletonBehavior<PartyManager>.Instance.DeselectPartyMember(target);

            AIController ai = ComponentUtils.GetComponent<AIController>(target);
            if (ai) ai.SafePopAllBehaviors();
        }

        /// <summary>
        /// Changes the target's wound count through WoundsTrait. Negative values expend wounds.
        /// Positive values add (int)value wounds, each either directly or through damage when
        /// ExtraValue is positive and the target has Health.
        /// </summary>
        private static void OnApplyAddWounds(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            var health = ComponentUtils.GetComponent<Health>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                WoundsTrait wounds = stats.AbilityList.FindAbilityByType<WoundsTrait>();
                if (wounds != null)
                {
                    // Example: value -2.7 expends 2 wounds, since -value is truncated to int.
                    if(value < 0f)
                    {
                        wounds.ExpendResource((int)-value);
                    }
                    else
                        for (int i = 0; i < (int)value; ++i)
                        {
                            // In damage mode each wound deals the Raw damage WoundsTrait says is
                            // needed. A wound is also added directly only when
                            // WoundDamageConversionPercent is 0; otherwise only the damage is
                            // dealt.
                            if (instance.GameData.ExtraValue > 0f && health != null)
                        {
                                float damageToWound = wounds.DamageNeededToWound();
                                health.DoDamage(damageToWound, Game.GameData.DamageType.Raw, instance);
                                if (wounds.WoundsTraitData.WoundDamageConversionPercent == 0)
                                    wounds.AddNewWound();
                            }
                            else
                            {
                                wounds.AddNewWound();
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Adds value to the target's focus if it has a FocusTrait. The value is passed as a float.
        /// </summary>
        private static void OnApplyAddFocus(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                FocusTrait focusTrait = stats.AbilityList.FindAbilityByType<FocusTrait>();
                if (focusTrait != null)
                {
                    focusTrait.AddFocus(value);
                }
            }
        }

        /// <summary>
        /// Restores (int)value phrases through ChanterTrait; the truncation means 1.9 restores 1.
        /// </summary>
        private static void OnApplyAddPhrases(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                ChanterTrait chant = stats.AbilityList.FindAbilityByType<ChanterTrait>();
                if (chant != null)
                {
                    chant.RestoreResource((int)value);
                }
            }
        }

        /// <summary>
        /// Restores class resources. With no class set, every class from CustomGameDataLookup is
        /// restored; otherwise only ClassValue is. The same three calls run per class.
        /// </summary>
        private static void OnApplyAddResource(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                var limitClass = instance.GameData.ClassValue;

                if (limitClass.IsNullOrEmpty())
                {
                    foreach(var classType in CustomGameDataLookup.GetAllClasses())
                    {
                        // The gain is value times the class's ResourceConversionRate, truncated.
                        // Example: value 3 at rate 0.5 gives 1. ExtraValue is truncated and passed
                        // as the random-spell-cast count.
                        var resourcesGained = (int)(value * classType.ResourceConversionRate);
                        var randomCastCount = (int)instance.ExtraValue;
                        stats.RestoreRandomSpellCast(classType, resourcesGained, randomCastCount);
                        stats.RestoreAccruedResource(classType, resourcesGained);
                        // restore to both

                        stats.AddClassAbilityPoolPoints(classType, resourcesGained);
                    }
                }
                else
                {
                    var resourcesGained = (int)(value * limitClass.ResourceConversionRate);
                    var randomCastCount = (int)instance.ExtraValue;
                    stats.RestoreRandomSpellCast(limitClass, resourcesGained, randomCastCount);
                    stats.RestoreAccruedResource(limitClass, resourcesGained);
                    // restore to both

                    stats.AddClassAbilityPoolPoints(limitClass, resourcesGained);
                }
            }
        }

        /// <summary>
        /// Adds value, truncated to int, to EmpowerPoints. A negative value lowers the points.
        /// </summary>
        private static void OnApplyAddEmpowerPoints(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                stats.EmpowerPoints += (int)value;
            }
        }

        /// <summary>
        /// Asks FocusTrait to validate current focus against the maximum as it now stands.
        /// </summary>
        private static void OnResetMaxFocus(StatusEffectInstance instance, float value)
        {
            CharacterStats stats = ComponentUtils.GetComponent<CharacterStats>(instance.Target.GetStatusEffectTargetGameObject());
            if (stats != null)
            {
                FocusTrait focusTrait = stats.AbilityList.FindAbilityByType<FocusTrait>();
                if (focusTrait != null)
                {
                    focusTrait.ValidateFocus();
                }
            }
        }

        /// <summary>
        /// The clear hook runs while the effect still counts, so focus is revalidated without it.
        /// </summary>
        private static void OnClearMaxFocus(StatusEffectInstance instance, float value)
        {
            instance.IsApplied = false;
            OnResetMaxFocus(instance, value);
            instance.IsApplied = true;
        }

        /// <summary>
        /// Sets ForceWalk as a plain flag, and clear resets it to false.
        /// </summary>
        private static void OnApplyForceWalk(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover)
            {
                mover.ForceWalk = true;
            }
        }

        private static void OnClearForceWalk(StatusEffectInstance instance, float value)
        {
            Mover mover = ComponentUtils.GetComponent<Mover>(instance.Target.GetStatusEffectTargetGameObject());
            if (mover)
            {
                mover.ForceWalk = false;
            }
        }

        /// <summary>
        /// The float value is cast to int and then to StatusEffectAnimType, so the data must hold
        /// the enum's number. Clear sets None.
        /// </summary>
        private static void OnApplySetAnimationStatus(StatusEffectInstance instance, float value)
        {
            AnimationController anim = ComponentUtils.GetComponent<AnimationController>(instance.Target.GetStatusEffectTargetGameObject());
            if (anim)
            {
                anim.SetStatusEffect((Game.GameData.StatusEffectAnimType)(int)value);
            }
        }

        private static void OnClearSetAnimationStatus(StatusEffectInstance instance, float value)
        {
            AnimationController anim = ComponentUtils.GetComponent<AnimationController>(instance.Target.GetStatusEffectTargetGameObject());
            if (anim)
            {
                anim.SetStatusEffect(Game.GameData.StatusEffectAnimType.None);
            }
        }

        /// <summary>
        /// Rechecks proficiency abilities for both current weapons and unarmed proficiency.
        /// OnClearWeaponProficiency calls this with IsApplied false so the check runs without the
        /// effect.
        /// </summary>
        private static void OnApplyWeaponProficiency(StatusEffectInstance instance, float value)
        {
            if (instance != null && instance.Target != null)
            {
                var target = instance.Target.GetStatusEffectTargetGameObject();
                var equipment = ComponentUtils.GetComponent<Equipment>(target);
                if (equipment)
                {
                    var primaryWeapon = equipment.CurrentItems.PrimaryWeapon;
                    if (primaryWeapon != null)
                        primaryWeapon.ValidateProficiencyAbility(equipment.gameObject);

                    var secondaryWeapon = equipment.CurrentItems.SecondaryWeapon;
                    if (secondaryWeapon != null)
                        secondaryWeapon.ValidateProficiencyAbility(equipment.gameObject);
                }

                var characterStats = ComponentUtils.GetComponent<CharacterStats>(target);
                if (characterStats)
                {
                    characterStats.UpdateUnarmedProficiency();
                }
            }
        }

        /// <summary>
        /// The clear hook runs while the effect still counts, so the validation runs without it.
        /// </summary>
        private static void OnClearWeaponProficiency(StatusEffectInstance instance, float value)
        {
            instance.IsApplied = false;
            OnApplyWeaponProficiency(instance, value);
            instance.IsApplied = true;
        }

        /// <summary>
        /// Shows the begin text only for a living, conscious, targetable target. The clear shows
        /// the end text for the same string table entry.
        /// </summary>
        private static void OnApplyConcentration(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health && !health.IsDeadOrUnconscious
                && health.IsTargetable())
            {
                Game.UI.UIPopcornTextManager.ShowEffectBeginText(GuiStringTable.GetText(1217), instance.Target.GetStatusEffectTargetGameObject());
            }
        }

        private static void OnClearConcentration(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = target.GetComponent<Health>();
            if (health && !health.IsDeadOrUnconscious)
            {
                Game.UI.UIPopcornTextManager.ShowEffectEndText(GuiStringTable.GetText(1217), false, instance.Target.GetStatusEffectTargetGameObject());
            }
        }

        /// <summary>
        /// Unequips any shield found in either hand of both weapon sets and gives it to the party.
        /// </summary>
        private static void OnApplyCannotEquipShields(StatusEffectInstance instance, float value)
        {

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment != null)
            {
                ClearShield(equipment, Game.GameData.EquipmentSlot.PrimaryWeapon);
                ClearShield(equipment, Game.GameData.EquipmentSlot.SecondaryWeapon);
                ClearShield(equipment, Game.GameData.EquipmentSlot.PrimaryWeapon2);
                ClearShield(equipment, Game.GameData.EquipmentSlot.SecondaryWeapon2);
            }
        }

        /// <summary>
        /// Slots with no item or a non-shield item are left as they are.
        /// </summary>
        public static void ClearShield(Equipment equipment, Game.GameData.EquipmentSlot slot)
        {
            var equippable = equipment.CurrentItems.GetItemInSlot(slot);

            if (equippable != null)
            {
                var shield = equippable.GetShieldComponent();

                if (shield != null)
                {
                    ClearItemSlot(equipment, slot);
                }
            }
        }

        /// <summary>
        /// Unequips the slot and puts the item into party storage. Empty slots do nothing.
        /// </summary>
        public static void ClearItemSlot(Equipment equipment, Game.GameData.EquipmentSlot slot)
        {
            Equippable unequipped = equipment.UnEquip(slot);

            if (unequipped != null)
            {
                // A non-null result from PartyAddItem is an item that could not be stored; it is
                // logged as lost and destroyed.
                Item lostItem = Onyx.SingletonBehavior<PartyManager>.Instance.PartyAddItem(unequipped, equipment.gameObject);
                if (lostItem != null)
                {
                    UnityEngine.Debug.LogError("Lost item (" + lostItem.GetDebugName() + "): from status effect.");
                    lostItem.Destroy();
                }
            }
        }

        /// <summary>
        /// Empties both off-hand slots, whatever they hold, through ClearItemSlot.
        /// </summary>
        public static void OnApplyCannotEquipOffhand(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment != null)
            {
                ClearItemSlot(equipment, Game.GameData.EquipmentSlot.SecondaryWeapon);
                ClearItemSlot(equipment, Game.GameData.EquipmentSlot.SecondaryWeapon2);
            }
        }

        /// <summary>
        /// Removes, with all stacks, every affliction on the target whose type matches the
        /// configured affliction type.
        /// </summary>
        private static void OnApplyAfflictionImmunity(StatusEffectInstance instance, float value)
        {
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance status = instance.Target.StatusEffectManager.StatusEffects[i];
                if (status.IsAffliction)
                {
                    if(status.AfflictionType == instance.GameData.AfflictionTypeValue)
                    {
                        status.RemoveWithAllStacks();
                    }
                }
            }
        }

        /// <summary>
        /// Removes every effect on the target that has a keyword from this effect's attack filter.
        /// </summary>
        private static void OnApplyImmunity(StatusEffectInstance instance, float value)
        {
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance status = instance.Target.StatusEffectManager.StatusEffects[i];

                if (status.HasKeyword(instance.GameData.AttackFilter.Keywords))
                {
                    status.RemoveWithAllStacks();
                }
            }
        }

        /// <summary>
        /// The inverse of OnApplyImmunity: removes every effect that lacks KeywordValue.
        /// </summary>
        private static void OnApplyInverseKeywordImmunity(StatusEffectInstance instance, float value)
        {
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance status = instance.Target.StatusEffectManager.StatusEffects[i];

                if (!status.HasKeyword(instance.GameData.KeywordValue))
                {
                    status.RemoveWithAllStacks();
                }
            }
        }

        /// <summary>
        /// Weakens matching afflictions by the rounded value. No clear handler restores their
        /// strength.
        /// </summary>
        private static void OnApplyAfflictionResistance(StatusEffectInstance instance, float value)
        {
            for (int i = instance.Target.StatusEffectManager.StatusEffects.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance status = instance.Target.StatusEffectManager.StatusEffects[i];
                if (status.IsAffliction)
                {
                    if (status.AfflictionType == instance.GameData.AfflictionTypeValue)
                    {
                        // Mathf.RoundToInt rounds halves to the even number, so 2.5 weakens by 2
                        // and 3.5 by 4.
                        status.AdjustAfflictionStrength(-Mathf.RoundToInt(value));
                    }
                }
            }
        }

        /// <summary>
        /// Turns the target into another form. It drops other form changes, swaps model, animator,
        /// abilities and equipment, then stores the record in instance.CustomData for
        /// OnClearChangeForm. Game data of the wrong type is logged and ignored.
        /// </summary>
        private static void OnApplyChangeForm(StatusEffectInstance instance, float value)
        {
            Game.GameData.ChangeFormEffectGameData gameData = instance.GameData as Game.GameData.ChangeFormEffectGameData;
            if (gameData.IsNullOrEmpty())
            {
                Debug.LogError("Status effect " + instance.GetDebugName() + " needs to be of type Change Form Effect Game Data");
                return;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            var manager = ComponentUtils.GetComponent<StatusEffectManager>(target);

            // Remove all other form changes   
            s_removeList.Clear();
            s_statusEffectInstances.Clear();
            manager.FindStatusEffectsByType(Game.GameData.StatusEffectType.ChangeForm, s_statusEffectInstances);
            int findCount = s_statusEffectInstances.Count;
            for (int i = 0; i < findCount; ++i)
            {
                StatusEffectInstance status = s_statusEffectInstances[i];
                if (status != instance)
                {
                    s_removeList.Add(status);
                }
            }

            // Effects are removed only after the scan, from the shared buffer, so the manager's
            // lists are not changed while being read.
            for (int i = s_removeList.Count - 1; i >= 0; --i)
            {
                StatusEffectInstance status = s_removeList[i];
                // An active modal ability that produced the old form is deactivated before its
                // effect is removed, so the toggle does not stay on without its form.
                GenericAbility ability = status.Origin.GetOriginOfType<GenericAbility>();
                if (ability != null && ability.GenericAbilityData.IsModal && ability.IsActive)
                {
                    ability.Deactivate(true);
                }
                status.Remove(false);
            }

            // Both shared buffers are emptied so they hold no references after the handler.
            s_statusEffectInstances.Clear();
            s_removeList.Clear();

            // This record collects every change made below so the clear handler can reverse
            // exactly those changes.
            ChangeFormData data = new ChangeFormData();

            // The model swap runs only when a new appearance is named. Without one, data.Model is
            // never set and RestoreForm later has nothing to undo.
            if (!string.IsNullOrEmpty(gameData.NewFormAppearance))
            {
                data.ModelVisualData = ResourceManager.LoadAsset(gameData.NewFormAppearance, AssetBundleHint.Characters) as CharacterModelVisualData;
                SwitchForm(target, gameData, data);
            }

            AddTempFormAbilities(target, gameData, data);

            AddTempFormEquipment(target, gameData, data);

            // Regenerate appearance to react to new equipment
            if (string.IsNullOrEmpty(gameData.NewFormAppearance))
            {
                var appearance = target.GetComponent<NPCAppearance>();
                if (appearance)
                {
                    appearance.Regenerate();
                }
            }

            if (!gameData.AnimationAudio.IsEmpty())
            {
                AnimationAudioPlayer animAudio = ComponentUtils.GetComponent<AnimationAudioPlayer>(target);
                if(animAudio != null)
                {
                    animAudio.SetAnimationAudioData(gameData.AnimationAudio);
                    animAudio.LoadBank();
                }
            }

            // Rebuilds any queued attack so it runs in the new form.
            ReissueAttack(target);

            AlphaControl alphaControl = target.GetComponent<AlphaControl>();
            if (alphaControl)
            {
                alphaControl.Refresh();
            }

            // Stored before the flag is set so OnClearChangeForm can read the record back with an
            // as-cast.
            instance.CustomData = data;
            CharacterStats stats = target.GetComponent<CharacterStats>();
            if (stats)
            {
                stats.HasChangeFormEffect = true;
            }
        }

        /// <summary>
        /// Undoes OnApplyChangeForm using the ChangeFormData stored in CustomData: model,
        /// abilities, equipment, appearance, audio, attack and the stats flag.
        /// </summary>
        private static void OnClearChangeForm(StatusEffectInstance instance, float value)
        {
            Game.GameData.ChangeFormEffectGameData gameData = instance.GameData as Game.GameData.ChangeFormEffectGameData;
            if( gameData.IsNullOrEmpty() )
            {
                return;
            }
            // RestoreForm reads this record without a null check, so it must be the record stored
            // by apply.
            ChangeFormData data = instance.CustomData as ChangeFormData;
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();

            // The old model comes back before the abilities and equipment are removed.
            RestoreForm(target, data);

            RemoveTempFormAbilities(target, data);

            RemoveTempFormEquipment(target, gameData, data);

            // Regenerate appearance to react to new equipment
            if (string.IsNullOrEmpty(gameData.NewFormAppearance))
            {
                var appearance = target.GetComponent<NPCAppearance>();
                if (appearance)
                {
                    appearance.Regenerate();
                }
            }


            if (!gameData.AnimationAudio.IsEmpty())
            {
                AnimationAudioPlayer animAudio = ComponentUtils.GetComponent<AnimationAudioPlayer>(target);
                if (animAudio)
                {
                    // The form's sound bank is unloaded before the default audio data is set back.
                    animAudio.UnloadBank();
                    animAudio.SetAnimationAudioData(animAudio.GetDefaultAnimationAudioData());
                }
            }

            ReissueAttack(target);

            AlphaControl alphaControl = target.GetComponent<AlphaControl>();
            if (alphaControl)
            {
                alphaControl.Refresh();
            }

            CharacterStats stats = target.GetComponent<CharacterStats>();
            if (stats)
            {
                stats.HasChangeFormEffect = false;
            }
        }

        /// <summary>
        /// Hides the character's current renderers and skeleton and builds the new model under a
        /// "ModelVisuals" child. Old appearance, renderers, skeleton and animator are kept in data
        /// for RestoreForm.
        /// </summary>
        private static void SwitchForm( GameObject target, Game.GameData.ChangeFormEffectGameData gameData, ChangeFormData data )
        {
            data.Model = null;

            // Get old appearance and renderes
            data.OldAppearance = target.GetComponent<Game.NPCAppearance>();
            // The early returns come before anything is hidden, so a character missing an
            // appearance, skeleton or animator stays visible and unchanged.
            if (data.OldAppearance == null)
            {
                return;
            }

            data.OldRenderers.Clear();
            data.OldAppearance.GetSkinnedMeshRenderers(data.OldRenderers);
            data.OldSkeleton = Game.GameUtilities.FindSkeleton(target);
            data.OldAnimator = Onyx.AnimationUtils.GetAnimator(target);
            if (data.OldSkeleton == null)
            {
                return;
            }
            if (data.OldAnimator == null)
            {
                return;
            }

            // The appearance component is disabled before its renderers are hidden, so it is not
            // running while the model is swapped.
            data.OldAppearance.enabled = false;
            foreach (SkinnedMeshRenderer renderer in data.OldRenderers)
            {
                if (renderer != null)
                {
                    renderer.gameObject.SetActive(false);
                }
            }
            data.OldSkeleton.SetActive(false);

            // Load new stuff
            if (data.ModelVisualData != null)
            {
                GameObject modelVisualsGameObject = null;
                // Any earlier "ModelVisuals" child is destroyed, so a fresh empty parent is
                // created each time at zero local offset, rotation and unit scale.
                Transform modelVisualsTransform = target.transform.Find("ModelVisuals");
                // Clean up old ones first
                if (modelVisualsTransform != null)
                {
                    ResourceManager.DestroyGameObject(modelVisualsTransform.gameObject);
                    modelVisualsTransform = null;
                }

                // Create empty parent
                if (modelVisualsTransform == null)
                {
                    // DontSave keeps the created objects out of saved scene data.
                    modelVisualsGameObject = ResourceManager.CreateEmptyGameObject("ModelVisuals");
                    modelVisualsGameObject.hideFlags = HideFlags.DontSave;
                    modelVisualsTransform = modelVisualsGameObject.transform;
                    modelVisualsGameObject.transform.parent = target.transform;
                    modelVisualsGameObject.transform.localPosition = Vector3.zero;
                    modelVisualsGameObject.transform.localRotation = Quaternion.identity;
                    modelVisualsGameObject.transform.localScale = Vector3.one;
                }

                modelVisualsGameObject = modelVisualsTransform.gameObject;

                modelVisualsGameObject.layer = Game.LayerUtility.FindLayerValue("Dynamics");

                var isPaperdoll = Paperdoll.IsObjectPaperdoll(target);

                string gridMeshName = data.ModelVisualData.GetGenderNeutralModel();

                // The gender-neutral model is loaded. If the load fails, a warning is logged once
                // and the model stays null.
                data.Model = ResourceManager.LoadAsset(gridMeshName, AssetBundleHint.Characters, true) as GameObject;
                if (data.Model)
                {
                    data.Model.hideFlags = HideFlags.DontSave;
                    data.Model.transform.parent = modelVisualsGameObject.transform;
                    data.Model.transform.localPosition = Vector3.zero;
                    data.Model.transform.localRotation = Quaternion.identity;
                    data.Model.transform.localScale = Vector3.one;

                    // A nonzero OverrideScale multiplies the old appearance's scale. RestoreForm
                    // multiplies by its reciprocal, so 1.25 here is undone by 0.8.
                    if (data.ModelVisualData.OverrideScale != 0f)
                    {
                        data.OldAppearance.AddExtraScaleMultiplier(data.ModelVisualData.OverrideScale);
                    }

                    data.ModelVisualData.HideMeshes(target, modelVisualsGameObject, Game.GameData.Gender.Neuter, isPaperdoll);
                    data.ModelVisualData.SetOverrideMaterialsForMesh(data.Model, isPaperdoll);

                    // Go over the generated skinned meshes, and find all hair materials, duplicate them, and replace the material / shader.
                    var renderers = data.Model.GetComponentsInChildren<SkinnedMeshRenderer>();

                    // Each renderer using the "Game/Hair" shader gets a copy parented under it,
                    // named with " XP", with its own material on the transparent hair shader. The
                    // original renderer is left unchanged.
                    foreach (var renderer in renderers)
                    {
                        var mat = renderer.sharedMaterial;
                        var matShader = mat.shader;
                        if (matShader.name == "Game/Hair")
                        {
                            // dup the object
                            var newObject = GameObject.Instantiate(renderer, renderer.gameObject.transform);
                            newObject.gameObject.name += " XP";
                            // change the material
                            var hairTransparentMaterial = new Material(mat);
                            // set the shader
                            hairTransparentMaterial.shader = ResourceManager.LoadShader("Game/Internal/HairTransparent");
                            newObject.material = hairTransparentMaterial;
                        }
                    }

                    // same as above but for hair meshes
                    var rendererMeshes = data.Model.GetComponentsInChildren<MeshRenderer>();

                    foreach (var renderer in rendererMeshes)
                    {
                        var mat = renderer.sharedMaterial;
                        var matShader = mat.shader;
                        if (matShader.name == "Game/Hair")
                        {
                            // dup the object
                            var newObject = GameObject.Instantiate(renderer, renderer.gameObject.transform);
                            newObject.gameObject.name += " XP";
                            // change the material
                            var hairTransparentMaterial = new Material(mat);
                            // set the shader
                            hairTransparentMaterial.shader = ResourceManager.LoadShader("Game/Internal/HairTransparent");
                            newObject.material = hairTransparentMaterial;
                        }
                    }

                    // The "Dynamics" layer is set only where the layer is still the default, and
                    // the visual data's override layers are then applied.
                    Game.LayerUtility.SetLayerRecursiveIfDefault(data.Model, UnityEngine.LayerMask.NameToLayer("Dynamics"));
                    data.ModelVisualData.SetOverrideLayers(data.Model, Game.GameData.Gender.Neuter, isPaperdoll);

                    {
                        AnimationBoneMapper boneMapper = target.GetComponent<AnimationBoneMapper>();
                        if (boneMapper)
                            boneMapper.AddOverrideMapping(data.Model);
                    }
                }
                else
                {
                    var msg = "Failed to load spiritshift model: " + gridMeshName + " on GameObject: " + target.name;
                    UIDebug.LogOnceOnlyWarning(msg, UIDebug.Department.Art, 10.0f);
                }
            }

            // The new animator may be null if no model loaded; ChangeFormSetUpAnimator then does
            // nothing.
            Animator newAnimator = data.Model != null ? data.Model.GetComponent<Animator>() : null;
            ChangeFormSetUpAnimator(target, newAnimator, data.OldAnimator, gameData, data);

            // Re-applies the big-heads mode so the new model matches it.
            if (BigHeads.Enabled)
            {
                BigHeads.Apply(target, null);
            }
        }

        /// <summary>
        /// Keeps the character's original Animator component but gives it the new model's avatar.
        /// It can load another controller, and it sets the form-variation parameter. Nothing
        /// happens without a new animator.
        /// </summary>
        public static void ChangeFormSetUpAnimator(GameObject target, Animator newAnimator, Animator oldAnimator, 
                                      Game.GameData.ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            if (newAnimator)
            {
                // Form parameter
                int formParameter = 0;
                if (!gameData.FormVariation.IsNullOrEmpty())
                {
                    formParameter = gameData.FormVariation.Value;
                }

                // Activate/deactivate animators
                AnimationController animController = target.GetComponent<AnimationController>();
                if( animController != null)
                {
                    // The old Animator stays the controller's Avatar. Only its avatar asset is
                    // swapped, and ChangeFormRestoreAnimator later puts back the appearance's
                    // avatar.
                    oldAnimator.avatar = newAnimator.avatar;
                    animController.Avatar = oldAnimator;

                    // Loading a new controller sets ResetAnimationBinding, which tells RestoreForm
                    // to restore the appearance's controller too.
                    if( !string.IsNullOrEmpty(gameData.AnimationController) )
                    {
                        animController.Avatar.runtimeAnimatorController = ResourceManager.LoadAsset(gameData.AnimationController, AssetBundleHint.Animation) as RuntimeAnimatorController;
                        animController.ResetBinding();
                        if ( data != null )
                        {
                            data.ResetAnimationBinding = true;
                        }
                    }

                    animController.SetFormVariation(formParameter);
                }

                // The culling mode is set to AlwaysAnimate and then back to its previous value, so
                // the final mode is unchanged.
                var culling = newAnimator.cullingMode;
                newAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
                newAnimator.cullingMode = culling;
            }
        }

        /// <summary>
        /// Reverses SwitchForm: shows the old appearance, renderers and skeleton, restores the
        /// animator, and destroys the temporary model. It returns at once when no model was
        /// created.
        /// </summary>
        private static void RestoreForm( GameObject target, ChangeFormData data )
        {
            if (data.Model == null)
            {
                return;
            }

            // Restore graphics
            data.OldAppearance.enabled = true; // done first, because if the old model and the new model are the same it will cause models to be "right"
            // Divides out the scale multiplier SwitchForm added, using the same OverrideScale.
            if (data.ModelVisualData.OverrideScale != 0f)
                data.OldAppearance.AddExtraScaleMultiplier(1.0f / data.ModelVisualData.OverrideScale);
            foreach (SkinnedMeshRenderer renderer in data.OldRenderers)
            {
                if (renderer != null)
                {
                    renderer.gameObject.SetActive(true);
                }
            }
            data.OldSkeleton.SetActive(true);


            AnimationController animController = target.GetComponent<AnimationController>();
            ChangeFormRestoreAnimator(animController, data.OldAnimator, data.OldAppearance, data.ResetAnimationBinding);

            // Clean up graphics
            data.OldRenderers.Clear();

            {
                AnimationBoneMapper boneMapper = target.GetComponent<AnimationBoneMapper>();
                if ( boneMapper )
                    boneMapper.ClearOverrideMapping( data.Model );
            }

            // When the model sits under the created "ModelVisuals" parent, the parent is
            // destroyed, which also removes the hair copies made in SwitchForm.
            if (data.Model.transform.parent.name == "ModelVisuals")
            {
                ResourceManager.DestroyGameObject(data.Model.transform.parent.gameObject);
            }
            else
            {
                ResourceManager.DestroyGameObject(data.Model);
            }

            data.Model = null;
        }

        /// <summary>
        /// Puts the appearance's avatar back on the original Animator and, when asked, its
        /// controller, then resets the binding and form variation.
        /// </summary>
        public static void ChangeFormRestoreAnimator(AnimationController animController, Animator oldAnimator, NPCAppearance oldAppearance, bool rebindAnimation)
        {
            if (animController != null)
            {
                oldAnimator.avatar = oldAppearance.avatar;
                animController.Avatar = oldAnimator;
                if (rebindAnimation)
                {
                    oldAnimator.runtimeAnimatorController = oldAppearance.controller;
                }

                animController.ResetBinding();

                Health health = animController.GetComponent<Health>();
                // A dead or unconscious character is put back into the prone reaction so the
                // restored model shows that pose.
                if (health != null && health.IsDeadOrUnconscious)
                {
                    animController.PlayReaction(Game.GameData.ReactionType.DeadProne);
                }

                animController.SetFormVariation(0);
            }
        }

        /// <summary>
        /// Adds each temporary ability as an Ability-sourced ability. Only non-null results are
        /// recorded, so removal on clear touches only what was added.
        /// </summary>
        private static void AddTempFormAbilities(GameObject target, Game.GameData.ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            CharacterStats charStats = ComponentUtils.GetComponent<CharacterStats>(target);
            if (charStats == null)
            {
                return;
            }

            foreach (var tempAbility in gameData.TempAbilities)
            {
                var genAbilityData = tempAbility as Game.GameData.GenericAbilityGameData;
                var newAbility = charStats.AddAbility(genAbilityData, Game.GameData.AbilitySource.Ability);
                if (newAbility != null)
                {
                    data.Abilities.Add(newAbility);
                }
            }
        }

        /// <summary>
        /// Removes the abilities recorded on apply and empties the record.
        /// </summary>
        private static void RemoveTempFormAbilities(GameObject target, ChangeFormData data)
        {
            CharacterStats charStats = ComponentUtils.GetComponent<CharacterStats>(target);
            if (charStats == null)
            {
                return;
            }

            foreach (var tempAbility in data.Abilities)
            {
                charStats.AbilityList.Remove(tempAbility);
            }
            data.Abilities.Clear();
        }

        /// <summary>
        /// Unequips the slots the form replaces, equips the form's temporary gear and locks
        /// equipment. Every displaced item is kept in data.OldItems for the clear.
        /// </summary>
        private static void AddTempFormEquipment(GameObject target, Game.GameData.ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            CharacterStats charStats = ComponentUtils.GetComponent<CharacterStats>(target);
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment == null)
            {
                return;
            }

            // Remove any summoned items first, cause they get equipped in regular weapons slots
            equipment.ClearSummonEffectInSlot(Game.GameData.EquipmentSlot.PrimaryWeapon);
            equipment.ClearSummonEffectInSlot(Game.GameData.EquipmentSlot.SecondaryWeapon);

            // Both flags are set only for this swap and reset at the end.
            equipment.IsChangeFormEquip = true;
            equipment.IsSwappingSummonedWeapon = true;

            // Caches related-weapon pointers for the selected set before the weapons are removed;
            // RemoveTempFormEquipment resets them.
            equipment.CurrentItems.CacheRelatedWeaponPointers(Game.GameData.EquipmentSlot.PrimaryWeapon, equipment.CurrentItems.SelectedWeaponSet);
            equipment.CurrentItems.CacheRelatedWeaponPointers(Game.GameData.EquipmentSlot.SecondaryWeapon, equipment.CurrentItems.SelectedWeaponSet);

            // Cache/Unequip items primary/secondary
            for (Game.GameData.EquipmentSlot slot = Game.GameData.EquipmentSlot.Head; slot < Game.GameData.EquipmentSlot.Count; ++slot)
            {
                // don't remove the pet unless asked. Pets are usually granted in the form change.
                if (slot == Game.GameData.EquipmentSlot.Pet)
                    continue;

                // When RemoveEquipment is false, only the two main weapon slots are emptied. The
                // Pet slot is never emptied by this loop.
                if (!gameData.RemoveEquipment)
                {
                    if (slot != Game.GameData.EquipmentSlot.PrimaryWeapon && slot != Game.GameData.EquipmentSlot.SecondaryWeapon)
                        continue;
                }

                Game.GameData.EquipmentSlot newSlot = slot;
                Equippable unequipped = equipment.UnEquip(newSlot, equipment.CurrentItems.SelectedWeaponSet);
                if (unequipped != null)
                {
                    data.OldItems.Add(unequipped);
                }
            }

            // Equip New Gear
            foreach (var tempEquip in gameData.TempEquipment)
            {
                // Each temporary item is allocated fresh and recorded in data.Items. Anything
                // Equip pushes out is saved with the old items.
                var abilityGameData = tempEquip as Game.GameData.EquippableGameData;
                Equippable tempItem = ItemManager.Allocate(abilityGameData) as Equippable;
                if (tempItem != null)
                {
                    Equippable replacedItem = equipment.Equip(tempItem);
                    data.Items.Add(tempItem);

                    if (replacedItem != null)
                    {
                        data.OldItems.Add(replacedItem);
                    }
                }
            }

            if (charStats != null)
            {
                // Equipment stays locked for the form's lifetime and is unlocked by
                // RemoveTempFormEquipment.
                charStats.LockEquipment();
            }

            equipment.IsChangeFormEquip = false;
            equipment.IsSwappingSummonedWeapon = false;
        }

        /// <summary>
        /// Reverses AddTempFormEquipment: unlocks equipment, destroys the temporary items,
        /// re-equips the saved items and resets the weapon pointers.
        /// </summary>
        private static void RemoveTempFormEquipment(GameObject target, Game.GameData.ChangeFormEffectGameData gameData, ChangeFormData data)
        {
            CharacterStats charStats = ComponentUtils.GetComponent<CharacterStats>(target);
            Equipment equipment = ComponentUtils.GetComponent<Equipment>(target);
            if (equipment == null)
            {
                return;
            }
            equipment.IsChangeFormEquip = true;
            equipment.IsSwappingSummonedWeapon = true;

            if(charStats != null)
            {
                charStats.UnlockEquipment();
            }

            // Each temporary item is unequipped from the slot it ended up in within the selected
            // set and destroyed, not returned to the party.
            foreach (var tempEquip in data.Items)
            {
                var destGear = equipment.UnEquip(tempEquip.EquippedSlot, equipment.CurrentItems.SelectedWeaponSet);
                if (destGear != null)
                {
                    destGear.Destroy();
                }
            }
            data.Items.Clear();
            // IsChangeFormEquip is cleared before the old items go back on, while
            // IsSwappingSummonedWeapon stays set until they are all equipped.
            equipment.IsChangeFormEquip = false;

            foreach (Equippable replacedItem in data.OldItems)
            {
                equipment.EquipDiscard(replacedItem);
            }
            equipment.IsSwappingSummonedWeapon = false;

            // Restores the related-weapon pointers cached on apply, then sheathes the weapons.
            equipment.CurrentItems.ResetRelatedWeaponPointers(Game.GameData.EquipmentSlot.PrimaryWeapon, equipment.CurrentItems.SelectedWeaponSet);
            equipment.CurrentItems.ResetRelatedWeaponPointers(Game.GameData.EquipmentSlot.SecondaryWeapon, equipment.CurrentItems.SelectedWeaponSet);
            equipment.SheatheWeapons(false);
            data.OldItems.Clear();
        }

        /// <summary>
        /// When the character is preparing to act, attacking or casting, a queued attack is rebuilt
        /// with a new attack action against the same target, after the form change.
        /// </summary>
        private static void ReissueAttack(GameObject target)
        {
            AIController aiController = ComponentUtils.GetComponent<AIController>(target);
            if (aiController != null)
            {
                Game.GameData.AIBehaviorType currentBehaviorType = aiController.GetCurrentBehaviorType();
                if (currentBehaviorType == Game.GameData.AIBehaviorType.PreparingToAct ||
                    currentBehaviorType == Game.GameData.AIBehaviorType.Attack ||
                    currentBehaviorType == Game.GameData.AIBehaviorType.Cast)
                {
                    var behavior = aiController.GetBehavior(Game.GameData.AIBehaviorType.PreparingToAct);
                    if (behavior == null)
                        return;

                    var param = behavior.AIParams as Game.AI.PreparingToActParams;
                    // The current action takes priority over the forced one; only attack actions
                    // are rebuilt.
                    Game.AI.Action action = param.CurrentAction ?? param.ForcedAction;
                    if (action is Game.AI.AttackAction)
                    {
                        // A forced hostile target is preferred over the controller's current
                        // target.
                        GameObject attackedTarget = param.ForcedHostileTarget == null ? aiController.CurrentTarget : param.ForcedHostileTarget.gameObject;
                        // The current behavior is popped even if no target is found, so the attack
                        // is dropped rather than rebuilt in that case.
                        aiController.BehaviorStack.PopCurrentBehavior();

                        if (attackedTarget != null)
                        {
                            Game.AI.AttackAction reissuedAction = AIBehaviorManager.AllocateAttackAction(target, attackedTarget);
                            var reissuedBehavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithForcedAction(aiController, reissuedAction, param.ForcedHostileTarget != null, param.IsAttackingParty);
                            aiController.BehaviorStack.PushBehavior(reissuedBehavior, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the target's current cast when that ability is a spell. No clear handler is
        /// registered, and later casts are not blocked here.
        /// </summary>
        private static void OnDisableSpellcasting(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            AIController ai = ComponentUtils.GetComponent<AIController>(target);
            if (ai != null)
            {
                var currentParams = ai.BehaviorStack.CurrentBehavior.AIParams as Game.AI.ActionParams;

                if (currentParams != null && currentParams.CurrentAction is Game.AI.CastAction)
                {
                    var castAction = currentParams.CurrentAction as Game.AI.CastAction;
                    if (castAction.Ability.IsSpell)
                    {
                        ai.CancelAndLoseCurrentAction(false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies up to (int)value spells from the target to the origin, chosen at random from the
        /// target's grimoire and its ability list. The copies are free and ignore grimoire
        /// cooldowns.
        /// </summary>
        private static void OnApplySpellSteal(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            AbilityList targetList = ComponentUtils.GetComponent<AbilityList>(target);

            Equipment targetEquipment = ComponentUtils.GetComponent<Equipment>(target);

            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            AbilityList originList = ComponentUtils.GetComponent<AbilityList>(origin);

            if (targetList != null && originList != null)
            {
                var stolenSpells = new List<Game.GameData.GenericAbilityGameData>();

                // The grimoire is searched only when a grimoire or trinket is equipped. Both
                // searches add to one candidate list and use ExtraValue, truncated to int.
                if (targetEquipment && targetEquipment.CurrentItems != null 
                    && targetEquipment.CurrentItems.GrimoireOrTrinket != null)
                {
                    var grimoire = Game.Grimoire.Find(targetEquipment.gameObject);

                    if (grimoire != null)
                    {
                        grimoire.FindNewSpells(stolenSpells, originList, (int)instance.ExtraValue);
                    }
                }

                if (targetList != null)
                {
                    targetList.FindNewSpells(stolenSpells, originList, (int)instance.ExtraValue);
                }

                SpellStealData data = new SpellStealData();

                // Example: value 2 with five candidates adds two spells; value 0 adds none.
                int maxSpells = (int)value;
                while (stolenSpells.Count > 0 && data.Abilities.Count < maxSpells)
                {
                    // Each pick is removed from the candidates, so no spell is drawn twice.
                    int index = OEIRandom.Index(stolenSpells);
                    Game.GameData.GenericAbilityGameData abilityGameData = stolenSpells[index];
                    stolenSpells.RemoveAt(index);

                    // Null or empty entries are dropped without counting toward the limit, so the
                    // loop keeps drawing.
                    if (!abilityGameData.IsNullOrEmpty())
                    {
                        var newAbility = originList.AddAbility(abilityGameData, Game.GameData.AbilitySource.Ability);
                        newAbility.IsFree = true;
                        newAbility.RespectGrimoireCooldown = false;
                        newAbility.StatusEffectGrantingAbility = instance;

                        data.Abilities.Add(newAbility);
                    }
                }

                // The added abilities are stored so OnClearSpellSteal removes those same ones from
                // the origin.
                instance.CustomData = data;
            }
        }

        /// <summary>
        /// Removes the abilities stored by apply from the origin's ability list and empties the
        /// stored record.
        /// </summary>
        private static void OnClearSpellSteal(StatusEffectInstance instance, float value)
        {
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            AbilityList originList = ComponentUtils.GetComponent<AbilityList>(origin);

            if (originList != null)
            {
                SpellStealData data = instance.CustomData as SpellStealData;
                if (data != null)
                {
                    for (int i = 0; i < data.Abilities.Count; ++i)
                    {
                        originList.Remove(data.Abilities[i]);
                    }

                    data.Abilities.Clear();
                }
            }
        }

        /// <summary>
        /// Fires the target's OnScriptStatusEffectApplied script event if it has a ScriptEvent
        /// component.
        /// </summary>
        private static void OnApplyScriptEvent(StatusEffectInstance instance, float value)
        {
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            ScriptEvent scriptEvent = ComponentUtils.GetComponent<ScriptEvent>(target);
            if (scriptEvent != null)
            {
                scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnScriptStatusEffectApplied);
            }
        }

        /// <summary>
        /// Moves the target's OVS to the state named by the effect's game data; game data of the
        /// wrong type is logged and ignored.
        /// </summary>
        private static void OnApplyTransitionOVS(StatusEffectInstance instance, float value)
        {
            Game.GameData.TransitionOVSEffectGameData gameData = instance.GameData as Game.GameData.TransitionOVSEffectGameData;
            if (gameData.IsNullOrEmpty())
            {
                Debug.LogError("Status effect " + instance.GetDebugName() + " needs to be of type Transition OVS Effect Game Data");
                return;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            OVS ovs = ComponentUtils.GetComponent<OVS>(target);
            if (ovs != null)
            {
                ovs.OnScriptedTransition(gameData.StateName);
            }
        }

        /// <summary>
        /// Multiplies the appearance scale by value. Zero or negative values are ignored here and
        /// in the clear, so the two stay paired.
        /// </summary>
        private static void OnApplyScaleMultiplier(StatusEffectInstance instance, float value)
        {
            if (value <= 0.0f)
            {
                return;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Game.BaseAppearance appearnace = ComponentUtils.GetComponent<Game.BaseAppearance>(target);
            if (appearnace != null)
            {
                appearnace.AddExtraScaleMultiplier(value);
            }
        }

        /// <summary>
        /// Multiplying by the reciprocal undoes apply: a value of 2 is undone by 0.5.
        /// </summary>
        private static void OnClearScaleMultiplier(StatusEffectInstance instance, float value)
        {
            if (value <= 0.0f)
            {
                return;
            }

            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Game.BaseAppearance appearnace = ComponentUtils.GetComponent<Game.BaseAppearance>(target);
            if (appearnace != null)
            {
                appearnace.AddExtraScaleMultiplier(1.0f / value);
            }
        }

        /// <summary>
        /// Adds each AfflictionGameData listed in StatusEffectsValue to the target as an injury,
        /// credited to the origin's owner.
        /// </summary>
        private static void OnApplyInjury(StatusEffectInstance instance, float value)
        {
            GameObject origin = instance.Origin.GetStatusEffectOriginGameObjectOwner();
            GameObject target = instance.Target.GetStatusEffectTargetGameObject();
            Health health = ComponentUtils.GetComponent<Health>(target);
            if (null != health)
            {
                for (int ix = 0, cx = instance.GameData.StatusEffectsValue.Count; ix < cx; ++ix)
                {
                    Game.GameData.AfflictionGameData afflictionGameData = instance.GameData.StatusEffectsValue[ix] as Game.GameData.AfflictionGameData;
                    if (!afflictionGameData.IsNullOrEmpty())
                    {
                        health.AddInjury(origin, afflictionGameData, true);
                    }
                }
            }
        }

        /// <summary>
        /// Advances the soulbind of the item this effect came from, passing value and ExtraValue
        /// truncated to int. When the origin is not such an item, it shows an on-screen warning
        /// instead.
        /// </summary>
        private static void OnAdjustSoulbindProgress(StatusEffectInstance instance, float value)
        {
            Equippable equippable = instance.Origin.GetOriginOfType<Equippable>();
            if (equippable != null && equippable.Soulbind != null)
            {
                equippable.Soulbind.AddUnlockProgress(value, (int)instance.ExtraValue);
            }
            else
            {
                UIDebug.LogOnScreenWarning("Failed adjust Soulbind Progress on " + instance.GetDebugName() + " effect from non-soubind item", UIDebug.Department.Design, 10.0f);
            }
        }
    }
}
