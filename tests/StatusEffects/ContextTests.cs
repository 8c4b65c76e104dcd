/*
 * Checks how StatusEffectContext adds stat values across its data owners, and how attack filters
 * and the static type table answer queries. A child context made from the player's context, with
 * the hostile's manager added as an owner, sums the effects of both.
 */
using System;
using Game;
using Game.GameData;
using Host;
using Xunit;
using static Tests.StatusEffects.EffectsData;

namespace Tests.StatusEffects
{
	public class ContextTests
	{
		[Fact]
		public void StatValuesAddUpThroughTheContextChain()
		{
			MainScene scene = MainScene.Build();
			CharacterStats stats = scene.PlayerCharacter.GetComponent<CharacterStats>();
			int might = stats.Might;
			scene.PlayerStatusEffects.AddNewEffect(Effect(Might), scene.PlayerAttack);
			scene.HostileStatusEffects.AddNewEffect(Effect(Might), scene.PlayerAttack);
			scene.HostileStatusEffects.AddNewEffectWithValueOverride(Effect(Might), scene.PlayerAttack, 3f);
			StatusEffectContext child = scene.PlayerStatusEffects.Context.CreateChild();
			// The hostile's 5 is Might's data value of 2 plus the 3 override. The child adds the
			// player's 2 to that, giving 7.
			child.AddDataOwner(scene.HostileStatusEffects);

			Assert.Equal(5f, scene.HostileStatusEffects.CalculateValueForStat(StatusEffectType.Might));
			Assert.Equal(7f, child.CalculateValueForStat(StatusEffectType.Might));
			Assert.True(child.HasStatusEffect(StatusEffectType.Might));
			Assert.Equal(might + 2, stats.Might);
			// The flag is static, so it is set back in finally; if it stayed on, stat queries in
			// later tests would keep returning 0.
			StatusEffectContext.IgnoreStatusEffectStatModification = true;
			try
			{
				Assert.Equal(0f, child.CalculateValueForStat(StatusEffectType.Might));
			}
			finally
			{
				StatusEffectContext.IgnoreStatusEffectStatModification = false;
			}
			// Might lacks the UsesAttackFilter flag, and asking for its value per attack throws
			// InvalidOperationException.
			Assert.Throws<InvalidOperationException>(() => scene.PlayerStatusEffects.CalculateStatValueForAttack(StatusEffectType.Might, scene.PlayerAttack));
		}

		[Fact]
		public void AttackStatsCountOnlyEffectsWhoseFilterTheAttackPasses()
		{
			MainScene scene = MainScene.Build();
			// PoisonAccuracy adds AllAccuracy behind an attack filter that the player's attack
			// does not pass, so all three queries find nothing.
			scene.PlayerStatusEffects.AddNewEffect(Effect(PoisonAccuracy), scene.PlayerAttack);

			Assert.Equal(0f, scene.PlayerStatusEffects.CalculateStatValueForAttack(StatusEffectType.AllAccuracy, scene.PlayerAttack));
			Assert.False(scene.PlayerStatusEffects.HasStatusEffectForAttack(StatusEffectType.AllAccuracy, scene.PlayerAttack));
			Assert.Equal(0f, scene.PlayerStatusEffects.CalculateValueForStat(StatusEffectType.AllAccuracy, new StatusEffectQueryParams { FilterAttack = scene.PlayerAttack, FilterAttackData = scene.PlayerAttack.AttackData }));
		}

		[Fact]
		public void TheTypeTableAnswersForEachType()
		{
			// The returned scene is not kept; only the setup Build performs is needed.
			MainScene.Build();

			Assert.Equal("*Unknown StatusEffectType '999'*", StatusEffectManager.GetStatusEffectDisplayString((StatusEffectType)999));
			Assert.True(StatusEffectManager.DoesStatusEffectTypeUseParameter(StatusEffectType.AllAccuracy, StatusEffectDataType.UsesAttackFilter));
			Assert.False(StatusEffectManager.DoesStatusEffectTypeUseParameter(StatusEffectType.Might, StatusEffectDataType.UsesAttackFilter));
			Assert.Equal(StatusEffectDataType.UsesValue | StatusEffectDataType.UsesKeywordValue, StatusEffectManager.GetStatusEffectTypeParameterFlags(StatusEffectType.AdjustDurationOfHostileEffects));
			Assert.Equal(StatusEffectStatModOperatorType.Multiply, StatusEffectManager.GetTypeData(StatusEffectType.MaxHealthMultiplier).OperatorType);
			string text;
			// The call returns false for Might yet still sets the out text to the format "{0}
			// Might".
			Assert.False(StatusEffectManager.TryGetStatusEffectWildcardDisplayString(StatusEffectType.Might, out text));
			Assert.Equal("{0} Might", text);
		}
	}
}
