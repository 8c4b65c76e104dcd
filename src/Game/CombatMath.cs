/*
 * Static helpers for resolving attacks. Two functions fold status effect values into an accuracy
 * or damage AdjustedValue in a fixed order. ComputeHitType maps a final hit value to crit, hit,
 * graze or miss on a DamageInfo. ComputeSecondaryAttack builds a DamageInfo for a secondary attack
 * against a chosen defense, rolls it and hands the result to ComputeHitType.
 * CalculatePenetrationRatio compares penetration with armor. Besides the passed context, the
 * damage path also reads the attacker's and the enemy's own StatusEffectManager.
 */
using Game.GameData;
using Game.UI;
using Onyx;
using System;
using System.Linq;
using UnityEngine;

namespace Game
{
    public static class CombatMath
    {
        /// <summary>
        /// Global toggle read by ComputeHitType: when true, any non-immune result that fails the
        /// crit check becomes a Hit.
        /// </summary>
        public static bool DebugNoMiss = false;

        /// <summary>
        /// Adds accuracy bonuses in this order: all attacks; then melee bonuses, plus unarmed
        /// bonuses for unarmed melee, or ranged bonuses for ranged and beam attack data; then
        /// bonuses against the enemy's race when the enemy has CharacterStats. Attack data of any
        /// other kind gets only the general and race bonuses.
        /// </summary>
        public static int AdjustAccuracyByStatusEffects(StatusEffectContext context, AdjustedValue accuracy, GameObject attacker, GameObject enemy,
            AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            accuracy.Add(context.CalculateStatValueForAttack(StatusEffectType.AllAccuracy, attack, attackData, breakdown));

            AttackMeleeGameData meleeData = attackData as AttackMeleeGameData;

            if (meleeData != null)
            {
                accuracy.Add(context.CalculateStatValueForAttack(StatusEffectType.MeleeAccuracy, attack, attackData, breakdown));
                if (meleeData.IsUnarmed)
                {
                    accuracy.Add(context.CalculateStatValueForAttack(StatusEffectType.UnarmedAccuracy, attack, attackData, breakdown));
                }
            }
            else if (attackData is AttackRangedGameData ||
                     attackData is AttackBeamGameData)
            {
                accuracy.Add(context.CalculateStatValueForAttack(StatusEffectType.RangedAccuracy, attack, attackData, breakdown));
            }

            CharacterStats enemyStats = ComponentUtils.GetComponent<CharacterStats>(enemy);
            if (enemyStats != null)
            {
                StatusEffectQueryParams queryParams = new StatusEffectQueryParams();
                queryParams.Race = enemyStats.RaceData;
                accuracy.Add(context.CalculateStatValueForAttack(StatusEffectType.AccuracyAgainstRace, attack, attackData, queryParams, breakdown));
            }

            // The double cast truncates toward zero, e.g. 47.9 becomes 47 and -2.5 becomes -2.
            return (int)(float)accuracy;
        }

