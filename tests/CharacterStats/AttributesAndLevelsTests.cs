/*
 * Tests attribute totals and their limits, class-based maximum health and its cache, experience
 * thresholds and caps, level-scaling armor, and the story-time enemy damage multiplier. Each test
 * works on a disposable StatsScene and changes tuning values through SetSetting. The global beta
 * mode switch is turned off again in a finally block.
 */
using Game;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class AttributesAndLevelsTests
	{
		[Fact]
		public void AttributesAddRaceAndCultureAndStayWithinOneAndTheCap()
		{
			using (var s = new StatsScene())
			{
				Assert.Equal(12 + 1, s.Player.Might);
				Assert.Equal(11 + 1, s.Player.Constitution);
				// Withering pulls Might down, and the result stays at 1. With the cap raised to
				// 25, Giant Strength stops at exactly 25.
				StatsScene.AddEffect(s.Player, StatsScene.Withering);
				Assert.Equal(1, s.Player.Might);
				s.Player.StatusEffectManager.ClearAllStatusEffects();

				s.SetSetting("MaxAttributeScore", 25);
				StatsScene.AddEffect(s.Player, StatsScene.GiantStrength);
				Assert.Equal(25, s.Player.Might);

				StatsScene.AddEffect(s.Player, StatsScene.Tinkerer);
				StatsScene.AddEffect(s.Player, StatsScene.LightStep);
				Assert.Equal(12, s.Player.StatTrapAccuracyBonus);
				Assert.Equal(15f, s.Player.StealthValue);
			}
		}

		[Fact]
		public void MaxHealthGrowsWithLevelAveragesClassesIsCachedAndNeverBelowOne()
		{
			using (var s = new StatsScene())
			{
				s.Player.SetClassLevel(s.Fighter, 5);
				// Level 5 gives 40 plus 10 for each of the four later levels, which is 80.
				// GetMaxHealth returns the cached 44 until the reset, and 80 times 1.1 after it.
				Assert.Equal(40f + 4 * 10f, s.Player.BaseMaxHealth);
				Assert.Equal(44f, s.Player.GetMaxHealth());
				s.Player.ResetCachedHealth();
				Assert.Equal(80f * 1.1f, s.Player.GetMaxHealth(), 3);

				s.Player.SetClassLevel(s.Creature, 5);
				// With both classes at level 5, the values are averaged: 37.5 plus 4 times 9 gives
				// 73.5. With no class levels at all, the floor of 1 applies.
				Assert.Equal((40f + 35f) / 2f + 4 * (10f + 8f) / 2f, s.Player.BaseMaxHealth);

				s.Player.SetClassLevel(s.Fighter, 0);
				s.Player.SetClassLevel(s.Creature, 0);
				Assert.Equal(1f, s.Player.BaseMaxHealth);
			}
		}

		[Fact]
		public void ExperienceUnlocksLevelsAndIsCappedAtTheLevelCap()
		{
			using (var s = new StatsScene())
			{
				Assert.Equal((1000, 3000), (CharacterStatsUtility.ExperienceNeededForNextLevel(1), CharacterStatsUtility.ExperienceNeededForNextLevel(2)));
				int levelUps = 0;
				s.Player.OnLevelUp += (sender, e) => levelUps++;
				// 3500 experience passes the 1000 and 3000 thresholds, so level 3 is reachable,
				// and levelling straight to it raises OnLevelUp once.
				s.Player.AddExperience(3500);
				Assert.Equal(3, s.Player.GetMaxLevelCanLevelUpTo());
				s.Player.LevelUpToMaxPossibleLevel();
				Assert.Equal((3, 1), (s.Player.Level, levelUps));

				s.Player.DownlevelCharacter(2);
				Assert.Equal((1, 1000, 2), (s.Player.Level, s.Player.Experience, s.Player.GetMaxLevelCanLevelUpTo()));

				// The setter caps experience at the amount for level 20, or for level 9 in beta
				// mode.
				s.Player.Experience = 1000000;
				Assert.Equal(CharacterStatsUtility.ExperienceNeededForLevel(20), s.Player.Experience);
				GameState.BackerBetaMode = true;
				try
				{
					s.Player.Experience = 1000000;
					Assert.Equal(CharacterStatsUtility.ExperienceNeededForLevel(9), s.Player.Experience);
				}
				finally
				{
					GameState.BackerBetaMode = false;
				}

				s.Wolf.LevelUpToLevel(4);
				Assert.Equal(4, s.Wolf.Level);
			}
		}

		[Fact]
		public void LevelScalingArmorFollowsWholeStepsAndStoryTimeSoftensEnemyDamage()
		{
			using (var s = new StatsScene())
			{
				s.SetSetting("LevelScalingArmorLevelIncrement", 2);
				s.SetSetting("LevelScalingArmorModifier", 3);
				s.Wolf.OverrideStartingLevel = 5;
				s.Wolf.SetClassLevel(s.Creature, 10);
				// Increment 2 and modifier 3 against starting level 5: level 10 is 5 above, two
				// whole steps, so 6. Level 2 is 3 below, one step after truncation, so -3.
				Assert.Equal(6, s.Wolf.LevelScalingArmorBonus);
				s.Wolf.SetClassLevel(s.Creature, 2);
				Assert.Equal(-3, s.Wolf.LevelScalingArmorBonus);
				Assert.Equal(0, s.Player.LevelScalingArmorBonus);

				Health playerHealth = s.Player.GetComponent<Health>();
				playerHealth.SetCurrentHealth(playerHealth.MaxHealth * 0.4f);
				Assert.Equal(1f, CharacterStats.GetEnemyDamageMultiplierForDifficulty(playerHealth));
				GameState.Instance.Difficulty = GameDifficulty.StoryTime;
				Assert.Equal(0.66f, CharacterStats.GetEnemyDamageMultiplierForDifficulty(playerHealth));
			}
		}
	}
}
