/*
 * Defines three enumerations that key status-effect data: the events that can trigger an effect,
 * the operator used for a stat modification, and the kind of effect. None of the types contain
 * logic. Each member's number comes from its position, unless a value is set explicitly. Most
 * members carry a System.ComponentModel Description attribute with a spaced, readable label, while
 * some carry none. Reordering or inserting members changes the integer value of every member that
 * follows, while appending at the end leaves existing values unchanged.
 */
using System;
using UnityEngine;
using System.ComponentModel;

namespace Game.GameData
{
    /// <summary>
    /// Triggers a status effect can respond to. Only None has an explicit value (0), so
    /// default(StatusEffectEventType) and any unset field of this type read as None, and each later
    /// member is one more than the member before it. The members run from OnApply at 1 to
    /// OnSuccessfulInterrupt at 44.
    /// </summary>
    public enum StatusEffectEventType
    {
        /// <summary>
        /// None is the only member of this enum without a Description attribute, so a
        /// DescriptionAttribute lookup on it finds none, and the member name is its only text.
        /// </summary>
        None = 0,
        [Description("On Apply")] OnApply,
        [Description("On Clear")] OnClear,
        /// <summary>
        /// OnAttacked through OnCriticallyHit form an outcome group whose labels overlap. "On Hit
        /// Or Critically Hit" names both outcomes that "On Plain Hit" and "On Critically Hit" name
        /// singly, so these are not mutually exclusive labels.
        /// </summary>
        [Description("On Attacked")] OnAttacked,
        [Description("On Missed")] OnMissed,
        [Description("On Grazed")] OnGrazed,
        [Description("On Plain Hit")] OnPlainHit,
        [Description("On Hit Or Critically Hit")] OnHitOrCriticallyHit,
        [Description("On Critically Hit")] OnCriticallyHit,
        [Description("On Will Take Damage")] OnWillTakeDamage,
        [Description("On Post Damage Calculated")] OnPostDamageCalculated,
        [Description("On Damaged")] OnDamaged,
        [Description("On Launches Attack")] OnLaunchesAttack,
        [Description("On Activate Attack")] OnActivateAttack,
        /// <summary>
        /// The Before and Post attack-roll members sit next to each other in declaration order, at
        /// values 14 and 15.
        /// </summary>
        [Description("On Before Attack Roll Calculated")] OnBeforeAttackRollCalculated,
        [Description("On Post Attack Roll Calculated")] OnPostAttackRollCalculated,
        /// <summary>
        /// The scoring members nest by label: "Graze, Hit Or Critical Hit" covers the outcomes of
        /// "Hit Or Critical Hit", which in turn covers "Critical Hit". Their values are 16, 17 and
        /// 18.
        /// </summary>
        [Description("On Scoring Graze, Hit Or Critical Hit")] OnScoringGrazeHitOrCriticalHit,
        [Description("On Scoring Hit Or Critical Hit")] OnScoringHitOrCriticalHit,
        [Description("On Scoring Critical Hit")] OnScoringCriticalHit,
        [Description("On Deals Damage")] OnDealsDamage,
        /// <summary>
        /// Numbering has no gaps. OnApply is 1 and OnInterval is the twentieth member after None,
        /// so it is 20. Inserting a member anywhere above this line would shift this value and
        /// every value below it by one.
        /// </summary>
        [Description("On Interval")] OnInterval,
        [Description("On Movement Start")] OnMovementStart,
        [Description("On Movement End")] OnMovementEnd,
        [Description("On Scoring Kill")] OnScoringKill,
        [Description("On Health Percent Below")] OnHealthPercentBelow,
        [Description("On Health Percent Above")] OnHealthPercentAbove,
        [Description("On Unconscious")] OnUnconscious,
        [Description("On Rest")] OnRest,
        [Description("On Weapon Change")] OnWeaponChange,
        [Description("On Weapon Change To Non Summoned")] OnWeaponChangeToNonSummoned,
        /// <summary>
        /// These two members and the one below are the only ones in this enum whose names and
        /// labels do not begin with "On".
        /// </summary>
        [Description("Starts Attacking Same Target As Ally")] StartsAttackingSameTargetAsAlly,
        [Description("Stops Attacking Same Target As Ally")] StopsAttackingSameTargetAsAlly,
        [Description("On Engage Other")] OnEngageOther,
        [Description("On Engage Other Broken")] OnEngageOtherBroken,
        [Description("On Engaged By Other")] OnEngagedByOther,
        [Description("On Engagement By Other Broken")] OnEngagementByOtherBroken,
        [Description("On Ally KO")] OnAllyKO,
        [Description("On Primary Attack Hit")] OnPrimaryAttackHit,
        [Description("On Secondary Attack Hit")] OnSecondaryAttackHit,
        [Description("On Primary Attack Crit")] OnPrimaryAttackCrit,
        [Description("On Secondary Attack Crit")] OnSecondaryAttackCrit,
        [Description("On Wound Added")] OnWoundAdded,
        [Description("On Hostile Effect Expired")] OnHostileEffectExpired,
        [Description("On Post Incoming Attack Roll")] OnPostIncomingAttackRoll,
        /// <summary>
        /// Last member, with value 44. Adding new triggers after it keeps all existing values
        /// stable.
        /// </summary>
        [Description("On Successful Interrupt")] OnSuccessfulInterrupt,
    }

