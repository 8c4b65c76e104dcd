/*
 * Tests a character's spendable resources: the class power pool, spell casts per spell level, and
 * empower points. Counts are read back as OnyxInt, which can also hold positive infinity when
 * resource limits are ignored.
 */
using System;
using Game;
using Onyx;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class ResourceTests
	{
		[Fact]
		public void PowerPoolIsSpentRefundedWithinItsMaximumAndRefillsAfterTheEncounter()
		{
			using (var s = new StatsScene())
			{
				s.Player.SetClassLevel(s.Fighter, 5);
				// At class level 5 the pool holds 4. Spending 3 leaves 1, and adding 5 is capped
				// back at 4.
				Assert.Equal(4, s.Player.GetMaxPowerPoolPoints(s.Fighter));
				s.Player.ConsumeClassAbilityPoolPoints(s.Fighter, 3);
				Assert.Equal((OnyxInt)1, s.Player.GetClassPowerPoolPointsAvailable(s.Fighter));
				s.Player.AddClassAbilityPoolPoints(s.Fighter, 5);
				Assert.Equal((OnyxInt)4, s.Player.GetClassPowerPoolPointsAvailable(s.Fighter));

				s.Player.ConsumeClassAbilityPoolPoints(s.Fighter, 4);
				// The emptied pool is still empty after 4.5 seconds and is full again after 5.5.
				s.Run(4.5f);
				Assert.Equal((OnyxInt)0, s.Player.GetClassPowerPoolPointsAvailable(s.Fighter));
				s.Run(1f);
				Assert.Equal((OnyxInt)4, s.Player.GetClassPowerPoolPointsAvailable(s.Fighter));
			}
		}

		[Fact]
		public void SpellCastsAreExpendedRestoredAndUnlimitedWhenLimitsAreIgnored()
		{
			using (var s = new StatsScene())
			{
				s.Player.SetClassLevel(s.Fighter, 13);
				Assert.Equal((OnyxInt)4, s.Player.GetSpellCastsRemaining(s.Fighter, 1));
				s.Player.ExpendSpellCast(s.Fighter, 1);
				s.Player.ExpendSpellCast(s.Fighter, 1);
				Assert.Equal((OnyxInt)2, s.Player.GetSpellCastsRemaining(s.Fighter, 1));
				// Starting from 2 of 4, a random restore gives 3, and restoring 5 stops at the
				// maximum of 4.
				s.Player.RestoreRandomSpellCast(s.Fighter, 1);
				Assert.Equal((OnyxInt)3, s.Player.GetSpellCastsRemaining(s.Fighter, 1));
				s.Player.RestoreSpellCasts(s.Fighter, 1, 5);
				Assert.Equal((OnyxInt)4, s.Player.GetSpellCastsRemaining(s.Fighter, 1));
				// Spell level 0 is out of range and throws.
				Assert.Throws<ArgumentOutOfRangeException>(() => s.Player.ExpendSpellCast(s.Fighter, 0));

				GameState.Instance.IgnoreResourceLimits = true;
				Assert.Equal(OnyxInt.PositiveInfinity, s.Player.GetSpellCastsRemaining(s.Fighter, 1));
			}
		}

		[Fact]
		public void SpellCastBonusRaisesTheMaximumOfItsLevelOnly()
		{
			using (var s = new StatsScene())
			{
				s.Player.SetClassLevel(s.Fighter, 5);
				StatsScene.AddEffect(s.Player, StatsScene.SpellMastery);
				// The bonus raises only the level 1 casts, to 3; level 2 keeps its 1.
				Assert.Equal((OnyxInt)3, s.Player.GetSpellCastsRemaining(s.Fighter, 1));
				Assert.Equal((OnyxInt)1, s.Player.GetSpellCastsRemaining(s.Fighter, 2));
				Assert.Equal("+1 level 1 spell casts", StatusEffectTextUtility.GetDisplayString(StatusEffectFormatProvider.Default, StatsScene.Data<Game.GameData.StatusEffectGameData>(StatsScene.SpellMastery)));
			}
		}

		[Fact]
		public void CastCountsMadeForFewerSpellLevelsGrowAndKeepTheNewLevels()
		{
			using (var s = new StatsScene())
			{
				// A count array sized for one spell level must grow when a level 3 cast is spent,
				// and it keeps the new count of 1.
				s.Player.m_spellCastCounts[s.Fighter] = new int[1];
				s.Player.ExpendSpellCast(s.Fighter, 3);
				Assert.Equal(1, s.Player.GetSpellCastsConsumed(s.Fighter, 3));

				s.Player.m_spellCastCounts[s.Creature] = new int[1];
				// Restoring into the grown array leaves the count at 0 instead of taking it below
				// zero.
				s.Player.RestoreSpellCasts(s.Creature, 2, 1);
				Assert.Equal(0, s.Player.GetSpellCastsConsumed(s.Creature, 2));
			}
		}

		[Fact]
		public void EmpowerPointsAreSpentOncePerEncounterAndComeBackOnRest()
		{
			using (var s = new StatsScene())
			{
				StatsScene.AddEffect(s.Player, StatsScene.DeepReserves);
				Assert.Equal((OnyxInt)4, s.Player.MaxEmpowerPoints);
				s.Player.EmpowerPoints = 1;
				Assert.Equal((OnyxInt)1, s.Player.EmpowerPoints);
				s.Player.ComsumeEmpowerPoint();
				Assert.Equal((OnyxInt)0, s.Player.EmpowerPoints);
				Assert.False(s.Player.CanEmpower);

				Resting.Rest(RestMode.Camp, MovieType.None);
				// Resting refills the points to the maximum of 4, but empowering is still not
				// allowed until ResetEmpower is called.
				Assert.Equal((OnyxInt)4, s.Player.EmpowerPoints);
				Assert.False(s.Player.CanEmpower);
				s.Player.ResetEmpower();
				Assert.True(s.Player.CanEmpower);

				s.Player.ConsumeClassAbilityPoolPoints(s.Fighter, 2);
				// With 2 pool points spent, EmpowerResources leaves 1 available.
				s.Player.EmpowerResources();
				Assert.Equal((OnyxInt)1, s.Player.GetClassPowerPoolPointsAvailable(s.Fighter));
			}
		}
	}
}
