/*
 * Tests an attack's path from allocation through Enter, the animation hit frame, a delayed impact
 * and completion. Also covers repeat attacks, binary save and load, the debug attack log and the
 * disengagement effect. Each test gets its scene from Fight.Scene and advances time either in
 * frames through scene.Run or in seconds through EngineLoop.Step. Progress is counted through the
 * attack's OnEntered, OnPreImpact and OnComplete events.
 */
namespace Tests.Combat
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using Game;
	using Game.GameData;
	using Host;
	using UnityEngine;
	using Xunit;

	public class AttackFlowTests
	{
		[Fact]
		public void AllocateAttackMakesTheClassOfTheDataAndRefusesNoData()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = Fight.Scene();
				// The class that is allocated follows the data: grapple data gives an
				// AttackGrapple owned by the player.
				AttackBase grapple = AttackManager.AllocateAttack(Fight.Data<AttackBaseGameData>("Combat Grapple"), scene.PlayerCharacter);
				Assert.IsType<AttackGrapple>(grapple);
				Assert.Same(scene.PlayerCharacter, grapple.Owner);
				Assert.Empty(log.Errors);
				// Null data gives no attack and exactly one logged error.
				Assert.Null(AttackManager.AllocateAttack(null, scene.PlayerCharacter));
				Assert.Single(log.Errors);
			}
		}

		[Fact]
		public void ResolveAfterDelayWaitsForTheDelayInGameTime()
		{
			MainScene scene = Fight.Scene();
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Unarmed");
			int entered = 0;
			attack.OnEntered += (a, e) => entered++;
			attack.TargetObject = scene.Hostile;
			attack.ResolveAfterDelay(0.5f);
			// After 0.4 seconds the 0.5-second delay has not elapsed. The third step passes it,
			// and the attack enters once.
			EngineLoop.Step(0.2f);
			EngineLoop.Step(0.2f);
			Assert.Equal(0, entered);
			EngineLoop.Step(0.2f);
			Assert.Equal(1, entered);
			// A zero delay enters at once, without any step.
			attack.ResolveAfterDelay(0f);
			Assert.Equal(2, entered);
		}

		[Fact]
		public void AnAttackRunsFromEnterThroughItsDelayedImpactToCompletion()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Combat Delayed Strike");
			AnimationController animation = scene.PlayerCharacter.GetComponent<AnimationController>();
			// The animation's hit event is wired to HitFrame, so AnimEventHit below moves the
			// attack into its Independent state.
			animation.OnEventHit += (sender, e) => attack.HitFrame();
			int entered = 0, impacts = 0, completed = 0;
			attack.OnEntered += (a, e) => entered++;
			attack.OnPreImpact += (a, e) => impacts++;
			attack.OnComplete += (a, e) => completed++;

			attack.Enter(scene.Hostile);
			Assert.Equal((AttackBase.State.Entered, 1), (attack.CurrentState, entered));
			animation.AnimEventHit(new AnimationEvent());
			Assert.Equal(AttackBase.State.Independent, attack.CurrentState);
			// After a second HitFrame and Exit, the attack stays Independent with no impact by
			// frame 8. By frame 11 there is one impact and one completion, and the attack is back
			// to Idle.
			attack.HitFrame();
			attack.Exit();
			scene.Run(8);
			Assert.Equal((AttackBase.State.Independent, 0), (attack.CurrentState, impacts));
			scene.Run(3);
			Assert.Equal((AttackBase.State.Idle, 1, 1), (attack.CurrentState, impacts, completed));
		}

		[Fact]
		public void ARepeatAttacksEffectStrikesAgainAfterItsExtraValue()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.AddEffect(scene.PlayerCharacter, "Combat Repeat Attacks");
			int attacked = 0;
			scene.Hostile.GetComponent<Health>().OnAttacked.Subscribe((go, e) => attacked++);
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Unarmed");
			Fight.Strike(attack, scene.Hostile);
			Assert.Equal(1, attacked);
			// The repeat waits for the effect's extra value: no second hit within 14 frames, and
			// one by 16.
			scene.Run(14);
			Assert.Equal(1, attacked);
			scene.Run(2);
			Assert.Equal(2, attacked);
		}

		[Fact]
		public void AMeleeAttackSavesItsDataAndLoadsOnlyItsOwnVersion()
		{
			MainScene scene = Fight.Scene();
			AttackMelee attack = Fight.Attack<AttackMelee>(scene, "Combat Delayed Strike");
			var loaded = new AttackMelee();
			// The data reference survives the round trip as the same object.
			loaded.Load(new BinaryReader(new MemoryStream(Save(attack))), AttackMelee.SaveVersion);
			Assert.Same(attack.AttackData, loaded.AttackData);

			attack.AttackData = null;
			loaded.Load(new BinaryReader(new MemoryStream(Save(attack))), AttackMelee.SaveVersion);
			// Null data loads back as AttackBaseGameData.Empty. Any version other than
			// SaveVersion, here 2, throws.
			Assert.Same(AttackBaseGameData.Empty, loaded.AttackData);
			Assert.Throws<Exception>(() => loaded.Load(new BinaryReader(new MemoryStream(Save(attack))), 2));
		}

		private static byte[] Save(AttackBase attack)
		{
			var stream = new MemoryStream();
			attack.Save(new BinaryWriter(stream));
			// ToArray copies the bytes the attack wrote, so each Load reads from its own new
			// stream.
			return stream.ToArray();
		}

		[Fact]
		public void TheDebugAttackLogRecordsOnlyWhileEnabledAndForgetsEntries()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Unarmed");
			Fight.Strike(attack, scene.Hostile);
			// The private m_debugData list is fetched once through reflection and read again after
			// each step.
			IList entries = (IList)typeof(DebugAttacks).GetField("m_debugData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DebugAttacks.Instance);
			Assert.Empty(entries);

			DebugAttacks.Instance.enabled = true;
			Fight.Strike(attack, scene.Hostile);
			DebugAttacks.LogProjectileStatic(Vector3.zero, 0.5f, Fight.Attack<AttackRanged>(scene, "Combat Chain Bolt"));
			// With the log enabled, one strike and one projectile log make three entries.
			Assert.Equal(3, entries.Count);
			scene.Run(1);
			// One frame later only the projectile entry is dead; after 60 more frames all three
			// are.
			Assert.Equal(new[] { false, false, true }, IsDead(entries));
			scene.Run(60);
			Assert.Equal(new[] { true, true, true }, IsDead(entries));
		}

		private static bool[] IsDead(IList entries)
		{
			var dead = new bool[entries.Count];
			for (int i = 0; i < entries.Count; i++)
			{
				// Each entry's public IsDead field is read through reflection on that entry's own
				// type.
				dead[i] = (bool)entries[i].GetType().GetField("IsDead").GetValue(entries[i]);
			}
			return dead;
		}

		[Fact]
		public void ADisengagementHitLaunchesTheScenesDisengagementEffect()
		{
			MainScene scene = Fight.Scene();
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			Fight.SureAim(scene);
			AttackBase attack = Fight.Attack<AttackBase>(scene, "Unarmed");
			attack.CloneAndResolveDisengagement(scene.Hostile);
			// Instantiate names a copy with its prefab's name plus the suffix (Clone), so the
			// effect is found that way.
			GameObject effect = GameObject.Find(scene.AttackFx.DefaultDisengagementFx.name + "(Clone)");
			Assert.NotNull(effect);
			Assert.Equal(scene.PlayerCharacter.transform.position, effect.transform.position);
		}
	}
}
