/*
 * Tests how character stats feed the combat rules: hit types from a roll, melee accuracy across
 * classes, secondary defense, story-time crit thresholds, attribute scaling, and damage absorbed
 * by the victim's own handlers. The player always attacks the fixture's wolf. RollAgainstWolf
 * turns a raw roll into a hit type.
 */
using Game;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.CharacterStatsJobs
{
	public class CombatRulesTests
	{
		/// <summary>
		/// ComputeHitType writes its result into the DamageInfo it is given, so the helper passes
		/// in one with zero damage and reads HitType back.
		/// </summary>
		private static HitType RollAgainstWolf(StatsScene s, int hitValue)
		{
			var damage = new DamageInfo(s.Scene.Hostile, 0f, s.Player.PrimaryAttack);
			CombatMath.ComputeHitType(hitValue, s.Player, s.Wolf, damage);
			return damage.HitType;
		}

		[Fact]
		public void HitTypeFollowsTheRollThresholds()
		{
			using (var s = new StatsScene())
			{
				// Rolls of 60, 20 and 10 give a hit, a graze and a miss, and 101 is a crit.
				// EvadeEverything turns even 101 into a miss, and an attack against no defense is
				// a hit.
				Assert.Equal(HitType.Hit, RollAgainstWolf(s, 60));
				Assert.Equal(HitType.Graze, RollAgainstWolf(s, 20));
				Assert.Equal(HitType.Miss, RollAgainstWolf(s, 10));
				Assert.Equal(HitType.Crit, RollAgainstWolf(s, 101));
				s.Wolf.EvadeEverything = true;
				Assert.Equal(HitType.Miss, RollAgainstWolf(s, 101));
				DamageInfo undefended = CombatMath.ComputeSecondaryAttack(s.Player, s.Player.PrimaryAttack, s.Scene.Hostile, DefenseType.None);
				Assert.Equal(HitType.Hit, undefended.HitType);
			}
		}

		[Fact]
		public void MeleeAccuracyAveragesTheClassBonuses()
		{
			using (var s = new StatsScene())
			{
				AttackBase attack = s.Player.PrimaryAttack;
				int fighterOnly = s.Player.CalculateAccuracy(attack, s.Scene.Hostile);
				s.Player.SetClassLevel(s.Creature, 1);
				// Adding a creature level replaces the fighter's 30 with the integer average (30 +
				// 25) / 2, which is 27.
				Assert.Equal(fighterOnly - 30 + (30 + 25) / 2, s.Player.CalculateAccuracy(attack, s.Scene.Hostile));
			}
		}

		[Fact]
		public void SecondaryDefenseCountsTheDistanceToTheAttacker()
		{
			using (var s = new StatsScene())
			{
				AttackBase attack = s.Player.PrimaryAttack;
				int reflex = s.Wolf.CalculateDefense(DefenseType.Reflex, attack, null);
				StatsScene.AddEffect(s.Wolf, StatsScene.DistantGuard);
				DamageInfo secondary = CombatMath.ComputeSecondaryAttack(s.Player, attack, s.Scene.Hostile, DefenseType.Reflex);
				// The plain Reflex value is read before Distant Guard is added, and the secondary
				// attack's defense rating is expected to be 10 higher.
				Assert.Equal(reflex + 10, secondary.DefenseRating);
			}
		}

		[Fact]
		public void StoryTimeCritThresholdSparesThePartyAndItsSummons()
		{
			using (var s = new StatsScene())
			{
				// The summon is on the party team with the player as its summoner, so it shares
				// the player's threshold of 101, while the wolf needs 91.
				GameObject summon = s.Scene.BuildCharacter("Summoned Wolf", MainScene.HostileStatsID, MainScene.PartyTeamID, new Vector3(2f, 0f, 0f), false);
				AIController summonAI = summon.GetComponent<AIController>();
				summonAI.Summoner = s.Scene.PlayerCharacter;
				summonAI.SummonType = AISummonType.Summoned;
				GameState.Instance.Difficulty = GameDifficulty.StoryTime;
				Assert.Equal(91, s.Wolf.MinimumRollToCrit);
				Assert.Equal(101, s.Player.MinimumRollToCrit);
				Assert.Equal(101, summon.GetComponent<CharacterStats>().MinimumRollToCrit);
			}
		}

		[Fact]
		public void DamageHealingAndAreasScaleWithTheCharactersAttributes()
		{
			using (var s = new StatsScene())
			{
				AttackBase attack = s.Player.PrimaryAttack;
				// At base attributes, damage and healing scale by 1.09, critical damage by 1.25
				// and duration by 0.95. The two effects then make radii 1.5 times larger.
				Assert.Equal(10.9f, (float)s.Player.AdjustDamage(null, 10f, attack, null, DamageType.Crush, s.Scene.Hostile), 3);
				Assert.Equal(109f, (float)s.Player.AdjustHealing(null, 100f), 3);
				Assert.Equal(12.5f, (float)s.Player.AdjustCriticalDamage(10f, s.Scene.Hostile, attack), 3);
				Assert.Equal(9.5f, (float)s.Player.AdjustDuration(10f), 3);
				StatsScene.AddEffect(s.Player, StatsScene.SharpMind);
				StatsScene.AddEffect(s.Player, StatsScene.WideReach);
				Assert.Equal(3f, (float)s.Player.AdjustEffectRadius(2f, null, null), 3);
				Assert.Equal(4f * 1.5f, s.Player.GetChantRadius(), 3);
			}
		}

		[Fact]
		public void TheVictimsOwnHandlersCanAbsorbTheDamageItTakes()
		{
			using (var s = new StatsScene())
			{
				Health wolfHealth = s.Scene.Hostile.GetComponent<Health>();
				Assert.Equal(12f, (float)wolfHealth.DoDamage(12f, DamageType.Raw, s.Scene.PlayerCharacter));
				int outgoing = 0;
				s.Player.OnPreOutgoingCalculateDamageTaken += (source, e) => outgoing++;
				// The wolf's handler marks the attack as absorbed, so the second hit deals 0 and
				// health stays 12 below max. The player's outgoing handler still runs once.
				s.Wolf.OnPreCalculateDamageTaken += (source, e) => e.Damage.AttackAbsorbed = true;
				Assert.Equal(0f, (float)wolfHealth.DoDamage(12f, DamageType.Raw, s.Scene.PlayerCharacter));
				Assert.Equal(1, outgoing);
				Assert.Equal(wolfHealth.MaxHealth - 12f, wolfHealth.CurrentHealth);
			}
		}
	}
}