        /// <summary>
        /// Order matters because multipliers and additions are mixed. The sequence is: the
        /// damage-type multiplier; the melee multiplier and flat melee and unarmed bonuses; a
        /// weapon multiplier; the unadjusted bonus; and finally the race and enemy multipliers.
        /// </summary>
        public static AdjustedValue AdjustDamageByStatusEffects(StatusEffectContext context, AdjustedValue damage, GameObject attacker, GameObject enemy, DamageType damageType,
            AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            CharacterStats enemyStats = ComponentUtils.GetComponent<CharacterStats>(enemy);
            CharacterStats attackerStats = ComponentUtils.GetComponent<CharacterStats>(attacker);

            damage.Multiply(context.CalculateStatValueForAttack(StatusEffectType.DamageMultiplier, attack, attackData, new StatusEffectQueryParams()
            {
                DamageType = damageType
            }, breakdown));

            AttackMeleeGameData meleeData = attackData as AttackMeleeGameData;
            if (meleeData != null)
            {
                damage.Multiply(context.CalculateStatValueForAttack(StatusEffectType.MeleeDamageMultiplier, attack, attackData, breakdown));
                damage.Add(context.CalculateStatValueForAttack(StatusEffectType.BonusMeleeDamage, attack, attackData, breakdown));
                if (meleeData.IsUnarmed)
                {
                    damage.Add(context.CalculateStatValueForAttack(StatusEffectType.BonusUnarmedDamage, attack, attackData, breakdown));
                }
            }

            //Apply Weapon Multiplier status effect only to weapons. Do not apply to non-weapon attacks.
            if (attack != null && attack.EquippableOrigin is Weapon)
            {
                // Any weapon attack whose data is not melee uses the ranged weapon multiplier.
                if (meleeData != null)
                {
                    damage.Multiply(context.CalculateStatValueForAttack(StatusEffectType.MeleeWeaponDamageMultiplier, attack, attackData, breakdown));
                }
                else
                {
                    damage.Multiply(context.CalculateStatValueForAttack(StatusEffectType.RangedWeaponDamageMultiplier, attack, attackData, breakdown));
                }
            }

            if (attackerStats != null)
            {
                // Scales the attacker's own UnadjustedDamageBonus by the base value, not the
                // running total; e.g. a base of 10 with a bonus of 0.2 adds 2. No breakdown is
                // passed, so this amount is not itemised there.
                float unadjustedBonus = damage.BaseValue * attackerStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.UnadjustedDamageBonus, attack, attackData, (StatBreakdown)null);

                // Added at the AddPostMultiply stage, unlike the other flat bonuses, which use the
                // default stage.
                damage.Add(unadjustedBonus, StatBreakdown.AdditiveStage.AddPostMultiply);
            }

            if (enemyStats != null)
            {
                StatusEffectQueryParams queryParams = new StatusEffectQueryParams();
                queryParams.Race = enemyStats.RaceData;
                queryParams.DamageType = damageType;

                damage.Multiply(context.CalculateStatValueForAttack(StatusEffectType.DamageMultiplierByRace, attack, attackData, queryParams, breakdown));

                // Read from the enemy's own status effects rather than from context, so effects on
                // the target change how much damage of this type it takes.
                damage.Multiply(enemyStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyDamageMultiplier, attack, attackData, new StatusEffectQueryParams()
                {
                    DamageType = damageType
                }, breakdown));
            }