    /// <summary>
    /// Three ways a stat modification's value can be combined. Add and Multiply are pinned to 0 and
    /// 1, while MultiplySquareRoot is not pinned and takes 2 by following Multiply.
    /// </summary>
    public enum StatusEffectStatModOperatorType
    {
        /// <summary>
        /// Because Add is 0, default(StatusEffectStatModOperatorType) and any unset field of this
        /// type read as Add.
        /// </summary>
        Add = 0,
        Multiply = 1,
        /// <summary>
        /// Only this member of the operator enum has a Description attribute, so lookups on Add and
        /// Multiply find none and their identifiers are their only text.
        /// </summary>
        [Description("Multiply Square Root")] MultiplySquareRoot,
    }

    /// <summary>
    /// Kinds of status effect, with no explicit values anywhere. The first member is therefore 0
    /// and the default of the type. Members are numbered consecutively from 0 to 222 across 223
    /// entries, and the blank lines inside the body do not affect numbering.
    /// </summary>
    public enum StatusEffectType
    {
        /// <summary>
        /// AbilityPowerPoolMaximum is 0. That makes it, rather than None, the value of
        /// default(StatusEffectType) and of any unset field of this type.
        /// </summary>
        [Description("Ability Power Pool Maximum")] AbilityPowerPoolMaximum,
        [Description("Accuracy Against Race")] AccuracyAgainstRace,
        [Description("Add Empower Points")] AddEmpowerPoints,
        [Description("Add Focus")] AddFocus,
        [Description("Add Phrases")] AddPhrases,
        [Description("Add Resource")] AddResource,
        [Description("Add Wounds")] AddWounds,
        [Description("Adjust Duration Of Beneficial Effects")] AdjustDurationOfBeneficialEffects,
        [Description("Adjust Duration Of Hostile Effects")] AdjustDurationOfHostileEffects,
        [Description("Adjust Max Empower Points")] AdjustMaxEmpowerPoints,
        [Description("Affliction Immunity")] AfflictionImmunity,
        [Description("Affliction Resistance")] AfflictionResistance,
        [Description("Affliction Type Duration Adjustment")] AfflictionTypeDurationAdjustment,
        [Description("Affliction Type Duration Mult")] AfflictionTypeDurationMult,
        [Description("All Accuracy")] AllAccuracy,
        [Description("All Defense")] AllDefense,
        [Description("All Defense Except Deflection")] AllDefenseExceptDeflection,
        [Description("AOE Damage Multiplier")] AOEDamageMultiplier,
        [Description("AOE Defense")] AOEDefense,
        [Description("AoE Mult")] AoEMult,
        [Description("Armor Rating")] ArmorRating,
        [Description("Armor Speed Factor Adj")] ArmorSpeedFactorAdj,
        [Description("Attack Reflect Chance")] AttackReflectChance,
        [Description("Attack Speed Multiplier")] AttackSpeedMultiplier,
        [Description("Attack Target On Event")] AttackTargetOnEvent,
        [Description("Attacks Can Graze")] AttacksCanGraze,
        [Description("Attacks Interrupt")] AttacksInterrupt,
        [Description("Attacks Interrupt On Crit")] AttacksInterruptOnCrit,
        [Description("Attacks Target All")] AttacksTargetAll,
        [Description("Backstab Accuracy")] BackstabAccuracy,
        [Description("Bonus Accuracy For Nearest Ally On Same Enemy")] BonusAccuracyForNearestAllyOnSameEnemy,
        [Description("Bonus Crit To Hit Chance")] BonusCritToHitChance,
        [Description("Bonus Damage Proc")] BonusDamageProc,
        [Description("Bonus Graze To Hit Chance")] BonusGrazeToHitChance,
        [Description("Bonus Graze To Hit Chance Melee One Hand")] BonusGrazeToHitChanceMeleeOneHand,
        [Description("Bonus Graze To Miss Chance")] BonusGrazeToMissChance,
        [Description("Bonus Heal Mult")] BonusHealMult,
        [Description("Bonus Healing Given Mult")] BonusHealingGivenMult,
        [Description("Bonus Hit To Crit Chance")] BonusHitToCritChance,
        /// <summary>
        /// This member's label is not a spaced copy of its identifier: the label carries extra
        /// words the name lacks, so label text and name cannot be derived from one another.
        /// </summary>
        [Description("Bonus Hit To Crit Chance Enemy Below Heaslth")] BonusHitToCritChanceEnemyHealth,
        [Description("Bonus Hit To Crit Chance Enemy Distance")] BonusHitToCritChanceEnemyDistance,
        [Description("Bonus Hit To Graze Chance")] BonusHitToGrazeChance,
        [Description("Bonus Melee Damage")] BonusMeleeDamage,
        [Description("Bonus Miss To Graze Chance")] BonusMissToGrazeChance,
        [Description("Bonus Potion Effect Or Duration Percent")] BonusPotionEffectOrDurationPercent,
        [Description("Bonus Quick Slots")] BonusQuickSlots,
        [Description("Bonus Ranged Weapon Close Enemy Damage Mult")] BonusRangedWeaponCloseEnemyDamageMult,
        [Description("Bonus Shield Deflection")] BonusShieldDeflection,
        [Description("Bonus Unarmed Damage")] BonusUnarmedDamage,
        [Description("Bonus Weapon Sets")] BonusWeaponSets,
        [Description("Break All Engagement")] BreakAllEngagement,
        [Description("Cannot Engage")] CannotEngage,
        [Description("Cannot Equip Offhand")] CannotEquipOffhand,
        [Description("Cannot Equip Shields")] CannotEquipShields,
        [Description("Cannot Move")] CannotMove,
        [Description("Cannot Use Food Drink Drugs")] CannotUseFoodDrinkDrugs,
        [Description("Cannot Use Potions")] CannotUsePotions,
        [Description("Cannot Use Scrolls")] CannotUseScrolls,
        [Description("Change Form")] ChangeForm,
        [Description("Chanter Phrase AoE Mult")] ChanterPhraseAoEMult,
        /// <summary>
        /// Concentration and Constitution carry no Description attribute. The same holds for others
        /// such as Damage, Deflection, Health, Might, Reflex and Will, so a DescriptionAttribute
        /// lookup on any of them finds none.
        /// </summary>
        Concentration,
        Constitution,
        [Description("Critical Damage Multiplier")] CriticalDamageMultiplier,
        Damage,
        [Description("Damage Minimum")] DamageMinimum,
        [Description("Damage Multiplier")] DamageMultiplier,
        [Description("Damage Multiplier By Race")] DamageMultiplierByRace,
        /// <summary>
        /// The label adds "(On Caster)", which the identifier does not contain.
        /// </summary>
        [Description("Damage Plus Status Effect (On Caster)")] DamagePlusStatusEffect,
        [Description("Damage Shield")] DamageShield,
        Deflection,
        [Description("Delay Unconsciousness")] DelayUnconsciousness,
        Destroy,
        Dexterity,
        [Description("Disable Active Abilities")] DisableActiveAbilities,
        [Description("Disable Hostile Abilities")] DisableHostileAbilities,
        [Description("Disable Keyword Abilities")] DisableKeywordAbilities,
        [Description("Disable Modal Abilities")] DisableModalAbilities,
        [Description("Disable Spellcasting")] DisableSpellcasting,
        [Description("Disengagement Accuracy")] DisengagementAccuracy,
        [Description("Disengagement Damage")] DisengagementDamage,
        [Description("Disengagement Defense")] DisengagementDefense,
        [Description("Distant Enemy Bonus")] DistantEnemyBonus,
        [Description("Distant Enemy Weapon Accuracy Bonus")] DistantEnemyWeaponAccuracyBonus,
        /// <summary>
        /// DOTTickMult is 83, since AbilityPowerPoolMaximum through DOTTickMult are 84 members
        /// numbered 0 to 83. The blank line after it does not leave a gap, so the next member is
        /// 84.
        /// </summary>
        [Description("DOT Tick Multiplier")] DOTTickMult,
       
