/*
 * Queries attack records fetched from Records by ID. It checks range, target validity, hostility,
 * affected target type, recovery, loop and reload times, penetration, bounces, damage rolls, and
 * the walk over linked attacks. Each test builds the main scene first so the records and
 * characters exist. Status effects added to the player change the figures the records return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;
using static Tests.GameData.Records;

namespace Tests.GameData
{
	public class AttackDataTests
	{
		/// <summary>
		/// Shorthand for Get with the attack record type.
		/// </summary>
		private static AttackBaseGameData Attack(Guid id)
		{
			return Get<AttackBaseGameData>(id);
		}

		[Fact]
		public void RangeTargetsAndHostilityFollowTheRecords()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter, wolf = scene.Hostile;
			AttackBaseGameData shortReach = Attack(ShortReach);
			wolf.transform.position = new Vector3(0f, 3f, 2f);
			// The wolf at (0,3,2) is about 3.6 away in a straight line yet counts as in range,
			// while (0,0,2.01) does not. The check goes by horizontal distance: 2 against 2.01.
			Assert.True(shortReach.IsInRange(player, wolf, null));
			wolf.transform.position = new Vector3(0f, 0f, 2.01f);
			Assert.False(shortReach.IsInRange(player, wolf, null));

			AttackBaseGameData thrust = Attack(PiercingThrust);
			Assert.True(thrust.IsValidTarget(wolf, player, null));
			// The thrust cannot target the player itself.
			Assert.False(thrust.IsValidTarget(player, player, null));
			Assert.True(thrust.DecisionTreeIsValidTarget(wolf.GetComponent<Faction>(), player.GetComponent<Faction>(), null));
			Assert.Null(thrust.GetForcedTarget(player));
			Assert.Same(player.transform, thrust.GetLaunchTransform(player, null));

			Assert.True(Attack(AlwaysHostile).IsHostile(null, wolf));
			Assert.False(Attack(NeverHostile).IsHostile(null, wolf));
			Assert.True(Attack(Pull).IsHostile(null, wolf));
			Assert.False(Attack(SlowSwing).IsHostile(null, wolf));

			Assert.Equal(TargetType.AllyNotSelf, shortReach.GetAffectedTargetType(player));
			// AttacksTargetAll widens ShortReach from AllyNotSelf to NotSelf.
			player.GetComponent<StatusEffectManager>().AddNewEffect(Get<StatusEffectGameData>(AttacksTargetAll), Origin(scene));
			Assert.Equal(TargetType.NotSelf, shortReach.GetAffectedTargetType(player));
			Assert.Equal(TargetType.Self, Attack(AlwaysHostile).GetAffectedTargetType(player));
			Assert.Equal(TargetType.All, thrust.GetAffectedTargetType(player));
		}

		[Fact]
		public void HitRecoveryLoopAndReloadTimes()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			StatusEffectManager effects = player.GetComponent<StatusEffectManager>();
			AttackBaseGameData slowSwing = Attack(SlowSwing);

			Assert.Equal(3f, (float)slowSwing.GetRecoveryDuration(null, null, false), 4);
			// The effect cuts the recovery to zero only when the player is passed as the
			// character, and the lookup consumes it.
			effects.AddNewEffect(Get<StatusEffectGameData>(NegateNextRecovery), Origin(scene));
			Assert.Equal(0f, (float)slowSwing.GetRecoveryDuration(null, player, false));
			Assert.False(effects.HasStatusEffectByType(StatusEffectType.NegateNextRecovery));
			Assert.Equal(2f, (float)Attack(ChannelledBolt).GetAnimationLoopTime(null, null), 4);

			var pistol = Get<AttackFirearmGameData>(PistolShot);
			Assert.Equal(4f, pistol.GetReloadTime(null, null), 4);
			effects.AddNewEffect(Get<StatusEffectGameData>(QuickReload), Origin(scene));
			// QuickReload cuts the pistol's reload from 4 to 3.
			Assert.Equal(3f, pistol.GetReloadTime(null, player), 4);
		}

		[Fact]
		public void PenetrationBouncesAndDamageRolls()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			CharacterStats stats = player.GetComponent<CharacterStats>();
			StatusEffectManager effects = player.GetComponent<StatusEffectManager>();
			effects.AddNewEffect(Get<StatusEffectGameData>(PenetrationPlusTwo), Origin(scene));
			effects.AddNewEffect(Get<StatusEffectGameData>(PenetrationTimesOneAndAHalf), Origin(scene));
			AttackBaseGameData thrust = Attack(PiercingThrust);
			// The 9.5 already combines the +2 and ×1.5 effects; the difficulty and level-scaling
			// bonuses are added on top.
			Assert.Equal(9.5f + stats.DifficultyPenetrationBonus + stats.LevelScalingPenetrationBonus, (float)thrust.CalculatePenetration(null, player), 4);

			var ricochets = Get<GenericAbilityGameData>(ExtraRicochets);
			// ExtraRicochets gives Ricochet two bounces but leaves StraightShot at none.
			Assert.Equal(2, Attack(Ricochet).GetMaxBounces(player, null, ricochets, false));
			Assert.Equal(0, Attack(StraightShot).GetMaxBounces(player, null, ricochets, false));

			DamageData damage = thrust.DamageData;
			float[] rolls = Enumerable.Range(0, 20).Select(i => damage.RollDamage(stats, null, 0.5f)).ToArray();
			// With 0.5 as the third argument, twenty rolls all fall between 15 and 20 and are not
			// all the same; with 1 the roll is exactly 20.
			Assert.All(rolls, roll => Assert.InRange(roll, 15f, 20f));
			Assert.True(rolls.Distinct().Count() > 1);
			Assert.Equal(20f, damage.RollDamage(stats, null, 1f));
			Assert.False(Attack(Pull).DoesDamage);

			var copy = new DamageData();
			copy.Copy(Attack(PistolShot).DamageData);
			// Copy carries the pistol's maximum of 16.
			Assert.Equal(16f, copy.Maximum);
		}

		[Fact]
		public void LinkedAttacksAndKeywordsFollowTheLinksOnce()
		{
			MainScene.Build();
			AttackBaseGameData a = Attack(LinkedA), b = Attack(LinkedB), c = Attack(LinkedC);
			Assert.Equal(new[] { b, c }, a.GetAdditionalAttacks().ToArray());
			// Excluding status effects drops C, so A reaches C through a status effect; the
			// tooltip list also leaves C out.
			Assert.Equal(new[] { b }, a.GetAdditionalAttacks(AdditionalAttacksFlags.ExcludeStatusEffects).ToArray());
			Assert.Equal(new[] { b }, a.GetAdditionalAttacksForTooltip().ToArray());
			Assert.Equal(new[] { a }, b.GetAdditionalAttacks().ToArray());

			// A names B as its impact and B names A as its extra attack: the guard ends the walk.
			Assert.True(a.HasDamageType(DamageType.Freeze));
			Assert.False(a.HasDamageType(DamageType.Shock));
			// Damage types and effects are gathered across the links as well, so A reports Freeze
			// and an effect with a duration.
			Assert.True(a.HasStatusEffectWithDuration());
			Assert.False(Attack(ShortReach).HasStatusEffectWithDuration());
			// A's keywords are gathered over its links, and the three IDs are compared as a set.
			Assert.Equal(new HashSet<Guid> { KeywordOne, KeywordTwo, KeywordThree }, new HashSet<Guid>(a.GetKeywords().Select(k => k.ID)));
			Assert.True(a.HasKeyword(Get<KeywordGameData>(KeywordThree)));
			Assert.False(b.HasKeyword(Get<KeywordGameData>(KeywordOne)));
		}
	}
}
