/*
 * Gathers a character's identity data, attributes, difficulty and level-scaling bonuses, empower
 * points, perception distances and combat roll thresholds. Most of these are computed properties
 * that read CharacterStatsData, the override fields, global settings singletons and the
 * StatusEffectManager on every access. Override fields such as race, subrace, gender, level and
 * speaker win over the data asset whenever they are set. Max health is built from base health, the
 * Constitution multiplier, status effect multipliers, an injury multiplier and flat additions,
 * clamped to at least 1, and cached once the component is initialized. The health caches and the
 * flag caches treat a negative value as "not computed yet", and ResetCachedHealth puts the health
 * caches back to -1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using Onyx;
using Game.GameData;
namespace Game
{
	public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
	{
		/// <summary>
		/// Reads the race type through RaceData, so an OverrideStartingRace is honored here too.
		/// Returns Race.None when no race data resolves.
		/// </summary>
		public virtual Race CharacterRace
		{
			get
			{
				Race result;
				if (RaceData != null)
				{
					result = RaceData.Type;
				}
				else
				{
					result = Race.None;
				}
				return result;
			}
		}

		/// <summary>
		/// A set OverrideStartingSubrace is returned as the enum itself. Otherwise the type comes
		/// from the data asset's subrace entry.
		/// </summary>
		public virtual Subrace CharacterSubrace
		{
			get
			{
				Subrace result;
				if (OverrideStartingSubrace != Subrace.None)
				{
					result = OverrideStartingSubrace;
				}
				else
				{
					result = CharacterStatsData.Subrace.Type;
				}
				return result;
			}
		}

		public virtual CreatureTypeGameData CreatureType
		{
			get { return CharacterStatsData.CreatureTypeGD; }
		}

		/// <summary>
		/// With no race override this is the data asset's race. With an override, the lookup runs
		/// on the first read and the result is kept in m_overrideRaceData for later reads.
		/// </summary>
		public virtual RaceGameData RaceData
		{
			get
			{
				RaceGameData result;
				if (OverrideStartingRace == Race.None)
				{
					result = CharacterStatsData.Race;
				}
				else
				{
					if (m_overrideRaceData == null)
					{
						m_overrideRaceData = CustomGameDataLookup.GetRace(OverrideStartingRace);
					}
					result = m_overrideRaceData;
				}
				return result;
			}
		}

		/// <summary>
		/// Follows the same pattern as RaceData: the data asset's subrace, or an override lookup
		/// done once and kept in m_overrideSubraceData.
		/// </summary>
		public virtual SubraceGameData SubraceData
		{
			get
			{
				SubraceGameData result;
				if (OverrideStartingSubrace == Subrace.None)
				{
					result = CharacterStatsData.Subrace;
				}
				else
				{
					if (m_overrideSubraceData == null)
					{
						m_overrideSubraceData = CustomGameDataLookup.GetSubrace(OverrideStartingSubrace);
					}
					result = m_overrideSubraceData;
				}
				return result;
			}
		}

		public virtual CultureGameData Culture
		{
			get { return CharacterStatsData.Culture; }
		}

		public virtual BackgroundGameData Background
		{
			get { return CharacterStatsData.Background; }
		}

		/// <summary>
		/// Checks in priority order: direct speaker data override, then the speaker reference
		/// override, then the speaker from the data asset.
		/// </summary>
		public virtual SpeakerGameData Speaker
		{
			get
			{
				SpeakerGameData result;
				if (!DataObject.IsNullOrEmpty(OverrideStartingSpeakerData))
				{
					result = OverrideStartingSpeakerData;
				}
				else if (!DataReference.IsNullOrEmpty(OverrideStartingSpeaker))
				{
					result = OverrideStartingSpeaker.Data;
				}
				else
				{
					result = CharacterStatsData.Speaker;
				}
				return result;
			}
		}

		public virtual int BaseDexterity
		{
			get { return CharacterStatsData.BaseDexterity; }
		}

		public virtual int BaseMight
		{
			get { return CharacterStatsData.BaseMight; }
		}

		public virtual int BaseResolve
		{
			get { return CharacterStatsData.BaseResolve; }
		}

		public virtual int BaseIntellect
		{
			get { return CharacterStatsData.BaseIntellect; }
		}

		public virtual int BasePerception
		{
			get { return CharacterStatsData.BasePerception; }
		}

		public virtual int BaseConstitution
		{
			get { return CharacterStatsData.BaseConstitution; }
		}

		public virtual PersonalityGameData PersonalityData
		{
			get { return CharacterStatsData.Personality; }
		}

		public virtual AnimationAudioEventListGameData AnimationAudioData
		{
			get { return CharacterStatsData.AnimationAudioEventList; }
		}

		/// <summary>
		/// Only a positive OverrideStartingLevel counts as an override. Zero or a negative value
		/// falls back to the level stored in the data.
		/// </summary>
		public int BaseLevel
		{
			get
			{
				int result;
				if (OverrideStartingLevel > 0)
				{
					result = OverrideStartingLevel;
				}
				else
				{
					result = CharacterStatsData.Data.GetCharacterLevel();
				}
				return result;
			}
		}

		/// <summary>
		/// Gives how far the current level is above the starting level. For example, Level 8 with
		/// BaseLevel 5 gives 3. This value drives the level-scaling armor and penetration bonuses.
		/// </summary>
		public int LevelAdjustment
		{
			get { return Level - BaseLevel; }
		}

		/// <summary>
		/// Only a priest subclass carries a deity. The `as` cast yields null when there is no
		/// priest subclass or it has another type, and DeityGameData.Empty is returned instead of
		/// null.
		/// </summary>
		public DeityGameData Deity
		{
			get
			{
				var priestSubClass = IHasCharacterClassesUtility.GetSubClass(this, GlobalReferencesGameData.Instance.PriestClass) as PriestSubClassGameData;
				DeityGameData result;
				if (priestSubClass != null)
				{
					result = priestSubClass.Deity;
				}
				else
				{
					result = DeityGameData.Empty;
				}
				return result;
			}
		}

		/// <summary>
		/// Follows the same rule as Deity, but for the paladin subclass and its order, falling back
		/// to PaladinOrderGameData.Empty.
		/// </summary>
		public PaladinOrderGameData PaladinOrder
		{
			get
			{
				var paladinSubClass = IHasCharacterClassesUtility.GetSubClass(this, GlobalReferencesGameData.Instance.PaladinClass) as PaladinSubClassGameData;
				PaladinOrderGameData result;
				if (paladinSubClass != null)
				{
					result = paladinSubClass.PaladinOrder;
				}
				else
				{
					result = PaladinOrderGameData.Empty;
				}
				return result;
			}
		}

		/// <summary>
		/// Neuter works as the "no override" value, so an override can never force Neuter. An empty
		/// data asset defaults to Male, and otherwise the data asset's gender is used.
		/// </summary>
		public virtual Gender Gender
		{
			get
			{
				Gender result;
				if (OverrideStartingGender != Gender.Neuter)
				{
					result = OverrideStartingGender;
				}
				else if (CharacterStatsData.IsEmpty())
				{
					result = Gender.Male;
				}
				else
				{
					result = CharacterStatsData.Gender;
				}
				return result;
			}
		}

		public virtual CharacterProgressionTableGameData ProgressionTable
		{
			get { return CharacterStatsData.CharacterProgressionTable; }
		}

		public AttackBase PrimaryUnarmedAttack
		{
			get { return m_primaryUnarmedAttack; }
		}

		public AttackBase SecondaryUnarmedAttack
		{
			get { return m_secondaryUnarmedAttack; }
		}

		/// <summary>
		/// Uses the equipment's attack when an equipment component is present, otherwise the
		/// unarmed attack.
		/// </summary>
		public AttackBase PrimaryAttack
		{
			get { return (!(m_equipment != null)) ? PrimaryUnarmedAttack : m_equipment.PrimaryAttack; }
		}

		public AttackBase SecondaryAttack
		{
			get { return (!(m_equipment != null)) ? SecondaryUnarmedAttack : m_equipment.SecondaryAttack; }
		}

		public int DefenseBonusFromLevel
		{
			get { return CharacterStatsUtility.GetDefenseBonusFromLevel(Level); }
		}

		public int AccuracyBonusFromLevel
		{
			get { return CharacterStatsUtility.GetAccuracyBonusFromLevel(Level); }
		}

		public int Experience
		{
			get { return m_experience; }
			// Caps the assigned value at the maximum obtainable experience, then runs the level-up
			// check on every assignment, even when the value is unchanged.
			set
			{
				m_experience = Mathf.Min(value, GetMaxExperienceObtainable());
				CheckNotifyLevelUp();
			}
		}

		/// <summary>
		/// Fetches or adds the AbilityList component on the first access and reuses the reference
		/// afterwards.
		/// </summary>
		public AbilityList AbilityList
		{
			get
			{
				if (m_abilityList == null)
				{
					m_abilityList = ResourceManager.GetOrAddComponent<AbilityList>(gameObject);
				}
				return m_abilityList;
			}
		}

		public bool IsPartyMember
		{
			get { return m_isPartyMember; }
			// Clears the cached health values so the next GetMaxHealth call recomputes them.
			set
			{
				m_isPartyMember = value;
				ResetCachedStats();
			}
		}

		/// <summary>
		/// True when a master is found for this object and that master is an active party member.
		/// </summary>
		public bool IsPartySummon
		{
			get
			{
				var master = GameUtilities.FindMaster(gameObject, false);
				return master != null && PartyManager.Instance.IsActivePartyMember(master);
			}
		}

		/// <summary>
		/// The lock is a counter, so the equipment stays locked while any lock is held.
		/// </summary>
		public bool IsEquipmentLocked
		{
			get { return m_EquipmentLock > 0u; }
		}

		/// <summary>
		/// Applies only to enemies: the character must not be a party member or a party summon, and
		/// a GameState must exist. The difficulty enum is cast to int to index
		/// EnemyDifficultyAdjustments, so that array needs an entry for every difficulty value. The
		/// following difficulty properties use the same rule, returning 0 or a multiplier of 1
		/// otherwise.
		/// </summary>
		public int DifficultyAccuracyBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.AccuracyBonus;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		public int DifficultyDefenseBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.DefenseBonus;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		public int DifficultyArmorBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.ArmorBonus;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		public int DifficultyPenetrationBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.PenetrationBonus;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Outside the enemy case this multiplier is 1, so it leaves values unchanged.
		/// </summary>
		public float DifficultyLevelMult
		{
			get
			{
				float result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.LevelMultiplier;
				}
				else
				{
					result = 1f;
				}
				return result;
			}
		}

		public float DifficultyRecoveryTimeMult
		{
			get
			{
				float result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.RecoveryTimeMultiplier;
				}
				else
				{
					result = 1f;
				}
				return result;
			}
		}

		public int DifficultyDisengagementAccuracyBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && GameState.Instance && !IsPartySummon)
				{
					result =
						GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty]
							.DisengagementAccuracyBonus;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Only active in story-time difficulty, and scales damage by the target's current health
		/// ratio. Below 0.33 it gives 0.5, from 0.33 up to 0.5 it gives 0.66, and 0.5 or higher
		/// gives 0.75. For example, a ratio of 0.4 gives 0.66. A null or destroyed target gives 1.
		/// </summary>
		public static float GetEnemyDamageMultiplierForDifficulty(Health target)
		{
			float result;
			if (GameState.Instance && GameState.Instance.IsDifficultyStoryTime)
			{
				if (!target)
				{
					result = 1f;
				}
				else
				{
					var currentHealthRatio = target.CurrentHealthRatio;
					if (currentHealthRatio < 0.33f)
					{
						result = 0.5f;
					}
					else
					{
						result = currentHealthRatio >= 0.5f ? 0.75f : 0.66f;
					}
				}
			}
			else
			{
				result = 1f;
			}
			return result;
		}

		/// <summary>
		/// In story time, non-party characters get a chance to turn hits into crits based on their
		/// own health ratio. Below 0.33 the chance is 0.5, below 0.5 it is 0.33, and otherwise it
		/// is 0.
		/// </summary>
		public float DifficultyHitToCritBonusChance
		{
			get
			{
				float result;
				if (GameState.Instance && GameState.Instance.IsDifficultyStoryTime && !IsPartyMember && !IsPartySummon)
				{
					if (m_health.CurrentHealthRatio < 0.33f)
					{
						result = 0.5f;
					}
					else if (m_health.CurrentHealthRatio < 0.5f)
					{
						result = 0.33f;
					}
					else
					{
						result = 0f;
					}
				}
				else
				{
					result = 0f;
				}
				return result;
			}
		}

		/// <summary>
		/// Uses integer division, so bonuses come in whole steps. For example, adjustment 7,
		/// increment 3 and modifier 2 give (7/3)*2 = 4. A negative adjustment truncates toward
		/// zero: -4/3 is -1, giving -2. An increment of 0 or less yields 0 and avoids dividing by
		/// zero. Unlike the difficulty bonuses, every summon is excluded, not only party summons.
		/// </summary>
		public int LevelScalingArmorBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && !GameUtilities.IsSummon(gameObject))
				{
					var instance = GlobalGameSettingsGameData.Instance;
					if (instance.LevelScalingArmorLevelIncrement > 0)
					{
						result = (LevelAdjustment/instance.LevelScalingArmorLevelIncrement)*
						         instance.LevelScalingArmorModifier;
					}
					else
					{
						result = 0;
					}
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Works the same way as LevelScalingArmorBonus, using the penetration increment and
		/// modifier.
		/// </summary>
		public int LevelScalingPenetrationBonus
		{
			get
			{
				int result;
				if (!IsPartyMember && !GameUtilities.IsSummon(gameObject))
				{
					var instance = GlobalGameSettingsGameData.Instance;
					if (instance.LevelScalingPenetrationLevelIncrement > 0)
					{
						result = (LevelAdjustment/instance.LevelScalingPenetrationLevelIncrement)*
						         instance.LevelScalingPenetrationModifier;
					}
					else
					{
						result = 0;
					}
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		public bool IsImmuneToEngagement
		{
			// True from either the data flag or any active NonEngageable status effect.
			get { return CharacterStatsData.ImmuneToEngagement || StatusEffectManager.HasStatusEffectByType(StatusEffectType.NonEngageable); }
		}

		public bool IsImmuneToAttacks
		{
			get { return CharacterStatsData.ImmuneToAttacks; }
		}

		public float StatHealthMultiplier
		{
			get { return CharacterStatsUtility.GetStatHealthMultiplier(Constitution); }
		}

		public void ResetCachedStats()
		{
			// Only the two health caches are cleared here.
			ResetCachedHealth();
		}

		public void ResetCachedHealth()
		{
			// A value of -1 marks the cache as empty, and the getters check for a negative value.
			m_cachedMaxHealth = -1f;
			m_cachedMaxHealthNoInjuries = -1f;
		}

		/// <summary>
		/// Before initialization the value is computed on every call and not stored. After
		/// initialization it is computed once and reused until ResetCachedHealth runs.
		/// </summary>
		public float GetMaxHealth()
		{
			float result = 1f;
			if (m_initialized)
			{
				if (m_cachedMaxHealth < 0.0)
				{
					m_cachedMaxHealth = CalculateMaxHealth();
				}
				result = m_cachedMaxHealth;
			}
			else
			{
				result = CalculateMaxHealth();
			}
			return result;
		}

		/// <summary>
		/// Follows the same caching rule as GetMaxHealth, using the separate cache for the
		/// injury-free value.
		/// </summary>
		public float GetMaxHealthWithoutInjuries()
		{
			float result = 1f;
			if (m_initialized)
			{
				if (m_cachedMaxHealthNoInjuries < 0.0)
				{
					m_cachedMaxHealthNoInjuries = CalculateMaxHealthNoInjuries();
				}
				result = m_cachedMaxHealthNoInjuries;
			}
			else
			{
				result = CalculateMaxHealthNoInjuries();
			}
			return result;
		}

		/// <summary>
		/// Caches an int instead of a bool so that a negative value can mean "not computed". Any
		/// positive value reads as true.
		/// </summary>
		public bool GetDisableModalAbilities()
		{
			int disableModalAbilities = 0;
			if (m_initialized)
			{
				if (m_cachedDisableModalAbilities < 0)
				{
					m_cachedDisableModalAbilities = CalculateDisableModalAbilities();
				}
				disableModalAbilities = m_cachedDisableModalAbilities;
			}
			else
			{
				disableModalAbilities = CalculateDisableModalAbilities();
			}
			return disableModalAbilities > 0;
		}

		/// <summary>
		/// Follows the same int-cache pattern. It is true while a stun, knockdown or paralysis
		/// effect was present when the value was computed.
		/// </summary>
		public bool GetPauseRecoveryTimer()
		{
			int pauseRecovery = 0;
			if (m_initialized)
			{
				if (m_cachedPauseRecovery < 0)
				{
					m_cachedPauseRecovery = CalculatePauseRecovery();
				}
				pauseRecovery = m_cachedPauseRecovery;
			}
			else
			{
				pauseRecovery = CalculatePauseRecovery();
			}
			return pauseRecovery > 0;
		}

		/// <summary>
		/// Follows the same int-cache pattern, based on a HidesHealth status effect.
		/// </summary>
		public bool GetHideHealth()
		{
			int hideHealth = 0;
			if (m_initialized)
			{
				if (m_cachedHideHealth < 0)
				{
					m_cachedHideHealth = CalculateHideHealth();
				}
				hideHealth = m_cachedHideHealth;
			}
			else
			{
				hideHealth = CalculateHideHealth();
			}
			return hideHealth > 0;
		}

		public float CalculateMaxHealth()
		{
			return CalculateMaxHealth(Constitution);
		}

		public float CalculateMaxHealth(StatBreakdown breakdown)
		{
			return CalculateMaxHealth(Constitution, breakdown);
		}

		public float CalculateMaxHealth(int constitution)
		{
			return CalculateMaxHealth(constitution, null);
		}

		/// <summary>
		/// Builds the value in this order. Base health is multiplied by the Constitution
		/// multiplier, then by the MaxHealthMultiplier effects. The injury multiplier is then
		/// applied in the MultiplyPostAdd stage. Flat MaxHealth effects are added, and the result
		/// is clamped to at least 1. The breakdown may be null; the StatBreakdown helpers still
		/// return the value they record.
		/// </summary>
		public float CalculateMaxHealth(int constitution, StatBreakdown breakdown)
		{
			AdjustedValue health = GetBaseMaxHealth(breakdown);
			health.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown,
				CharacterStatsUtility.GetStatHealthMultiplier(constitution),
				CustomGameDataLookup.GetAttributeGameDataObject(AttributeType.Constitution)));
			health.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealthMultiplier, breakdown));
			health.Multiply(
				StatBreakdown.AddMultiplicativePostAddBonus(breakdown, InjuryHealthMultiplier, StringTableType.Gui, 3874),
				StatBreakdown.MultiplyStage.MultiplyPostAdd);
			health.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealth, breakdown));
			health = Mathf.Max(1f, health);
			return health;
		}

		private float CalculateMaxHealthNoInjuries()
		{
			return CalculateMaxHealthNoInjuries(null);
		}

		/// <summary>
		/// Uses the same pipeline without the injury step, taking the current Constitution through
		/// StatHealthMultiplier. The result is the maximum health the character would have with no
		/// injuries.
		/// </summary>
		private float CalculateMaxHealthNoInjuries(StatBreakdown breakdown)
		{
			AdjustedValue health = GetBaseMaxHealth(breakdown);
			health.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatHealthMultiplier,
				CustomGameDataLookup.GetAttributeGameDataObject(AttributeType.Constitution)));
			health.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealthMultiplier, breakdown));
			health.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealth, breakdown));
			health = Mathf.Max(1f, health);
			return health;
		}

		/// <summary>
		/// Adds the EngagementLimit effect total, truncated to int, to the starting engageable
		/// count.
		/// </summary>
		private int CalculateEngageableCount()
		{
			return CharacterStatsData.StartingMaxEngageableEnemyCount +
			       (int)
				       StatusEffectManager.CalculateValueForStat(StatusEffectType.EngagementLimit, (StatBreakdown)null);
		}

		/// <summary>
		/// Returns 1 if any of the three incapacitating effect types is active, otherwise 0.
		/// </summary>
		private int CalculatePauseRecovery()
		{
			if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.Stunned) ||
			    StatusEffectManager.HasStatusEffectByType(StatusEffectType.KnockedDown) ||
			    StatusEffectManager.HasStatusEffectByType(StatusEffectType.Paralyzed))
			{
				return 1;
			}
			return 0;
		}

		private int CalculateDisableModalAbilities()
		{
			if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableModalAbilities))
			{
				return 1;
			}
			return 0;
		}

		private int CalculateHideHealth()
		{
			if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.HidesHealth))
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Converts each InjuryMaxHealthMultiplier effect's multiplier to a value and sums those
		/// values, then converts the sum back into one multiplier. This makes injuries combine
		/// additively instead of compounding. With no injuries the sum stays 0 before conversion.
		/// </summary>
		public float InjuryHealthMultiplier
		{
			get
			{
				float injuryValue = 0f;
				ReadOnlyCollection<StatusEffectInstance> statusEffects = StatusEffectManager.StatusEffects;
				int count = statusEffects.Count;
				for (var i = 0; i < count; i++)
				{
					StatusEffectInstance statusEffectInstance = statusEffects[i];
					if (statusEffectInstance.GameData.StatusEffectType == StatusEffectType.InjuryMaxHealthMultiplier)
					{
						injuryValue += Onyx.Math.MultiplierToValue((float)statusEffectInstance.CalculateValue((StatBreakdown)null));
					}
				}
				return Onyx.Math.ValueToMultiplier(injuryValue);
			}
		}

		/// <summary>
		/// Returns 1 when the data reference is null or empty, so callers never get zero base
		/// health.
		/// </summary>
		public float BaseMaxHealth
		{
			get
			{
				float result;
				if (DataReference.IsNullOrEmpty(CharacterStatsData))
				{
					result = 1f;
				}
				else
				{
					result = GetBaseMaxHealth(null);
				}
				return result;
			}
		}

		/// <summary>
		/// Summons get 0 and IgnoreResourceLimits gives infinity. Otherwise the level-based
		/// allowance is added to the AdjustMaxEmpowerPoints effect total.
		/// </summary>
		public OnyxInt MaxEmpowerPoints
		{
			get
			{
				OnyxInt result;
				if (GameUtilities.IsSummon(gameObject))
				{
					result = 0;
				}
				else if (GameState.Instance.IgnoreResourceLimits)
				{
					result = OnyxInt.PositiveInfinity;
				}
				else
				{
					result = MaxSuperChargesAllowed +
					         (int)
						         StatusEffectManager.CalculateValueForStat(StatusEffectType.AdjustMaxEmpowerPoints,
							         (StatBreakdown)null);
				}
				return result;
			}
		}

		/// <summary>
		/// Stores points used, not points left. The getter returns max minus used, floored at 0.
		/// The setter converts a remaining count back into a used count: with max 4, setting 1
		/// stores used 3, and setting 6 stores used 0 because of the floor.
		/// </summary>
		public OnyxInt EmpowerPoints
		{
			get { return OnyxInt.Max(0, MaxEmpowerPoints - EmpowerPointsUsed); }
			set { EmpowerPointsUsed = OnyxInt.Max(0, MaxEmpowerPoints - value); }
		}

		public OnyxInt MaxEmpowerPointsPerEncounter
		{
			get { return 1; }
		}

		/// <summary>
		/// The per-encounter cap of 1 minus the uses this encounter, clamped between 0 and the
		/// remaining EmpowerPoints. For example, with 0 uses and 3 points left it gives 1, and
		/// after one use it gives 0.
		/// </summary>
		public OnyxInt EmpowerPointsForEncounter
		{
			get { return OnyxInt.Clamp(MaxEmpowerPointsPerEncounter - m_empowerUsedPerEncounterCount, 0, EmpowerPoints); }
		}

		public bool CanEmpower
		{
			// Needs at least one point left and no use yet this encounter, unless resource limits
			// are ignored.
			get { return EmpowerPoints > 0 && (m_empowerUsedPerEncounterCount == 0 || GameState.Instance.IgnoreResourceLimits); }
		}

		public float PerceptionDistance
		{
			get { return NonStealthPerceptionDistance; }
		}

		/// <summary>
		/// While the mover is moving, the hearing radius is scaled by the movement ratio; for
		/// example, radius 4 with a ratio of 1.5 gives 6. The result is never below the mover's
		/// radius, or below 1 when there is no mover.
		/// </summary>
		public float StealthedCharacerHearingDistance
		{
			get
			{
				var minimumDistance = 1f;
				var hearingRadius = CharacterStatsData.StealthDetection.HearingRadius;
				if (m_mover != null)
				{
					minimumDistance = m_mover.Radius;
					if (m_mover.IsMoving)
					{
						hearingRadius *= SkillManager.StealthSettings.HearingMovementRatio;
					}
				}
				return Mathf.Max(hearingRadius, minimumDistance);
			}
		}

		public float StealthedCharacterVisionDistance
		{
			get { return CharacterStatsData.StealthDetection.VisionDistance; }
		}

		public float StealthedCharacterVisionAngle
		{
			get { return CharacterStatsData.StealthDetection.VisionAngle; }
		}

		/// <summary>
		/// Adds the global maximum perception distance to the maximum stealth radius.
		/// PerceptionDistance returns this same value.
		/// </summary>
		public float NonStealthPerceptionDistance
		{
			get
			{
				var instance = GlobalGameSettingsGameData.Instance;
				return instance.MaxPerceptionDistance + instance.MaxStealthRadius;
			}
		}

		public float StealthValue
		{
			// Multiplies the stealth skill by 5; for example, skill 3 gives 15.
			get { return (float)CalculateSkill(SkillManager.StealthSkill, (StatBreakdown)null)*5f; }
		}

		/// <summary>
		/// Starts from the combat or the normal recharge rate, adds flat HealthRechargeRate
		/// effects, then applies the multiplier effects.
		/// </summary>
		public float HealthRegenerationRate
		{
			get
			{
				AdjustedValue healingRate;
				if (GameState.InCombat)
				{
					healingRate = GlobalGameSettingsGameData.Instance.CombatHealthRechargeRate;
				}
				else
				{
					healingRate = GlobalGameSettingsGameData.Instance.NormalHealthRechargeRate;
				}
				healingRate.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.HealthRechargeRate, (StatBreakdown)null));
				healingRate.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.HealthRechargeRateMultiplier, (StatBreakdown)null));
				return healingRate;
			}
		}

		/// <summary>
		/// Each attribute property runs CalculateAttribute on every read, without a cache in this
		/// class.
		/// </summary>
		public int Resolve
		{
			get { return CalculateAttribute(AttributeType.Resolve, null); }
		}

		public int Might
		{
			get { return CalculateAttribute(AttributeType.Might, null); }
		}

		public int Dexterity
		{
			get { return CalculateAttribute(AttributeType.Dexterity, null); }
		}

		public int Intellect
		{
			get { return CalculateAttribute(AttributeType.Intellect, null); }
		}

		public int Constitution
		{
			get { return CalculateAttribute(AttributeType.Constitution, null); }
		}

		public int Perception
		{
			get { return CalculateAttribute(AttributeType.Perception, null); }
		}

		public float StatDamageHealMultiplier
		{
			get { return CharacterStatsUtility.GetStatDamageHealMultiplier(Might); }
		}

		public float StatAttackSpeedMultiplier
		{
			get { return CharacterStatsUtility.GetStatAttackSpeedMultiplier(Dexterity); }
		}

		public float StatEffectDurationMultiplier
		{
			get { return CharacterStatsUtility.GetStatEffectDurationMultiplier(Intellect); }
		}

		public float StatIncomingHostileEffectDurationMultiplier
		{
			get { return CharacterStatsUtility.GetStatIncomingHostileEffectDurationMultiplier(Resolve); }
		}

		public float StatSurvivalDurationMultiplier
		{
			// Uses the Survival skill rather than an attribute to pick the duration multiplier.
			get { return CharacterStatsUtility.GetStatSurvivalDurationMultiplier(CalculateSkill(SkillManager.SurvivalSkill, null)); }
		}

		public float StatEffectAreaMultiplier
		{
			get { return CharacterStatsUtility.GetStatEffectAreaMultiplier(Intellect); }
		}

		public int StatTrapAccuracyBonus
		{
			// Multiplies the Mechanics skill by 3; for example, skill 4 gives a trap accuracy
			// bonus of 12.
			get { return CalculateSkill(SkillManager.MechanicsSkill, null)*3; }
		}

		public int StatBonusAccuracy
		{
			get { return CharacterStatsUtility.GetStatBonusAccuracy(Perception); }
		}

		public int InventoryMaxSize
		{
			get { return GlobalGameSettingsGameData.Instance.PersonalInventorySize; }
		}

		public int MaxWeaponSets
		{
			get { return GlobalGameSettingsGameData.Instance.BaseWeaponSets + (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.BonusWeaponSets, (StatBreakdown)null); }
		}

		public int MaxQuickSlots
		{
			get { return GlobalGameSettingsGameData.Instance.BaseQuickbarSize + (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.BonusQuickSlots, (StatBreakdown)null); }
		}

		public bool IsFlanked
		{
			get { return StatusEffectManager.HasStatusEffect(GlobalReferencesGameData.Instance.FlankedAffliction); }
		}

		public int EnemiesNeededToFlank
		{
			// Starts from the global default enemy count and applies EnemiesNeededToFlankAdj
			// effects, truncating the result to int.
			get { return (int)StatusEffectManager.CalculateValueForStat(GlobalGameSettingsGameData.Instance.DefaultEnemiesToFlank, StatusEffectType.EnemiesNeededToFlankAdj, (StatBreakdown)null); }
		}

		public float GetChantRadius(StatBreakdown breakdown = null)
		{
			// Squares the radius so that AdjustEffectArea and the ChanterPhraseAoEMult effects
			// scale the area, then takes the square root to get a radius back. For example, radius
			// 3 gives area 9, doubling the area gives 18, and the new radius is about 4.24.
			float chantRadius = StatBreakdown.SetBaseValue(breakdown, AbilitySettingsGameData.Instance.ChantRadius);
			AdjustedValue adjustedValue = chantRadius * chantRadius;
			adjustedValue = AdjustEffectArea(adjustedValue, null, null, breakdown);
			adjustedValue *= StatusEffectManager.CalculateValueForStat(StatusEffectType.ChanterPhraseAoEMult, breakdown);
			return Mathf.Sqrt(adjustedValue);
		}

		public float TotalRecoveryTime
		{
			get { return m_totalRecoveryTime; }
		}

		public float IdleTimer
		{
			get { return m_idleTimer; }
			set { m_idleTimer = value; }
		}

		public bool HasChangeFormEffect
		{
			get { return m_hasChangeFormEffect; }
			set
			{
				m_hasChangeFormEffect = value;
			}
		}

		/// <summary>
		/// Like the difficulty properties, the story time crit threshold applies only to
		/// characters outside the party and its summons.
		/// </summary>
		public int MinimumRollToCrit
		{
			// The story-time threshold replaces the normal global minimum; otherwise the global
			// value is used.
			get
			{
				int result;
				if (GameState.Instance && GameState.Instance.IsDifficultyStoryTime && !IsPartyMember && !IsPartySummon)
				{
					result = GlobalGameSettingsGameData.Instance.StoryTimeMinimumRollToCrit;
				}
				else
				{
					result = GlobalGameSettingsGameData.Instance.MinimumRollToCrit;
				}
				return result;
			}
		}

		public int MinimumRollToHit
		{
			get { return GlobalGameSettingsGameData.Instance.MinimumRollToHit; }
		}

		public int MinimumRollToGraze
		{
			get { return GlobalGameSettingsGameData.Instance.MinimumRollToGraze; }
		}

		public static float CritMultiplier
		{
			get { return GlobalGameSettingsGameData.Instance.CritDamageMult; }
		}

		public static float GrazeMultiplier
		{
			get { return GlobalGameSettingsGameData.Instance.GrazeDamageMult; }
		}

		public bool CanCastSpells
		{
			get
			{
				// Spellcasting needs both no DisableSpellcasting effect and a grimoire cooldown
				// that has run out.
				return !StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableSpellcasting) &&
				       CurrentGrimoireCooldown <= 0f;
			}
		}

		public bool CanDetect
		{
			// Only party members that are not summons can detect.
			get { return IsPartyMember && !GameUtilities.IsSummon(gameObject); }
		}

		public bool IsInvisible(bool checkLingerDuration = false)
		{
			// True while the invisibility state counter is positive or an effect carries the
			// invisible keyword. When checkLingerDuration is set, a remaining linger time also
			// counts.
			return m_invisState > 0 ||
			       StatusEffectManager.HasStatusEffectWithKeyword(GlobalReferencesGameData.Instance.InvisibleKeyword) ||
			       checkLingerDuration && m_invisibleLingerDuration > 0f;
		}

		public bool ImmuneToParticleEffects { get; set; }

		public int MaxSuperChargesAllowed
		{
			// Reads the allowance from the progression table for the current level;
			// MaxEmpowerPoints builds on this value.
			get { return CharacterProgressionGameData.Instance.GetNumSuperChargesAllowed(Level); }
		}

		public string CharacterClassTitle
		{
			get { return StringTableManager.GetText(StringTableType.Gui, m_classTitleStringID, Gender); }
		}

		/// <summary>
		/// The read-only wrapper is created once over m_talents. It wraps the live list, so later
		/// changes to m_talents show through it.
		/// </summary>
		public IList<GenericTalentGameData> Talents
		{
			get
			{
				if (m_talentsReadonly == null)
				{
					m_talentsReadonly = new ReadOnlyCollection<GenericTalentGameData>(m_talents);
				}
				return m_talentsReadonly;
			}
		}

		public float FogRevealRadiusBonus
		{
			get
			{
				// A negative value means the bonus has not been computed yet. After the first
				// computation the stored value is returned.
				if (m_fogRevealRadiusBonus < 0f)
				{
					m_fogRevealRadiusBonus = CalculateFogRevealRadiusBonus();
				}
				return m_fogRevealRadiusBonus;
			}
		}

		protected override void InitializeDefaultValues()
		{
			base.InitializeDefaultValues();
			// Creates one level-data entry for every class, and adds an entry keyed by
			// CharacterClassGameData.Empty so lookups with the empty class also find data.
			foreach (CharacterClassGameData characterClassGameData in CustomGameDataLookup.GetAllClasses())
			{
				var characterClassLevelData = new CharacterClassLevelData(characterClassGameData);
				m_allClassLevelData[characterClassGameData] = characterClassLevelData;
			}
			m_allClassLevelData[CharacterClassGameData.Empty] = new CharacterClassLevelData(CharacterClassGameData.Empty);
		}

		protected override void Preactivate()
		{
			base.Preactivate();
			// Makes sure an AnimationAudioPlayer exists before the starting progression is
			// applied.
			ResourceManager.GetOrAddComponent<AnimationAudioPlayer>(gameObject);
			HandleStartingProgression();
		}

		protected override void OnyxValidate()
		{
			base.OnyxValidate();
			// Forwards validation to the NPCAppearance component when one is attached.
			var component = GetComponent<NPCAppearance>();
			if (component)
			{
				component.OnValidate();
			}
		}

		/// <summary>
		/// These fields back the two events below.
		/// </summary>
		private EventHandler m_wound;
		private AbilityEventHandler m_deactivateAbility;

		/// <summary>
		/// The explicit accessors are marked Synchronized, so each add or remove locks on this
		/// instance while Delegate.Combine or Delegate.Remove rebuilds the handler chain.
		/// </summary>
		public event EventHandler OnWoundAdded
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_wound = (EventHandler)Delegate.Combine(m_wound, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_wound = (EventHandler)Delegate.Remove(m_wound, value); }
		}

		public event AbilityEventHandler OnDeactivateAbility
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_deactivateAbility = (AbilityEventHandler)Delegate.Combine(m_deactivateAbility, value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_deactivateAbility = (AbilityEventHandler)Delegate.Remove(m_deactivateAbility, value); }
		}
	}
}
