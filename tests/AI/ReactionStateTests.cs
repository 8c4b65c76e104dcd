/*
 * Checks how reaction behaviours on the wolf start, last and end: launch arcs, hit, knockdown and
 * ground-impact timers, paralysis, unconsciousness, death and gibbing. Each test builds a
 * MainScene, runs one frame, then pushes a behaviour or triggers it through Health or a strike,
 * and steps frames to find when it ends. Launch drives a launch frame by frame and measures the
 * arc of the model's ModelVisuals child. The frame windows in the asserts are the contract these
 * tests pin down.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.AI
{
	public class ReactionStateTests
	{
		/// <summary>
		/// Fixed IDs of status-effect game data that Launch loads through ResourceManager. The
		/// tests rely only on the arcs these effects produce.
		/// </summary>
		private static readonly Guid Launch3ID = new Guid("73bf59c9-e4cc-431c-92dd-ef1303ef0249");
		private static readonly Guid Launch5ID = new Guid("694060d0-4d6e-401d-a824-dc98d496a328");
		private static readonly Guid Launch10ID = new Guid("7f43c34d-5274-4ecf-a5a1-5f97185babca");

		/// <summary>
		/// Launches the wolf by the effects given and returns the peak height its model reached, the
		/// frames it was in the air, and whether its UI info stayed hidden while it was.
		/// </summary>
		private static (float peak, int frames, bool hidden) Launch(MainScene scene, params Guid[] effectIDs)
		{
			GameObject wolf = scene.Hostile;
			StatusEffectInstanceParams launchParams = AITest.Params<StatusEffectInstanceParams>();
			// Every ID becomes one status effect instance in the params, so several effects can be
			// passed together.
			foreach (Guid id in effectIDs)
			{
				launchParams.StatusEffects.Add(new StatusEffectInstance { GameData = ResourceManager.GetGameDataObject<StatusEffectGameData>(id) });
			}
			AIBehavior launch = AITest.Push(wolf, AIBehaviorType.Launched, launchParams);
			Transform model = wolf.transform.Find("ModelVisuals");
			float peak = 0f;
			int frames = 0;
			bool hidden = true;
			// The loop stops once the launch is no longer current, or after 100 frames so that a
			// launch that never ends cannot hang the test.
			while (AITest.Stack(wolf).CurrentBehavior == launch && frames < 100)
			{
				// Sampled before each frame, so hidden stays true only if the UI info was hidden
				// and the AI busy at every step of the flight.
				hidden &= wolf.GetComponent<Faction>().HideUIInfo && wolf.GetComponent<AIController>().IsBusy;
				scene.Run(1);
				frames++;
				// The model's world height is read after each frame, and peak keeps the highest
				// value.
				peak = Mathf.Max(peak, model.position.y);
			}
			return (peak, frames, hidden);
		}

		[Fact]
		public void LaunchArcsOnTheStrongestEffectAndAReusedStateLaunchesAfresh()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			(float peak, int frames, bool hidden) high = Launch(scene, Launch3ID, Launch10ID, Launch5ID);
			Assert.InRange(high.peak, 2.2f, 2.5f);
			Assert.InRange(high.frames, 29, 33);
			Assert.True(high.hidden);
			Assert.False(scene.Hostile.GetComponent<Faction>().HideUIInfo);
			// After landing, the UI info shows again and the model's local height is back at 0.
			Assert.Equal(0f, scene.Hostile.transform.Find("ModelVisuals").localPosition.y);

			(float peak, int frames, bool hidden) low = Launch(scene, Launch3ID);
			Assert.InRange(low.peak, 0.15f, 0.23f);
			Assert.InRange(low.frames, 8, 11);
		}

		[Fact]
		public void ReactionsLastForTheirAnimationOrTheirTimer()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			AnimationController anim = wolf.GetComponent<AnimationController>();
			AIBehavior hit = AITest.Push(wolf, AIBehaviorType.HitReact, AITest.Params<Onyx.AIParams>());
			scene.Run(1);
			// The hit reaction lasts as long as the tagged "hit" animation state entered here: it
			// holds 10 frames and ends within 10 more.
			anim.AnimPlayer.EnterTaggedState("hit", 0.5f);
			scene.Run(10);
			Assert.Same(hit, AITest.Stack(wolf).CurrentBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(wolf).CurrentBehavior != hit, 10));

			TimerParams downFor = AITest.Params<TimerParams>();
			downFor.Duration = 1f;
			// KnockedDown with Duration 1 holds 25 frames and ends within 10 more.
			AIBehavior down = AITest.Push(wolf, AIBehaviorType.KnockedDown, downFor);
			scene.Run(25);
			Assert.Same(down, AITest.Stack(wolf).CurrentBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(wolf).CurrentBehavior != down, 10));

			TimerParams impactFor = AITest.Params<TimerParams>();
			impactFor.Duration = 5f;
			AIBehavior impact = AITest.Push(wolf, AIBehaviorType.GroundImpact, impactFor);
			scene.Run(15);
			((GroundImpactState)impact.CurrentState).Clear();
			scene.Run(1);
			Assert.NotSame(impact, AITest.Stack(wolf).CurrentBehavior);

			AITest.Push(wolf, AIBehaviorType.Paralyzed, AITest.Params<Onyx.AIParams>());
			scene.Run(2);
			Assert.True(anim.IsAnimationFrozen && wolf.GetComponent<Mover>().Frozen);
			// Popping Paralyzed releases the frozen animation and mover at once, without another
			// frame.
			AITest.Stack(wolf).PopCurrentBehavior();
			Assert.False(anim.IsAnimationFrozen || wolf.GetComponent<Mover>().Frozen);
		}

		[Fact]
		public void AWolfHitByAnInterruptingBeamGoesForThePlayerOnceItsHitReactionEnds()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			AIController ai = wolf.GetComponent<AIController>();
			wolf.transform.position = new Vector3(4f, 0f, 3f);
			// The to-hit override on the wolf's stats is set so that the beam's strike lands, as
			// the HitReact check that follows confirms.
			wolf.GetComponent<CharacterStats>().AttackerToHitRollOverride = 70;
			Tests.Combat.Fight.Strike(Tests.Combat.Fight.Attack<AttackBase>(scene, "Combat Beam"), wolf);
			Assert.Equal(AIBehaviorType.HitReact, ai.GetCurrentBehaviorType());
			// RunUntil is called without a frame limit here. When the hit reaction ends, the wolf
			// moves straight to PreparingToAct and within 10 frames is under 4.5 units from the
			// player.
			Assert.True(AITest.RunUntil(scene, () => ai.GetCurrentBehaviorType() != AIBehaviorType.HitReact));
			Assert.Equal(AIBehaviorType.PreparingToAct, ai.GetCurrentBehaviorType());
			scene.Run(10);
			Assert.True(Vector3.Distance(wolf.transform.position, scene.PlayerCharacter.transform.position) < 4.5f);
		}

		[Fact]
		public void KnockedOutCharacterRevivesOnlyWithNoEnemyNearUnlessCleared()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject player = scene.PlayerCharacter;
			Health health = player.GetComponent<Health>();
			health.KnockOut(scene.Hostile, null);
			var unconscious = (UnconsciousState)AITest.State(player);
			scene.Run(15);
			// Clear on the unconscious state does not wake the character in the same frame: it
			// stays down for 10 more frames and revives within the 10 after that.
			unconscious.Clear();
			scene.Run(10);
			Assert.True(health.IsUnconscious);
			Assert.True(AITest.RunUntil(scene, () => !health.IsUnconscious, 10));

			health.KnockOut(scene.Hostile, null);
			// With the hostile still close, the character stays down through 100 frames. Moving
			// the hostile 30 units away lets it revive within one frame and go Idle.
			scene.Run(100);
			Assert.True(health.IsUnconscious);
			scene.Hostile.transform.position = new Vector3(30f, 0f, 0f);
			scene.Run(1);
			Assert.False(health.IsUnconscious);
			Assert.Equal(AIBehaviorType.Idle, player.GetComponent<AIController>().GetCurrentBehaviorType());
		}

		[Fact]
		public void DeadBodyDropsItsColliderAndIsClearedAwayAfterItsDecay()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			// Kill switches to DeadState and disables the collider at once.
			Collider collider = wolf.AddComponent<Collider>();
			wolf.GetComponent<Health>().Kill(scene.PlayerCharacter);
			Assert.IsType<DeadState>(AITest.State(wolf));
			Assert.False(collider.enabled);
			// The body survives 295 frames and is destroyed within the next 10. Its collider is
			// enabled again by then.
			scene.Run(295);
			Assert.False(AITest.Stack(wolf).IsDestroyed);
			scene.Run(10);
			Assert.True(AITest.Stack(wolf).IsDestroyed);
			Assert.True(collider.enabled);
		}

		[Fact]
		public void ABodyKilledByACriticalBlowBurstsIntoGibsAndIsRemovedAtOnce()
		{
			MainScene scene = MainScene.Build();
			GameObject wolf = scene.BuildCharacter("Bloated Wolf", MainScene.BloatedWolfStatsID, MainScene.HostileTeamID, new Vector3(1f, 0f, 0f), false);
			Tests.Combat.Fight.SureAim(scene);
			scene.Run(1);
			// One health point left and SureAim make the unarmed strike kill.
			wolf.GetComponent<Health>().SetCurrentHealth(1f);
			Tests.Combat.Fight.Strike(Tests.Combat.Fight.Attack<AttackBase>(scene, "Unarmed"), wolf);
			Assert.True(wolf.GetComponent<Health>().WillGib);
			Assert.NotNull(GameObject.Find("Beast_Gibs(Clone)"));
			scene.Run(2);
			// Comparing with null uses Unity's overloaded equality, which is true once the object
			// has been destroyed, here within 2 frames.
			Assert.True(wolf == null);
		}
	}
}