            return damage;
        }

        /// <summary>
        /// For immune damage, it only shows a notice over the target and leaves the hit type unset;
        /// this path needs enemyStats to be non-null. Otherwise it checks thresholds from the
        /// highest tier down, then lets both sides adjust the result.
        /// </summary>
        public static void ComputeHitType(int hitValue, CharacterStats ownerStats, CharacterStats enemyStats, DamageInfo damage)
        {
            if (damage.Immune)
            {
                string damageTypeString = UICharacterStatIconGetter.GetDamageTypeSpriteTag(damage.Damage.DamageType);
                string notice = GuiStringTable.GetText((int)MessageString.DamageIsImmune) + " " + damageTypeString;
                UIPopcornTextManager.ShowNotice(notice, enemyStats.gameObject, 1f);
                return;
            }

            // Uses Unity's bool conversion: with no owner stats, the thresholds come from the
            // global game settings.
            int minimumCritScore = ownerStats ? ownerStats.MinimumRollToCrit : GlobalGameSettingsGameData.Instance.MinimumRollToCrit;
            int minimumHitScore = ownerStats ? ownerStats.MinimumRollToHit : GlobalGameSettingsGameData.Instance.MinimumRollToHit;
            int minimumGrazeScore = ownerStats ? ownerStats.MinimumRollToGraze : GlobalGameSettingsGameData.Instance.MinimumRollToGraze;
            Destructible destructible = ComponentUtils.GetComponent<Destructible>(enemyStats);

            // Checks run in order. E.g. with thresholds of 100, 50 and 15, a value of 120 from an
            // attack that cannot crit becomes a Hit, and 30 becomes a Graze only if the attack can
            // graze.
            if (hitValue >= minimumCritScore && damage.Attack != null && damage.Attack.CanCrit)
            {
                damage.OriginalHitType = HitType.Crit;
                damage.IsCriticalHit = true;
            }
            else if (hitValue >= minimumHitScore || DebugNoMiss)
            {
                damage.OriginalHitType = HitType.Hit;
                damage.IsPlainHit = true;
            }
            else if ((hitValue >= minimumGrazeScore && damage.Attack != null && damage.Attack.CanGraze) || destructible != null)
            {
                // A target with a Destructible reaches this branch whatever the roll, so at this
                // step it is never a miss.
                damage.OriginalHitType = HitType.Graze;
                damage.IsGraze = true;
            }
            else
            {
                damage.OriginalHitType = HitType.Miss;
                damage.IsMiss = true;
            }

            // The attacker's outgoing adjustments run before the target's incoming ones, so the
            // target's rules see the attacker's result.
            if (ownerStats != null)
            {
                ownerStats.AdjustHitTypeOfOutgoingAttack(damage);
            }
            if (enemyStats != null)
            {
                enemyStats.AdjustHitTypeOfIncomingAttack(damage);
            }
        }

        /// <summary>
        /// Builds a secondary hit marked hostile. With DefenseType.None, or against a target
        /// lacking CharacterStats, it is a Hit with no roll.
        /// </summary>
        public static DamageInfo ComputeSecondaryAttack(IAttacker attacker, AttackBase attack, GameObject enemy, DefenseType defendedBy)
        {
            if (enemy == null)
            {
                throw new ArgumentNullException("enemy");
            }

            if (attacker == null)
            {
                throw new ArgumentNullException("attacker");
            }

            DamageInfo damage = new DamageInfo(enemy, 0, attack);

            damage.IsSecondary = true;
            damage.Attacker = ComponentUtils.GetGameObject(attacker as Component);
            damage.AttackIsHostile = true;
            damage.DefendedBy = defendedBy;

            if (defendedBy == DefenseType.None)
            {
                damage.HitType = HitType.Hit;
            }
            else
            {
                CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
                if (enemyStats == null)
                {
                    //Destructibles will always hit
                    damage.HitType = HitType.Hit;
                }
                else
                {
                    // The hit value is the roll plus accuracy minus defense; e.g. a roll of 40
                    // with accuracy 50 against defense 60 gives 30, which ComputeHitType compares
                    // with its thresholds.
                    int accuracyRoll = OEIRandom.DieRoll(100);
                    StatBreakdown accuracyBreakdown = new StatBreakdown(StringTableType.Gui, (int)CharSheetString.AccuracyRoll, "CS_Accuracy");
                    StatBreakdown defenseBreakdown = new StatBreakdown(GuiStringTable.GetDefenseTypeDatabaseString(defendedBy), UICharacterStatIconGetter.GetDefenseTypeSprite(defendedBy));
                    int accuracy = attacker.CalculateAccuracy(attack, enemy, accuracyBreakdown);
                    int defense = enemyStats.CalculateDefense(defendedBy, attack, damage.Attacker, true, true, defenseBreakdown);
                    int hitValue = accuracyRoll + accuracy - defense;
                    // If the attacker is not a CharacterStats, the cast yields null and
                    // ComputeHitType falls back to the global thresholds.
                    ComputeHitType(hitValue, attacker as CharacterStats, enemyStats, damage);
                    damage.RawHitRoll = accuracyRoll;
                    damage.RememberAccuracy(accuracy, accuracyBreakdown);
                    damage.RememberDefense(defense, defenseBreakdown);
                }

                // Runs whenever a defense was named, including against targets without
                // CharacterStats that were hit automatically.
                CharacterStats ownerStats = damage.Attacker.GetComponent<CharacterStats>();
                if (ownerStats != null)
                {
                    ownerStats.RevealSecondaryDefense(enemy, defendedBy);
                }
            }

            return damage;
        }

        /// <summary>
        /// Negative ratings count as zero. Equal ratings give 1, including 0 against 0, and zero
        /// armor with positive penetration gives positive infinity. Otherwise, e.g., 8 against 4
        /// gives 2 and 3 against 6 gives 0.5.
        /// </summary>
        public static float CalculatePenetrationRatio(float penetrationRating, float armorRating)
        {
            penetrationRating = Mathf.Max(0f, penetrationRating);
            armorRating = Mathf.Max(0f, armorRating);

            if (penetrationRating == armorRating)
            {
                return 1f;
            }
            if (armorRating == 0f)
            {
                return float.PositiveInfinity;
            }
            return penetrationRating / armorRating;
        }
    }
}
