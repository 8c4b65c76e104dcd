/*
 * Tests how a single hit is worked out and applied: trap damage by difficulty, the hit roll
 * against accuracy and defense, effect durations and push distances by hit type, and combat log
 * entries. Also covers attack geometry, animation event effects, redirected and grappling attacks,
 * and area attacks aimed at a spot. Most tests place the wolf one unit along x from the player so
 * that melee reaches it. Where a test changes GameState.Instance.Difficulty, it puts the value
 * back in finally, because that state outlives the scene.
 */
namespace Tests.Combat
{
	using System.Collections.Generic;
	using System.Linq;
	using Game;
	using Game.GameData;
	using Host;
	using UnityEngine;
	using Xunit;

	public class AttackHitTests
	{
		[Fact]
		public void TrapDamageScalesWithDifficultyAgainstThePartyAndIsCutAgainstOthers()
		{
			MainScene scene = Fight.Scene();
			GameDifficulty difficulty = GameState.Instance.Difficulty;
			try
			{
				// The trap ability belongs to the wolf, and its damage is read against different
				// targets without striking.
				GenericAbility trap = scene.Hostile.GetComponent<AbilityList>().AddAbility(Fight.Data<GenericAbilityGameData>("Combat Trap"), AbilitySource.Trap);
				GameState.Instance.Difficulty = GameDifficulty.Normal;
				// Against the party, base damage follows difficulty: 30 on Normal and 20 on Easy.
				Assert.Equal(30f, trap.Attack.CalculateDamage(scene.PlayerCharacter).DamageBase);
				GameState.Instance.Difficulty = GameDifficulty.Easy;
				Assert.Equal(20f, trap.Attack.CalculateDamage(scene.PlayerCharacter).DamageBase);
				GameObject packmate = Fight.Wolf(scene, "Packmate", new Vector3(12f, 0f, 0f));
				// A target outside the party takes 10, less than the party takes on either
				// setting.
				Assert.Equal(10f, trap.Attack.CalculateDamage(packmate).DamageBase);
			}
			finally
			{
				GameState.Instance.Difficulty = difficulty;
			}
		}

		[Fact]
		public void ARollOf60WithAccuracy40AgainstDefense50MakesAMarginOf50OneShortOfAHit()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.AddEffect(scene.PlayerCharacter, "Unsteady Aim");
			Fight.AddEffect(scene.Hostile, "Thick Hide");
			CharacterStats wolf = scene.Hostile.GetComponent<CharacterStats>();
			AttackBase bite = Fight.Attack<AttackBase>(scene, "Unarmed");
			bite.Enter(scene.Hostile);
			// Overriding the wolf's attacker roll fixes every roll against it at 60.
			wolf.AttackerToHitRollOverride = 60;
			DamageInfo roll = bite.CalculateDamage(scene.Hostile);
			// With the two effects, accuracy is 40 and defense is 50. A roll of 60 gives 60 + 40 -
			// 50 = 50, which is a graze.
			Assert.Equal((60, 40, 50), (roll.RawHitRoll, roll.AccuracyRating, roll.DefenseRating));
			Assert.True(roll.IsGraze);
			// A roll of 61 gives a margin of 51, the lowest plain hit.
			wolf.AttackerToHitRollOverride = 61;
			Assert.True(bite.CalculateDamage(scene.Hostile).IsPlainHit);
		}