        [Description("Dual Wield Weapon Recovery Multiplier")] DualWieldWeaponRecoveryMultiplier,
        [Description("Enemies Needed To Flank Adjustment")] EnemiesNeededToFlankAdj,
        [Description("Enemy Critical Damage Multiplier")] EnemyCriticalDamageMultiplier,
        [Description("Enemy Crit To Hit Chance")] EnemyCritToHitChance,
        [Description("Enemy Damage Multiplier")] EnemyDamageMultiplier,
        [Description("Enemy Deflect Reflex Hit To Graze Chance")] EnemyDeflectReflexHitToGrazeChance,
        [Description("Enemy Fortitude Will Hit To Graze Chance")] EnemyFortitudeWillHitToGrazeChance,
        [Description("Enemy Graze To Miss Chance")] EnemyGrazeToMissChance,
        [Description("Enemy Hit To Crit Chance")] EnemyHitToCritChance,
        [Description("Enemy Hit To Graze Chance")] EnemyHitToGrazeChance,
        [Description("Enemy Reflex Graze To Miss Chance")] EnemyReflexGrazeToMissChance,
        [Description("Engagement Limit")] EngagementLimit,
        [Description("Engagement Radius")] EngagementRadius,
        [Description("Extra Straight Bounces")] ExtraStraightBounces,
        [Description("Finishing Blow Damage Mult")] FinishingBlowDamageMult,
        [Description("Focus Gain Mult")] FocusGainMult,
        [Description("Force Walk")] ForceWalk,
        Fortitude,
        /// <summary>
        /// FrenzyDurationMult is 102, the last of the 19 members numbered 84 to 102.
        /// </summary>
        [Description("Frenzy Duration Mult")] FrenzyDurationMult,
        
