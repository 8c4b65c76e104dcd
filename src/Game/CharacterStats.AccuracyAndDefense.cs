/*
 * Computes combat numbers and runs per-frame timers for players and enemies alike, as one part of
 * the shared character stats class. Accuracy and defense are each built as a running integer sum.
 * Every source adds its share and, when a StatBreakdown is passed, also records a line in it for
 * display. The recovery and detection updates step their timers by Time.deltaTime on each call.
 * Detection reads perception through GetDetectionRange, and the defense overloads all funnel into
 * one full calculation that may first try a shared-defense redirect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Character class deals with anything dealing with character leveling and character stats
	/// This script is common across player and enemies
	/// </summary>
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, 
	IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses,
	IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
#region Debug Output
		/// <summary>
		/// Builds a rich-text report section by section, each gated by one bit of ActiveDebugFlags.
		/// The Keywords bit only has an effect together with Abilities, since it is checked inside
		/// the ability loop.
		/// </summary>
		public string GetCharacterStatsDebugOutput()
		{
			string output = "SetCharacterStatsDebugFeature (Properties, Attributes, Skills, Team, Abilities, StatusEffects, Sticky, Resources, Keyword)\n";
			// Attack speed is read from the AI controller's current attack; with no AI controller
			// the line shows N/A.
			AttackBase currentAttack = m_aiController != null ? m_aiController.GetCurrentAttack() : null;

			if ((ActiveDebugFlags & DebugFlags.Properties) != 0)
			{
				output += string.Format("{0}\n", name);
				output += "-- Properties --\n";
				output += "<b>Character Level: </b>" + Level.ToString();
				output += "\n<b>Health: </b>" + m_health.CurrentHealth.ToString() + "/" + m_health.MaxHealth.ToString();
				output += "\n<b>Attack Speed: </b>" + (currentAttack != null ? currentAttack.GetAttackSpeedMultiplier().ToString() : "N/A");
				output += "\n<b>Recovery: </b>" + RecoveryTimer.ToString("#0.00") + " / " + TotalRecoveryTime.ToString("#0.00");
				output += "\n<b>Stride: </b>" + (m_mover != null ? m_mover.GetRunSpeed().ToString("#0.00") : "0");
				output += "\n";
				
				// Reload lines appear only for firearm attacks; for any other attack kind the
				// as-cast gives null and the line is skipped.
				AttackFirearm primaryFirearm = this.PrimaryAttack as AttackFirearm;
				if (primaryFirearm != null)
				{
					output += "<b>Primary Reload: </b>" + primaryFirearm.RemainingReloadTime.ToString("#0.00") + " / " + primaryFirearm.GetReloadTime().Value.ToString("#0.00");
					output += "\n";
				}
				AttackFirearm secondaryFirearm = this.SecondaryAttack as AttackFirearm;
				if (secondaryFirearm != null)
				{
					output += "<b>Secondary Reload: </b>" + secondaryFirearm.RemainingReloadTime.ToString("#0.00") + " / " + secondaryFirearm.GetReloadTime().Value.ToString("#0.00");
					output += "\n";
				}
			}

			if ((ActiveDebugFlags & DebugFlags.Attributes) != 0)
			{
				output += "\n-- Attributes --\n";
				foreach (AttributeGameData attributeData in CustomGameDataLookup.GetAllAttributes())
				{
					output += attributeData.DebugName + ": " + CalculateAttribute(attributeData.AttributeType) + "\n";
				}
			}
			if ((ActiveDebugFlags & DebugFlags.Skills) != 0)
			{
				output += "\n-- Skills --\n";
				foreach (SkillGameData skillData in CustomGameDataLookup.GetAllSkills())
				{
					// Skills that calculate to zero are left out of the report.
					int output1 = CalculateSkill(skillData);
					if (output1 != 0)
						output += skillData.DebugName + ": " + output1 + "\n";
				}
			}
			if ((ActiveDebugFlags & DebugFlags.Resources) != 0)
			{
				output += "\n-- Resources --\n";
			
				foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in m_allClassLevelData)
				{
					CharacterClassGameData classGameData = entry.Key;
					// Entries without class data, or for a class the character has not taken, are
					// skipped, so only classes actually held show a power pool.
					if (DataObject.IsNullOrEmpty(classGameData))
						continue;
					if (entry.Value.HasClass() == false)
						continue;
					output += classGameData.GetPowerPoolName() + "(" + classGameData.ToString() + " Pool): " + GetClassPowerPoolPointsAvailable(classGameData).ToString() + "\n";
				}
			}
			if ((ActiveDebugFlags & DebugFlags.Team) != 0)
			{
				output += "\n-- Team --";
				Faction faction = GetComponent<Faction>();
				if (faction)
				{
					output += TeamManager.Instance.GetTeamDebugInfo(faction.CurrentTeam) + "\n";
				}
				else
				{
					output += "[no faction]\n";
				}
			}
			
			if ((ActiveDebugFlags & DebugFlags.Abilities) != 0)
			{
				output += "\n-- Abilities (" + AbilityList.Abilities.Count.ToString() + ") --\n";
				for (int i = 0; i < AbilityList.Abilities.Count; i++)
				{
					// Inactive abilities are tinted a darker cyan (00AAAA) than active ones
					// (00FFFF). Each color tag is closed after the optional keyword text.
					output += "\n" + Onyx.TextTagging.CreateColorTag((AbilityList.Abilities[i].IsActive == false ? "00AAAA" : "00FFFF")) + AbilityList.Abilities[i].ToString();
					
					if ((ActiveDebugFlags & DebugFlags.Keywords) != 0)
					{
						output += AbilityList.Abilities[i].GenericAbilityData.GetKeywordsDebugDisplay();
					}
					
					output += "</color>";
				}
			}
			
			output += "\n\n";
			
			if ((ActiveDebugFlags & DebugFlags.StatusEffects) != 0)
			{
				output += "-- Status Effects (" + StatusEffectManager.StatusEffects.Count.ToString() + ") --";
				output += StatusEffectManager.DebugDisplay(); 
			}
			
			return output;
		}
#endregion

		#region  Fatigue
		
		public FatigueLevel GetFatigueLevel()
		{
			FatigueLevel fatigueLevel = FatigueLevel.None;
			return fatigueLevel;
		}
		
		public void SetFatigueLevel(FatigueLevel level)
		{
		}
		
		public void IncreaseFatigueLevel()
		{
			SetFatigueLevel((FatigueLevel)((int)GetFatigueLevel() + 1));
		}
		#endregion

		#region Recover
		/// <summary>
		/// Advances the attack recovery timer and every existing modal group cooldown by one frame
		/// step; while GetPauseRecoveryTimer is true, neither moves. Moving scales the step by the
		/// global moving-recovery multiplier, and a ranged primary attack scales it again by the
		/// RangedMovingRecoverySpeedMultiplier stat. For example, a 0.02 s frame with multipliers
		/// 0.5 and 1.5 removes 0.015 s.
		/// </summary>
		private void UpdateRecovery()
		{
			if (GetPauseRecoveryTimer() == false)
			{
				// The step is held as an AdjustedValue so the multipliers can be applied to it
				// before it is cast back to float.
				AdjustedValue deltaRecovery = Time.deltaTime;

				if (m_mover != null && m_mover.IsMoving)
				{
					deltaRecovery.Multiply(GlobalGameSettingsGameData.Instance.MovingRecoverySpeedMultiplier);
					
					if (m_equipment != null && m_equipment.PrimaryAttack is AttackRanged)
					{
						deltaRecovery.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.RangedMovingRecoverySpeedMultiplier));
					}
				}

				// The timer only counts down while positive. The step that takes it to zero or
				// below also clears the remembered recovering attack. It is not clamped, so it can
				// end slightly negative.
				if (RecoveryTimer > 0)
				{
					RecoveryTimer = (float)((AdjustedValue)RecoveryTimer - (float)deltaRecovery);
					if (RecoveryTimer <= 0)
					{
						m_recoveringFromAttack = null;
					}
				}
				
				IList<ModalGroupGameData> modalGroups = CustomGameDataLookup.GetAllModalGroups();
				for (int i = 0, iSize = modalGroups.Count; i < iSize; ++i)
				{
					ModalGroupGameData modalGroupGameData = modalGroups[i];
					
					float timer = 0f;
					// Only groups that already have a timer entry are ticked; missing groups are
					// not added. Cooldowns are clamped at zero, unlike the recovery timer.
					if (ModalCooldownTimers.TryGetValue(modalGroupGameData, out timer))
					{
						ModalCooldownTimers[modalGroupGameData] = Mathf.Max(0, (float)((AdjustedValue)timer - (float)deltaRecovery));
					}
				}
			}
		}
#endregion
		#region Detection
		/// <summary>
		/// When CanDetect is true, a sweep runs every 0.1 s of frame time. Each not-yet-detected
		/// Detectable in the active list is tested against this character's detection range and
		/// line of sight. A hit marks it detected by this object and starts the found-detectable
		/// chatter. Perception is read once per sweep, not once per detectable.
		/// </summary>
		private void UpdateDetection()
		{
			if (CanDetect == false)
				return;
			
			m_detectTimer -= Time.deltaTime;
			if (m_detectTimer <= 0)
			{
				Transform seekTransform = this.transform;
				int perception = Perception;

				// look for any undetected traps
				List<Detectable> detectables = Detectable.ActiveDetectables;
				for (int i = 0, iSize = detectables.Count; i < iSize; ++i)
				{
					Detectable detectable = detectables[i];
					if (detectable && !detectable.IsDetected)
					{
						float range = GetDetectionRange(perception, detectable);
						if (range > 0)
						{
							GameObject detectableObject = detectable.gameObject;
							
							// A trap linked to an OCL owner is measured against that owner
							// instead, using the owner's position and interaction radius.
							Trap trap = detectable.Trap;
							Usable usable = detectable.Usable;
							if (trap != null && trap.OCLOwner != null)
							{
								detectableObject = trap.OCLOwner.gameObject;
								usable = trap.OCLOwner;
							}

							Vector3 detectionPosition = detectableObject.transform.position;
							if (usable != null)
							{
								// With a usable, distance is taken to its closest interaction
								// point, and the usable's radius is added to the range, so large
								// objects are found from their edge rather than their centre.
								detectionPosition = usable.BaseGetClosestInteractionPoint(seekTransform.position, 0f, gameObject);
								range += usable.UsableRadius;
								}

							// Squared distances are compared to avoid a square root. With range 4
							// and radius 1, the detectable must be within 5 units and in line of
							// sight.
							if ((seekTransform.position - detectionPosition).sqrMagnitude <= range * range &&
								GameUtilities.LineofSight(seekTransform.position, detectionPosition, 1f))
							{
								detectable.Detect(gameObject);

								ChatterManager.Instance.StartSoundSetChatter(ChatterEventType.DetectableFound, gameObject);
							}
						}
					}
				}

				// The timer is reset to a fixed interval after each sweep, not carried over, so
				// any overshoot below zero is dropped.
				m_detectTimer = 0.1f;
			}
		}

		public float GetDetectionRange(Detectable detectable)
		{
			return GetDetectionRange(Perception, detectable);
		}

		/// <summary>
		/// Range is perception plus one minus the detectable's difficulty. It is then capped by the
		/// global maximum and, for party members with a fog-of-war revealer, by that revealer's
		/// line-of-sight distance. For example, perception 5 and difficulty 2 give 4. The result
		/// can be zero or negative, which UpdateDetection treats as out of range.
		/// </summary>
		public float GetDetectionRange(int perception, Detectable detectable)
		{
			float range = perception;
			range++;
			if (detectable != null)
				range -= detectable.GetDifficulty();
			range = Mathf.Min (range, GlobalGameSettingsGameData.Instance.MaxDetectionRange);

			if (m_partyMember != null && m_partyMember.FogOfWarRevealer != null)
				range = Mathf.Min (range, m_partyMember.FogOfWarRevealer.LOSDistance);

			return range;
		}
#endregion

#region Accuracy
		/// <summary>
		/// Calculates accuracy for UI instead of simulation...
		/// </summary>
		/// <param name="attack"></param>
		/// <param name="ability"></param>
		/// <param name="enemy"></param>
		/// <param name="breakdown"></param>
		/// <returns></returns>
		public int CalculateAccuracyForUi(
			AttackBase attack, 
			GenericAbility ability, 
			GameObject enemy, 
			StatBreakdown breakdown = null)
		{
			return CalculateAccuracyForUi(attack, (attack == null ? null : attack.AttackData), ability, enemy, breakdown);
		}

		/// <summary>
		/// Calculates accuracy for UI instead of simulation...
		/// </summary>
		/// <param name="attack"></param>
		/// <param name="attackData"></param>
		/// <param name="ability"></param>
		/// <param name="enemy"></param>
		/// <param name="breakdown"></param>
		/// <returns></returns>
		public int CalculateAccuracyForUi(
			AttackBase attack, 
			AttackBaseGameData attackData, 
			GenericAbility ability, 
			GameObject enemy, 
			StatBreakdown breakdown = null)
		{
			// The info object is a carrier: Attack is set so abilities can inspect it. The value
			// is read back from it after RememberAccuracy, so the returned number is what
			// RememberAccuracy stores rather than the raw sum.
			DamageInfo info = new DamageInfo();
			info.Attack = attack;

			// No context is passed, so CalculateAccuracy falls back to this character's own status
			// effect context.
			int accuracyRating = CalculateAccuracy(null, ability, attack, attackData, enemy, breakdown);

			// This is only when not checking a specific attack, so we can't have the ability modifications
			if (attack == null)
			{
				// Each ability's UI accuracy bonus is added only when there is no specific attack.
				for (int i = 0; i < AbilityList.Abilities.Count; ++i)
				{
					accuracyRating += AbilityList.Abilities[i].UIGetBonusAccuracyOnAttack(gameObject, info, breakdown);
				}
			}
			
			info.RememberAccuracy(accuracyRating, breakdown);

			return info.AccuracyRating;
		}

		public int CalculateAccuracy(StatBreakdown breakdown = null)
		{
			return CalculateAccuracy(null, null, null, null, null, breakdown);
		}
		
		public int CalculateAccuracy(AttackBase attack, GameObject enemy, StatBreakdown breakdown = null)
		{
			return CalculateAccuracy(null, null, attack, (attack == null ? null : attack.AttackData), enemy, breakdown);
		}

		public int CalculateAccuracy(StatusEffectContext context, AttackBase attack, GameObject enemy, StatBreakdown breakdown = null)
		{
			return CalculateAccuracy(context, null, attack, (attack == null ? null : attack.AttackData), enemy, breakdown);
		}

		/// <summary>
		/// Sums accuracy from each source in a fixed order. Each AddAdditiveBonus or SetBaseValue
		/// call both returns its amount and, when breakdown is non-null, records it. Any parameter
		/// may be null: context falls back to this character's own, and attackData is filled from
		/// attack when empty.
		/// </summary>
		public int CalculateAccuracy(
			StatusEffectContext context,
			GenericAbility ability, 
			AttackBase attack,
			AttackBaseGameData attackData,
			GameObject enemy,
			StatBreakdown breakdown = null)
		{
			if (context == null)
				context = this.StatusEffectManager.Context;
			if (attack != null && attackData.IsNullOrEmpty())
				attackData = attack.AttackData;
			AIController enemyAIController = ComponentUtils.GetComponent<AIController>(enemy);
			int accuracyRating = 0;
			
			// The Perception bonus is skipped only for attacks whose ability came from a
			// consumable; with no attack it is counted.
			if (attack == null || attack.AbilityOrigin == null || attack.AbilityOrigin.ConsumableOrigin == null)
				accuracyRating += StatBreakdown.AddAdditiveBonus(breakdown, StatBonusAccuracy, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Perception));
			accuracyRating += StatBreakdown.AddAdditiveBonus(breakdown, AccuracyBonusFromLevel, StringTableType.Gui, 373);
			
			// An attack's own bonus, which can depend on the ability, takes precedence. Bare
			// attack data is used only when no attack object exists.
			if (attack != null)
			{
				accuracyRating += attack.GetAccuracyBonus(ability, breakdown);
			}
			else if (!attackData.IsNullOrEmpty())
			{
				accuracyRating += attackData.GetAccuracyBonus(breakdown);
			}

			// Status effects adjust only the sum built so far. The class or creature base,
			// distance, disengagement, backstab, equipment, ally and difficulty amounts added
			// below are not passed through this adjustment.
			accuracyRating = CombatMath.AdjustAccuracyByStatusEffects(context, accuracyRating, gameObject, enemy, attack, attackData, breakdown);
			if (breakdown != null && IHasCharacterClassesUtility.GetClassTitleStringID(this) >= 0)
			{
				breakdown.OverrideBaseValueString = CharacterClassTitle;
			}

			//Melee allows multi-class because it uses an equation so that hasing multiple classes won't damn you.
			AttackMeleeGameData meleeAttackData = attackData as AttackMeleeGameData;
			if (meleeAttackData != null)
			{
				int meleeAccuracyBonus = 0;
				if (!CreatureType.IsNullOrEmpty())
				{
					meleeAccuracyBonus = CreatureType.BaseStats.MeleeAccuracyBonus;
				}
				else 
				{
					int meleeClassCount = 0;
					int cumulativeMeleeAccuracyBonus = 0;
					
					foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in GetAllClassLevelData())
					{
						CharacterClassGameData classGameData = entry.Key;
						if (classGameData.IsNullOrEmpty())
							continue;
							
						if (entry.Value.HasClass())
						{
							cumulativeMeleeAccuracyBonus += classGameData.BaseStats.MeleeAccuracyBonus;
							meleeClassCount++;
						}
					}
						
					//We need to find the average bonus for the number of classes we have to get a good melee bonus.
					if (meleeClassCount > 0)
					{
						meleeAccuracyBonus = (cumulativeMeleeAccuracyBonus / meleeClassCount);
					}
				}
				accuracyRating += StatBreakdown.SetBaseValue(breakdown, meleeAccuracyBonus);
			}
			else if (attackData is AttackRangedGameData || attackData is AttackBeamGameData)
			{
				int rangedAccuracyBonus = 0;
				if (!CreatureType.IsNullOrEmpty())
				{
					rangedAccuracyBonus = CreatureType.BaseStats.RangedAccuracyBonus;
				}
				else
				{
					int rangedClassCount = 0;
					int cumulativeRangedAccuracyBonus = 0;

					foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in GetAllClassLevelData())
					{
						CharacterClassGameData classGameData = entry.Key;
						if (classGameData.IsNullOrEmpty())
							continue;

						if (entry.Value.HasClass())
						{
							cumulativeRangedAccuracyBonus += classGameData.BaseStats.RangedAccuracyBonus;
							rangedClassCount++;
						}
					}
						
					//We need to find the average bonus for the number of classes we have to get a good bonus.
					if (rangedClassCount > 0)
					{
						rangedAccuracyBonus = (cumulativeRangedAccuracyBonus / rangedClassCount);
					}
				}
				accuracyRating += StatBreakdown.SetBaseValue(breakdown, rangedAccuracyBonus);

				// Against a distant enemy the DistantEnemyBonus stat applies, and normal attacks
				// also get the weapon-specific distant bonus.
				if (enemy != null && IsEnemyDistant(enemy))
				{
					accuracyRating += (int)context.CalculateStatValueForAttack(StatusEffectType.DistantEnemyBonus, attack, attackData, breakdown);
					if (attack != null && attack.IsNormalAttack)
						accuracyRating += (int)context.CalculateStatValueForAttack(StatusEffectType.DistantEnemyWeaponAccuracyBonus, attack, attackData, breakdown);
				}
			}
			
			// Disengagement attacks add three amounts: a global flat bonus, a status effect stat
			// and a difficulty-based bonus.
			if (attack != null && attack.IsDisengagementAttack)
			{
				accuracyRating += StatBreakdown.AddAdditiveBonus(breakdown, GlobalGameSettingsGameData.Instance.DisengagementAccuracyBonus, StringTableType.Gui, 2150);
				accuracyRating += (int)context.CalculateStatValueForAttack(StatusEffectType.DisengagementAccuracy, attack, attackData, breakdown);
				accuracyRating += StatBreakdown.AddAdditiveBonus(breakdown, DifficultyDisengagementAccuracyBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty));
			}
			//Backstab
			if(enemyAIController != null)
			{
				// The dot product of the enemy's forward vector and the direction from this
				// character to the enemy is positive when the enemy faces away. If the enemy also
				// has no current target, BackstabAccuracy applies. Enemies without an AIController
				// never qualify.
				Vector3 directionToEnemy = (enemy.transform.position - transform.position).normalized;
				float enemyFacingAngle = Vector3.Dot(enemy.transform.forward, directionToEnemy);
				if(enemyAIController.CurrentTarget == null && enemyFacingAngle > 0)
				{
					accuracyRating += (int)context.CalculateStatValueForAttack(StatusEffectType.BackstabAccuracy, attack, attackData, breakdown);
				}
			}

			if (m_equipment != null)
			{
				accuracyRating += m_equipment.GetShieldAccuracyBonus(breakdown);
				// The single-weapon bonus needs several things at once: a normal attack or no
				// attack, no two-handed weapon, no dual wielding, no shield, and attackData equal
				// to the primary attack's data. So it only counts when the data being checked is
				// the primary weapon's.
				if(attack == null || (attack != null && attack.IsNormalAttack))
				{
					if (!m_equipment.IsWieldingTwoHandedWeapon && !m_equipment.IsDualWielding && !m_equipment.HasShieldEquipped() && this.PrimaryAttack != null && this.PrimaryAttack.AttackData == attackData)
					{
						accuracyRating += StatBreakdown.AddAdditiveBonus(breakdown, GlobalGameSettingsGameData.Instance.SingleWeaponAccuracyBonus, StringTableType.Gui, 1806);
					}
				}
			}
			
			// A nearby ally's shared-target bonus can only apply when there is a target.
			if (enemy != null)
				accuracyRating += NearestAllyWithSharedTarget(enemy, attack, attackData, breakdown);

			accuracyRating += StatBreakdown.AddAdditiveBonus(breakdown, DifficultyAccuracyBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty));

			return accuracyRating;
		}

		/// <summary>
		/// Returns the bonus another character grants through
		/// BonusAccuracyForNearestAllyOnSameEnemy. It counts only when this character is that
		/// granter's nearest friendly within 30 units that is also targeting the same enemy.
		/// Candidates are tried from highest bonus down, and the first one for which this character
		/// is nearest wins. Returns 0 if none qualify.
		/// </summary>
		private int NearestAllyWithSharedTarget(GameObject enemy, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown=null)
		{
			// See if anyone else is in range with this status effect and is fighting this enemy
			List<Faction> allies = new List<Faction>();
			GameUtilities.GetCreaturesInRange(allies, CreaturesInRangeParams.FriendliesInRange(gameObject, 30f));

			Dictionary<GameObject, int> data = new Dictionary<GameObject, int>();
			foreach (Faction ally in allies)
			{
				CharacterStats allyStats = ally.CharacterStats;
				if (allyStats == null)
					continue;

				int accuracyBonus = (int)allyStats.StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.BonusAccuracyForNearestAllyOnSameEnemy, attack, attackData);
				if (accuracyBonus == 0)
					continue;

				// Only allies with a nonzero bonus who are themselves targeting this enemy become
				// candidates.
				AIController ai = ally.AIController;
				if (ai && ai.CurrentTarget == enemy)
				{
					// Since we can nest this, we need to save off max bonus...
					data.Add(ally.gameObject, accuracyBonus);
				}
			}

			if (data.Count == 0)
				return 0;

			// Find the "closest" with the highest bonus
			var sorted = from pair in data orderby pair.Value descending select pair;
			foreach (KeyValuePair<GameObject, int> pair in sorted)
			{
				GameObject closest = pair.Key;
				GameObject player = gameObject;
				// The distance starts as this character's distance to the granter. Any other ally
				// targeting the enemy that is strictly closer takes its place, so a tie keeps this
				// character. For example, a granter 3 units from this character and 2 from another
				// ally gives no bonus.
				float closestDistSqr = (closest.transform.position - this.transform.position).sqrMagnitude;
				foreach (Faction ally in allies)
				{
					// Allies may have been removed from the world by a save load, so skip them
					if (ally == null || ally.gameObject == closest)
						continue;

					AIController other = ally.AIController;
					if (other == null || other.CurrentTarget != enemy)
						continue;

					float distSqr = (closest.transform.position - ally.transform.position).sqrMagnitude;
					if (distSqr < closestDistSqr)
					{
						player = ally.gameObject;
						closestDistSqr = distSqr;
					}
				} // Next ally

				if (player == gameObject)
				{
					return pair.Value;
				}
			} // next data point

			return 0;
		}
#endregion
#region Defense
		/// <summary>
		/// With a SharedDefense effect whose origin is a LinkedEffectAbility, defense becomes the
		/// highest among this character and each linked target; own 40 and a linked 55 give 55. The
		/// inner calls pass allowRedirect false, so linked characters cannot redirect back and
		/// recurse. Otherwise it returns false with 0.
		/// </summary>
		public bool TryGetRedirectDefense(DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, out int defense)
		{
			if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.SharedDefense))
			{
				StatusEffectInstance effect = StatusEffectManager.FindFirstStatusEffectByType(StatusEffectType.SharedDefense);
				if (effect != null)
				{
					LinkedEffectAbility ability = effect.Origin.GetOriginOfType<LinkedEffectAbility>();
					if (ability != null)
					{
						int defense1 = CalculateDefense(defenseType, attack, enemy, isSecondary, false);
						for (int i = 0; i < ability.LinkedEffects.Count; ++i)
						{
							// Linked targets without CharacterStats are skipped and cannot lower
							// the result.
							CharacterStats cs = ComponentUtils.GetComponent<CharacterStats>(ability.LinkedEffects[i].Target.GetStatusEffectTargetGameObject());
							if (cs != null)
							{
								defense1 = Mathf.Max(defense1, cs.CalculateDefense(defenseType, attack, enemy, isSecondary, false));
							}
						}

						defense = defense1;
						return true;
					}
				}
			}
			
			defense = 0;
			return false;
		}

		/// <summary>
		/// The shorter overloads all allow redirect, so shared defense is considered by default.
		/// </summary>
		public int CalculateDefense(DefenseType defenseType)
		{
			return CalculateDefense(defenseType, null, null, false, true);
		}

		public int CalculateDefense(DefenseType defenseType, AttackBase attack, GameObject enemy)
		{
			return CalculateDefense(defenseType, attack, enemy, false, true);
		}
		
		public int CalculateDefense(DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary)
		{
			return CalculateDefense(defenseType, attack, enemy, isSecondary, true);
		}
		
		/// <summary>
		/// When a redirect applies, its value is returned unchanged and the breakdown gets no
		/// entries. Otherwise defense sums base defense, general bonuses, type-specific stats,
		/// attack-dependent stats, reaction-state stats, any OnDefenseAdjustment handlers and a
		/// difficulty bonus.
		/// </summary>
		public int CalculateDefense(DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, bool allowRedirect, StatBreakdown breakdown = null)
		{
			int defense;
			if (allowRedirect && TryGetRedirectDefense(defenseType, attack, enemy, isSecondary, out defense))
				return defense;

			AttackBaseGameData attackData = (attack == null ? null : attack.AttackData);
			StatusEffectManager statusEffects = this.StatusEffectManager;
			defense = 0;
			

			defense += (int)CharacterStatsData.Data.CalculateBaseDefense(defenseType, this, breakdown);
			defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.AllDefense, attack, attackData, breakdown);
			
			defense += GetShieldDefenseBonus(defenseType, attack, attackData, breakdown);

			switch (defenseType)
			{
				// Deflection is the only type that does not receive AllDefenseExceptDeflection.
				// Deflection and Reflex are the two that gain the distant-enemy bonus.
				case DefenseType.Deflect:
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.Deflection, attack, attackData, breakdown);

					if (enemy != null && IsEnemyDistant(enemy))
					{
						defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.DistantEnemyBonus, attack, attackData, breakdown);
					}

					// VeilDeflection counts only against ranged attacks whose data does not ignore
					// magic defense.
					AttackRanged rangedAttack = attack as AttackRanged;
					if (rangedAttack != null && rangedAttack.AttackRangedData.IgnoreMagicDefense == false)
						defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.VeilDeflection, attack, attackData, breakdown);

					break;
				case DefenseType.Fortitude:
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.Fortitude, attack, attackData, breakdown);
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.AllDefenseExceptDeflection, attack, attackData, breakdown);
					break;
				case DefenseType.Reflex:
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.Reflex, attack, attackData, breakdown);
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.AllDefenseExceptDeflection, attack, attackData, breakdown);
					if (enemy != null && IsEnemyDistant(enemy))
					{
						defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.DistantEnemyBonus, attack, attackData, breakdown);
					}
					break;
				case DefenseType.Will:
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.Will, attack, attackData, breakdown);
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.AllDefenseExceptDeflection, attack, attackData, breakdown);
					break;
			}

			// The attack-dependent bonuses below need an attack; with none, only the general, type
			// and reaction-state terms count.
			if (attack != null)
			{
				for (int i = 0; i < statusEffects.StatusEffects.Count; ++i)
				{
					StatusEffectInstance statusEffect = statusEffects.StatusEffects[i];
					
					if (!statusEffect.IsApplied)
						continue;
					
					//search proc defenses
					if (statusEffect.GameData.StatusEffectType == StatusEffectType.StatusEffectDefense && attack.HasStatusEffect(statusEffect.GameData.StatusEffectTypeValue))
					{
						// A StatusEffectDefense effect adds its value only when the attack carries
						// the status effect type it names. Unapplied effects are skipped before
						// this check.
						defense += StatBreakdown.AddAdditiveBonus(breakdown, (int)(float)statusEffect.CalculateValue(), statusEffect);
					}
				}
				
				// Push defense counts for attacks with any nonzero push distance or with a Push
				// effect.
				if (attack.PushDistance != 0 || attack.HasStatusEffect(StatusEffectType.Push))
				{
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.PushDefense, attack, attackData, breakdown);
				}

				if (attack.IsDisengagementAttack)
				{
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.DisengagementDefense, attack, attackData, breakdown);
				}

				if (defenseType == DefenseType.Deflect && m_equipment != null && m_equipment.IsWieldingTwoHandedWeapon)
				{					
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.TwoHandedDeflectionBonus, attack, attackData, breakdown);
				}

				if (attack is AttackAOE)
				{					
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.AOEDefense, attack, attackData, breakdown);
				}
				
			}

			// Reaction states are read from the AnimationController on each call; without one,
			// knockdown and stun defenses never apply.
			AnimationController animController = GetComponent<AnimationController>();
			if (animController != null)
			{
				if ((animController.CurrentReaction == ReactionType.Knockdown))
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.WhileKnockedDownDefense, attack, attackData, breakdown);

				if ((animController.CurrentReaction == ReactionType.Stun))
					defense += (int)statusEffects.CalculateStatValueForAttack(StatusEffectType.WhileStunnedDefense, attack, attackData, breakdown);
			}
			
			// Handlers add into a local that starts at 0. With several subscribers, each receives
			// the value left by the previous one through the ref parameter, and the final total is
			// added once.
			if (OnDefenseAdjustment != null)
			{
				int dataDefense = 0;
				OnDefenseAdjustment(defenseType, attack, enemy, isSecondary, ref dataDefense);
				defense += dataDefense;
			}

			defense += StatBreakdown.AddAdditiveBonus(breakdown, DifficultyDefenseBonus, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty));
			
			return defense;
		}

#endregion
#region To hit state machine
		/// <summary>
		/// Returns the overridden to hit roll, or the given roll when no override is set (-1).
		/// </summary>
		/// <returns>The to hit roll.</returns>
		public int GetAttackerToHitRollOverride(int roll)
		{
			// -1 means no override; any other value, including 0, replaces the roll.
			if (AttackerToHitRollOverride == -1)
			{
				return roll;
			}
			return AttackerToHitRollOverride;
		}
		#endregion

		/// <summary>
		/// Returns true when an Immunity effect applies to this attack. It also returns true when
		/// any InverseKeywordImmunity effect names a keyword the attack lacks; one such effect is
		/// enough. attack must be non-null whenever inverse effects exist, since HasKeyword is
		/// called on it.
		/// </summary>
		public bool CalculateIsImmune(AttackBase attack)
		{
			if (StatusEffectManager.HasStatusEffectForAttack(StatusEffectType.Immunity, attack))
				return true;

			// The static list is shared scratch space. It is cleared before use because an early
			// return leaves it filled.
			s_statusEffectInstances.Clear();
			StatusEffectManager.FindStatusEffectsByType(StatusEffectType.InverseKeywordImmunity, s_statusEffectInstances);
			for (int i = 0, iSize = s_statusEffectInstances.Count; i < iSize; ++i)
			{
				StatusEffectInstance s = s_statusEffectInstances[i];
				if (!attack.HasKeyword(s.GameData.KeywordValue))
					return true;
			}
			s_statusEffectInstances.Clear();

			return false;
		}
	}
}
