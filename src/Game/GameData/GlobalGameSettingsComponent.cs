/*
 * Holds the game-wide tuning values, each with a default that applies when the record leaves it
 * unset. The shared Empty component returns those defaults. GlobalGameSettingsGameData forwards
 * every property here.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GlobalGameSettingsComponent : GameDataComponent
	{
		public static GlobalGameSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlobalGameSettingsComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// One neutral adjustment per GameDifficulty value, built fresh for each component
		/// instance.
		/// </summary>
		public EnemyDifficultyAdjustment[] EnemyDifficultyAdjustments { get; private set; } = CreateNeutralDifficultyAdjustments();
		/// <summary>
		/// The defaults keep the graze threshold below hit and hit below crit;
		/// StoryTimeMinimumRollToCrit sits below MinimumRollToCrit.
		/// </summary>
		public int MinimumRollToGraze { get; private set; } = 16;
		public int MinimumRollToHit { get; private set; } = 51;
		public int MinimumRollToCrit { get; private set; } = 101;
		public int StoryTimeMinimumRollToCrit { get; private set; } = 91;
		/// <summary>
		/// Crit scales damage and effect duration up and graze scales them down, each by its own
		/// multiplier.
		/// </summary>
		public float CritDamageMult { get; private set; } = 1.25f;
		public float GrazeDamageMult { get; private set; } = 0.5f;
		public float CritEffectDurationMult { get; private set; } = 1.5f;
		public float GrazeEffectDurationMult { get; private set; } = 0.5f;
		public float NormalHealthRechargeRate { get; private set; } = 1f;
		/// <summary>
		/// Has no initializer, so it defaults to 0, unlike NormalHealthRechargeRate at 1.
		/// </summary>
		public float CombatHealthRechargeRate { get; private set; }
		public float HealthRechargeDelay { get; private set; } = 3f;
		public int MaximumInjuriesBeforeDeath { get; private set; } = 4;
		public int BasePlayerLevelCap { get; private set; } = 20;
		public int MaxSpellLevel { get; private set; } = 9;
		/// <summary>
		/// Reads 0 unless the record sets it; the four level scaling values below do the same.
		/// </summary>
		public int MaxAttributeScore { get; private set; }
		public int PersonalInventorySize { get; private set; } = 16;
		public int BaseWeaponSets { get; private set; } = 2;
		public int BaseQuickbarSize { get; private set; } = 4;
		public int DefaultEnemiesToFlank { get; private set; } = 2;
		public int DisengagementAccuracyBonus { get; private set; } = 20;
		public float DisengagementDamageBonus { get; private set; } = 1.5f;
		public int SingleWeaponAccuracyBonus { get; private set; } = 12;
		public float DualWeaponFullAttackDamageMultiplier { get; private set; } = 0.7f;
		public float DualWeaponRecoveryMultiplier { get; private set; } = 0.5f;
		public float MovingRecoverySpeedMultiplier { get; private set; } = 0.5f;
		public float GlobalRecoveryMultiplier { get; private set; } = 1f;
		public float InterruptRecoveryTime { get; private set; } = 1f;
		public float ModalRecoveryTime { get; private set; } = 2f;
		public float SwitchWeaponRecoveryTime { get; private set; } = 1f;
		public float RemainingRecoveryDodgeTimer { get; private set; } = 0.5f;
		public float GrimoireCooldownTime { get; private set; } = 10f;
		public float PostCombatRefreshTime { get; private set; } = 5f;
		public ConsumableUsageType SpellUsageType { get; private set; } = ConsumableUsageType.PerEncounter;
		public ConsumableUsageType PowerPoolUsageType { get; private set; } = ConsumableUsageType.PerEncounter;
		public string EmpowerSelfVfx { get; private set; } = string.Empty;
		public float StatusEffectDefaultPenetration { get; private set; } = 7f;
		public float StealthLingerDuration { get; private set; } = 3f;
		public float MaxDetectionRange { get; private set; } = 20f;
		public float EnemySightRange { get; private set; } = 10f;
		public float MaxPerceptionDistance { get; private set; } = 8f;
		public float MaxStealthRadius { get; private set; } = 6f;
		public float CowerInCombatDuration { get; private set; } = 5f;
		public float CombatMoveSpeedMatchDistance { get; private set; } = 1f;
		/// <summary>
		/// Starts empty; nothing in this class fills it.
		/// </summary>
		public List<float> JumpTravelTimes { get; private set; } = new List<float>();
		public int LevelScalingArmorLevelIncrement { get; private set; }
		public int LevelScalingArmorModifier { get; private set; }
		public int LevelScalingPenetrationLevelIncrement { get; private set; }
		public int LevelScalingPenetrationModifier { get; private set; }
		public float ItemModCostMultiplier { get; private set; } = 1f;
		public float TwoHandedCostMultiplier { get; private set; } = 1.5f;

		/// <summary>
		/// Enum.GetValues sets the array length, so indexing by a difficulty cast to int lines up
		/// only while GameDifficulty values run from 0 upward without gaps.
		/// </summary>
		private static EnemyDifficultyAdjustment[] CreateNeutralDifficultyAdjustments()
		{
			EnemyDifficultyAdjustment[] adjustments = new EnemyDifficultyAdjustment[Enum.GetValues(typeof(GameDifficulty)).Length];
			for (int i = 0; i < adjustments.Length; i++)
			{
				// Every slot gets a newly constructed default adjustment.
				adjustments[i] = new EnemyDifficultyAdjustment();
			}
			return adjustments;
		}

		private static GlobalGameSettingsComponent s_empty = null;
	}
}