        [Description("Grimoire Cooldown Bonus")] GrimoireCooldownBonus,
        Health,
        [Description("Health Recharge Rate")] HealthRechargeRate,
        [Description("Health Recharge Rate Multiplier")] HealthRechargeRateMultiplier,
        [Description("Hides Health")] HidesHealth,
        [Description("Hostile Effect Duration Multiplier")] HostileEffectDurationMultiplier,
        Immunity,
        Intellect,
        [Description("Inverse Keyword Immunity")] InverseKeywordImmunity,
        Invisible,
        [Description("Knocked Down")] KnockedDown,
        [Description("Marked Prey")] MarkedPrey,
        [Description("Max Focus")] MaxFocus,
        [Description("Max Health")] MaxHealth,
        [Description("Max Health Multiplier")] MaxHealthMultiplier,
        [Description("Melee Accuracy")] MeleeAccuracy,
        [Description("Melee Attack Distance Multiplier")] MeleeAttackDistanceMultiplier,
        [Description("Melee Damage Multiplier")] MeleeDamageMultiplier,
        [Description("Melee Weapon Damage Multiplier")] MeleeWeaponDamageMultiplier,
        [Description("Melee Weapon Recovery Multiplier")] MeleeWeaponRecoveryMultiplier,
        Might,
        [Description("Minimum Weapon Damage Multiplier")] MinimumWeaponDamageMultiplier,
        [Description("Modify Resource Cost")] ModifyResourceCost,
        [Description("Modify Resource Cost Mult")] ModifyResourceCostMult,
        [Description("Movement Rate")] MovementRate,
        [Description("Movement Rate Mult")] MovementRateMult,
        [Description("Neg Move Tick Mult")] NegMoveTickMult,
        [Description("Negate Next Recovery")] NegateNextRecovery,
        [Description("Non Engageable")] NonEngageable,
        [Description("Non Engageable By Lower Level")] NonEngageableByLowerLevel,
        [Description("Non Targetable")] NonTargetable,
        
        /// <summary>
        /// Worked value: 84 members up to DOTTickMult (0–83), 19 up to FrenzyDurationMult (84–102)
        /// and 31 up to NonTargetable (103–133) make None 134. It sits in alphabetical position,
        /// not first, so a zero value never means None in this enum.
        /// </summary>
        None,
        [Description("Outgoing Affliction Type Duration Mult")] OutgoingAfflictionTypeDurationMult,
        Paralyzed,
        [Description("Penetration Rating")] PenetrationRating,
        Perception,
        [Description("Phrase Linger Multiplier")] PhraseLingerMultiplier,
        
