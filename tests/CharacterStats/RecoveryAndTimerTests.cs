/*
 * Tests the timers a character runs down each frame: hit recovery with its cap and rescaling,
 * modal cooldowns, grimoire and trap cooldowns, and invisibility that lingers after its last
 * source ends. Time passes only through StatsScene.Run, which runs whole frames.
 */
using Game;
using Game.GameData;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class RecoveryAndTimerTests
	{
		[Fact]
		public void InterruptStartsRecoveryUnlessConcentrationAbsorbsIt()
		{
			using (var s = new StatsScene())
			{
				Assert.True(s.Player.Interrupt(null, HitReactType.Light));
				Assert.Equal(1f, s.Player.RecoveryTimer);

				// With concentration the interrupt is absorbed: Interrupt returns false, the
				// concentration is used up and no recovery starts.
				StatsScene.AddEffect(s.Wolf, StatsScene.Concentration);
				Assert.False(s.Wolf.Interrupt(null, HitReactType.Light));
				Assert.False(s.Wolf.HasConcentration());
				Assert.Equal(0f, s.Wolf.RecoveryTimer);
			}
		}

		[Fact]
		public void RecoveryExtensionIsCappedAtTwiceItsLengthAndRunsDownWithTime()
		{
			using (var s = new StatsScene())
			{
				s.Player.StartRecovery(null, 1.5f);
				// Adding 4 to a 1.5-second recovery is capped at twice its length, which is 3. One
				// second later, 2 remain.
				s.Player.AdjustRemainingRecovery(4f);
				Assert.Equal(3f, s.Player.RecoveryTimer);
				s.Run(1f);
				Assert.Equal(2f, s.Player.RecoveryTimer, 2);
			}
		}

		[Fact]
		public void SwitchingWeaponsInCombatAddsTheUnspentPenaltyAndRecoveryEffectsRescaleIt()
		{
			using (var s = new StatsScene())
			{
				Equipment equipment = s.Scene.PlayerCharacter.GetComponent<Equipment>();
				var blade = StatsScene.Data<WeaponGameData>(StatsScene.DrillBlade);
				GameState.InCombat = true;
				equipment.Equip(ItemManager.Allocate(blade) as Equippable);
				Assert.Equal(1f, s.Player.RecoveryTimer);
				s.Run(0.5f);
				// Combat is set again so that the second switch also counts as one made in combat.
				GameState.InCombat = true;
				equipment.Equip(ItemManager.Allocate(blade) as Equippable);
				Assert.Equal(1f, s.Player.RecoveryTimer, 2);
				StatsScene.AddEffect(s.Player, StatsScene.HeavyLimbs);
				// The recovery effect rescales the remaining 1 second to 1.5.
				Assert.Equal(1.5f, s.Player.RecoveryTimer, 2);
			}
		}

		[Fact]
		public void ModalCooldownRunsDownAndAModalThatMustBeActiveIsTakenUp()
		{
			using (var s = new StatsScene())
			{
				var group = StatsScene.Data<ModalGroupGameData>(StatsScene.StanceGroup);
				s.Player.SetModalRecovery(group);
				Assert.Equal(2f, s.Player.GetModalRecovery(group));
				s.Run(1f);
				Assert.Equal(1f, s.Player.GetModalRecovery(group), 2);
				// After 2.1 seconds in all, the 2-second cooldown is over.
				s.Run(1.1f);
				Assert.False(s.Player.InModalRecovery(group));

				s.Player.AddAbility(StatsScene.Data<GenericAbilityGameData>(StatsScene.GuardStance), AbilitySource.Progression);
				// Running one more short stretch lets the stance that must be active be taken up
				// in its group.
				s.Run(0.1f);
				Assert.NotNull(s.Player.GetActiveModal(group));
			}
		}

		[Fact]
		public void GrimoireAndTrapCooldownsRunOut()
		{
			using (var s = new StatsScene())
			{
				StatsScene.AddEffect(s.Player, StatsScene.QuickStudy);
				s.Player.CoolDownGrimoire();
				Assert.Equal(8f, s.Player.CurrentGrimoireCooldown);
				Assert.False(s.Player.CanCastSpells);
				// Trap timer 7 must still be running after 0.5 seconds and must be gone by 1.1.
				s.Player.SetTrapCooldownTimer(7);
				s.Run(0.5f);
				Assert.True(s.Player.HasTrapCooldownTimer(7));
				s.Run(0.6f);
				Assert.False(s.Player.HasTrapCooldownTimer(7));
				// By 8.1 seconds the 8-second grimoire cooldown is at zero, and spells can be cast
				// again.
				s.Run(7f);
				Assert.Equal(0f, s.Player.CurrentGrimoireCooldown);
				Assert.True(s.Player.CanCastSpells);
			}
		}

		[Fact]
		public void InvisibilityLastsWhileAnySourceHoldsItThenLingers()
		{
			using (var s = new StatsScene())
			{
				// Two sources turn invisibility on and only one turns it off, so it still holds
				// and the alpha is 0.
				s.Player.SetInvisible(true);
				s.Player.SetInvisible(true);
				s.Player.SetInvisible(false);
				s.Run(1f);
				Assert.True(s.Player.IsInvisible());
				Assert.Equal(0f, s.Player.GetComponent<AlphaControl>().Alpha);

				s.Player.SetInvisible(false);
				Assert.False(s.Player.IsInvisible());
				// Passing true also counts the lingering invisibility, which ends within 3.1
				// seconds.
				Assert.True(s.Player.IsInvisible(true));
				s.Run(3.1f);
				Assert.False(s.Player.IsInvisible(true));
				Assert.Equal(1f, s.Player.GetComponent<AlphaControl>().Alpha);
			}
		}
	}
}
