/*
 * Implements character-side bookkeeping for the partial CharacterStats class: modal-group recovery
 * timers, spell casts counted as casts consumed per class and level, accrued class resources and
 * the self-empower refill, invisibility reference counting, tooltip and name text, recovery-time
 * scaling, and reactions to equipment and movement events. Spell-cast methods store consumption,
 * not remaining casts, in m_spellCastCounts, and remaining casts are derived against SpellMax on
 * demand. Expending or restoring a spell cast or accrued resource, and empowering, restart
 * m_perEncounterResetTimer from the global PostCombatRefreshTime. Spell levels passed in are
 * 1-based and are shifted to 0-based array indices internally.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Onyx;

namespace Game
{
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		public bool InModalRecovery(ModalGroupGameData group) => GetModalRecovery(group) > 0f;
		/// <summary>
		/// Ignores a null or empty group; otherwise stores the full global recovery time, replacing
		/// any time still remaining for that group.
		/// </summary>
		public void SetModalRecovery(ModalGroupGameData grp)
		{
			if (!DataObject.IsNullOrEmpty(grp))
			{
				ModalCooldownTimers[grp] = GlobalGameSettingsGameData.Instance.ModalRecoveryTime;
			}
		}

		/// <summary>
		/// A group with no entry reports 0, so InModalRecovery treats it as not recovering.
		/// </summary>
		public float GetModalRecovery(ModalGroupGameData group)
		{
			float cooldown = 0;
			ModalCooldownTimers.TryGetValue(group, out cooldown);
			return cooldown;
		}

		/// <summary>
		/// Returns the first active, modal ability whose modal group equals the given group, or
		/// null when none matches; null entries in the ability list are skipped.
		/// </summary>
		public GenericAbility GetActiveModal(ModalGroupGameData group)
		{
			List<GenericAbility> abilities = AbilityList.Abilities;
			int abilityCount = abilities.Count;
			for (int i = 0; i < abilityCount; i++)
			{
				GenericAbility ga = abilities[i];
				if (ga != null
					&& ga.IsActive
					&& ga.GenericAbilityData is GenericAbilityGameData genAbilityData
					&& genAbilityData.IsModal
					&& genAbilityData.ModalGroup.Equals(group)
				)
				{
					return ga;
				}
			}
			return null;
		}

		#region Spell Casts
		public bool HasConcentration()
		{
			return StatusEffectManager.HasStatusEffectByType(StatusEffectType.Concentration);
		}

		public int GetConcentrationStacks()
		{
			return StatusEffectManager.CountStatusEffects(StatusEffectType.Concentration);
		}

		/// <summary>
		/// Each Concentration stack is a separate status effect instance, so this removes one stack
		/// (the first found) and reports whether there was one to remove.
		/// </summary>
		public bool ExpendConcentration()
		{
			StatusEffectInstance statusInstance = StatusEffectManager.FindFirstStatusEffectByType(StatusEffectType.Concentration);
			if (statusInstance != null)
			{
				statusInstance.Remove();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sums SpellCastBonus effects restricted to this class whose extra value equals the level,
		/// then rounds to the nearest whole cast.
		/// </summary>
		public int GetBonusSpellCasts(CharacterClassGameData characterClass, int level)
		{
			float value = StatusEffectManager.CalculateValueForStat(StatusEffectType.SpellCastBonus, new StatusEffectQueryParams() { Class = characterClass, CompareExtraValue = true, ExtraValue = level, ExtraValueOperator = Operator.EqualTo });
			return Mathf.RoundToInt(value);
		}

		/// <summary>
		/// Lowers the consumed count for the level by quantity, floored at zero: with 3 casts used,
		/// restoring 2 leaves 1 used and restoring 5 leaves 0.
		/// </summary>
		public void RestoreSpellCasts(CharacterClassGameData spellClass, int spellLevel, OnyxInt quantity)
		{
			if (spellLevel < 1 || spellLevel > GlobalGameSettingsGameData.Instance.MaxSpellLevel)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "The spell level must be in the range [1," + GlobalGameSettingsGameData.Instance.MaxSpellLevel + "].");
			}
			// From here spellLevel is a 0-based index; the event below converts it back to
			// 1-based.
			--spellLevel;

			if (!m_spellCastCounts.TryGetValue(spellClass, out var castCounts))
			{
				// A class seen for the first time gets one slot per spell level, all at zero
				// consumed.
				castCounts = new int[GlobalGameSettingsGameData.Instance.MaxSpellLevel];
				m_spellCastCounts[spellClass] = castCounts;
			}

			// Grows a stored array that is shorter than the requested level and writes the resized
			// array back, since Array.Resize replaces the instance held by the dictionary.
			if (spellLevel >= castCounts.Length)
			{
				Array.Resize(ref castCounts, spellLevel + 1);
				m_spellCastCounts[spellClass] = castCounts;
			}

			castCounts[spellLevel] = (int)OnyxInt.Max(0, castCounts[spellLevel] - quantity);
			m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;

			OnSpellcastsChanged.Trigger(spellClass, spellLevel + 1);
		}

		/// <summary>
		/// Records one more cast used at the given 1-based level, creating or growing the class's
		/// array exactly as RestoreSpellCasts does.
		/// </summary>
		public void ExpendSpellCast(CharacterClassGameData spellClass, int spellLevel)
		{
			if (spellLevel < 1 || spellLevel > GlobalGameSettingsGameData.Instance.MaxSpellLevel)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "The spell level must be in the range [1," + GlobalGameSettingsGameData.Instance.MaxSpellLevel + "].");
			}
			--spellLevel;

			if (!m_spellCastCounts.TryGetValue(spellClass, out var castCounts))
			{
				castCounts = new int[GlobalGameSettingsGameData.Instance.MaxSpellLevel];
				m_spellCastCounts[spellClass] = castCounts;
			}

			if (spellLevel >= castCounts.Length)
			{
				Array.Resize(ref castCounts, spellLevel + 1);
				m_spellCastCounts[spellClass] = castCounts;
			}

			++castCounts[spellLevel];
			m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;

			OnSpellcastsChanged.Trigger(spellClass, spellLevel + 1);
		}

		/// <summary>
		/// Returns casts used at a 1-based level; a class never recorded has used none, and the
		/// ignore-limits game option reports zero used.
		/// </summary>
		public int GetSpellCastsConsumed(CharacterClassGameData spellClass, int spellLevel)
		{
			if (spellLevel < 1)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "");
			}

			if (GameState.Instance.IgnoreResourceLimits)
			{
				return 0;
			}

			if (m_spellCastCounts.TryGetValue(spellClass, out var castCounts))
			{
				return castCounts[spellLevel - 1];
			}

			return 0;
		}

		/// <summary>
		/// True when any class this character has still has a cast left at the given level.
		/// </summary>
		public bool HasAnySpellCastsRemainingAtLevel(int spellLevel)
		{
			IEnumerable<CharacterClassGameData> classes = CustomGameDataLookup.GetAllClasses();
			foreach (var charClass in classes)
			{
				if (IHasCharacterClassesUtility.HasClass(this, charClass) && GetSpellCastsRemaining(charClass, spellLevel) > 0)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Remaining casts are the maximum from SpellMax minus those consumed, floored at zero: max
		/// 4 with 3 used gives 1, with 5 used gives 0. The ignore-limits option makes the supply
		/// infinite.
		/// </summary>
		public OnyxInt GetSpellCastsRemaining(CharacterClassGameData spellClass, int spellLevel)
		{
			if (spellLevel < 1)
			{
				throw new ArgumentOutOfRangeException("spellLevel", spellLevel, "");
			}

			if (GameState.Instance.IgnoreResourceLimits)
			{
				return OnyxInt.PositiveInfinity;
			}
			OnyxInt max = SpellMax.GetSpellCastMax(this, spellClass, spellLevel);

			if (m_spellCastCounts.TryGetValue(spellClass, out var castCounts))
			{
				return OnyxInt.Max(0, max - castCounts[spellLevel - 1]);
			}

			return max;
		}

		/// <summary>
		/// Picks at random one spell level that has casts consumed and restores value casts there.
		/// A maxLevel of 0 means no ceiling; maxLevel 2 allows only indices 0 and 1, that is levels
		/// 1 and 2. Nothing happens when the class has no record or no eligible level is used.
		/// </summary>
		public void RestoreRandomSpellCast(CharacterClassGameData spellClass, int value, int maxLevel = 0)
		{
			if (m_spellCastCounts.TryGetValue(spellClass, out var castCounts))
			{
				var options = new List<int>();

				for (int i = 0; i < castCounts.Length; i++)
				{
					if (castCounts[i] > 0)
					{
						if (maxLevel == 0 || (i <= maxLevel - 1))
						{
							options.Add(i);
						}
					}
				}

				if (options.Count > 0)
				{
					int spellLevel = OEIRandom.Element(options);
					// The chosen 0-based index is passed as a 1-based level, as RestoreSpellCasts
					// expects.
					RestoreSpellCasts(spellClass, spellLevel + 1, value);
				}
			}
		}

		#endregion
		#region IHasAccruedResource

		/// <summary>
		/// Reads the first accrued-resource trait for the class; a character without one has 0, and
		/// the ignore-limits option reports infinity regardless.
		/// </summary>
		public OnyxInt GetAccruedResource(CharacterClassGameData characterClass)
		{
			AccruedResourceTrait resource = GetAccruedResourceTrait(characterClass);

			if (GameState.Instance != null && GameState.Instance.IgnoreResourceLimits)
			{
				return OnyxInt.PositiveInfinity;
			}

			return resource != null ?
				resource.GetResource() :
				0;
		}

		public OnyxInt GetAccruedResourceMax(CharacterClassGameData characterClass)
		{
			AccruedResourceTrait resource = GetAccruedResourceTrait(characterClass);
			return resource == null ? 0 : resource.GetResourceMax();
		}

		/// <summary>
		/// Only an existing trait is spent from, and only then is the post-combat refresh timer
		/// restarted.
		/// </summary>
		public void ExpendAccruedResource(CharacterClassGameData characterClass, int amount)
		{
			AccruedResourceTrait resource = GetAccruedResourceTrait(characterClass);
			if (resource != null)
			{
				resource.ExpendResource(amount);
				m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;
			}
		}
		/// <summary>
		/// True when anything an empower would refill is short: an accrued resource below its
		/// maximum, any spell level with casts consumed for any class, or any class power points
		/// used.
		/// </summary>
		public bool IsMissingAnyEmpowerResource
		{
			get
			{
				foreach (var resource in AbilityList.FindAbilitiesByType<AccruedResourceTrait>())
				{
					if (resource.GetResource() < resource.GetResourceMax())
					{
						return true;
					}
				}

				var gmState = GlobalGameSettingsGameData.Instance;
				IEnumerable<CharacterClassGameData> classes = CustomGameDataLookup.GetAllClasses();
				foreach (var charClass in classes)
				{
					for (int level = 1; level <= gmState.MaxSpellLevel; level++)
					{
						if (GetSpellCastsConsumed(charClass, level) > 0)
						{
							return true;
						}
					}

					if (GetPowerPointsUsed(charClass) > 0)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Refills each accrued resource by its own self-empower amount, then for every class
		/// restores about half of each spell level's maximum and half of the power pool, rounded up
		/// (a pool of 5 gets ceil(2.5) = 3 points), plays the empower effect and reports to
		/// analytics when present.
		/// </summary>
		public void EmpowerResources()
		{
			var accruedResList = AbilityList.FindAbilitiesByType<AccruedResourceTrait>();
			foreach (var resource in accruedResList)
			{
				resource.RestoreResource(resource.GetSelfEmpowerRestoreCount());
			}
			var gmState = GlobalGameSettingsGameData.Instance;
			IEnumerable<CharacterClassGameData> classes = CustomGameDataLookup.GetAllClasses();
			foreach (var charClass in classes)
			{
				for (int level = 1; level <= gmState.MaxSpellLevel; level++)
				{
					// Adding 1 before halving rounds odd maxima upward under integer division.
					OnyxInt value = (SpellMax.GetSpellCastMax(this, charClass, level) + 1) / 2;
					RestoreSpellCasts(charClass, level, value);
				}

				AddClassAbilityPoolPoints(charClass, Mathf.CeilToInt(GetMaxPowerPoolPoints(charClass) / 2f));
			}

			GameUtilities.LaunchEffect(ResourceManager.GetEffectsPrefab(gmState.EmpowerSelfVfx, gmState), 1f, transform);

			if (AnalyticsManager.Instance != null)
			{
				AnalyticsManager.Instance.EmpowerClassResources(this);
			}

			m_perEncounterResetTimer = gmState.PostCombatRefreshTime;
		}

		/// <summary>
		/// Linear scan of the ability list; the first trait whose AbilityClass equals the class
		/// wins.
		/// </summary>
		public AccruedResourceTrait GetAccruedResourceTrait(CharacterClassGameData characterClass)
		{
			foreach (var ability in AbilityList.Abilities)
			{
				if (ability is AccruedResourceTrait resource && resource.AbilityClass == characterClass)
				{
					return resource;
				}
			}

			return null;
		}

		public void RestoreAccruedResource(CharacterClassGameData characterClass, int amount)
		{
			AccruedResourceTrait resource = GetAccruedResourceTrait(characterClass);
			if (resource != null)
			{
				resource.RestoreResource(amount);
			}
		}
		#endregion
		#region Grimoire
		/// <summary>
		/// Starts the grimoire cooldown at the base time plus any GrimoireCooldownBonus effects.
		/// </summary>
		public void CoolDownGrimoire()
		{
			CurrentGrimoireCooldown = GetGrimoireCooldown();
		}

		public float GetGrimoireCooldown()
		{
			return GlobalGameSettingsGameData.Instance.GrimoireCooldownTime + StatusEffectManager.CalculateValueForStat(StatusEffectType.GrimoireCooldownBonus);
		}

		#endregion
		#region Visibility
		/// <summary>
		/// Invisibility is reference counted: each true call adds a source and hides, each false
		/// call removes one (never below zero). The character is shown again and the linger timer
		/// restarts only when the count is zero, so overlapping sources keep it hidden until all
		/// have ended.
		/// </summary>
		public void SetInvisible(bool state)
		{
			AlphaControl ac = ResourceManager.GetOrAddComponent<AlphaControl>(gameObject);
			if (state)
			{
				++m_invisState;
			}
			else
			{
				if (m_invisState > 0)
				{
					--m_invisState;
				}

				// The linger timer starts only when the last source ends, and only then is the
				// character shown again.
				if (m_invisState == 0)
				{
					StartInvisibleLinger();
				}
			}

			if (state)
			{
				ac.Hide();
			}
			else if (m_invisState == 0)
			{
				ac.Show();
			}
		}

		/// <summary>
		/// Restarts the linger window from the global stealth linger duration.
		/// </summary>
		public void StartInvisibleLinger()
		{
			m_invisibleLingerDuration = GlobalGameSettingsGameData.Instance.StealthLingerDuration;
		}

		#endregion
		#region UI
		/// <summary>
		/// A character is the narrator when its speaker is set and carries the narrator instance
		/// ID.
		/// </summary>
		public bool IsNarrator()
		{
			SpeakerGameData speaker = Speaker;
			if (!DataObject.IsNullOrEmpty(speaker) && Speaker.ID == SpecialCharacterInstanceID.NarratorGuid)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a colored header, every attribute in the GUI display order with its calculated
		/// value, a second colored header, and only skills whose calculated value is nonzero;
		/// TrimEnd removes the trailing line break.
		/// </summary>
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(UIGlobalColor.Instance.GetColorOpenTag(PresetColor.BrownNeutral));
			sb.Append(GuiStringTable.GetText(306));
			sb.AppendLine("</color>");

			for (int i = 0; i < GuiStringTable.AttributeDisplayOrder.Length; i++)
			{
				var attr = CustomGameDataLookup.GetAttributeGameDataObject(GuiStringTable.AttributeDisplayOrder[i]);
				sb.Append(attr.GetDisplayName());
				sb.Append(": ");
				sb.AppendLine(CalculateAttribute(GuiStringTable.AttributeDisplayOrder[i]).ToStringLocal());
			}

			sb.AppendLine();

			sb.Append(UIGlobalColor.Instance.GetColorOpenTag(PresetColor.BrownNeutral));
			sb.Append(GuiStringTable.GetText(901));
			sb.AppendLine("</color>");

			var skills = CustomGameDataLookup.GetAllSkills();
			for (int i = 0; i < skills.Count; i++)
			{
				var skill = skills[i];
				var val = CalculateSkill(skill);
				if (val != 0)
				{
					sb.Append(skill.GetDisplayName());
					sb.Append(": ");
					sb.AppendLine(val.ToStringLocal());
				}
			}

			return sb.TrimEnd().ToString();
		}

		public SpriteKey GetSpriteIcon()
		{
			return SpriteKey.Empty;
		}

		#endregion

		/// <summary>
		/// Name precedence: an override string, then the character data's display name when its ID
		/// is non-negative, then an empty name for data with no speaker or the narrator speaker,
		/// then a Trap component's name, otherwise the placeholder text.
		/// </summary>
		public virtual string GetName(Gender gender)
		{
			string result = "*CharacterStats:no name set*";

			if (OverrideStartingDisplayName.IsValidString)
			{
				result = StringTableManager.GetText(OverrideStartingDisplayName.GetStringTable(), OverrideStartingDisplayName.StringID, gender);
			}
			else if (!DataObject.IsNullOrEmpty(CharacterStatsData.Data) && CharacterStatsData.DisplayName >= 0)
			{
				result = StringTableManager.GetCharacterName(CharacterStatsData.Data, gender);
			}
			else if (!DataObject.IsNullOrEmpty(CharacterStatsData.Data) && (CharacterStatsData.SpeakerID == Guid.Empty || CharacterStatsData.SpeakerID == SpecialCharacterInstanceID.NarratorGuid))
			{
				//Narrators without a string-table name get an empty name
				return string.Empty;
			}
			else
			{
				Trap trap = GetComponent<Trap>();
				if (trap)
				{
					result = trap.GetName(gender);
				}
			}

			return result;
		}

		/// <summary>
		/// Uses the attack the character is currently recovering from; passing null attack data
		/// lets the overload below take it from that attack.
		/// </summary>
		public AdjustedValue AdjustRecoveryTime(AdjustedValue time, StatBreakdown breakdown = null)
		{
			AttackBase attackInstance = m_recoveringFromAttack;
			AttackBaseGameData attackData = null;
			bool isWeapon = attackInstance != null && attackInstance.WeaponOrigin != null;
			return AdjustRecoveryTime(time, attackInstance, attackData, isWeapon, breakdown);
		}

		/// <summary>
		/// Scales a recovery time by attack speed (as a duration), the starting attack speed
		/// multiplier, armor, recovery-time effects and difficulty, then by ability and consumable
		/// modifiers, and for weapon or normal attacks by dual-wield or single-weapon and ranged or
		/// melee effects. Each step can be recorded in breakdown.
		/// </summary>
		public AdjustedValue AdjustRecoveryTime(AdjustedValue time, AttackBase attackInstance, AttackBaseGameData attackData, bool isWeapon, StatBreakdown breakdown = null)
		{
			if (attackInstance != null && DataObject.IsNullOrEmpty(attackData))
			{
				attackData = attackInstance.AttackData;
			}

			time = AdjustAttackDuration(time, attackInstance, breakdown);
			time.Multiply(1f / CharacterStatsData.StartingAttackSpeedMultiplier); //Starting attack perk values exist prior to the attack speed multiplier being applied
			// GetArmorSpeedFactor is at most 1, so this factor is at least 1: chest armor with
			// factor 0.8 multiplies recovery by 1.25.
			time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, 1f / GetArmorSpeedFactor(), StringTableType.Gui, 1006));
			time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.RecoveryTimeMultiplier, attackInstance, attackData, breakdown);
			time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, DifficultyRecoveryTimeMult, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)));

			bool isRanged = attackData is AttackRangedGameData;
			bool isMelee = attackData is AttackMeleeGameData;

			//Handle ability attacks
			if (attackInstance != null && attackInstance.AbilityOrigin != null)
			{
				float abilityAttackSpeedMult = attackInstance.AbilityOrigin.AdjustValueByAbilityMods(1.0f, AbilityModType.AttackSpeedMultiplier, null);
				// An ability that raises attack speed shortens recovery by the reciprocal: a 1.25
				// multiplier gives a factor of 0.8.
				time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, 1f / abilityAttackSpeedMult, attackInstance.AbilityOrigin));
				if (attackInstance.AbilityOrigin.ConsumableOrigin != null)
				{
					time.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.QuickItemRecoveryMult, breakdown));
				}
			}

			//Weapon attacks
			if (isWeapon || (attackData != null && attackData.IsNormalAttack))
			{
				if (m_equipment != null)
				{
					// Normal attacks without a weapon origin qualify, but weapon attacks qualify
					// only when they are this character's primary or secondary attack.
					if (!isWeapon || PrimaryAttack == attackInstance || SecondaryAttack == attackInstance)
					{
						if (m_equipment.IsDualWielding)
						{
							time.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, GlobalGameSettingsGameData.Instance.DualWeaponRecoveryMultiplier, StringTableType.Gui, 3619));
							time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.DualWieldWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
						}
						else if (!m_equipment.IsWieldingTwoHandedWeapon)
						{
							time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.SingleWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
						}
					}
				}

				if (isRanged)
				{
					time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.RangedWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
				}

				if (isMelee)
				{
					time = StatusEffectManager.CalculateStatValueForAttack(time, StatusEffectType.MeleeWeaponRecoveryMultiplier, attackInstance, attackData, breakdown);
				}
			}

			return time;
		}

		public AdjustedValue AdjustAttackSpeed(AdjustedValue speed, AttackBase instance, StatBreakdown breakdown = null)
		{
			speed.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatAttackSpeedMultiplier, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Dexterity)));
			speed.Multiply(StatusEffectManager.CalculateStatValueForAttack(StatusEffectType.AttackSpeedMultiplier, instance, breakdown));
			return speed;
		}

		/// <summary>
		/// The invert flags are set only around AdjustAttackSpeed, so its speed multipliers are
		/// applied to the duration inverted and later Multiply calls behave normally; both flags
		/// are cleared before returning.
		/// </summary>
		public AdjustedValue AdjustAttackDuration(AdjustedValue duration, AttackBase instance, StatBreakdown breakdown = null)
		{
			if (breakdown != null) breakdown.InvertIncomingMultipliers = true;
			duration.InvertIncomingMultipliers = true;
			duration = AdjustAttackSpeed(duration, instance, breakdown);
			if (breakdown != null) breakdown.InvertIncomingMultipliers = false;
			duration.InvertIncomingMultipliers = false;
			return duration;
		}


		/// <summary>
		/// Returns 1 without equipment, a chest item or an armor component; otherwise the armor's
		/// speed factor plus ArmorSpeedFactorAdj effects, capped at 1.
		/// </summary>
		private float GetArmorSpeedFactor()
		{
			Equipment equipment = GetComponent<Equipment>();
			if (equipment == null || equipment.CurrentItems == null || equipment.CurrentItems.Chest == null)
			{
				return 1f;
			}

			ArmorComponent armorComponent = equipment.CurrentItems.Chest.GetArmorComponent();
			if (armorComponent == null)
			{
				return 1f;
			}

			float speedFactor = armorComponent.SpeedFactor;
			speedFactor += StatusEffectManager.CalculateValueForStat(StatusEffectType.ArmorSpeedFactorAdj);

			if (speedFactor > 1f)
				speedFactor = 1f;

			return speedFactor;
		}
		#region Trap

		public bool HasTrapCooldownTimer(int trapID)
		{
			return m_trapCooldownTimers.ContainsKey(trapID);
		}

		/// <summary>
		/// An existing timer is left untouched, so repeated triggers do not restart it; new timers
		/// start at 1.
		/// </summary>
		public void SetTrapCooldownTimer(int trapID)
		{
			if (!HasTrapCooldownTimer(trapID))
				m_trapCooldownTimers.Add(trapID, 1f);
		}
		#endregion

		#region Inn Related
		public void ClearInnBonuses()
		{
		}

		public float AdjustBeneficialEffectTime(float DurationAdj)
		{
			float ReducedTime = 0;
			return ReducedTime;
		}

		public void SpreadBeneficialEffectTime(float DurationAdj)
		{
		}

		public void AdjustEffectDurations(EffectType effectType, float mult)
		{
		}
		#endregion

		#region IAiDecisionTreeSource

		/// <summary>
		/// Returns the progression table's default trees, or null when there is no table or it
		/// lists none.
		/// </summary>
		public AIDecisionTreeCollectionItem[] GetDecisionTrees()
		{
			CharacterProgressionTableGameData table = ProgressionTable;
			if (table != null && table.DefaultDecisionTrees.Length > 0)
			{
				return table.DefaultDecisionTrees;
			}
			return null;
		}
		public AIDecisionTreeSelectionType GetDecisionTreeSelectionType()
		{
			CharacterProgressionTableGameData table = ProgressionTable;
			if (table != null && table.DefaultDecisionTrees.Length > 0)
			{
				return table.DecisionTreeSelectionType;
			}
			// The fallback used when no default trees are available.
			return AIDecisionTreeSelectionType.RandomOrder;
		}
		/// <summary>
		/// Editor path: resolves the character's data from the editor lookup and collects each
		/// default tree's ID, assigning base references first so the IDs are resolved; returns null
		/// when any link is missing.
		/// </summary>
		public Guid[] Editor_GetDecisionTreeGuids()
		{
			CharacterStatsData.AssignBaseReference();
			CharacterStatsGameData gameData = GameDataLookupEditor.GameDataLookup.GetDataObject(CharacterStatsData.ID, "characters", false) as CharacterStatsGameData;
			if ((gameData != null) && (gameData.CharacterProgressionTable != null) && (gameData.CharacterProgressionTable.DefaultDecisionTrees != null))
			{
				Guid[] treeGuids = new Guid[gameData.CharacterProgressionTable.DefaultDecisionTrees.Length];
				for (int i = 0; (i < gameData.CharacterProgressionTable.DefaultDecisionTrees.Length); i++)
				{
					gameData.CharacterProgressionTable.DefaultDecisionTrees[i].AIDecisionTree.AssignBaseReference();
					treeGuids[i] = gameData.CharacterProgressionTable.DefaultDecisionTrees[i].AIDecisionTree.ID;
				}
				return treeGuids;
			}
			return null;
		}

		public bool IgnoreResources
		{
			get
			{
				CharacterProgressionTableGameData table = ProgressionTable;
				return table != null ? table.IgnoreResources : false;
			}
		}

		#endregion

		#region IHasCharacterClasses
		/// <summary>
		/// Only characters outside the party that lack a Player component run NPC progression from
		/// the table, after which experience is set to the amount needed for the resulting level,
		/// or for the base level when only that exceeds 1.
		/// </summary>
		public void HandleStartingProgression()
		{
			if (SingletonBehavior<PartyManager>.Instance == null ||
				SingletonBehavior<PartyManager>.Instance.GetPartyMemberStatus(gameObject) == PartyMemberStatus.NotPartyMember)
			{
				//enemy party members have to first instance their stats then they need progress so that the game engine goes through
				//the enemy progression table. We don't want to do that to the protagonists (i.e. player character).
				if (GetComponent<Player>() == null)
				{
					CharacterProgression.HandleCharacterProgressionNPC(this, ProgressionTable, 0);

					if (Level > 1)
					{
						Experience = CharacterStatsUtility.ExperienceNeededForLevel(Level);
					}
					else if (BaseLevel > 1)
					{
						Experience = CharacterStatsUtility.ExperienceNeededForLevel(BaseLevel);
					}
				}
			}
		}

		/// <summary>
		/// Encounter progression runs only for characters not in the active party, but the
		/// experience sync below runs for every character.
		/// </summary>
		public void HandleEncounterStartingProgression(Encounter encounter)
		{
			if (SingletonBehavior<PartyManager>.Instance == null ||
				!SingletonBehavior<PartyManager>.Instance.IsActivePartyMember(gameObject))
			{
				CharacterProgression.HandleEncounterCharacterProgressionNPC(encounter, this, ProgressionTable);
			}

			if (Level > 1)
			{
				Experience = CharacterStatsUtility.ExperienceNeededForLevel(Level);
			}
			else if (BaseLevel > 1)
			{
				Experience = CharacterStatsUtility.ExperienceNeededForLevel(BaseLevel);
			}
		}

		public virtual void HandleLoadGameProgression()
		{
			if (SingletonBehavior<PartyManager>.Instance == null || SingletonBehavior<PartyManager>.Instance.GetPartyMemberStatus(gameObject) == PartyMemberStatus.NotPartyMember)
			{
				CharacterProgression.HandleCharacterProgressionNPC(this, ProgressionTable, 0);
			}
		}

		private void IncrementClassLevel(CharacterClassGameData characterClass)
		{
			IHasCharacterClassesUtility.IncrementClassLevel(this, characterClass);
			RecalculateCharacterLevel();
			OnClassChanged.Trigger(this);
		}

		private void DecrementClassLevel(CharacterClassGameData characterClass)
		{
			IHasCharacterClassesUtility.DecrementClassLevel(this, characterClass);
			RecalculateCharacterLevel();
			OnClassChanged.Trigger(this);
		}

		/// <summary>
		/// Recomputes level and class title from class levels and marks class-based max health for
		/// recalculation. For party members the achievement tracker keeps the highest level
		/// reached.
		/// </summary>
		public void RecalculateCharacterLevel()
		{
			Level = IHasCharacterClassesUtility.GetCharacterLevel(this);
			m_classTitleStringID = IHasCharacterClassesUtility.GetClassTitleStringID(this);
			m_baseMaxHealthFromClassDirty = true;

			if (IsPartyMember && SingletonBehavior<AchievementTracker>.Instance)
			{
				SingletonBehavior<AchievementTracker>.Instance.ForceSetTrackedStatIfLarger(TrackedAchievementStat.MaxLevelReached, Level);
			}
		}
		#endregion

		#region OnyxEventHandlers

		/// <summary>
		/// On a real primary or secondary weapon change (not a summoned-weapon swap), cancels AI
		/// threats and may add a switch penalty. Any newly equipped attack has its effect and
		/// projectile prefabs requested at equip time, and unarmed proficiency is always refreshed.
		/// </summary>
		private void HandleOnEquipmentChanged(GameObject sender, EquipmentChangedEventArgs e)
		{
			if (!e.IsSwappingSummonedWeapon)
			{
				//Handle swapping weapons when not changing summoning or unsummoning a weapon.
				if (e.Slot == EquipmentSlot.PrimaryWeapon || e.Slot == EquipmentSlot.SecondaryWeapon)
				{
					//when the weapon changes, update the recovery animation time
					if (e.OldEquippable != e.NewEquippable)
					{
						//cancel the current action
						if (m_aiController != null)
						{
							m_aiController.CancelAllThreats();
						}

						//apply any weapon-switch recovery penalty
						if (e.EnforceRecoveryPenalty)
						{
							// The penalty is the switch time plus WeaponSwitchCooldownBonus
							// effects, floored at zero, then scaled by difficulty.
							AdjustedValue baseCooldownTime = Mathf.Max(0f, GlobalGameSettingsGameData.Instance.SwitchWeaponRecoveryTime + StatusEffectManager.CalculateValueForStat(StatusEffectType.WeaponSwitchCooldownBonus));
							baseCooldownTime.Multiply(DifficultyRecoveryTimeMult);

							// While a switch timer is still running, the penalty is reduced by its
							// remaining time and the timer restarts at the full value: with a 2
							// second penalty and 0.5 remaining, 1.5 is added and the timer becomes
							// 2.
							if (m_weaponSwitchingTimer <= 0.0f)
							{
								m_weaponSwitchingTimer = baseCooldownTime;
							}
							else
							{
								float tmp = (float)baseCooldownTime;
								baseCooldownTime -= m_weaponSwitchingTimer;
								m_weaponSwitchingTimer = tmp;
							}

							// Extends recovery already underway, or starts a recovery with no
							// attack when idle.
							if (RecoveryTimer > 0.0f)
							{
								AdjustRemainingRecovery(RecoveryTimer + baseCooldownTime);
							}
							else
							{
								StartRecovery(null, baseCooldownTime);
							}
						}
					}
				}
			}

			if (e.OldEquippable != e.NewEquippable && e.NewEquippable != null && e.NewEquippable.Attack != null)
			{
				var gameData = e.NewEquippable.Attack.AttackData;
				if (!DataObject.IsNullOrEmpty(gameData))
				{
					// Prefetch all visual effects.
					for (int j = 0; j < gameData.VisualEffects.Length; j++)
					{
						ResourceManager.GetEffectsPrefab(gameData.VisualEffects[j].VisualEffect, gameData);
					}

					// Prefetch projectiles.
					if (gameData is AttackRangedGameData)
					{
						var rangedGameData = gameData as AttackRangedGameData;
						if (!string.IsNullOrEmpty(rangedGameData.ProjectilePrefab))
						{
							ResourceManager.GetProjectilePrefab(rangedGameData.ProjectilePrefab);
						}
					}
				}
			}

			UpdateUnarmedProficiency();
		}

		/// <summary>
		/// Forwards the movement start to every ability and to the ability of each consumable on
		/// the quickbar, if the character has one.
		/// </summary>
		private void HandleStartsMoving(Mover sender)
		{
			List<GenericAbility> abilities = AbilityList.Abilities;
			int n = abilities.Count;
			for (int i = 0; i < n; i++)
			{
				abilities[i].HandleOwnerStartsMoving();
			}

			QuickbarInventory quickbar = ComponentUtils.GetComponentUnlikely<QuickbarInventory>(gameObject);
			if (quickbar != null)
			{
				for (int j = 0; j < quickbar.ItemList.Count; j++)
				{
					if (quickbar.ItemList[j] is Consumable consumable && consumable.Ability != null)
					{
						consumable.Ability.HandleOwnerStartsMoving();
					}
				}
			}
		}
		/// <summary>
		/// Mirror of HandleStartsMoving for the stop event, reaching the same abilities and
		/// quickbar consumables.
		/// </summary>
		private void HandleStopsMoving(Mover sender)
		{
			List<GenericAbility> abilities = AbilityList.Abilities;
			int n = abilities.Count;
			for (int i = 0; i < n; i++)
			{
				abilities[i].HandleOwnerStopsMoving();
			}

			QuickbarInventory quickbar = ComponentUtils.GetComponentUnlikely<QuickbarInventory>(gameObject);
			if (quickbar != null)
			{
				for (int j = 0; j < quickbar.ItemList.Count; j++)
				{
					if (quickbar.ItemList[j] is Consumable consumable && consumable.Ability != null)
					{
						consumable.Ability.HandleOwnerStopsMoving();
					}
				}
			}
		}
		#endregion
	}
}