        /// <summary>
        /// PowerLevel is 140, following the five members from OutgoingAfflictionTypeDurationMult to
        /// PhraseLingerMultiplier at 135–139.
        /// </summary>
        [Description("Power Level")] PowerLevel,
        [Description("Prevent Death")] PreventDeath,
        [Description("Prevent Interrupts")] PreventInterrupts,
        [Description("Projectile Count Mult")] ProjectileCountMult,
        Push,
        [Description("Push Defense")] PushDefense,
        [Description("Push Immune")] PushImmune,
        [Description("Quick Item Recovery Mult")] QuickItemRecoveryMult,

       
        /// <summary>
        /// The two blank lines above do not reserve values. RangedAccuracy is 148, directly after
        /// QuickItemRecoveryMult at 147.
        /// </summary>
        [Description("Ranged Accuracy")] RangedAccuracy,
        [Description("Ranged Attack Distance Multiplier")] RangedAttackDistanceMultiplier,
        [Description("Ranged Moving Recovery Speed Multiplier")] RangedMovingRecoverySpeedMultiplier,
        [Description("Ranged Weapon Damage Multiplier")] RangedWeaponDamageMultiplier,
        [Description("Ranged Weapon Recovery Multiplier")] RangedWeaponRecoveryMultiplier,
        [Description("Recovery Time Multiplier")] RecoveryTimeMultiplier,
        [Description("Redirect Melee Attacks")] RedirectMeleeAttacks,
        Reflex,
        [Description("Reload Time Multiplier")] ReloadTimeMultiplier,
        [Description("Repeat Attacks")] RepeatAttacks,
        Resolve,
        /// <summary>
        /// AttackEnemyOnEvent and AttackEnemyOnEventWithChance sit after Resolve, outside
        /// alphabetical order by name, at 160 and 161. The second one's label reads "Attack Enemy
        /// Event With Chance", which does not match its identifier.
        /// </summary>
        [Description("Attack Enemy On Event")] AttackEnemyOnEvent,
        [Description("Attack Enemy Event With Chance")] AttackEnemyOnEventWithChance,
        [Description("Revive And Add Health")] ReviveAndAddHealth,
        [Description("Set Animation Status")] SetAnimationStatus,
        [Description("Shared Defense")] SharedDefense,
        [Description("Shield Deflection Extend To Reflex")] ShieldDeflectionExtendToReflex,
        [Description("Single Weapon Recovery Multiplier")] SingleWeaponRecoveryMultiplier,
        [Description("Skew Damage Range Up")] SkewDamageRangeUp,
        Skill,
        
