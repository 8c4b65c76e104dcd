/*
 * Tests Health. It covers the amount AddHealth reports and clamps to, the global NoDamage switch,
 * knockouts of party members against deaths of foes, auto-pause on damage, the delay before health
 * regenerates out of combat, and health-threshold scripts. Static switches and options are reset
 * in finally blocks so they do not leak into later tests.
 */
namespace Tests.Combat
{
	using Game;
	using Host;
	using UnityEngine;
	using Xunit;

	public class HealthTests
	{
		[Fact]
		public void HealthChangesAreClampedReportedAndKillAtZero()
		{
			MainScene scene = Fight.Scene();
			Health wolf = scene.Hostile.GetComponent<Health>();
			wolf.SetCurrentHealth(30f);
			// From 30, adding 100 reports only what was applied, MaxHealth minus 30, and health
			// stops at the maximum. Comparisons are to 3 decimal places.
			Assert.Equal(wolf.MaxHealth - 30f, (float)wolf.AddHealth((AdjustedValue)100f), 3);
			Assert.Equal(wolf.MaxHealth, wolf.CurrentHealth);
			Health.NoDamage = true;
			try
			{
				// With NoDamage set, the loss of 50 is still reported, but health stays at the
				// maximum.
				Assert.Equal(-50f, (float)wolf.AddHealth((AdjustedValue)(-50f), scene.PlayerCharacter), 3);
				Assert.Equal(wolf.MaxHealth, wolf.CurrentHealth);
			}
			finally
			{
				Health.NoDamage = false;
			}
			wolf.SetCurrentHealth(30f);
			// From 30, a loss of 50 reports -30, the amount actually removed, and kills the wolf.
			Assert.Equal(-30f, (float)wolf.AddHealth((AdjustedValue)(-50f), scene.PlayerCharacter), 3);
			Assert.True(wolf.IsDead);
		}

		[Fact]
		public void APartyMemberDownedIsKnockedOutAndInjuredWhileAFoeDies()
		{
			MainScene scene = Fight.Scene();
			Health player = scene.PlayerCharacter.GetComponent<Health>();
			GameState.PartyDead = false;
			try
			{
				// The downed player is knocked out rather than killed: unconscious, one injury,
				// and one knockout counted.
				player.AddHealth((AdjustedValue)(-1000f), scene.Hostile);
				Assert.True(player.IsUnconscious);
				Assert.Equal(1, player.CountInjuries());
				Assert.Equal(1, Fight.Count(MainScene.FriendlyKnockoutsVariable));
				scene.Run(14);
				Assert.False(GameState.PartyDead);
				scene.Run(2);
				// PartyDead is still false after 14 frames and true after 16.
				Assert.True(GameState.PartyDead);

				// The same overwhelming loss kills a hostile outright.
				scene.Hostile.GetComponent<Health>().AddHealth((AdjustedValue)(-1000f), scene.PlayerCharacter);
				Assert.True(scene.Hostile.GetComponent<Health>().IsDead);
				Assert.Equal(1, Fight.Count(MainScene.HostileDeathsVariable));
			}
			finally
			{
				GameState.PartyDead = false;
			}
		}

		[Fact]
		public void AHitOnThePlayerPausesTheGameOnlyWhenThePlayerChoseIt()
		{
			MainScene scene = Fight.Scene();
			Health player = scene.PlayerCharacter.GetComponent<Health>();
			try
			{
				player.AddHealth((AdjustedValue)(-5f), scene.Hostile);
				// By default a hit on the player does not pause the game.
				Assert.False(TimeController.Instance.IsPlayerPaused);
				GameState.Option.AutoPause.SetEvent(AutoPauseOptions.PauseEvent.CharacterDamaged, true);
				player.AddHealth((AdjustedValue)(-5f), scene.Hostile);
				Assert.True(TimeController.Instance.IsPlayerPaused);
			}
			finally
			{
				// A new GameMode replaces the options that the test changed.
				GameState.Option = new GameMode();
			}
		}

		[Fact]
		public void HealthComesBackOutOfCombatAfterTheRechargeDelay()
		{
			MainScene scene = Fight.Scene();
			Health player = scene.PlayerCharacter.GetComponent<Health>();
			player.AddHealth((AdjustedValue)(-player.MaxHealth / 2f), scene.Hostile);
			float hurt = player.CurrentHealth;
			scene.Run(85);
			Assert.Equal(hurt, player.CurrentHealth);
			// The animation controller holds health as a fraction of the maximum, compared to 4
			// decimal places.
			Assert.Equal(hurt / player.MaxHealth, scene.PlayerCharacter.GetComponent<AnimationController>().Health, 4);
			scene.Run(10);
			// There is no regeneration for the first 85 frames after the hit, but by 95 frames
			// health is rising.
			Assert.True(player.CurrentHealth > hurt);
		}

		[Fact]
		public void EveryHealthThresholdCrossedRunsItsScript()
		{
			MainScene scene = Fight.Scene();
			Health wolf = scene.Hostile.GetComponent<Health>();
			// A single loss of 80% crosses the 75%, 50% and 25% thresholds at once, and each
			// threshold's script runs exactly once.
			wolf.AddHealth((AdjustedValue)(-0.8f * wolf.MaxHealth), scene.PlayerCharacter);
			Assert.Equal((1, 1, 1), (Fight.Count(MainScene.WolfHealth75Variable), Fight.Count(MainScene.WolfHealth50Variable), Fight.Count(MainScene.WolfHealth25Variable)));
		}
	}
}
