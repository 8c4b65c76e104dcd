/*
 * Checks how status effects react to combat events on the player and the wolf. The events covered
 * are damage dealt through Health, the post-roll attack notice and seeded random rolls. Each test
 * builds a fresh MainScene and runs one frame so the characters are live. It then adds effects by
 * their EffectsData key and drives events through Hit, IncomingAttack or HitWithRoll. The asserts
 * read the DamageInfo those helpers return, the effect instances and the characters' health. Hit
 * is internal so other test classes can deal damage the same way.
 */
using Game;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;
using static Tests.StatusEffects.EffectsData;

namespace Tests.StatusEffects
{
	public class EventTests
	{
		/// <summary>
		/// A raw hit on the character as the game deals one: through its Health, which raises the
		/// character's damage events.
		/// </summary>
		internal static DamageInfo Hit(GameObject target, GameObject attacker, float amount)
		{
			var damage = new DamageInfo(target, amount);
			damage.Attacker = attacker;
			damage.DamageType = DamageType.Raw;
			// The same DamageInfo is returned after Health has handled it, so callers read
			// FinalAdjustedDamage and AttackAbsorbed as the damage events left them.
			target.GetComponent<Health>().DoDamage(damage);
			return damage;
		}

		[Fact]
		public void AShieldAbsorbsUntilItBreaksAndHealingConversionTurnsDamageIntoHealth()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager manager = scene.PlayerStatusEffects;
			Health health = scene.PlayerCharacter.GetComponent<Health>();
			StatusEffectInstance shield = manager.AddNewEffect(Effect(DamageWard), scene.PlayerAttack).StatusEffect;

			// The asserts fit a ward that holds 30: a 50 hit comes through as 20 and breaks it,
			// while a 20 hit is taken whole, leaving GeneralTracker at 20 and Value at 10.
			Assert.Equal(20f, Hit(scene.PlayerCharacter, scene.Hostile, 50f).FinalAdjustedDamage);
			Assert.True(shield.Destroyed);
			shield = manager.AddNewEffect(Effect(DamageWard), scene.PlayerAttack).StatusEffect;
			DamageInfo absorbed = Hit(scene.PlayerCharacter, scene.Hostile, 20f);
			Assert.Equal(0f, absorbed.FinalAdjustedDamage);
			Assert.True(absorbed.AttackAbsorbed);
			Assert.Equal((20f, 10f), (shield.GeneralTracker, shield.Value));
			// The second ward is cleared so it cannot soak the next hit, leaving Absorb as the
			// only effect acting on it.
			manager.ClearStatusEffect(shield);

			manager.AddNewEffect(Effect(Absorb), scene.PlayerAttack);
			health.SetCurrentHealth(10f);
			// Negative final damage heals: a 40 hit becomes -20, so health goes from 10 to 10 -
			// (-20) = 30.
			Assert.Equal(-20f, Hit(scene.PlayerCharacter, scene.Hostile, 40f).FinalAdjustedDamage);
			Assert.Equal(30f, health.CurrentHealth);
		}

		[Fact]
		public void DamageTakenAppliesEffectsScaledByTheDamage()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager manager = scene.PlayerStatusEffects;
			StatusEffectInstance vengeance = manager.AddNewEffect(Effect(Vengeance), scene.PlayerAttack).StatusEffect;

			Hit(scene.PlayerCharacter, scene.Hostile, 40f);

