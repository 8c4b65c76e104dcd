using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Onyx;
using Game.UI;
using Game.GameData;

namespace Game
{
    public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, 
                                  IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, 
                                  IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
    {
        public AdjustedValue AdjustCriticalDamage(AdjustedValue damageValue, GameObject enemy, AttackBase attack, StatBreakdown breakdown = null)
        {
            // Applies the attacker's crit multiplier first. Then come this character's
            // CriticalDamageMultiplier effects and then the enemy's EnemyCriticalDamageMultiplier
            // effects.
            damageValue.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CritMultiplier, StringTableType.Gui, 56));

            damageValue = StatusEffectManager.CalculateStatValueForAttack(damageValue, Game.GameData.StatusEffectType.CriticalDamageMultiplier, attack, breakdown);

            StatusEffectManager enemyStatusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(enemy);
            // An enemy without a StatusEffectManager adds no enemy-side crit modifiers.
            if (enemyStatusEffectManager != null)
            {
                damageValue = enemyStatusEffectManager.CalculateStatValueForAttack(damageValue, Game.GameData.StatusEffectType.EnemyCriticalDamageMultiplier, attack, breakdown);
            }

            return damageValue;
        }

        public AdjustedValue AdjustHealing(StatusEffectContext context, AdjustedValue amount, AttackBase attack = null, StatBreakdown breakdown = null)
        {
            if (context == null)
            {
                context = StatusEffectManager;
            }

            // Healing from a consumable skips the Might multiplier. For example, 100 healing with
            // a multiplier of 1.2 and BonusHealingGivenMult 1.1 gives 132.
            if (attack == null || attack.AbilityOrigin == null || attack.AbilityOrigin.ConsumableOrigin == null)
            {
                amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatDamageHealMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(Game.GameData.AttributeType.Might)));
            }

            amount.Multiply(context.CalculateValueForStat(Game.GameData.StatusEffectType.BonusHealingGivenMult, breakdown));

            return amount;
        }

        /// <summary>
        /// Determines how much damage is done to "self" given the parameters, taking into account character stats for "self" and
        /// status effects for damage output and damage mitigation on self and "enemy".
        /// </summary>
        /// <param name="context"> Optional StatusEffectContext. If null then damage must be applied to this.StatusEffectManager. </param>
        /// <param name="amount"> The amount of damage before all modifiers. </param>
        /// <param name="attack"> Attack. For primary attack mods and which stats to use for damage/heal bonuses. </param>
        /// <param name="attackData"> Optional attack data. If null, the attack's data is used. </param>
        /// <param name="damageType"> The type of damage this attack does.</param>
        /// <param name="enemy"> Optional victim gameobject. For ranged attack 'distance to enemy' scaling and for enemy side damage taken mods.</param>
        /// <param name="breakdown"> Optional break down of where the value came from. </param>
        /// <returns> The adjusted valued </returns>
        public AdjustedValue AdjustDamage(StatusEffectContext context, AdjustedValue amount, AttackBase attack, Game.GameData.AttackBaseGameData attackData, Game.GameData.DamageType damageType, GameObject enemy, StatBreakdown breakdown = null)
        {
            if (context == null)
            {
                context = StatusEffectManager;
            }
            
            if (attackData == null && attack != null)
            {
                attackData = attack.AttackData;
            }

            // Attacks from consumables skip the Might multiplier. Everything else, including a
            // null attack, gets it.
            if (attack == null || attack.AbilityOrigin == null || attack.AbilityOrigin.ConsumableOrigin == null)
            {
                amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatDamageHealMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(Game.GameData.AttributeType.Might)));
            }

            amount = WeaponSpecializationData.AddWeaponSpecialization(amount, this, attack, breakdown);

            // Order of the steps: Might, weapon specialization, status effects, then the
            // attack-specific bonuses below. Multiplications commute, but the flat disengagement
            // bonus is added only after all earlier multipliers.
            amount = CombatMath.AdjustDamageByStatusEffects(context, amount, gameObject, enemy, damageType, attack, attackData, breakdown);
            
            // Some certain attacks deal a bonus when you disengage from a target
            if (attack != null)
            {
                if (attack.IsDisengagementAttack)
                {
                    // Multiplier first, then the flat bonus, so the flat amount is not scaled. For
                    // example, 10 × 1.5 + 4 gives 19.
                    amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, GlobalGameSettingsGameData.Instance.DisengagementDamageBonus, StringTableType.Gui, 2150));
                    amount.Add(context.CalculateStatValueForAttack(Game.GameData.StatusEffectType.DisengagementDamage, attack, breakdown));
                }

                // For attacks that have a chance for a follow-up full attack, apply the "dual wield mod"
                if (attack.TriggeringWeaponAttackAbility != null && attack.TriggeringWeaponAttackAbility.WeaponAttackAbilityData.Type == Game.GameData.AbilityWeaponType.FullAttack)
                {
                    Equipment equipment = ComponentUtils.GetComponent<Equipment>(gameObject);
                    if (equipment != null && equipment.IsDualWielding)
                    {
                        AIController ai = ComponentUtils.GetComponent<AIController>(gameObject);
                        // Needs an AIController. A dual-wielder without one gets no full-attack
                        // multiplier.
                        if (ai != null && !ai.AreAttacksIncompatible(equipment.PrimaryAttack, equipment.SecondaryAttack))
                        {
                            amount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, GlobalGameSettingsGameData.Instance.DualWeaponFullAttackDamageMultiplier, StringTableType.Gui, 3619));
                        }
                    }
                }

                // We need to be equipped to deal ranged weapon bonus damage
                Equippable e = attack.EquippableOrigin;
                // Applies only to non-melee attacks from equipment, and only when an enemy is
                // given and is not distant.
                if (e != null && !(attack is AttackMelee) && enemy != null && !IsEnemyDistant(enemy))
                {
                    amount.Multiply(context.CalculateStatValueForAttack(Game.GameData.StatusEffectType.BonusRangedWeaponCloseEnemyDamageMult, attack, breakdown));
                }
            }

            return amount;
        }

        public void AdjustDamageDealt(GameObject enemy, DamageInfo damage, StatBreakdown breakdown = null)
        {
            // Adjust damage output and damage mitigation on the enemy
            CharacterStats enemyCharStat = ComponentUtils.GetComponent<CharacterStats>(enemy);
            // A miss skips all damage adjustment and procs, but OnPreCalculateDamageDealt is still raised
            // below.
            if (!damage.IsMiss)
            {
                damage.DamageAmount = AdjustDamage(null, damage.DamageAmount, damage.Attack, damage.AttackData, damage.DamageType, enemy, breakdown);

                // Bonus weapon proc damage
                if (damage.Attack != null)
                {
                    Equippable e = damage.Attack.EquippableOrigin;
                    if (e != null)
                    {
                        e.ApplyItemModDamageProcs(damage);
                    }

                    // Status effects could apply bonus damage procs, e.g. crusader aura
                    s_statusEffectInstances.Clear();
                    StatusEffectManager.FindStatusEffectsByType(Game.GameData.StatusEffectType.BonusDamageProc, s_statusEffectInstances);
                    for (int i = 0, imax = s_statusEffectInstances.Count; i < imax; ++i)
                    {
                        StatusEffectInstance instance = s_statusEffectInstances[i];
                        if (StatusEffectUtility.DoesStatusEffectAttackFilterMatch(instance, damage.Attack, damage.AttackData))
                        {
                            // Each matching BonusDamageProc effect adds a proc of its own damage
                            // type. Its value is taken from the effect's current CalculateValue.
                            damage.AdditionalProcs.Add(new Game.GameData.DamageProc(instance.GameData.DamageTypeValue, (float)instance.CalculateValue()));
                        }
                    }
                    s_statusEffectInstances.Clear();
                }

                // Only a party member's hits reveal armor. The primary damage type and every proc
                // type are revealed.
                if (IsPartyMember && enemyCharStat)
                {
                    enemyCharStat.RevealArmorRating(damage.DamageType);
                    // s_damageProcs is shared scratch space that GetDamageProcs fills. It is
                    // cleared afterwards so it starts empty for the next caller.
                    damage.GetDamageProcs(s_damageProcs);
                    for (int i = 0, iMax = s_damageProcs.Count; i < iMax; ++i)
                    {
                        enemyCharStat.RevealArmorRating(s_damageProcs[i].DamageType);
                    }
                    s_damageProcs.Clear();
                }
            }

            // we can be self, can't think of a design reason not to listen to your own attack.
            if (OnPreCalculateDamageDealt != null)
            {
                OnPreCalculateDamageDealt(gameObject, new CombatEventArgs(damage, gameObject, enemy));
            }
        }

        public bool HasKeyword(KeywordGameData keyword)
        {
            // A character without stats data has no keywords.
            if (DataReference.IsNullOrEmpty(CharacterStatsData)) return false;
                
            return (CharacterStatsData.Keywords.Contains(keyword));
        }
        
        public int GetAttributeRaceBonus(Game.GameData.AttributeType attribute, StatBreakdown breakdown = null)
        {
            RaceGameData race = RaceData;
            if (race != null)
            {
                return StatBreakdown.AddAdditiveBonus(breakdown, race.GetAttributeBonus(attribute), race.RaceComponent.DisplayNameStringTable, race.DisplayName);
            }
            return 0;
        }

        public int GetAttributeCultureBonus(Game.GameData.AttributeType attribute, StatBreakdown breakdown = null)
        {
            CultureGameData culture = Culture;
            if (culture != null)
            {
                return StatBreakdown.AddAdditiveBonus(breakdown, culture.GetAttributeBonus(attribute), culture.CultureComponent.DisplayNameStringTable, culture.DisplayName);
            }

            return 0;
        }

        public int GetAttributeRaceCultureBonus(Game.GameData.AttributeType attribute, StatBreakdown breakdown = null)
        {
            return GetAttributeRaceBonus(attribute, breakdown) +
                   GetAttributeCultureBonus(attribute, breakdown);
        }

        public int CalculateAttribute(Game.GameData.AttributeType attribute, StatBreakdown breakdown = null)
        {
            return CalculateAttribute(attribute, null, breakdown);
        }

        /// <summary>
        /// Optional filter can be useful for temporarily ignoring status effects.
        /// </summary>
        public int CalculateAttribute(Game.GameData.AttributeType attribute, Predicate<StatusEffectInstance> effectFilter, StatBreakdown breakdown = null)
        {
            int attributeScore = 0;

            // Sum of base, status effects, race, culture and, for scaled non-party content,
            // difficulty scaling.
            attributeScore += StatBreakdown.SetBaseValue(breakdown, GetBaseAttribute(attribute));

            StatusEffectQueryParams queryParams = new StatusEffectQueryParams
                                                  {
                                                      Filter = effectFilter
                                                  };

            // The float from the status effects is truncated toward zero, so 2.7 adds 2 and -2.7
            // adds -2.
            attributeScore += (int)StatusEffectManager.CalculateValueForStat(
                StatusEffectUtility.AttributeTypeToStatMod(attribute), queryParams, breakdown);

            attributeScore += GetAttributeRaceBonus(attribute, breakdown);
            attributeScore += GetAttributeCultureBonus(attribute, breakdown);

            if (!IsPartyMember && m_scaledContent)
            {
                attributeScore += DifficultyScaling.Instance.GetScaleAdditive((DifficultyScaler)m_scaledContent, 
                    (scaleData) => scaleData.CreatureAttributeBonus, breakdown);
            }

            GlobalGameSettingsGameData gl = GlobalGameSettingsGameData.Instance;
            // The result is at least 1. It is capped only when MaxAttributeScore is positive. For
            // example, a base of 10 with -12 from effects gives 1, and 30 with a cap of 25 gives
            // 25.
            if (gl.MaxAttributeScore > 0)
            {
                return Mathf.Clamp(attributeScore, 1, gl.MaxAttributeScore);
            }
            
            return Mathf.Max(1, attributeScore);
        }

        public int GetBaseAttribute(Game.GameData.AttributeType attributeType)
        {
            switch (attributeType)
            {
                case Game.GameData.AttributeType.Resolve:
                    return BaseResolve;
                case Game.GameData.AttributeType.Might:
                    return BaseMight;
                case Game.GameData.AttributeType.Dexterity:
                    return BaseDexterity;
                case Game.GameData.AttributeType.Intellect:
                    return BaseIntellect;
                case Game.GameData.AttributeType.Constitution:
                    return BaseConstitution;
                case Game.GameData.AttributeType.Perception:
                    return BasePerception;
                default:
                    // Any attribute outside the six listed throws rather than returning 0.
                    throw new NotSupportedException("GetBaseAttribute: no known attribute '" + attributeType + "'.");
            }
        }

        /// <returns>
        /// The final damage taken by this character.
        /// </returns>
        public float CalculateDamageTaken(DamageInfo damageInfo)
        {
            if (damageInfo == null)
            {
                throw new ArgumentNullException("damageInfo");
            }
            StatBreakdown breakdown = damageInfo.DamageBreakdown;
            
            GameObject attacker = damageInfo.Attacker;
            CharacterStats attackerStats = ComponentUtils.GetComponent<CharacterStats>(attacker);
            CombatEventArgs eventArgs = new CombatEventArgs(damageInfo, attacker, gameObject);

            // called before anything else because we may have the opportunity to completely absorb the hit
            if (OnPreCalculateDamageTaken != null)
            {
				// Must run first, because a handler may set AttackAbsorbed and cancel the rest of
				// the calculation.
				OnPreCalculateDamageTaken(gameObject, eventArgs);
            }

            // Explicitly broadcast this event after OnPreCalculateDamageTaken, so AttackerAbilityProperty can react to it even if we are completely absorbing the hit.
            if (attackerStats != null && attackerStats.OnPreOutgoingCalculateDamageTaken != null)
            {
                attackerStats.OnPreOutgoingCalculateDamageTaken(gameObject, new CombatEventArgs(damageInfo, attacker, gameObject));
            }

            // Returning before anything else gets triggered
            if (damageInfo.AttackAbsorbed)
            {
                return 0.0f;
            }

            // If this is an AOE attack against a character and the attack has AOE mult modifiers against this character, then adjust the damage.
            if (attackerStats != null && damageInfo.Attack is AttackAOE)
            {
                damageInfo.DamageAmount.Multiply(attackerStats.StatusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.AOEDamageMultiplier, damageInfo.Attack, breakdown));
            }

            float rawDamage = (float)damageInfo.DamageAmount;

            // Calculate the initial Damage for this portion of the damage, calculated separately since multiple types could be multiple types e.g. 50% slashing 50% fire
            float totalDamageTaken = AdjustDamageByArmorRating(damageInfo, damageInfo.DamageBreakdown);

            var healthComponent = ComponentUtils.GetComponent<Health>(damageInfo.Target);
            // The difficulty multiplier is written only when the attacker is not an active party
            // member, including when the attacker has no CharacterStats. Otherwise
            // PostDtDamageMult keeps whatever the DamageInfo already held.
            if(!PartyManager.Instance.IsActivePartyMember((MonoBehaviour)attackerStats))
            {
                damageInfo.PostDtDamageMult = GetEnemyDamageMultiplierForDifficulty(healthComponent);
            }
            
            // Only the main hit gets the difficulty multiplier; proc damage added below does not.
            // For example, armor-adjusted 12 with a multiplier of 1.25 becomes 15.
            totalDamageTaken *= damageInfo.PostDtDamageMult;
            damageInfo.ArmorAdjustedDamage = totalDamageTaken;

            // After mitigation, we add our bonus procs based on raw attack damage.
            if (damageInfo.Damage != null)
            {
                damageInfo.GetDamageProcs(s_damageProcs);
                for (int i = 0, iMax = s_damageProcs.Count; i < iMax; ++i)
                {
                    Game.GameData.DamageProc proc = s_damageProcs[i];
                    float procDamageValue = rawDamage * proc.PercentOfBaseDamage;
                    procDamageValue = AdjustSecondaryDamageByArmorRating(procDamageValue, proc.DamageType, damageInfo, false);
                    if (procDamageValue > 0.0f)
                    {
                        totalDamageTaken += procDamageValue;
                        if (damageInfo != null)
                            damageInfo.ProcDamage[(int)proc.DamageType] += procDamageValue;
                    }
                }
                s_damageProcs.Clear();
            }
            
            damageInfo.FinalAdjustedDamage = totalDamageTaken;
            
            // Call for response chatter when our party member has fought valiantly but failed to affect the enemy
            if (PartyManager.Instance.IsActivePartyMember((MonoBehaviour)attackerStats) && !PartyManager.Instance.IsActivePartyMember(damageInfo.Target) && damageInfo.AttackIsHostile)
            {
                // Chatter and auto-pause happen only for a party member's hostile melee, ranged or
                // firearm crit or plain hit that was marked ineffective.
                if (damageInfo.MinDamage > 0.0f)
                {
                    if (damageInfo.IsCriticalHit || damageInfo.IsPlainHit)
                    {
                        if (damageInfo.IsIneffective)
                        {
                            if (damageInfo.Attack is AttackMelee || damageInfo.Attack is AttackRanged || damageInfo.Attack is AttackFirearm)
                            {
                                ChatterManager.Instance.StartSoundSetChatter(Game.GameData.ChatterEventType.TargetImmune, attacker);
                                GameState.AutoPause(AutoPauseOptions.PauseEvent.WeaponIneffective, attacker, gameObject);
                            }
                        }
                    }
                }
            }

            // might as well skip a function call if there are no subscribers
            if (attackerStats != null && attackerStats.OnPostCalculateDamageDealt != null)
            {
                attackerStats.OnPostCalculateDamageDealt(gameObject, eventArgs);
            }

            // we can be self, can't think of a design reason not to listen to your own damage.
            if (OnPostCalculateDamageTaken != null)
            {
                OnPostCalculateDamageTaken(gameObject, eventArgs);
            }

            // Returns the field rather than the local total, so OnPostCalculateDamageDealt and OnPostCalculateDamageTaken
            // handlers can still change the final figure.
            return damageInfo.FinalAdjustedDamage;
        }

        /// <summary>
        /// An AIController was able to deal damage of 1.0 or greater.  The event was raised on the damage recepient, so ideally the killer should register
        /// for events on the victim for "when I kill you" quests and the like.
        /// </summary>
        public void NotifyKill(GameObject victim, DamageInfo damageInfo)
        {
            if (victim != null && OnKill != null)
            {
                OnKill(gameObject, new CombatEventArgs(damageInfo, gameObject, victim));
            }
        }

        public void NotifyPreAttackRollCalculated(CombatEventArgs eventArgs)
        {
            OnPreAttackRollCalculated.Trigger(eventArgs);
        }

        /// <summary>
        /// Applies difficulty bonuses to incoming attack rolls (to adjust hit chance)
        /// </summary>
        public void NotifyPreIncomingAttackRollCalculated(CombatEventArgs eventArgs)
        {
            OnPreIncomingAttackRollCalculated.Trigger(eventArgs);
        }

        public void NotifyPostIncomingAttackRollCalculated(CombatEventArgs eventArgs)
        {
            if (OnPostIncomingAttackRollCalculated != null)
            {
                OnPostIncomingAttackRollCalculated(gameObject, eventArgs);
            }
        }

        public void NotifyAttackRollCalculated(CombatEventArgs e)
        {
            OnAttackRollCalculated.Trigger(this, e);
        }

        public void NotifyDamageDealt(CombatEventArgs args)
        {
            if (OnDamageDealt != null)
            {
                OnDamageDealt(gameObject, args);
            }
        }

        public float AdjustDamageByArmorRating(DamageInfo damage, StatBreakdown breakdown = null)
        {
            Game.GameData.DamageType damageType = damage.DamageType;

            // If the damage can also count as another damage type, use what ever is best for us
            if (damage != null && damage.Damage != null && damage.Damage.AlternateDamageType != Game.GameData.DamageType.None && damage.Damage.AlternateDamageType != damageType)
            {
                // Test passes use isTesting so comparing the two types does not count as a real
                // application.
                float currentDamageTaken = AdjustDamageForArmorHelper(damage.DamageAmount, damageType, damage, testing: true);
                float alternateDamageTaken = AdjustDamageForArmorHelper(damage.DamageAmount, damage.Damage.AlternateDamageType, damage, testing: true);

                // The alt damage is better, so just use that one normally
                if (currentDamageTaken < alternateDamageTaken)
                {
                    damageType = damage.Damage.AlternateDamageType;
                    damage.DamageType = damageType;
                }
                // If they are the same, check them directly agaisnt the equipment armor ratings, and take the better one
                else if (currentDamageTaken == alternateDamageTaken)
                {
                    float currentArmor = CalculateArmorRating(damageType, damage.Attack, damage.AttackData);
                    float alternateArmor =  CalculateArmorRating(damage.Damage.AlternateDamageType, damage.Attack, damage.AttackData);

                    // The alternate armor is lower, so use it
                    if (currentArmor > alternateArmor)
                    {
                        damageType = damage.Damage.AlternateDamageType;
                        damage.DamageType = damageType;
                    }
                }
            }

            return AdjustDamageForArmorHelper(damage.DamageAmount, damageType, damage, testing: false, damageBreakdown: breakdown);
        }
       
        public float AdjustSecondaryDamageByArmorRating(float amount, Game.GameData.DamageType dmgType, DamageInfo damageInfo, bool isTesting, StatBreakdown breakdown = null)
        {
            return AdjustDamageForArmorHelper((AdjustedValue)amount, dmgType, damageInfo, isTesting, isSecondary: true, damageBreakdown: breakdown);
        }

        /// <summary>
        /// Calculate the armor rating of this character against the given DamageType.
        /// </summary>
        /// <param name="dmgType">Type of damage.</param>
        /// <param name="attack">Attack.</param>
        /// <param name="attackData">Attack data.</param>
        /// <param name="breakdown">Break down.</param>
        public float CalculateArmorRating(Game.GameData.DamageType dmgType, AttackBase attack, Game.GameData.AttackBaseGameData attackData, StatBreakdown breakdown= null)
        {
            // The Equipment lookup is cached after the first call. With no Equipment, the
            // equipment armor is 0.
            if (m_equipment == null)
            {
                m_equipment = GetComponent<Equipment>();
            }

            AdjustedValue armorRating;
            if (m_equipment != null)
            {
                armorRating = (AdjustedValue)m_equipment.CalculateArmorRating(dmgType, gameObject, breakdown);
            }
            else
            {
                armorRating = (AdjustedValue)0.0f;
            }

            armorRating.Add(StatusEffectManager.CalculateStatValueForAttack(Game.GameData.StatusEffectType.ArmorRating, attack, attackData, new StatusEffectQueryParams() { DamageType = dmgType }, breakdown));
            armorRating.Add(StatBreakdown.AddAdditiveBonus(breakdown, DifficultyArmorBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)));
            armorRating.Add(StatBreakdown.AddAdditiveBonus(breakdown, LevelScalingArmorBonus, GuiStringTable.GetText(3498)));

            // Sum of equipment, damage-type-filtered status effects, difficulty and level scaling,
            // floored at 0.
            return Mathf.Max(0.0f, (float)armorRating);
        }
        
        /// <summary>
        /// Determines if the character is immune to the given damage type.
        /// </summary>
        /// <param name="damageType">Damage type.</param>
        /// <returns>True if damage type should be nullified</returns>
        public bool IsImmuneToDamageType(Game.GameData.DamageType damageType)
        {
            // Check equipment-based immunity
            if (m_equipment && m_equipment.IsImmuneToDamageType(damageType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Gets the experience needed for the higher of the current level and the player level cap.
        /// </summary>
        public int GetMaxExperienceObtainable()
        {
            // Uses the higher of the two, so a character already above the cap is not limited
            // below its own level.
            return (int)CharacterStatsUtility.ExperienceNeededForLevel(Mathf.Max(Level, PlayerLevelCap));
        }

        /// <summary>
        /// Adds the experience, scaled by the enabled god challenges.
        /// </summary>
        /// <param name="xp">Xp.</param>
        public void AddExperience(int xp)
        {
            AdjustedValue adjustedXp = (AdjustedValue)xp;
            foreach (GodChallengeGameData godChallenge in GameState.Option.EnabledGodChallenges)
            {
                // The multipliers compound. For example, 100 xp with challenges 2.0 and 0.5 gives
                // 100.
                adjustedXp *= godChallenge.ExperienceMultiplier;
            }
            // Rounded up after all multipliers have been applied. For example, 10 xp with
            // multipliers 1.5 and 0.5 gives 7.5, which becomes 8.
            Experience += Mathf.CeilToInt((float)adjustedXp);
        }

        private void CheckNotifyLevelUp()
        {
            // Check the current Character to see if they have met the necessary levelup requirements
            int maxCanLevelUpTo = GetMaxLevelCanLevelUpTo();
            // m_notifiedLevel makes each newly reachable level notify only once. It is updated
            // even when no message is shown, for summons or non-party characters.
            if (maxCanLevelUpTo > Level && maxCanLevelUpTo > m_notifiedLevel)
            {
                m_notifiedLevel = maxCanLevelUpTo;
                // Display a console notification that a Character is ready to level up
                if (!m_aiController || m_aiController.SummonType == AISummonType.None)
                {
                    if (IsPartyMember)
                    {
                        Console.AddMessage(Console.Format(GuiStringTable.GetTextWithLinks(1315, Game.GameData.Gender.Neuter), CharacterStatsUtility.NameColored((MonoBehaviour)this)), gameObject, UIGlobalColor.SGet(PresetColor.ConsoleSystemMessage));
                        PlayLevelUpEffect();
                    }
                }
            }
        }

        private void PlayLevelUpEffect()
        {
            if (!GameState.IsLoading)
            {
                UIAudioManager.Instance.Play(Game.GameData.UIAudioEventType.LevelUp);
                GameUtilities.LaunchEffect(InGameHUD.Instance.LevelUpVfx, 1.0f, transform, null, false);

                UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(807), gameObject, 2.5f);

                TutorialManager.STriggerTutorialsOfType(Game.GameData.TutorialEventType.LevelUpAvailable);
            }

            // Uses real time, so the 180 seconds pass regardless of game speed or pause. It is set
            // even while loading, when the effects above are skipped.
            m_notifyLevelUpAt = Time.realtimeSinceStartup + 180f;
        }

        /// <summary>
        /// Determines the max level that this character can level up to.
        /// </summary>
        /// <returns>max level</returns>
        public int GetMaxLevelCanLevelUpTo()
        {
            int levelUpTo = Level;

            // ExperienceNeededForNextLevel(L) is treated as the experience total needed to leave
            // level L. The loop has no upper bound, so it relies on those totals eventually
            // exceeding Experience.
            while (CharacterStatsUtility.ExperienceNeededForNextLevel(levelUpTo) <= Experience)
            {
                ++levelUpTo;
            }

            return levelUpTo;
        }
        
        /// <summary>
        /// Calculates what the Level should be based on how much experience this character currently has.
        /// </summary>
        /// <returns>The Level that should be reached.</returns>
        public int GetLevelBasedOnExperience()
        {
            // Counts up from level 1, ignoring the current Level, so the result can be lower than
            // Level.
            int levelUpTo = 1;
            while (CharacterStatsUtility.ExperienceNeededForNextLevel(levelUpTo) <= Experience)
            {
                ++levelUpTo;
            }
            return levelUpTo;
        }
        
        /// <summary>
        /// Returns true if the character can level up right now.
        /// </summary>
        public bool LevelUpAvailable()
        {
            return GetMaxLevelCanLevelUpTo() > Level;
        }

        /// <summary>
        /// Invokes OnLevelUp in response to the level adjusting, and adds any new auto-grants.
        /// </summary>
        public void FinishLevelUp()
        {
            AddNewAutoGrants();
            // Grants are added before OnLevelUp, so listeners see the new abilities.
            HandleAttackMeleeAttachment(true);

            // Notify listeners/subscribers
            if (OnLevelUp != null)
            {
                OnLevelUp(this, null);
            }

            // If the levelled up character is a party member and can use empower, show the tutorial
            if (IsPartyMember && MaxSuperChargesAllowed > 0)
            {
                TutorialManager.STriggerTutorialsOfType(Game.GameData.TutorialEventType.PartyMemberHasEmpower);
            }
        }

        /// <summary>
        /// Level up to a given level, raising every class the character has by the missing levels.
        /// </summary>
        public void LevelUpToLevel(int level)
        {
            // Each held class gets the full number of missing levels. When the target is not above
            // the current level, no class changes, yet OnLevelUp is still raised.
            int levelsMissing = (level - Level);
            foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in m_allClassLevelData)
            {
                if (entry.Value.HasClass())
                {
                    for (int i = levelsMissing; i > 0; --i)
                    {
                        IncrementClassLevel(entry.Key);
                        // Grants are added after every single increment, so grants tied to
                        // intermediate levels are not skipped.
                        AddNewAutoGrants();
                    }
                }
            }

            // Notify listeners/subscribers
            if (OnLevelUp != null)
            {
                OnLevelUp(this, null);
            }
        }

        /// <summary>
        /// Raises the class levels for as long as the experience allows another level.
        /// </summary>
        public void LevelUpToMaxPossibleLevel()
        {
            if (LevelUpAvailable())
            {
                // Continue to try level up until the ending condition for level up is met.
                while(CharacterStatsUtility.ExperienceNeededForNextLevel(Level) <= Experience)
                {
                    bool bFound = false;
                    // Increase the CharacterClassLevelData of a class to the next level
                    foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in m_allClassLevelData)
                    {
                        if (entry.Value.HasClass())
                        {
                            // Every held class gains a level on each pass. A multiclassed
                            // character therefore advances all its classes together.
                            entry.Value.ClassLevel += 1;
                            bFound = true;
                        }
                    }

                    // Exit early if we couldn't find a class to increase the level on
                    if (!bFound)
                    {
                        UIDebug.LogOnScreenWarning("Attempted to level up '" + name + "' but failed to determine its class.", UIDebug.Department.Design, timeToDisplay: 10);
                        break;
                    }

                    // Recalculate for the class change
                    RecalculateCharacterLevel();

                    // Add any grants for our new level
                    AddNewAutoGrants();
                }
                
                // Notify listeners/subscribers
                if (OnLevelUp != null)
                {
                    // Raised once after all the levels have been gained, not once per level. It is
                    // not raised at all when no level up was available.
                    OnLevelUp(this, null);
                }
            }
        }

        public void NotifyActivateAbility(GenericAbility ability, GameObject target)
        {
            if (OnActivateAbility != null)
            {
                OnActivateAbility(ability, new CombatEventArgs(gameObject, target));
            }
            if (AnalyticsManager.Instance != null)
            {
                // When analytics are present, target must be non-null because its position is
                // read.
                AnalyticsManager.Instance.CombatAbilityUsed(gameObject, IsPartyMember, ability, target, target.transform.position);
            }
        }
        public void NotifyActivateAbility(GenericAbility ability, Vector3 target)
        {
            if (OnActivateAbility != null)
            {
                OnActivateAbility(ability, new CombatEventArgs(gameObject, target));
            }
            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.CombatAbilityUsed(gameObject, IsPartyMember, ability, null, target);
            }
        }

        public void DeactivateAbility(GenericAbility ability)
        {
            if (m_deactivateAbility != null)
            {
                m_deactivateAbility(ability, new CombatEventArgs(gameObject, null));
            }
        }
        
        public virtual int GetBaseSkillLevel(SkillGameData skill, StatBreakdown breakdown = null)
        {
            // Requires CharacterStatsData. The first matching entry wins, and a skill that is not
            // listed gives a base of 0.
            for (int i = 0; i < CharacterStatsData.SkillsList.Length; ++i)
            {
                if (CharacterStatsData.SkillsList[i].Skill == skill)
                {
                    return StatBreakdown.SetBaseValue(breakdown, CharacterStatsData.SkillsList[i].Value);
                }
            }

            return StatBreakdown.SetBaseValue(breakdown, 0);
        }

        protected int CalculateSkillLevel(SkillGameData skill, int change = 0, StatBreakdown breakdown = null)
        {
            CharacterStats masterStats = ComponentUtils.GetComponent<CharacterStats>(GameUtilities.FindMaster(gameObject, true));
            // When a master is found, stealth is taken entirely from the master, including the
            // change. This character's own base stealth is ignored.
            if (masterStats != null && skill == SkillManager.StealthSkill)
            {
                return masterStats.CalculateSkillLevel(skill, change, breakdown);
            }

            int baseSkillValue = GetBaseSkillLevel(skill, breakdown);
            return CalculateSkillInternal(skill, baseSkillValue + change, breakdown);
        }

        // NOTE: this should only be used for displaying things to the player. any internal data should use CalculateSkillLevel
        public int CalculateSkill(SkillGameData skill, StatBreakdown breakdown = null)
        {
            return CalculateSkillLevel(skill, 0, breakdown);
        }

        public int CalculateSkillWithAssists(SkillGameData skill, StatBreakdown breakdown = null)
        {
            return CalculateSkillWithAssists(skill, 0, breakdown);
        }

        public int CalculateSkillWithAssists(SkillGameData skill, int change, StatBreakdown breakdown = null)
        {
            int assistBonus = 0;
            int leftoverAssistPoints = 0;
            int pointsUntilNextLevel = 0;

            return CalculateSkillWithAssists(skill, out assistBonus, out leftoverAssistPoints, out pointsUntilNextLevel, change, breakdown);
        }

        public int CalculateSkillWithAssists(SkillGameData skill, out int assistBonus, out int leftoverAssistPoints, out int pointsUntilNextLevel, int change = 0, StatBreakdown breakdown = null)
        {
            assistBonus = SkillManager.GetAssistValue(skill, this, out leftoverAssistPoints, out pointsUntilNextLevel, breakdown);

            // The assist bonus is added after CalculateSkillInternal, so it does not go through
            // that step.
            return CalculateSkillLevel(skill, change, breakdown) + assistBonus;
        }

        public int GetClassSkillBonus(SkillGameData skill, StatBreakdown breakdown = null)
        {
            int ret = 0;
            bool multiclassed = IHasCharacterClassesUtility.IsMulticlassed(this);
            foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in m_allClassLevelData)
            {
                if (!entry.Value.HasClass())
                {
                    continue;
                }

                CharacterClassGameData charGameData = entry.Key;
                if (DataObject.IsNullOrEmpty(charGameData))
                {
                    continue;
                }

                // A multiclassed character gets each class's multiclass skill bonus, labelled with
                // the class name and the multiclass text. Otherwise it gets the plain class bonus.
                if (multiclassed)
                {
                    string str = IDisplayNameUtilities.GetName(charGameData) + GuiStringTable.Format(1731, GuiStringTable.GetText(3099));
                    ret += StatBreakdown.AddAdditiveBonus(breakdown, charGameData.GetMulticlassedSkillBonus(skill), str);
                }
                else
                {
                    ret += StatBreakdown.AddAdditiveBonus(breakdown, charGameData.GetSkillBonus(skill), charGameData);
                }
            }

            return ret;
        }

        public int GetBackgroundSkillBonus(SkillGameData skill, StatBreakdown breakdown = null)
        {
            BackgroundGameData bg = Background;
            if (bg != null)
            {
                return StatBreakdown.AddAdditiveBonus(breakdown, bg.GetSkillBonus(skill), bg.BackgroundComponent.DisplayNameStringTable, bg.DisplayName);
            }

            return 0;
        }

        public int GetClassBackgroundSkillBonus(SkillGameData skill, StatBreakdown breakdown = null)
        {
            return GetClassSkillBonus(skill, breakdown) +
                   GetBackgroundSkillBonus(skill, breakdown);
        }

        public int GetEngageableEnemyCount()
        {
            int val = 0;
            // Cached only once initialized. A negative cached value means it must be recalculated.
            // Before initialization the count is computed on every call.
            if (m_initialized)
            {
                if (m_cachedEngageableCount < 0)
                {
                    m_cachedEngageableCount = CalculateEngageableCount();
                }
                val = m_cachedEngageableCount;
            }
            else
            {
                val = CalculateEngageableCount();
            }

            return val;
        }

        public float CalculateFogRevealRadiusBonus()
        {
            return StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.FogRevealRadiusBonus, (StatBreakdown)null);   
        }

        public int GetMinimumLevelThatCanEngageMe()
        {
            // 0 means a character of any level can engage this one. With the effect, only
            // characters at or above this level can.
            return StatusEffectManager.HasStatusEffectByType(Game.GameData.StatusEffectType.NonEngageableByLowerLevel) ? Level : 0;
        }

        /// <summary>
        /// Notifies this Character that it has engaged another.
        /// </summary>
        public void NotifyEngagement(AIController other)
        {
            if (OnEngagement != null)
            {
                DamageInfo dummyDamage = new DamageInfo();
                dummyDamage.Attacker = gameObject;
                dummyDamage.Target = other.gameObject;
                dummyDamage.AttackIsHostile = true;
                OnEngagement(gameObject, new CombatEventArgs(dummyDamage, dummyDamage.Attacker, dummyDamage.Target));
            }
        }

        /// <summary>
        /// Notifies this Character that it has become engaged by others.
        /// </summary>
        public void NotifyEngagedByOther(AIController other)
        {
            // Notify the pause manager that this character has been engaged
            if(IsPartyMember)
            {
                // Trigger the "Character Engaged by a Melee attack" tutorial
                TutorialManager.Instance.TriggerTutorialsOfType(Game.GameData.TutorialEventType.PartyMemberEngaged);

                // Pause the game
                GameState.AutoPause(AutoPauseOptions.PauseEvent.MeleeEngaged, gameObject, other.gameObject);
            }
            // Flank state is updated before OnEngagedByOther is raised, so its handlers see the new flank
            // status.
            CheckToAddFlanked(other);
            if (OnEngagedByOther != null)
            {
                DamageInfo dummyDamage = new DamageInfo();
                dummyDamage.Attacker = other.gameObject;
                dummyDamage.Target = gameObject;
                dummyDamage.AttackIsHostile = true;
                OnEngagedByOther(gameObject, new CombatEventArgs(dummyDamage, dummyDamage.Attacker, dummyDamage.Target));
            }
        }

        public void NotifyEngagementBreak(AIController other)
        {
            if (OnEngagementBreak != null)
            {
                DamageInfo dummyDamage = new DamageInfo();
                dummyDamage.Attacker = gameObject;
                dummyDamage.Target = other.gameObject;
                dummyDamage.AttackIsHostile = true;
                OnEngagementBreak(gameObject, new CombatEventArgs(dummyDamage, dummyDamage.Attacker, dummyDamage.Target));
            }
        }

        public void NotifyEngagementByOtherBroken(AIController other)
        {
            // Flank state is removed before OnEngagementByOtherBroken is raised.
            CheckToRemoveFlanked(other);
            if (OnEngagementByOtherBroken != null)
            {
                DamageInfo dummyDamage = new DamageInfo();
                dummyDamage.Attacker = other.gameObject;
                dummyDamage.Target = gameObject;
                dummyDamage.AttackIsHostile = true;
                OnEngagementByOtherBroken(gameObject, new CombatEventArgs(dummyDamage, dummyDamage.Attacker, dummyDamage.Target));
            }
        }

        public void NotifyThreat(AIController other)
        {
            if (OnThreat != null)
            {
                // Unlike the engagement events, the threat events pass the other AIController as
                // sender and carry no CombatEventArgs.
                OnThreat(other, System.EventArgs.Empty);
            }
        }

        public void NotifyThreatenedByOther(AIController other)
        {
            CheckToAddFlanked(other);
            if (OnThreatenedByOther != null)
            {
                OnThreatenedByOther(other, System.EventArgs.Empty);
            }
        }

        public void NotifyThreatBreak(AIController other)
        {
            if (OnThreatBreak != null)
            {
                OnThreatBreak(other, System.EventArgs.Empty);
            }
        }
        public void NotifyThreatenedByOtherBroken(AIController other)
        {
            CheckToRemoveFlanked(other);
            if (OnThreatenedByOtherBroken != null)
            {
                OnThreatenedByOtherBroken(other, System.EventArgs.Empty);
            }
        }

        public void WoundAdded()
        {
            if (m_wound != null)
            {
                m_wound(this, System.EventArgs.Empty);
            }
        }
    }
}