        /// <summary>
        /// SpellSteal is 168, following Skill at 167. The blank line between them adds no value.
        /// </summary>
        [Description("Spell Steal")] SpellSteal,
        [Description("Stalkers Link Damage Mult")] StalkersLinkDamageMult,
        [Description("Status Effect Defense")] StatusEffectDefense,
        [Description("Status Effect Duration Adjustment")] StatusEffectDurationAdjustment,
        [Description("Status Effect Duration Multiplier")] StatusEffectDurationMultiplier,
        Stunned,
        [Description("Summon Consumable")] SummonConsumable,
        [Description("Summon Weapon Primary Slot")] SummonWeaponPrimarySlot,
        [Description("Summon Weapon Secondary Slot")] SummonWeaponSecondarySlot,
        [Description("Suspend Beneficial Effects")] SuspendBeneficialEffects,
        [Description("Suspend Hostile Effects")] SuspendHostileEffects,
        [Description("Take Control")] TakeControl,
        Terrified,
        [Description("Transfer Damage Received To Owner")] TransferDamageReceivedToOwner,
        [Description("Trap Accuracy")] TrapAccuracy,
        [Description("Trap Bonus Damage Or Duration Percent Mult")] TrapBonusDamageOrDurationPercentMult,
        [Description("Two Handed Deflection Bonus")] TwoHandedDeflectionBonus,
        [Description("Unadjusted Damage Bonus")] UnadjustedDamageBonus,
        [Description("Unarmed Accuracy")] UnarmedAccuracy,
        [Description("Veil Deflection")] VeilDeflection,
        [Description("Vertical Launch")] VerticalLaunch,
        [Description("Weapon Proficiency")] WeaponProficiency,
        [Description("Weapon Switch Cooldown Bonus")] WeaponSwitchCooldownBonus,
        [Description("While Knocked Down Defense")] WhileKnockedDownDefense,
        [Description("While Stunned Defense")] WhileStunnedDefense,
        [Description("Wildstrike Damage Mult")] WildstrikeDamageMult,
        Will,
        /// <summary>
        /// The ApplyStatusEffect members are placed by their labels, which begin with "Will",
        /// rather than by their identifiers. Only WillApplyStatusEffectWithParentValueOnEvent keeps
        /// that word in its name, so searching by identifier prefix finds them under different
        /// letters than searching by label.
        /// </summary>
        [Description("Will Apply Status Effect On Event")] ApplyStatusEffectOnEvent,
        [Description("Will Apply Status Effect On Event With Chance")] ApplyStatusEffectOnEventWithChance,
        [Description("Will Apply Status Effect To Enemy By Damage Dealt")] ApplyStatusEffectToEnemyByDamageDealt,
        /// <summary>
        /// The identifier and label spell "Recieved" this way, while
        /// ApplyStatusEffectToSelfByDamageTypeReceived uses "Received", so string matching against
        /// these names must use the exact spelling of each.
        /// </summary>
        [Description("Will Apply Status Effect To Enemy By Damage Recieved")] ApplyStatusEffectToEnemyByDamageRecieved,
        [Description("Will Apply Status Effect To Enemy On Event")] ApplyStatusEffectToEnemyOnEvent,
        [Description("Will Apply Status Effect To Enemy On Event With Chance")] ApplyStatusEffectToEnemyOnEventWithChance,
        [Description("Will Apply Status Effect To Self By Damage Dealt")] ApplyStatusEffectToSelfByDamageDealt,
        [Description("Will Apply Status Effect To Self By Damage Recieved")] ApplyStatusEffectToSelfByDamageRecieved,
        [Description("Will Apply Status Effect To Self By Damage Type Received")] ApplyStatusEffectToSelfByDamageTypeReceived,
        [Description("Will Apply Status Effect With Parent Value On Event")] WillApplyStatusEffectWithParentValueOnEvent,
        /// <summary>
        /// WoundDelay is 205 and ZealousAuraAoEMult is 206, which closes the alphabetically placed
        /// run.
        /// </summary>
        [Description("Wound Delay")] WoundDelay,
        [Description("Zealous Aura AoE Mult")] ZealousAuraAoEMult,

        /// <summary>
        /// Members from here to SpellShaping follow ZealousAuraAoEMult rather than their
        /// alphabetical places and are numbered 207 to 222. Placing them at the end kept every
        /// earlier value unchanged, and further kinds added after SpellShaping would do the same.
        /// </summary>
        [Description("Phrase Rate Multiplier")] PhraseRateMultiplier,
        [Description("Beneficial Effect Duration Multiplier")] BeneficialEffectDurationMultiplier,

        [Description("Penetration Mult")] PenetrationMult,

        [Description("Attack Resistance")] AttackResistance,

        [Description("Convert Damage To Healing")] ConvertDamageToHealing,

        [Description("Script Event")] ScriptEvent,

        /// <summary>
        /// TransitionOVS is 213. Its label keeps the capitalized "OVS" as written in the
        /// identifier.
        /// </summary>
        [Description("Transition OVS")] TransitionOVS,

        [Description("Skill All")] SkillAll,

        [Description("Scale Multiplier")] ScaleMultiplier,

        /// <summary>
        /// AddInjury and InjuryMaxHealthMultiplier are 216 and 217, apart from AddWounds near the
        /// start of the enum.
        /// </summary>
        [Description("Add Injury")] AddInjury,

        [Description("Injury Max Health Multiplier")] InjuryMaxHealthMultiplier,

        [Description("Adjust Soulbound Progress")] AdjustSoulboundProgress,

        [Description("Spell Cast Bonus")] SpellCastBonus,

        [Description("Fog Reveal Radius Bonus")] FogRevealRadiusBonus,

        [Description("Allow Pet Slot")] AllowPetSlot,

        /// <summary>
        /// SpellShaping is the last member, at 222. The trailing blank line before the closing
        /// brace does not change this.
        /// </summary>
        [Description("Spell Shaping")] SpellShaping,

    }
}