			// The gained effect is found through its Origin, which is the Vengeance instance; a 40
			// hit gives it Value 20, which is also the whole Might total.
			StatusEffectInstance gained = manager.FindFirstStatusEffect(e => e.Origin == vengeance);
			Assert.Equal(20f, gained.Value);
			Assert.Equal(20f, manager.CalculateValueForStat(StatusEffectType.Might));
		}

		[Fact]
		public void ATransferLinkSendsItsShareOfTheDamageToTheOwner()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			Health wolf = scene.Hostile.GetComponent<Health>();
			Health player = scene.PlayerCharacter.GetComponent<Health>();
			float wolfBefore = wolf.CurrentHealth, playerBefore = player.CurrentHealth;
			scene.HostileStatusEffects.AddNewEffect(Effect(GuardianLink), scene.PlayerAttack);

			// The link is on the wolf with the player's attack as origin; of a 40 hit the wolf
			// keeps 30 and the player loses the other 10.
			Assert.Equal(30f, Hit(scene.Hostile, scene.PlayerCharacter, 40f).FinalAdjustedDamage);

			Assert.Equal(wolfBefore - 30f, wolf.CurrentHealth);
			Assert.Equal(playerBefore - 10f, player.CurrentHealth);
		}

		[Fact]
		public void AReflectionTurnsTheAttackBackUntilItsPowerCapIsSpent()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			CharacterStats player = scene.PlayerCharacter.GetComponent<CharacterStats>();
			CharacterStats wolf = scene.Hostile.GetComponent<CharacterStats>();
			AttackBase bite = wolf.AddAbility(Get<GenericAbilityGameData>(VenomBite), AbilitySource.Ability).Attack;
			int basePower = wolf.GetRelatedPowerLevel(bite);
			StatusEffectInstance mirror = scene.PlayerStatusEffects.AddNewEffect(Effect(Mirror), scene.PlayerAttack).StatusEffect;
			// The override 4 - basePower brings the bite's power level to 4, whatever the wolf's
			// own level is.
			StatusEffectInstance surge = scene.HostileStatusEffects.AddNewEffectWithValueOverride(Effect(PowerSurge), bite, 4 - basePower).StatusEffect;

			DamageInfo first = IncomingAttack(bite, player);
			IncomingAttack(bite, player);
			Assert.True(first.IsMiss && first.IsReflected && first.NegateEffects);
			// Two reflected attacks at power 4 have spent 4 + 4 = 8 of the mirror without
			// destroying it.
			Assert.Equal(8f, mirror.GeneralTracker);
			Assert.False(mirror.Destroyed);
			surge.Remove();
			// The surge is swapped for one that sets the power to 3; the third reflection then
			// destroys the mirror, and a fourth attack is no longer reflected.
			scene.HostileStatusEffects.AddNewEffectWithValueOverride(Effect(PowerSurge), bite, 3 - basePower);
			IncomingAttack(bite, player);
			Assert.True(mirror.Destroyed);
			Assert.False(IncomingAttack(bite, player).IsReflected);
		}

		/// <summary>
		/// The attack as the attack code reports it to the defender once its roll is made.
		/// </summary>
		private static DamageInfo IncomingAttack(AttackBase attack, CharacterStats defender)
		{
			// The 5 damage never passes through Health, so only the roll-calculated notice reaches
			// the defender's effects.
			var damage = new DamageInfo(defender.gameObject, 5f, attack);
			defender.NotifyPostIncomingAttackRollCalculated(new CombatEventArgs(damage, attack.Owner, defender.gameObject));
			return damage;
		}

		[Fact]
		public void AChanceEffectFiresOnlyOnARollBelowItsChance()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			StatusEffectManager manager = scene.PlayerStatusEffects;
			manager.AddNewEffect(Effect(LuckyCharm), scene.PlayerAttack);

			// A roll band at 0.3 does not fire LuckyCharm and one at 0.2 does, so its chance lies
			// between the two bands.
			HitWithRoll(scene, 0.3f);
			Assert.Single(manager.StatusEffects);
			HitWithRoll(scene, 0.2f);
			Assert.Equal(2, manager.StatusEffects.Count);
		}

		private static void HitWithRoll(MainScene scene, float roll)
		{
			// Seeds are tried in order until the first Random.value falls in [roll, roll + 0.05);
			// the loop has no other exit.
			for (int seed = 0; ; seed++)
			{
				UnityEngine.Random.InitState(seed);
				float value = UnityEngine.Random.value;
				if (value >= roll && value < roll + 0.05f)
				{
					// Reseeding with the found seed makes the hit draw that same value, which
					// assumes the chance roll is the first draw the hit makes.
					UnityEngine.Random.InitState(seed);
					Hit(scene.PlayerCharacter, scene.Hostile, 5f);
					return;
				}
			}
		}
	}
}
