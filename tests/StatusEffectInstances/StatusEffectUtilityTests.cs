/*
 * Checks StatusEffectUtility on the player's manager in a freshly built scene, including how
 * non-stacking effects combine on a stat. It also covers extra-value comparisons and the default
 * value of each stat type. Further tests cover which events target enemies, proficiency matching,
 * edge-to-edge target distance, durations scaled by hit type, and mapping between attribute,
 * defense and stat-mod types.
 */
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;
using static Tests.StatusEffectInstances.InstanceData;

namespace Tests.StatusEffectInstances
{
	public class StatusEffectUtilityTests
	{
		/// <summary>
		/// These fields hold the scene and manager for the current test. xUnit builds a new
		/// instance for every test.
		/// </summary>
		private readonly MainScene m_scene;
		private readonly StatusEffectManager m_effects;

		public StatusEffectUtilityTests()
		{
			m_scene = MainScene.Build();
			m_scene.Run(1);
			m_effects = m_scene.PlayerStatusEffects;
		}

		[Fact]
		public void OnlyTheBestBonusAndTheWorstPenaltyOfNonStackingEffectsApply()
		{
			GenericAbility ability = m_scene.PlayerCharacter.GetComponent<AbilityList>().AddAbility(Get<GenericAbilityGameData>(ActiveAbility), AbilitySource.Ability);
			// All five copies have the same record and ability, and each overrides the value: 2,
			// 5, 3, -1 and -4.
			List<StatusEffectInstance> bonuses = new[] { 2f, 5f, 3f, -1f, -4f }.Select(value => m_effects.AddNewEffectWithValueOverride(Effect(MightBonus), ability, value).StatusEffect).ToList();
			Assert.False(bonuses[0].ShouldStack);
			// Because these effects don't stack, only the best bonus and the worst penalty apply:
			// 0 + 5 - 4 = 1.
			Assert.Equal(1f, (float)StatusEffectUtility.CalculateValueForStat(new AdjustedValue(0f), StatusEffectType.Might, bonuses));
		}

		[Fact]
		public void QueriesCompareExtraValuesAndKnowNeutralValuesAndEnemyEvents()
		{
			StatusEffectInstance bonus = m_effects.AddNewEffect(Effect(MightBonus)).StatusEffect;
			Assert.True(StatusEffectUtility.CompareExtraValue(bonus, 0.3f, Operator.LessThan));
			// The comparison result changes between 0.3 and 0.7.
			Assert.False(StatusEffectUtility.CompareExtraValue(bonus, 0.7f, Operator.LessThan));
			// An additive stat defaults to 0, and a multiplier defaults to 1.
			Assert.Equal((0f, 1f), (StatusEffectUtility.GetStatusEffectDefaultValue(StatusEffectType.Might), StatusEffectUtility.GetStatusEffectDefaultValue(StatusEffectType.FocusGainMult)));
			Assert.True(StatusEffectUtility.IsEventEnemyTarget(StatusEffectEventType.OnScoringKill));
			// A scoring kill counts as an event that targets an enemy. Being damaged does not.
			Assert.False(StatusEffectUtility.IsEventEnemyTarget(StatusEffectEventType.OnDamaged));
		}

		[Fact]
		public void AProficiencyForAllWeaponsMatchesEveryWeaponQuery()
		{
			m_effects.AddNewEffect(Effect(AllWeaponsProficiency));
			// Proficiency in all weapons also matches an unarmed query.
			Assert.True(m_effects.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams { WeaponType = WeaponType.Unarmed }));
		}

		[Fact]
		public void TheTargetFilterMeasuresDistanceBetweenTheEdgesOfBothCharacters()
		{
			StatusEffectGameData reach = Effect(CloseReach);
			m_scene.Hostile.transform.position = new Vector3(2.9f, 0f, 0f);
			// At 2.9 m the filter matches, and at 3.1 m it does not. The distance is measured
			// between the edges of the characters, not their centers.
			Assert.True(StatusEffectUtility.DoesStatusEffectTargetFilterMatch(reach, m_scene.PlayerCharacter, m_scene.Hostile));
			m_scene.Hostile.transform.position = new Vector3(3.1f, 0f, 0f);
			Assert.False(StatusEffectUtility.DoesStatusEffectTargetFilterMatch(reach, m_scene.PlayerCharacter, m_scene.Hostile));
		}

		[Fact]
		public void HitTypesSetTheDurationScaleAndUnknownStatsMapToDefaults()
		{
			StatusEffectInstance surge = m_effects.CreateNewStatusEffect(Effect(MightSurge));
			// The same instance is reused each time. Each setup call overwrites DurationScale with
			// the value for its hit type.
			foreach ((HitType hit, float scale) in new[] { (HitType.Crit, 1.5f), (HitType.Graze, 0.5f), (HitType.Hit, 1f) })
			{
				StatusEffectUtility.SetupStatusEffectWithDamageInfo(surge, new DamageInfo { HitType = hit });
				Assert.Equal(scale, surge.DurationScale);
			}
			Assert.Equal(StatusEffectType.Resolve, StatusEffectUtility.AttributeTypeToStatMod(AttributeType.Resolve));
			// AttributeType.Count maps to Dexterity, and Health maps back to Count.
			Assert.Equal(StatusEffectType.Dexterity, StatusEffectUtility.AttributeTypeToStatMod(AttributeType.Count));
			Assert.Equal(AttributeType.Count, StatusEffectUtility.StatModToAttributeScoreType(StatusEffectType.Health));
			// DefenseType.None maps to Deflection.
			Assert.Equal((DefenseType.Will, StatusEffectType.Deflection), (StatusEffectUtility.StatModToDefenseType(StatusEffectType.Will), StatusEffectUtility.DefenseTypeToStatMod(DefenseType.None)));
		}
	}
}
