/*
 * Keeps a character's combat state in step with its status effects and equipment. When status
 * effects change, it refreshes cached stats and forwards the change to the character's abilities;
 * combat start and end are forwarded the same way. It also applies random conversions between
 * crit, hit, graze and miss to outgoing and incoming attacks, and scales damage by armor against
 * penetration. Flanking is tracked in m_flankers together with a flanked affliction, and trap
 * cooldowns are ticked down. The StatusEffectManager property creates the manager on first access
 * and subscribes HandleStatusEffectsChanged to it, which is what links status-effect changes to
 * the stat caches.
 */
namespace Game
{
	using System;
	using UnityEngine;
	using System.Collections.Generic;
	using Game.GameData;
	using Onyx;

	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, 
		IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, 
		IGameDataOwner, IIcon, IUniqueID
	{
		private static bool s_debugStats = false;
		/// <summary>
		/// Static readonly, so every instance shares this one Guid value.
		/// </summary>
		public static readonly Guid TypeID = new Guid("a6e5bbdc-258a-48ad-bb14-6fee6ef285b6");
		/// <summary>
		/// Reusable buffer shared by every CharacterStats instance, so that immunity queries don't
		/// allocate a new list each time; IsImmune clears it before each fill.
		/// </summary>
		static List<StatusEffectInstance> s_statusEffectInstances = new List<StatusEffectInstance>(20);
		static List<DamageProc> s_damageProcs = new List<DamageProc>(20);
		/// <summary>
		/// Written into the travel fatigue sound timer each time a fatigue sound plays; no further
		/// sound can play until that timer drops to zero or below.
		/// </summary>
		static float fatigueSoundDelay = 180;
		/// <summary>
		/// Static, so a pending fatigue sound request is shared by all characters rather than held
		/// per character.
		/// </summary>
		static bool s_PlayFatigueSoundWhenNotLoading = false;

		#region Status Effect Handling
		/// <summary>
		/// Subscribed through the StatusEffectManager property. Cached stats are recalculated only
		/// after initialization, but abilities are notified in every case.
		/// </summary>
		private void HandleStatusEffectsChanged(StatusEffectManager sender)
		{
			if (m_initialized)
			{
				m_cachedMaxHealth = CalculateMaxHealth();
				m_cachedEngageableCount = CalculateEngageableCount();
				m_cachedPauseRecovery = CalculatePauseRecovery();
				m_cachedDisableModalAbilities = CalculateDisableModalAbilities();
				m_cachedHideHealth = CalculateHideHealth();
				m_fogRevealRadiusBonus = CalculateFogRevealRadiusBonus();
				// The injury-free maximum health is cached only for party members; for others it
				// keeps its previous value.
				if (IsPartyMember) { m_cachedMaxHealthNoInjuries = CalculateMaxHealthNoInjuries(); }
			}
			//Send message to our abilities that this happened.
			for (int i = 0; i < AbilityList.Abilities.Count; i++)
			{
				AbilityList.Abilities[i].HandleStatusEffectsChanged();
			}
			//Send message to our abilities in our quickbar that this happened.
			QuickbarInventory qi = gameObject.GetComponent<QuickbarInventory>();
			// Unlike the combat start and end handlers, this has no fallback to a plain Inventory
			// when there is no quickbar, so characters without a QuickbarInventory notify only
			// their ability list.
			if (qi != null)
			{
				for (int i = 0; i < qi.ItemList.Count; i++)
				{
					Consumable c = qi.ItemList[i] as Consumable;
					if (c != null && c.Ability != null)
					{
						c.Ability.HandleStatusEffectsChanged();
					}
				}
			}
		}

		/// <summary>
		/// Lets scripts use an ability that is not ready, unless the reason is one of the blocking
		/// reasons in the mask. If WhyNotReady holds only bits outside the mask, the result is
		/// true; if it holds the Disabled bit, the result is false.
		/// </summary>
		public bool CanUseAbilityForScript(GenericAbility ability)
		{
			if (ability.Ready)
			{
				return true;
			}
			int mask = GenericAbility.NotReadyMask(NotReadyValue.Disabled) | GenericAbility.NotReadyMask(NotReadyValue.InvalidLevel);
			// Reaching the per-use maximum blocks script use only for abilities that draw on a
			// long-term resource.
			if (ability.UsesLongTermResource)
			{
				mask |= GenericAbility.NotReadyMask(NotReadyValue.AtMaxPer);
			}
			return (ability.WhyNotReady & mask) == 0;
		}

		/// <summary>
		/// Forwards combat start to list abilities and to consumable abilities. Consumables come
		/// from the QuickbarInventory when there is one, otherwise from a plain Inventory.
		/// </summary>
		void HandleOnCombatStart()
		{
			//Send message to our abilities that this happened.
			for (int i = 0; i < AbilityList.Abilities.Count; i++)
			{
				AbilityList.Abilities[i].HandleOnCombatStart();
			}
			//Send message to our abilities in our quickbar that this happened.
			QuickbarInventory qi = gameObject.GetComponent<QuickbarInventory>();
			if (qi != null)
			{
				for (int i = 0; i < qi.ItemList.Count; i++)
				{
					Consumable c = qi.ItemList[i] as Consumable;
					if (c != null && c.Ability != null)
					{
						c.Ability.HandleOnCombatStart();
					}
				}
			}
			else
			{
				//Players don't have quickbar inventory.
				Inventory ii = gameObject.GetComponent<Inventory>();
				if (ii != null)
				{
					for (int i = 0; i < ii.ItemList.Count; i++)
					{
						Consumable c = ii.ItemList[i] as Consumable;
						if (c != null && c.Ability != null)
						{
							c.Ability.HandleOnCombatStart();
						}
					}
				}
			}
		}
		/// <summary>
		/// Mirrors HandleOnCombatStart for combat end, then may queue the party fatigue sound.
		/// </summary>
		void HandleOnCombatEnd()
		{
			//Send message to our abilities that this happened.
			for (int i = 0; i < AbilityList.Abilities.Count; i++)
			{
				AbilityList.Abilities[i].HandleOnCombatEnd();
			}
			// Send message to our abilities in our quickbar that this happened.
			QuickbarInventory qi = gameObject.GetComponent<QuickbarInventory>();
			if (qi != null)
			{
				for (int i = 0; i < qi.ItemList.Count; i++)
				{
					Consumable c = qi.ItemList[i] as Consumable;
					if (c != null && c.Ability != null)
					{
						c.Ability.HandleOnCombatEnd();
					}
				}
			}
			else
			{
				//Players don't have quickbar inventory.
				Inventory ii = gameObject.GetComponent<Inventory>();
				if (ii != null)
				{
					for (int i = 0; i < ii.ItemList.Count; i++)
					{
						Consumable c = ii.ItemList[i] as Consumable;
						if (c != null && c.Ability != null)
						{
							c.Ability.HandleOnCombatEnd();
						}
					}
				}
			}

			// Only sets the static pending flag; the sound itself is played through
			// PlayPartyMemberFatigueSound.
			PlayPartyFatigueSoundIfAble();
		}

		/// <summary>
		/// A level scaling change re-runs starting progression only outside combat; during combat
		/// the change is not applied here.
		/// </summary>
		private void OnLevelScalingChanged(LevelScalingOption newScale)
		{
			if (!GameState.InCombat)
			{
				HandleStartingProgression();
			}
		}

		private void OnPlayerLeveledUp(object sender, EventArgs e)
		{
			// Caches the highest level the player can reach in the global game state.
			GameState.Instance.CachedPlayerLevel = GetMaxLevelCanLevelUpTo();
		}
		#endregion

		#region PartyFatigueSoundLogic
		void PlayPartyFatigueSoundIfAble()
		{
			// Skips queuing while the fatigue sound timer is still running or while the
			// bPlayerWatcher global is zero.
			if (AfflictionData.Instance.TravelFatigueSoundTimer > 0 ||
				SingletonBehavior<GlobalVariables>.Instance.GetVariable("bPlayerWatcher") == 0)
			{
				return;
			}
			s_PlayFatigueSoundWhenNotLoading = true;
		}
		bool PlayPartyMemberFatigueSound(PartyMember partyMemberToSpeak)
		{
			// Rechecks the same conditions as PlayPartyFatigueSoundIfAble and adds two more: the
			// speaker must exist and no load may be in progress. On success it resets the timer to
			// fatigueSoundDelay, so later calls return false until the timer runs out again.
			if (partyMemberToSpeak && !GameState.IsLoading && AfflictionData.Instance.TravelFatigueSoundTimer <= 0 &&
				SingletonBehavior<GlobalVariables>.Instance.GetVariable("bPlayerWatcher") != 0)
			{
				SingletonBehavior<ChatterManager>.Instance.StartSoundSetChatter(ChatterEventType.Rest, partyMemberToSpeak.gameObject, false);
				AfflictionData.Instance.TravelFatigueSoundTimer = fatigueSoundDelay;
				return true;
			}
			return false;
		}
		#endregion

		#region Shields
		/// <summary>
		/// Sums the shield bonuses for one defense, truncating each float effect value to int. For
		/// example, on Reflex with the extend effect active, a Reflex base of 2, a deflection
		/// effect of 3.7 and a Deflect base of 5 give 2 + 3 + 5 = 10.
		/// </summary>
		private int GetShieldDefenseBonus(DefenseType defense, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null)
		{
			Equipment equipment = GetComponent<Equipment>();
			int bonus = 0;
			if (equipment != null)
			{
				// The base shield bonus is added whenever an Equipment component exists, before
				// the check for an equipped shield.
				bonus += equipment.GetShieldBaseDefenseBonus(defense, breakdown);
				if (equipment.HasShieldEquipped())
				{
					// Deflect-only bonuses carry over to Reflex only while the extend effect is
					// active; Deflect never receives Reflex bonuses.
					if (defense == DefenseType.Reflex && StatusEffectManager.HasStatusEffectByType(StatusEffectType.ShieldDeflectionExtendToReflex))
					{
						// Extend deflect bonuses to the reflex defense
						//   * If reflex is primary defense then you should get deflect bonus
						//   * If deflect is primary defense then you should not get reflex bonus
						bonus += (int)StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusShieldDeflection, attack, attackData, breakdown);
						bonus += equipment.GetShieldBaseDefenseBonus(DefenseType.Deflect, breakdown);
					}
					else if (defense == DefenseType.Deflect)
					{
						bonus += (int)StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusShieldDeflection, attack, attackData, breakdown);
					}
				}
			}
			return bonus;
		}

		private bool IsEnemyDistant(GameObject enemy)
		{
			// Compares squared distance against 16, meaning farther than 4 units, which avoids a
			// square root. The test uses full 3D positions.
			return (transform.position - enemy.transform.position).sqrMagnitude > 16f;
		}
		#endregion

		#region Hit And Damage Logic
		/// <summary>
		/// Applies the attacker's own conversion effects and takes exactly one branch based on the
		/// current hit type. Any successful conversion records the responsible effect type in
		/// AttackerStatModHitChange.
		/// </summary>
		public void AdjustHitTypeOfOutgoingAttack(DamageInfo damage)
		{
			AttackBase attack = damage.Attack;
			// Change hit types if necessary for an attack that deals damage.
			if (damage.IsCriticalHit)
			{
				float convert = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusCritToHitChance, attack);
				// OEIRandom.Chance rolls against the crit-to-hit effect value to downgrade the
				// crit to a plain hit.
				if (OEIRandom.Chance(convert))
				{
					damage.IsPlainHit = true;
					damage.AttackerStatModHitChange = StatusEffectType.BonusCritToHitChance;
				}
			}
			else if (damage.IsPlainHit)
			{
				float convert = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToCritChance, attack);
				CharacterStats targetStats = ComponentUtils.GetComponent<CharacterStats>(damage.Target);
				Health targetHealth = ComponentUtils.GetComponent<Health>(damage.Target);

				float convertHealth = 0.0f;
				if (targetHealth != null)
				{
					// Passes the target's current health ratio to the query together with a
					// LessThan operator, so the effect's extra value is compared against that
					// ratio.
					convertHealth = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToCritChanceEnemyHealth, attack,
					new StatusEffectQueryParams() {
						CompareExtraValue = true,
						ExtraValue = targetHealth.CurrentHealthRatio,
						ExtraValueOperator = Operator.LessThan
					});
				}

				// When there is no target, the distance is float.MaxValue, so a
				// GreaterThanOrEqualTo distance condition compares against the largest value.
				float distance = damage.Target ? Onyx.Math.Distance2D(transform.position, damage.Target.transform.position) : float.MaxValue;
				float convertDistance = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToCritChanceEnemyDistance, attack,
					new StatusEffectQueryParams() {
						CompareExtraValue = true,
						ExtraValue = distance,
						ExtraValueOperator = Operator.GreaterThanOrEqualTo
					});

				//checking for "is CriticalPlayer"
				float playerCritBonusPercent = targetStats ? targetStats.DifficultyHitToCritBonusChance : 0.0f;

				// One roll is made against the summed chances, and the roll then picks the source.
				// For example, with convert 0.1, health 0.05, distance 0.05 and difficulty 0.1,
				// the total is 0.3. A roll of 0.12 credits health. A roll of 0.25 falls in the
				// difficulty share, so a crit happens but no stat change is recorded.
				float totalPercent = convert + convertHealth + playerCritBonusPercent + convertDistance;
				// Change plainHit to critHit
				float choice = OEIRandom.FloatValue();
				// An attack that cannot crit always falls through to the graze roll, even if the
				// crit roll succeeded.
				if (choice < totalPercent && damage.Attack.CanCrit)
				{
					if (choice < convert)
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusHitToCritChance;
					}
					else if (choice < convert + convertHealth)
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusHitToCritChanceEnemyHealth;
					}
					else if (choice < convert + convertHealth + convertDistance)
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusHitToCritChanceEnemyDistance;
					}
					damage.IsCriticalHit = true;
				}
				else // Failed critRoll, try converting plainHit to Graze
				{
					float convertToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusHitToGrazeChance, attack);
					if (OEIRandom.Chance(convertToGraze))
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusHitToGrazeChance;
						// Some graze-only attacks don't miss just because the graze was rolled, so this case needs handling
						if (damage.Attack.CanGraze)
						{
							damage.IsGraze = true;
						}
						else
						{
							damage.IsMiss = true;
						}
					}
				}
			}
			else if (damage.IsGraze)
			{
				float convert = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusGrazeToHitChance, attack);

				float convertMeleeOneHand = 0.0f;
				// The one-handed melee chance applies only when this attack is the primary melee
				// attack, with no two-handed weapon and no dual wielding.
				if (damage.Attack != null && m_equipment != null && !m_equipment.IsWieldingTwoHandedWeapon && !m_equipment.IsDualWielding &&
					m_equipment.PrimaryAttack is AttackMelee && m_equipment.PrimaryAttack == damage.Attack)
				{
					convertMeleeOneHand = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusGrazeToHitChanceMeleeOneHand, attack);
				}

				float totalConvert = convert + convertMeleeOneHand;
				float choice = OEIRandom.FloatValue();
				// The roll is split the same way as the hit-to-crit roll: values below convert are
				// credited to the generic effect, and the rest of the total goes to the one-handed
				// effect.
				if (choice < totalConvert)
				{
					if (choice < convert)
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusGrazeToHitChance;
					}
					else
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusGrazeToHitChanceMeleeOneHand;
					}
					damage.IsPlainHit = true;
				}
				else
				{
					// The graze-to-miss roll is made only when the graze-to-hit roll fails, so a
					// graze converts at most one step.
					float convertToMiss = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusGrazeToMissChance, attack);
					if (OEIRandom.Chance(convertToMiss))
					{
						damage.AttackerStatModHitChange = StatusEffectType.BonusGrazeToMissChance;
						damage.IsMiss = true;
					}
				}
			}
			else if (damage.IsMiss)
			{
				// Convert miss to graze
				float convert = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusMissToGrazeChance, attack);
				if (OEIRandom.Chance(convert))
				{
					damage.AttackerStatModHitChange = StatusEffectType.BonusMissToGrazeChance;
					damage.IsGraze = true;
				}
			}
		}

		/// <summary>
		/// Applies the defender's effects to an attack this character receives, recording any
		/// change in DefenderStatModHitChange.
		/// </summary>
		public void AdjustHitTypeOfIncomingAttack(DamageInfo damage)
		{
			AttackBase attack = damage.Attack;
			// EvadeEverything overrides the original hit type as well, so the attack is treated as
			// a miss from the start and no other checks run.
			if (EvadeEverything)
			{
				damage.OriginalHitType = HitType.Miss;
				damage.IsMiss = true;
				return;
			}

			// Change hit types if necessary for an attack that deals damage.
			if (!damage.IsMiss) // If it was a hit, check for resistance to avoid as miss
			{
				// Any non-miss can be resisted. A resisted attack is flagged both as a miss and as
				// resisted, and the hit type checks below are skipped.
				float convert = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AttackResistance, attack);
				if (OEIRandom.Chance(convert))
				{
					damage.DefenderStatModHitChange = StatusEffectType.AttackResistance;
					damage.IsMiss = true;
					damage.IsResisted = true;
					return;
				}
			}

			//continue to checking for hit type changing
			if (damage.IsCriticalHit)
			{
				float convert = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyCritToHitChance, attack);
				if (OEIRandom.Chance(convert))
				{
					damage.DefenderStatModHitChange = StatusEffectType.EnemyCritToHitChance;
					// Clears only the crit flag; no other hit type flag is set here.
					damage.IsCriticalHit = false;
				}
			}
			else if (damage.IsPlainHit)
			{
				float convertToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyHitToGrazeChance, attack);
				// The defense-specific graze chances count only when the attack is against the
				// matching defense pair, so at most one of them is nonzero.
				float convertDeflectReflexToGraze = 0;
				if (damage.DefendedBy == DefenseType.Deflect || damage.DefendedBy == DefenseType.Reflex)
				{
					convertDeflectReflexToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyDeflectReflexHitToGrazeChance, attack);
				}
				float convertFortWillToGraze = 0;
				if (damage.DefendedBy == DefenseType.Fortitude || damage.DefendedBy == DefenseType.Will)
				{
					convertFortWillToGraze = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyFortitudeWillHitToGrazeChance, attack);
				}
				
				// One roll is made against the summed chances. For example, with a generic chance
				// of 0.1 and a Deflect/Reflex chance of 0.2, a roll of 0.15 credits the
				// Deflect/Reflex effect.
				float totalConvert = convertToGraze + convertDeflectReflexToGraze + convertFortWillToGraze;
				float choice = OEIRandom.FloatValue();
				if (choice < totalConvert)
				{
					if (choice < convertToGraze)
					{
						damage.DefenderStatModHitChange = StatusEffectType.EnemyHitToGrazeChance;
					}
					else if (choice < convertToGraze + convertDeflectReflexToGraze)
					{
						damage.DefenderStatModHitChange = StatusEffectType.EnemyDeflectReflexHitToGrazeChance;
					}
					else
					{
						damage.DefenderStatModHitChange = StatusEffectType.EnemyFortitudeWillHitToGrazeChance;
					}
					// With a null attack, the stat change is recorded but the hit type is left
					// unchanged.
					if (attack != null)
					{
						if (attack.CanGraze)
						{
							damage.IsGraze = true;
						}
						else
						{
							damage.IsMiss = true;
						}
					}
					
				}
				else if (attack != null && attack.CanCrit) // Failed graze choice, check for crit if attack supports it
				{
					float convertToCrit = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyHitToCritChance, attack);
					if (OEIRandom.Chance(convertToCrit))
					{
						damage.DefenderStatModHitChange = StatusEffectType.EnemyHitToCritChance;
						damage.IsCriticalHit = true;
					}
				}
			}
			else if (damage.IsGraze)
			{
				float convertToMiss = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyGrazeToMissChance, attack);
				if (OEIRandom.Chance(convertToMiss))
				{
					damage.DefenderStatModHitChange = StatusEffectType.EnemyGrazeToMissChance;
					damage.IsMiss = true;
				}
				else if (damage.DefendedBy == DefenseType.Reflex)
				{
					float convert2 = StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.EnemyReflexGrazeToMissChance, attack);
					if (OEIRandom.Chance(convert2))
					{
						damage.DefenderStatModHitChange = StatusEffectType.EnemyReflexGrazeToMissChance;
						damage.IsMiss = true;
					}
				}	
			}
		}

		/// <summary>
		/// Only attacks by party members reveal the defense that was used, and it is revealed on
		/// the enemy's own stats.
		/// </summary>
		public void RevealSecondaryDefense(GameObject enemy, DefenseType defendedBy)
		{
			if (this.IsPartyMember)
			{
				CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
				if (enemyStats != null)
				{
					enemyStats.RevealDefense(defendedBy);
				}
			}
		}

		/// <summary>
		/// Scales damage of one type by immunity and by the penetration multiplier against armor.
		/// When testing is true, the result is computed with no notices, events or recorded
		/// ratings.
		/// </summary>
		private float AdjustDamageForArmorHelper(AdjustedValue amount, DamageType dmgType, DamageInfo damageInfo, bool testing, bool isSecondary = false, StatBreakdown damageBreakdown = null)
		{
			// Immunity sets the amount to zero but does not return, so notices and events below
			// still run.
			if (IsImmuneToDamageType(dmgType)) { amount = 0.0f; }
			// Raw damage skips armor and all notices; an immune raw hit still returns zero because
			// of the line above.
			if (dmgType == DamageType.Raw) { return amount; } // Don't need to adjust raw damage

			if (damageInfo != null)
			{
				StatBreakdown armorBreakdown = StatBreakdownUtility.AllocateArmorBreakdown();
				StatBreakdown penetrationBreakdown = StatBreakdownUtility.AllocatePenetrationBreakdown();

				GlobalGameSettingsGameData g = GlobalGameSettingsGameData.Instance;
				float armorRating = CalculateArmorRating(dmgType, damageInfo.Attack, damageInfo.AttackData, armorBreakdown);
				
				// The penetration rating comes from the attack when there is one, otherwise from
				// the value already stored on the damage info.
				AdjustedValue penRating = damageInfo.Attack != null ? damageInfo.Attack.GetPenetrationRating(penetrationBreakdown) : damageInfo.PenetrationRating;
				if (damageInfo.IsCriticalHit)
				{
					penRating.Multiply(StatBreakdown.AddMultiplicativePostAddBonus(penetrationBreakdown, g.CritPenetrationMult, StringTableType.Gui, (int)GuiLabel.UICharacterPanel_Crit), StatBreakdown.MultiplyStage.MultiplyPostAdd);
				}
				
				// The index and the multiplier are both looked up from the penetration rating and
				// the armor rating.
				int penetrationIndex = g.CombatSettingsComponent.GetPenetrationIndex(penRating.Value, armorRating);
				float penMultiplier = g.CombatSettingsComponent.GetPenetrationMultiplier(penRating.Value, armorRating);
				// On StoryTime difficulty, the multiplier is floored at 1 for active party
				// attackers, so armor never reduces their damage.
				if(SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(damageInfo.Attacker) && GameState.Instance.Difficulty == GameDifficulty.StoryTime)
				{
					penMultiplier = Mathf.Max(1.0f, penMultiplier);
				}
				
				//Determine string for what damage was, Overpierced, Pierced, or No Penetration.
				int penaltyStringId = (penetrationIndex > 0) ? (penetrationIndex < (g.PenetrationRatioMultipliers.Length - 1) ? (int)GuiLabel.Penetration_FormPiercing : (int)GuiLabel.Penetration_FormOver) : (int)GuiLabel.Penetration_FormNone;
				amount.Multiply(StatBreakdown.AddMultiplicativeBonus(damageBreakdown, penMultiplier, StringTableType.Gui, penaltyStringId));

				//Display notification if the party member received no penetration
				if (!testing && penMultiplier < g.NoPenetrationNotification
					&& SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(damageInfo.Attacker) && (float)damageInfo.DamageAmount > 0 && !damageInfo.IsMiss)
				{
					UI.UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(GuiLabel.Penetration_NoPen), gameObject, 1.0f);
					damageInfo.IsNoPen = true;
				}

				// Secondary damage types do not overwrite the ratings remembered from the primary
				// type.
				if (!testing && !isSecondary)
				{
					damageInfo.RememberPenetrationRating(penRating.Value, penetrationBreakdown);
					damageInfo.RememberArmorRating(armorRating, armorBreakdown);
				}
			}

			// This event is raised even when damageInfo is null; in that case the attacker
			// argument is null.
			if (!testing && OnApplyPenetrationRatio != null) { OnApplyPenetrationRatio(gameObject, new CombatEventArgs(damageInfo, damageInfo == null ? null : damageInfo.Attacker, gameObject)); }

			if (!testing)
			{
				if (damageInfo == null || !damageInfo.IsMiss)
				{
					if (IsImmuneToDamageType(dmgType))
					{
						UI.UIPopcornTextManager.ShowNotice(GuiStringTable.GetText(GuiLabel.Immunity_Immune), gameObject, 1.0f);
					}
				}
			}

			return amount;
		}
		#endregion

		#region Get Skill
		/// <summary>
		/// Adds truncated effect values to the base skill, then adds the class and background
		/// bonus. For example, with base 3, a skill effect of 1.5 and an all-skills effect of 2,
		/// the result is 3 + 1 + 2 plus that bonus.
		/// </summary>
		protected int CalculateSkillInternal(SkillGameData skill, int baseValue, StatBreakdown breakdown = null)
		{
			int value = baseValue;
			value += (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.Skill, new StatusEffectQueryParams(){ Skill = skill}, breakdown);
			value += (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.SkillAll, breakdown);
			value += GetClassBackgroundSkillBonus(skill, breakdown);
			return value;
		}
		#endregion

		#region Flanking
		void CheckToAddFlanked(AIController newEnemy)
		{
			if (m_aiController == null) { return; }

			// No flanking is checked until the number of threateners reaches EnemiesNeededToFlank.
			if (m_aiController.ThreatenedBy.Count >= EnemiesNeededToFlank)
			{
				//Remove any flankers that no longer exist
				for (int i = m_flankers.Count - 1; i >= 0; i--)
				{
					// A destroyed flanker compares as false under Unity's null check; looping
					// backwards keeps RemoveAt from skipping entries.
					if (!m_flankers[i]) { m_flankers.RemoveAt(i); }
				}

				//This hurts, but check against all threateners to see if any are on opposite sides
				for (int i = 0; i < m_aiController.ThreatenedBy.Count; i++)
				{
					AIController a = m_aiController.ThreatenedBy[i];
					if (a == newEnemy) { continue; } //Skip the enemy we are already processing

					// When EnemiesNeededToFlank is 1 or less, any pair counts as flanking with no
					// position test. Otherwise the new enemy must be on the opposite side from
					// another threatener.
					if (EnemiesNeededToFlank <= 1 || GameUtilities.AreAttackersOnOppositeSidesOfTarget(a.gameObject, newEnemy.gameObject, gameObject))
					{
						//Add threat maker to flankers list if they're not in there
						CharacterStats aStats = a.CharacterStats;
						// The Contains check makes sure OnBeginFlanking fires only once per
						// flanker.
						if (aStats && !m_flankers.Contains(aStats))
						{
							m_flankers.Add(aStats);
							aStats.OnBeginFlanking.Trigger(a.gameObject, gameObject);
						}

						//Add new threat maker to flankers list if they're not in there
						CharacterStats newEnemyStats = newEnemy.CharacterStats;
						if (newEnemyStats && !m_flankers.Contains(newEnemyStats))
						{
							m_flankers.Add(newEnemyStats);
							newEnemyStats.OnBeginFlanking.Trigger(newEnemy.gameObject, gameObject);
						}

						// Checking first means the flanked affliction is added once, however many
						// pairs are found.
						if (!StatusEffectManager.HasStatusEffect(GlobalReferencesGameData.Instance.FlankedAffliction))
						{
							StatusEffectManager.AddNewEffect(GlobalReferencesGameData.Instance.FlankedAffliction);
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops the departing enemy and rechecks every remaining flanker, ending flanking when no
		/// valid pairs are left.
		/// </summary>
		void CheckToRemoveFlanked(AIController oldEnemy)
		{
			if (m_aiController == null) { return; }

			//Remove the enemy from our list of flankers if they exist
			m_flankers.Remove(oldEnemy.CharacterStats);

			if (m_aiController.ThreatenedBy.Count >= EnemiesNeededToFlank)
			{
				//Remove any flankers that no longer exist
				for (int i = m_flankers.Count - 1; i >= 0; i--)
				{
					if (!m_flankers[i]) { m_flankers.RemoveAt(i); }
				}

				//This hurts, but check if our current flankers are still valid
				for (int f = m_flankers.Count - 1; f >= 0; f--)
				{
					bool opposingFlankFound = false;
					for (int t = m_flankers.Count - 1; t >= 0; t--)
					{
						if (f == t) { continue; } //Skip checking our own index

						if (EnemiesNeededToFlank <= 1 || GameUtilities.AreAttackersOnOppositeSidesOfTarget(m_flankers[f].gameObject, m_flankers[t].gameObject, gameObject))
						{
							opposingFlankFound = true;
							break;
						}
					}

					//We're not flanking anymore. Let the character in question know and then remove them
					if (!opposingFlankFound)
					{
						if (m_flankers[f]) { m_flankers[f].OnEndFlanking.Trigger(m_flankers[f].gameObject, gameObject); }
						m_flankers.RemoveAt(f);
					}
				}

				// When flankers have been pruned to none, ClearFlanking removes the affliction.
				if (m_flankers.Count == 0)
				{
					ClearFlanking();
				}
			}
			else
			{
				ClearFlanking();
			}
		}

		/// <summary>
		/// Removes the flanked affliction, then sends OnEndFlanking to each surviving flanker
		/// before emptying the list.
		/// </summary>
		void ClearFlanking()
		{
			StatusEffectManager.ClearStatusEffectsByGameData(GlobalReferencesGameData.Instance.FlankedAffliction, true);
			for (int i = 0; i < m_flankers.Count; i++)
			{
				if (m_flankers[i]) { m_flankers[i].OnEndFlanking.Trigger(m_flankers[i].gameObject, gameObject); }
			}
			m_flankers.Clear();
		}
		#endregion

		#region Traps
		void TrapCooldownTimerUpdate(float seconds)
		{
			if (m_trapCooldownTimers.Count == 0) { return; }

			// Copies the keys first, because changing the dictionary while enumerating its Keys
			// throws an exception. For example, a timer of 0.5 ticked by 1 second is removed,
			// while one of 3 becomes 2.
			List<int> keys = new List<int>(m_trapCooldownTimers.Keys);
			foreach (int key in keys)
			{
				float time = m_trapCooldownTimers[key];
				time -= seconds;
				if (time <= 0)
				{
					m_trapCooldownTimers.Remove(key);
				}
				else
				{
					m_trapCooldownTimers[key] = time;
				}
			}
		}
		#endregion

		#region Save
		/// <summary>
		/// Every field is marked NonSerialized, so .NET runtime serialization of this class writes
		/// none of them.
		/// </summary>
		[Serializable]
		private class PersistentData
		{
			[NonSerialized] public int m_experience;
			[NonSerialized] public int Level;
			[NonSerialized] public int m_notifiedLevel = 1;
			[NonSerialized] public float m_fatigueAccrued;
			[NonSerialized] public bool EvadeEverything = false;
			[NonSerialized] public int AttackerToHitRollOverride = -1;
			[NonSerialized] public float CurrentGrimoireCooldown;
			[NonSerialized] public float m_detectTimer;
			[NonSerialized] public float RecoveryTimer;
			[NonSerialized] public bool m_hasStartingAbilities;
			[NonSerialized] public Dictionary<ModalGroupGameData, float> ModalCooldownTimers = new Dictionary<ModalGroupGameData, float>();
			[NonSerialized] public List<GenericTalentGameData> m_talents = new List<GenericTalentGameData>();
			[NonSerialized] public OnyxInt EmpowerPointsUsed;
			[NonSerialized] public List<GenericAbilityGameData> m_activeProficiencyAbilities = new List<GenericAbilityGameData>();
			[NonSerialized] public List<Guid> AbilityHistory = new List<Guid>();

			/// <summary>
			/// Resets each field to the same value as its initializer, including 1 for the notified
			/// level and -1 for the to-hit override.
			/// </summary>
			public void Clear()
			{
				m_experience = 0;
				Level = 0;
				m_notifiedLevel = 1;
				m_fatigueAccrued = 0.0f;
				EvadeEverything = false;
				AttackerToHitRollOverride = -1;
				CurrentGrimoireCooldown = 0.0f;
				m_detectTimer = 0.0f;
				RecoveryTimer = 0.0f;
				m_hasStartingAbilities = false;
				ModalCooldownTimers.Clear();
				m_talents.Clear();
				EmpowerPointsUsed = default(OnyxInt);
				m_activeProficiencyAbilities.Clear();
				AbilityHistory.Clear();
			}
		}

		public virtual void PreSave() { }

		/// <summary>
		/// Reapplies the melee attack attachment with false after loading.
		/// </summary>
		public virtual void PostLoad()
		{
			HandleAttackMeleeAttachment(false);
		}

		public Guid GetUniqueID()
		{
			InstanceID id = GetComponent<InstanceID>();
			// Returns Guid.Empty when the object has no InstanceID component.
			return id != null ? id.GetUniqueID() : Guid.Empty;
		}
		#endregion
		
		#region IRPGRules Interface
		public StatusEffectManager StatusEffectManager
		{
			get
			{
				// On first access, this gets or adds the component and subscribes the change
				// handler. The subscription happens only when the cache is empty, so it is not
				// repeated on later accesses. A destroyed component compares as null under Unity,
				// so a new one is fetched and subscribed again.
				if (m_statusEffectManager == null)
				{
					m_statusEffectManager = ResourceManager.GetOrAddComponent<StatusEffectManager>(gameObject);
					if (m_statusEffectManager && m_statusEffectManager.OnStatusEffectsChanged != null)
					{
						m_statusEffectManager.OnStatusEffectsChanged.Subscribe(HandleStatusEffectsChanged);
					}
				}
				return m_statusEffectManager;
			}
		}
		#endregion
		
		public GameObject GetStatusEffectTargetGameObject()
		{
			return gameObject;
		}

		/// <summary>
		/// Returns true on the first of three tests that matches, in this order: affliction-type
		/// immunity, then a keyword match against the attack filter of an Immunity effect, then an
		/// InverseKeywordImmunity effect whose keyword the data lacks. For example, an inverse
		/// effect with keyword K makes the character immune to any effect without K.
		/// </summary>
		public bool IsImmune(StatusEffectGameData statusEffectData)
		{
			AfflictionComponent affliction = statusEffectData.GetComponent<AfflictionComponent>();
			if (affliction != null && StatusEffectManager.HasStatusEffect(StatusEffectType.AfflictionImmunity,
				StatusEffectUtility.GetStatusEffectAfflictionTypePredicate(affliction.AfflictionType)))
			{
				// Affliction Immunity overrides or applies to the Immunity Status Effect
				return true;
			}
			// The shared buffer is cleared before each fill because FindStatusEffectsByType adds
			// to the list it is given.
			s_statusEffectInstances.Clear();
			StatusEffectManager.FindStatusEffectsByType(StatusEffectType.Immunity, s_statusEffectInstances);
			int count = s_statusEffectInstances.Count;
			for (int i = 0; i < count; i++)
			{
				StatusEffectInstance statusEffectInstance = s_statusEffectInstances[i];
				if (IKeywordSourceUtility.HasKeyword(statusEffectData, statusEffectInstance.GameData.AttackFilter.Keywords))
				{
					return true;
				}
			}
			s_statusEffectInstances.Clear();
			StatusEffectManager.FindStatusEffectsByType(StatusEffectType.InverseKeywordImmunity, s_statusEffectInstances);
			count = s_statusEffectInstances.Count;
			for (int i = 0; i < count; i++)
			{
				StatusEffectInstance statusEffectInstance = s_statusEffectInstances[i];
				if (!statusEffectData.HasKeyword(statusEffectInstance.GameData.KeywordValue))
				{
					return true;
				}
			}
			s_statusEffectInstances.Clear();
			return false;
		}

		#region IDataOwner Interface
		public void GetDataObjects(List<OEIFormats.IDataObject> dataObjects)
		{
			// Adds only this character's stats data object to the caller's list.
			dataObjects.Add(CharacterStatsData.Data);
		}
		#endregion
	}
}