		[Fact]
		public void AMeleeHitAppliesItsEffectLongerOnACritAndShorterOnAGraze()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			CharacterStats wolf = scene.Hostile.GetComponent<CharacterStats>();
			StatusEffectGameData hobbled = Fight.Data<StatusEffectGameData>("Combat Hobbled");
			var durations = new List<float>();
			// Rolls of 60, 100 and 20 give a plain hit, a crit and a graze, and the plain hit's
			// duration is the base.
			foreach (int roll in new[] { 60, 100, 20 })
			{
				wolf.AttackerToHitRollOverride = roll;
				Fight.Strike(Fight.Attack<AttackBase>(scene, "Combat Hobbling Strike"), scene.Hostile);
				StatusEffectInstance effect = scene.HostileStatusEffects.StatusEffects.First(e => e.GameData == hobbled);
				durations.Add(effect.TotalDuration);
				// Clearing the effect on each pass lets First find the effect this strike applied.
				scene.HostileStatusEffects.ClearStatusEffect(effect);
			}
			Assert.True(durations[0] > 0f);
			Assert.Equal(durations[0] * GlobalGameSettingsGameData.Instance.CritEffectDurationMult, durations[1], 3);
			Assert.Equal(durations[0] * GlobalGameSettingsGameData.Instance.GrazeEffectDurationMult, durations[2], 3);
		}

		[Fact]
		public void ACriticalShovePushesTheTargetFurtherAndAPullStopsAtItsSource()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.SureAim(scene);
			Health wolf = scene.Hostile.GetComponent<Health>();
			Fight.Strike(Fight.Attack<AttackBase>(scene, "Combat Shove"), scene.Hostile);
			scene.Run(5);
			Assert.True(wolf.CurrentHealth < wolf.MaxHealth);
			// The critical shove pushes 2 units times CritMultiplier beyond the starting x of 1.
			Assert.Equal(1f + 2f * CharacterStats.CritMultiplier, scene.Hostile.transform.position.x, 3);

			scene.Hostile.transform.position = new Vector3(3f, 0f, 0f);
			// A negative distance pulls toward the source at the origin. From x = 3, a pull of 5
			// stops at 0 instead of passing on to -2.
			AttackBase.PushEnemyHelper(scene.Hostile, Vector3.zero, -5f, 15f);
			scene.Run(15);
			Assert.Equal(0f, scene.Hostile.transform.position.x, 3);
		}

		[Fact]
		public void TheCombatLogColorsFoesAttacksAndSkipsHiddenAttacksAndDeadTargets()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.Strike(Fight.Attack<AttackBase>(scene, "Unarmed"), scene.Hostile);
			// The last console line marks the player's hit with the friendly color.
			Assert.Equal(InGameHUD.Instance.FriendlyCombatLogColor, Game.Console.Messages[Game.Console.Messages.Count - 1].Color);
			AttackBase bite = AttackManager.AllocateAttack(Fight.Data<AttackBaseGameData>("Unarmed"), scene.Hostile);
			// The accuracy bonus of 300 lets the wolf's bite hit the player.
			bite.AccuracyBonus = 300;
			Fight.Strike(bite, scene.PlayerCharacter);
			Assert.Equal(InGameHUD.Instance.FoeCombatLogColor, Game.Console.Messages[Game.Console.Messages.Count - 1].Color);

			AttackBase silent = Fight.Attack<AttackBase>(scene, "Combat Silent Strike");
			Fight.Strike(silent, scene.Hostile);
			scene.Hostile.GetComponent<Health>().Kill();
			AttackBase late = Fight.Attack<AttackBase>(scene, "Unarmed");
			Fight.Strike(late, scene.Hostile);
			// No console line may carry damage info for the silent strike or for the strike on the
			// dead wolf.
			Assert.DoesNotContain(Game.Console.Messages, m => m.AttackData != null && m.AttackData.DamageInfo != null && (m.AttackData.Attack == silent || m.AttackData.Attack == late));
		}

		[Fact]
		public void AttackGeometryAimsNearTheEndOfReachAndTheHitAngleGoesAroundTheTarget()
		{
			MainScene scene = Fight.Scene();
			AttackBase blast = Fight.Attack<AttackBase>(scene, "Combat Blast");
			// The blast aims at 4.6 units. Doubling the animation time scale halves the hit time
			// to 0.5 and doubles the speed multiplier to 2.
			Assert.Equal(4.6f, blast.TotalIdealAttackDistance, 4);
			scene.PlayerCharacter.GetComponent<AnimationController>().TimeScale = 2f;
			Assert.Equal(0.5f, blast.GetAnimationHitTime(), 4);
			Assert.Equal(2f, blast.GetAttackSpeedMultiplier(), 4);

			scene.Hostile.transform.position = Vector3.zero;
			// The wolf faces +z at the origin, so an attacker at +x hits from 90 degrees and one
			// at -x hits from 270.
			scene.Hostile.transform.rotation = Quaternion.identity;
			AnimationController wolf = scene.Hostile.GetComponent<AnimationController>();
			AttackBase bite = Fight.Attack<AttackBase>(scene, "Unarmed");
			scene.PlayerCharacter.transform.position = new Vector3(1f, 0f, 0f);
			bite.Enter(scene.Hostile);
			bite.IncomingAttackFrame();
			Assert.Equal(90f, wolf.HitAngle, 3);
			scene.PlayerCharacter.transform.position = new Vector3(-1f, 0f, 0f);
			// IncomingAttackFrame is called again after the move, so the hit angle follows the
			// attacker's new position.
			bite.IncomingAttackFrame();
			Assert.Equal(270f, wolf.HitAngle, 3);
		}

		[Fact]
		public void AnimEventEffectsStartOncePerIdUntilClearedAndRecoveryFollows()
		{
			MainScene scene = Fight.Scene();
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Combat Flame Strike");
			attack.Enter(scene.Hostile);
			attack.TriggerAnimEventVFX(1);
			GameObject trail = GameObject.Find("Flame Trail");
			// A second trigger with id 1 while the first effect is live adds no copy.
			attack.TriggerAnimEventVFX(1);
			Assert.Single(scene.PlayerCharacter.GetComponentsInChildren<Transform>(), t => t.name == "Flame Trail");
			attack.ClearAnimEventVFX(1);
			scene.Run(1);
			// Unity's overloaded == makes a destroyed object equal null, so this checks for
			// destruction where Assert.Null would not.
			Assert.True(trail == null);
			attack.TriggerAnimEventVFX(1);
			// Once cleared, id 1 can start its effect again.
			Assert.NotNull(GameObject.Find("Flame Trail"));

			attack.EnterRecovery();
			// EnterRecovery starts a 1-second recovery on the attacker.
			Assert.Equal(1f, scene.PlayerCharacter.GetComponent<CharacterStats>().RecoveryTimer, 3);
		}

		[Fact]
		public void AMeleeAttackOnARedirectingTargetTurnsOnACreatureHostileToIt()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.AddEffect(scene.Hostile, "Combat Redirect Melee");
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Unarmed");
			attack.Enter(scene.Hostile);
			// The redirect effect turns the attack away from the wolf onto another creature that
			// is hostile to the wolf.
			Assert.NotSame(scene.Hostile, attack.TargetObject);
			Assert.True(scene.Hostile.GetComponent<Faction>().IsHostile(attack.TargetObject.GetComponent<Faction>()));
		}

		[Fact]
		public void AGrappleChecksItsHitAheadAndItsImpactReusesThatRollOnce()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.SureAim(scene);
			Health wolf = scene.Hostile.GetComponent<Health>();
			AttackGrapple grapple = Fight.Attack<AttackGrapple>(scene, "Combat Grapple");
			grapple.Enter(scene.Hostile);
			wolf.SetIsTargetable(false);
			int lines = Game.Console.Messages.Count;
			// With the wolf untargetable, the look-ahead check fails and writes one console line.
			Assert.False(grapple.CheckHit());
			Assert.Equal(lines + 1, Game.Console.Messages.Count);
			wolf.SetIsTargetable(true);
			// The impact reuses that failed roll, so the wolf is not hurt even though it is
			// targetable again.
			grapple.HitFrame();
			Assert.Equal(wolf.MaxHealth, wolf.CurrentHealth);
			// That roll has been used up, so a fresh strike rolls again and damages the wolf.
			Fight.Strike(grapple, scene.Hostile);
			Assert.True(wolf.CurrentHealth < wolf.MaxHealth);
		}

		[Fact]
		public void AMeleeAttackAimsMostOfItsReachAway()
		{
			MainScene scene = Fight.Scene();
			// The melee attack aims at 1.8 units.
			Assert.Equal(1.8f, Fight.Attack<AttackBase>(scene, "Combat Delayed Strike").TotalIdealAttackDistance, 4);
		}

		[Fact]
		public void TheWolfsBiteReachesThePlayerFromWhereItsAIStops()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1.4f, 0f, 0f);
			// From x = 1.4 the wolf's attack action arrives at 1.5 units, and its bite from there
			// must not be a forced miss.
			Assert.Equal(1.5f, AIBehaviorManager.AllocateAttackAction(scene.Hostile, scene.PlayerCharacter).GetArrivalDistance(), 4);
			AttackBase bite = scene.Hostile.GetComponent<CharacterStats>().PrimaryAttack;
			bite.Enter(scene.PlayerCharacter);
			Assert.False(bite.CalculateDamage(scene.PlayerCharacter).IsForcedMiss);
		}

		[Fact]
		public void ALocationTargetedBlastLandsOnTheCreaturesAroundTheSpot()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			Health wolf = scene.Hostile.GetComponent<Health>();
			AttackBase blast = Fight.Attack<AttackBase>(scene, "Combat Blast");
			// Aimed at a point one unit past the wolf, the blast still hits it, and after the hit
			// frame the attack is back to Idle.
			blast.Enter(scene.Hostile.transform.position + new Vector3(1f, 0f, 0f));
			blast.HitFrame();
			Assert.True(wolf.CurrentHealth < wolf.MaxHealth);
			Assert.Equal(AttackBase.State.Idle, blast.CurrentState);
		}

		[Fact]
		public void AnAttackThatCannotGrazeMissesOnAGrazingRoll()
		{
			MainScene scene = Fight.Scene();
			CharacterStats player = scene.PlayerCharacter.GetComponent<CharacterStats>();
			var roll = new DamageInfo(scene.Hostile, 0f, Fight.Attack<AttackBase>(scene, "Combat No Graze"));
			// ComputeHitType is given the player's MinimumRollToGraze as the roll. An attack that
			// cannot graze misses on it, while an unarmed attack grazes.
			CombatMath.ComputeHitType(player.MinimumRollToGraze, player, scene.Hostile.GetComponent<CharacterStats>(), roll);
			Assert.True(roll.IsMiss);
			roll = new DamageInfo(scene.Hostile, 0f, Fight.Attack<AttackBase>(scene, "Unarmed"));
			CombatMath.ComputeHitType(player.MinimumRollToGraze, player, scene.Hostile.GetComponent<CharacterStats>(), roll);
			Assert.True(roll.IsGraze);
		}

		[Fact]
		public void AreaHitsWarnAndCreditTheCreatureHitNotTheAttacksTarget()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			Health wolf = scene.Hostile.GetComponent<Health>();
			// At 1 health the wolf dies from the blast, which fires OnKill.
			wolf.SetCurrentHealth(1f);
			AttackBase blast = Fight.Attack<AttackBase>(scene, "Combat Blast");
			var killed = new List<GameObject>();
			blast.OnKill += (attack, e) => killed.Add(((CombatEventArgs)e).Victim);
			blast.Enter(scene.Hostile.transform.position);
			// Warning the target sets the Dodge bool on its Animator.
			blast.NotifyIncomingAttack(scene.Hostile);
			Assert.True(scene.Hostile.GetComponent<Animator>().GetBool(Animator.StringToHash("Dodge")));
			blast.HitFrame();
			// The kill event names the creature that was hit as the victim, not the point the
			// blast was aimed at.
			Assert.Equal(new[] { scene.Hostile }, killed);
		}
	}
}
