/*
 * Exposes the game-wide settings record through three components found in AssignComponentLinks,
 * each replaced by its Empty singleton when missing. GlobalGameSettingsComponent holds the general
 * values, CombatSettingsComponent the penetration and crit values, and the third is
 * AISettingsComponent. Instance finds the first loaded record through ResourceManager and caches
 * it until ResourceManager.LoadVersion changes, so after a reload the next read picks up the new
 * record. PenetrationRatioMultipliers joins two parallel combat arrays into one threshold table.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The game-wide rules: roll thresholds, damage and duration multipliers, recovery times,
	/// resource limits and the difficulty adjustments.
	/// </summary>
	public class GlobalGameSettingsGameData : GameDataObject
	{
		public const string DataTypeID = "b71d61fa-c619-460d-a51d-61f07746398c";
		public const string BundleName = "global";

		public GlobalGameSettingsGameData() {}

		public static GlobalGameSettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlobalGameSettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// The first loaded GlobalGameSettingsGameData; Empty when none is loaded.
		/// </summary>
		public static GlobalGameSettingsGameData Instance
		{
			get
			{
				// Re-queries when nothing is cached or the load version has moved. Example: a
				// record cached at version 3 is fetched again on the next read after a reload to
				// 4, and 4 is stored.
				if (s_instance == null || s_instanceLoadVersion != ResourceManager.LoadVersion)
				{
					// Can return null when no record is loaded. s_instance then stays null, so the
					// lookup repeats on later reads.
					s_instance = ResourceManager.GetFirstGameDataObject<GlobalGameSettingsGameData>();
					s_instanceLoadVersion = ResourceManager.LoadVersion;
				}
				// Callers always get a non-null object; with no record loaded it is the shared
				// Empty.
				return s_instance ?? Empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs, like the other two components below.
		/// </summary>
		public GlobalGameSettingsComponent GlobalGameSettingsComponent { get; private set; }

		/// <summary>
		/// Returns the component's array itself, so the indexing rule from
		/// GlobalGameSettingsComponent applies here too.
		/// </summary>
		public EnemyDifficultyAdjustment[] EnemyDifficultyAdjustments { get { return GlobalGameSettingsComponent.EnemyDifficultyAdjustments; } }
		public int MinimumRollToGraze { get { return GlobalGameSettingsComponent.MinimumRollToGraze; } }
		public int MinimumRollToHit { get { return GlobalGameSettingsComponent.MinimumRollToHit; } }
		public int MinimumRollToCrit { get { return GlobalGameSettingsComponent.MinimumRollToCrit; } }
		public int StoryTimeMinimumRollToCrit { get { return GlobalGameSettingsComponent.StoryTimeMinimumRollToCrit; } }
		public float CritDamageMult { get { return GlobalGameSettingsComponent.CritDamageMult; } }
		public float GrazeDamageMult { get { return GlobalGameSettingsComponent.GrazeDamageMult; } }
		public float CritEffectDurationMult { get { return GlobalGameSettingsComponent.CritEffectDurationMult; } }
		public float GrazeEffectDurationMult { get { return GlobalGameSettingsComponent.GrazeEffectDurationMult; } }
		public float NormalHealthRechargeRate { get { return GlobalGameSettingsComponent.NormalHealthRechargeRate; } }
		public float CombatHealthRechargeRate { get { return GlobalGameSettingsComponent.CombatHealthRechargeRate; } }
		public float HealthRechargeDelay { get { return GlobalGameSettingsComponent.HealthRechargeDelay; } }
		public int MaximumInjuriesBeforeDeath { get { return GlobalGameSettingsComponent.MaximumInjuriesBeforeDeath; } }
		public int BasePlayerLevelCap { get { return GlobalGameSettingsComponent.BasePlayerLevelCap; } }
		public int MaxSpellLevel { get { return GlobalGameSettingsComponent.MaxSpellLevel; } }
		public int MaxAttributeScore { get { return GlobalGameSettingsComponent.MaxAttributeScore; } }
		public int PersonalInventorySize { get { return GlobalGameSettingsComponent.PersonalInventorySize; } }
		public int BaseWeaponSets { get { return GlobalGameSettingsComponent.BaseWeaponSets; } }
		public int BaseQuickbarSize { get { return GlobalGameSettingsComponent.BaseQuickbarSize; } }
		public int DefaultEnemiesToFlank { get { return GlobalGameSettingsComponent.DefaultEnemiesToFlank; } }
		public int DisengagementAccuracyBonus { get { return GlobalGameSettingsComponent.DisengagementAccuracyBonus; } }
		public float DisengagementDamageBonus { get { return GlobalGameSettingsComponent.DisengagementDamageBonus; } }
		public int SingleWeaponAccuracyBonus { get { return GlobalGameSettingsComponent.SingleWeaponAccuracyBonus; } }
		public float DualWeaponFullAttackDamageMultiplier { get { return GlobalGameSettingsComponent.DualWeaponFullAttackDamageMultiplier; } }
		public float DualWeaponRecoveryMultiplier { get { return GlobalGameSettingsComponent.DualWeaponRecoveryMultiplier; } }
		public float MovingRecoverySpeedMultiplier { get { return GlobalGameSettingsComponent.MovingRecoverySpeedMultiplier; } }
		public float GlobalRecoveryMultiplier { get { return GlobalGameSettingsComponent.GlobalRecoveryMultiplier; } }
		public float InterruptRecoveryTime { get { return GlobalGameSettingsComponent.InterruptRecoveryTime; } }
		public float ModalRecoveryTime { get { return GlobalGameSettingsComponent.ModalRecoveryTime; } }
		public float SwitchWeaponRecoveryTime { get { return GlobalGameSettingsComponent.SwitchWeaponRecoveryTime; } }
		public float RemainingRecoveryDodgeTimer { get { return GlobalGameSettingsComponent.RemainingRecoveryDodgeTimer; } }
		public float GrimoireCooldownTime { get { return GlobalGameSettingsComponent.GrimoireCooldownTime; } }
		public float PostCombatRefreshTime { get { return GlobalGameSettingsComponent.PostCombatRefreshTime; } }
		public ConsumableUsageType SpellUsageType { get { return GlobalGameSettingsComponent.SpellUsageType; } }
		public ConsumableUsageType PowerPoolUsageType { get { return GlobalGameSettingsComponent.PowerPoolUsageType; } }
		public string EmpowerSelfVfx { get { return GlobalGameSettingsComponent.EmpowerSelfVfx; } }
		public float StatusEffectDefaultPenetration { get { return GlobalGameSettingsComponent.StatusEffectDefaultPenetration; } }
		public float StealthLingerDuration { get { return GlobalGameSettingsComponent.StealthLingerDuration; } }
		public float MaxDetectionRange { get { return GlobalGameSettingsComponent.MaxDetectionRange; } }
		public float EnemySightRange { get { return GlobalGameSettingsComponent.EnemySightRange; } }
		public float MaxPerceptionDistance { get { return GlobalGameSettingsComponent.MaxPerceptionDistance; } }
		public float MaxStealthRadius { get { return GlobalGameSettingsComponent.MaxStealthRadius; } }
		public float CowerInCombatDuration { get { return GlobalGameSettingsComponent.CowerInCombatDuration; } }
		public float CombatMoveSpeedMatchDistance { get { return GlobalGameSettingsComponent.CombatMoveSpeedMatchDistance; } }
		public List<float> JumpTravelTimes { get { return GlobalGameSettingsComponent.JumpTravelTimes; } }
		public int LevelScalingArmorLevelIncrement { get { return GlobalGameSettingsComponent.LevelScalingArmorLevelIncrement; } }
		public int LevelScalingArmorModifier { get { return GlobalGameSettingsComponent.LevelScalingArmorModifier; } }
		public int LevelScalingPenetrationLevelIncrement { get { return GlobalGameSettingsComponent.LevelScalingPenetrationLevelIncrement; } }
		public int LevelScalingPenetrationModifier { get { return GlobalGameSettingsComponent.LevelScalingPenetrationModifier; } }
		public float ItemModCostMultiplier { get { return GlobalGameSettingsComponent.ItemModCostMultiplier; } }
		public float TwoHandedCostMultiplier { get { return GlobalGameSettingsComponent.TwoHandedCostMultiplier; } }

		/// <summary>
		/// The combat values: crit penetration, the no-penetration notification and the penetration
		/// table all read from it.
		/// </summary>
		public CombatSettingsComponent CombatSettingsComponent { get; private set; }

		public float CritPenetrationMult { get { return CombatSettingsComponent.CritPenetrationMult; } }
		public float NoPenetrationNotification { get { return CombatSettingsComponent.NoPenetrationNotification; } }
		/// <summary>
		/// The penetration table: each ratio of penetration to armor, as a threshold, with the
		/// damage multiplier it reaches as its value.
		/// </summary>
		public ThresholdValue[] PenetrationRatioMultipliers
		{
			get
			{
				// The two arrays are parallel: entry i of ratios pairs with entry i of
				// multipliers.
				float[] ratios = CombatSettingsComponent.PenetrationRatios;
				float[] multipliers = CombatSettingsComponent.PenetrationRatioMultipliers;
				// A length mismatch drops the surplus. Example: 4 ratios and 3 multipliers give a
				// 3-entry table, and the fourth ratio is ignored.
				var table = new ThresholdValue[Mathf.Min(ratios.Length, multipliers.Length)];
				// A new array is built on every read, so changing it leaves the component's arrays
				// as they were.
				for (int i = 0; i < table.Length; i++)
				{
					table[i] = new ThresholdValue { Threshold = ratios[i], Value = multipliers[i] };
				}
				return table;
			}
		}

		/// <summary>
		/// Linked here but exposed only as the component itself, with no forwarding properties.
		/// </summary>
		public AISettingsComponent AISettingsComponent { get; private set; }


		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// Each of the three lookups falls back to its own Empty, so one missing component
			// leaves the others unaffected.
			GlobalGameSettingsComponent = GetComponent(typeof(GlobalGameSettingsComponent)) as GlobalGameSettingsComponent;
			if (GlobalGameSettingsComponent == null) GlobalGameSettingsComponent = Game.GameData.GlobalGameSettingsComponent.Empty;
			CombatSettingsComponent = GetComponent(typeof(CombatSettingsComponent)) as CombatSettingsComponent;
			if (CombatSettingsComponent == null) CombatSettingsComponent = Game.GameData.CombatSettingsComponent.Empty;
			AISettingsComponent = GetComponent(typeof(AISettingsComponent)) as AISettingsComponent;
			if (AISettingsComponent == null) AISettingsComponent = Game.GameData.AISettingsComponent.Empty;
		}

		private static GlobalGameSettingsGameData s_empty = null;
		/// <summary>
		/// Cache behind Instance, paired with the load version it was read at.
		/// </summary>
		private static GlobalGameSettingsGameData s_instance = null;
		/// <summary>
		/// Starts at -1. The first read also finds s_instance null, so it fetches whatever this
		/// value is.
		/// </summary>
		private static int s_instanceLoadVersion = -1;
	}
}
