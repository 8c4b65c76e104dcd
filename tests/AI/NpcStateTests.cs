/*
 * Drives NPC behaviours in a freshly built MainScene and checks their visible effects frame by
 * frame. Each test runs one frame so characters start, fills parameters from AITest.Params, pushes
 * a behaviour onto a character's stack, then advances with scene.Run or AITest.RunUntil. It then
 * asserts on the current behaviour, waypoint occupancy, mover speeds, animation state and
 * controller flags. The scene's Hostile character plays a wolf, a guard, a summon or a pet
 * depending on the test, and the player character serves both as a threat and as a waypoint user.
 * Parameters are always set before the push, and several tests clear a stack so the next phase
 * starts empty.
 */
using System;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.AI
{
	public class NpcStateTests
	{
		/// <summary>
		/// Builds a character with the hostile stats and team at the given position and adds a
		/// Townie component, whose IsReacting flag the tests read; the final false is passed
		/// through unchanged.
		/// </summary>
		private static GameObject BuildTownie(MainScene scene, Vector3 position)
		{
			GameObject townie = scene.BuildCharacter("Townie", MainScene.HostileStatsID, MainScene.HostileTeamID, position, false);
			townie.AddComponent<Townie>();
			return townie;
		}

		[Fact]
		public void TownieCowersUntilItCanSlipPastThenFleesCallingForHelp()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			GameObject townie = BuildTownie(scene, new Vector3(0f, 0f, 2f));
			// The hostile stands at x = 3 beside the townie at (0, 0, 2), and the player is turned
			// toward the townie before the first frame, so the cower starts with the player
			// watching.
			scene.Hostile.transform.position = new Vector3(3f, 0f, 2f);
			player.GetComponent<AIController>().FaceTarget(townie);
			scene.Run(1);
			CowerParams cowerParams = AITest.Params<CowerParams>();
			cowerParams.SetTargetObject(scene.MarketStall.gameObject);
			AIBehavior cower = AITest.Push(townie, AIBehaviorType.Cower, cowerParams);
			// Pushing a cower aimed at the stall marks the stall as partially occupied at once,
			// before any frame has run.
			Assert.True(scene.MarketStall.IsPartiallyOccupied());
			// Ninety frames later the cower must still be current and the townie must report
			// IsReacting.
			scene.Run(90);
			Assert.Same(cower, AITest.Stack(townie).CurrentBehavior);
			Assert.True(townie.GetComponent<Townie>().IsReacting);

			// Turning the player to face -z, away from the townie, is the only change, and the
			// cower is expected to give way to Flee within 10 frames and release the stall.
			player.GetComponent<AIController>().FaceDirection(new Vector3(0f, 0f, -1f));
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(townie).CurrentBehavior.BehaviorType == AIBehaviorType.Flee, 10));
			Assert.False(scene.MarketStall.IsPartiallyOccupied());

			// Clearing the stack makes the second phase test a Flee pushed directly, not the one
			// the cower produced.
			AITest.Stack(townie).ClearAllBehaviors();
			FleeParams fleeParams = AITest.Params<FleeParams>();
			fleeParams.Enemy = player;
			fleeParams.LastSeenEnemyPosition = player.transform.position;
			fleeParams.Waypoint = scene.Shelter;
			fleeParams.Position = scene.Shelter.transform.position;
			fleeParams.Radius = 1f;
			// With PerformRequestHelpImmediately set, the assertions below expect that two frames
			// after the push the hostile is in PreparingToAct with the townie recorded as its
			// RequestHelpOrigin.
			fleeParams.PerformRequestHelpImmediately = true;
			AITest.Push(townie, AIBehaviorType.Flee, fleeParams);
			scene.Run(2);
			Assert.True(scene.Shelter.IsPartiallyOccupied() && townie.GetComponent<Townie>().IsReacting);
			// A fleeing townie is expected to run, so its DesiredSpeed must equal RunSpeed.
			Assert.Equal(townie.GetComponent<Mover>().RunSpeed, townie.GetComponent<Mover>().DesiredSpeed);
			Assert.Equal(AIBehaviorType.PreparingToAct, scene.Hostile.GetComponent<AIController>().GetCurrentBehaviorType());
			Assert.Same(townie, ((PreparingToActParams)AITest.Stack(scene.Hostile).CurrentBehavior.AIParams).RequestHelpOrigin);
		}

		[Fact]
		public void ReusedFleeLeavesTheLastTowniesFlagAlone()
		{
			MainScene scene = MainScene.Build();
			GameObject townie = BuildTownie(scene, new Vector3(0f, 0f, 5f));
			scene.Run(1);
			// Allocates a flee from the player toward (0, 0, 15) and keeps its first state so it
			// can be compared with a later allocation.
			AIBehavior flee = AIBehaviorManager.AllocateFleeBehavior(scene.PlayerCharacter, Vector3.zero, new Vector3(0f, 0f, 15f));
			FleeState state = (FleeState)flee.States[0];
			AITest.Stack(townie).PushBehavior(flee);
			scene.Run(1);
			AITest.Stack(townie).ClearAllBehaviors();
			// IsReacting is set by hand after the clear, so the final check shows whether running
			// the reused state on another character resets it.
			townie.GetComponent<Townie>().IsReacting = true;

			AIBehavior wolfFlee = AIBehaviorManager.AllocateFleeBehavior(scene.PlayerCharacter, Vector3.zero, new Vector3(20f, 0f, 0f));
			// The second allocation returns the same FleeState object as the first, so state
			// objects are reused across allocations.
			Assert.Same(state, wolfFlee.States[0]);
			AITest.Stack(scene.Hostile).PushBehavior(wolfFlee);
			scene.Run(1);
			AITest.Stack(scene.Hostile).ClearAllBehaviors();
			// The flag is still true: running and clearing the reused flee on the hostile leaves
			// alone the townie that last used that state.
			Assert.True(townie.GetComponent<Townie>().IsReacting);
		}

		[Fact]
		public void FleeToGuardEndsOnceTheGuardJoinsTheFight()
		{
			MainScene scene = MainScene.Build();
			GameObject townie = BuildTownie(scene, new Vector3(0f, 0f, 5f));
			scene.Run(1);
			FleeParams fleeParams = AITest.Params<FleeParams>();
			fleeParams.Enemy = scene.PlayerCharacter;
			// The guard is the hostile's Faction component, and the townie flees toward it.
			fleeParams.Guard = scene.Hostile.GetComponent<Faction>();
			fleeParams.Radius = 1f;
			AIBehavior flee = AITest.Push(townie, AIBehaviorType.FleeToGuard, fleeParams);
			scene.Run(3);
			// After three frames, with the guard not yet attacked, the flee-to-guard is still
			// current.
			Assert.Same(flee, AITest.Stack(townie).CurrentBehavior);
			// Reporting an attack by the player on the guard is the trigger; the townie's
			// behaviour must change within three frames.
			scene.Hostile.GetComponent<AIController>().NotifyAttacked(scene.PlayerCharacter, null, 1f);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(townie).CurrentBehavior != flee, 3));
		}

		[Fact]
		public void TownieWaitsOutWhatIsLeftOfItsStayThenGetsUpWithoutFreeingAnotherSpot()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			Waypoint stall = scene.MarketStall;
			scene.Run(1);
			TownieScheduleParams other = AITest.Params<TownieScheduleParams>();
			other.Waypoint = stall;
			// The hostile claims the stall first, so the player's use below finds it taken.
			AITest.Push(scene.Hostile, AIBehaviorType.UseWaypoint, other);
			Assert.True(stall.IsPartiallyOccupied());

			TownieScheduleParams stayed = AITest.Params<TownieScheduleParams>();
			stayed.Waypoint = stall;
			stayed.UseTime = 6f;
			AIBehavior over = AITest.Push(player, AIBehaviorType.UseWaypoint, stayed);
			// With the stall taken, the player's use is finished as soon as it is pushed and gone
			// after one frame, while the stall stays occupied by the hostile, so the failed use
			// freed nothing.
			Assert.True(over.CurrentState.IsFinished);
			scene.Run(1);
			Assert.NotSame(over, AITest.Stack(player).CurrentBehavior);
			Assert.True(stall.IsPartiallyOccupied());

			AITest.Stack(scene.Hostile).ClearAllBehaviors();
			// Clearing the hostile's stack releases the stall, and the hostile is then moved to x
			// = 10, clear of it.
			Assert.False(stall.IsPartiallyOccupied());
			scene.Hostile.transform.position = new Vector3(10f, 0f, 0f);
			TownieScheduleParams partly = AITest.Params<TownieScheduleParams>();
			partly.Waypoint = stall;
			partly.UseTime = 2f;
			AIBehavior use = AITest.Push(player, AIBehaviorType.UseWaypoint, partly);
			// The push snaps the player onto the stall's position at once.
			Assert.Equal(stall.transform.position, player.transform.position);
			scene.Run(88);
			// Frame counts bracket the stay: at 88 frames the use is not ready to exit, its
			// waypoint is the stall and an ambient animation plays.
			Assert.True(use.CurrentState.IsReadyForExit() == false && use.CurrentState.GetCurrentWaypoint() == stall);
			Assert.True(player.GetComponent<AnimationController>().IsPlayingAmbient());
			scene.Run(4);
			// The use is still current at 92 and at 120 frames and must end by frame 124, after
			// which the stall is free and the ambient animation has stopped.
			Assert.Same(use, AITest.Stack(player).CurrentBehavior);
			scene.Run(28);
			Assert.Same(use, AITest.Stack(player).CurrentBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior != use, 4));
			Assert.False(stall.IsPartiallyOccupied() || player.GetComponent<AnimationController>().IsPlayingAmbient());

			// The wolf can't play the lean, so once its stay is up it gets up without an exit.
			TownieScheduleParams wolfStay = AITest.Params<TownieScheduleParams>();
			// UseTime is left unset here, so the hostile's use is expected to last past 140 frames
			// and to end within 20 more.
			wolfStay.Waypoint = stall;
			AIBehavior wolfUse = AITest.Push(scene.Hostile, AIBehaviorType.UseWaypoint, wolfStay);
			scene.Run(140);
			Assert.Same(wolfUse, AITest.Stack(scene.Hostile).CurrentBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(scene.Hostile).CurrentBehavior != wolfUse, 20));
		}

		[Fact]
		public void ScheduleTakesCoverInBadWeatherAndRemembersWhereItsPatrolGotTo()
		{
			MainScene scene = MainScene.Build();
			GameObject townie = BuildTownie(scene, new Vector3(-5f, 0f, 15f));
			AISchedule schedule = townie.AddComponent<AISchedule>();
			// SetField writes private AISchedule fields: the destination becomes the patrol start,
			// with a fresh guid string alongside it.
			MainScene.SetField(schedule, "m_desiredDestinationObject", scene.PatrolStart.gameObject);
			MainScene.SetField(schedule, "m_desiredDestinationObjectGuid", Guid.NewGuid().ToString());
			schedule.CanReactToWeather = true;
			schedule.WeatherReactionType = AIController.WeatherReactionType.SeekCover;
			// In treacherous weather with SeekCover set, the schedule is expected after two frames
			// to report reacting and moving, to send its patrol sub-behaviour to the shelter and
			// to set the mover's street bias.
			scene.WeatherManager.IsCurrentConditionTreacherous = true;
			scene.Run(1);
			FollowScheduleParams scheduleParams = AITest.Params<FollowScheduleParams>();
			AIBehavior follow = AITest.Push(townie, AIBehaviorType.FollowSchedule, scheduleParams);
			scene.Run(2);
			var state = (FollowScheduleState)follow.CurrentState;
			Assert.True(state.IsReactingToWeather && state.IsMoving);
			Assert.Same(scene.Shelter, ((PatrolParams)state.SubBehavior.AIParams).CurrentWaypoint);
			Assert.True(townie.GetComponent<Mover>().BiasToUseStreet);

			scene.WeatherManager.IsCurrentConditionTreacherous = false;
			// Clearing the stack leaves the shelter recorded as MidPatrolWaypoint in the old
			// params and turns the street bias off.
			AITest.Stack(townie).ClearAllBehaviors();
			Assert.Same(scene.Shelter, scheduleParams.MidPatrolWaypoint);
			Assert.False(townie.GetComponent<Mover>().BiasToUseStreet);
			// A new follow with fresh params in fair weather heads for the patrol start rather
			// than the shelter.
			follow = AITest.Push(townie, AIBehaviorType.FollowSchedule, AITest.Params<FollowScheduleParams>());
			scene.Run(2);
			Assert.Same(scene.PatrolStart, ((PatrolParams)follow.CurrentState.SubBehavior.AIParams).CurrentWaypoint);
			// Writing a new guid to the schedule while it runs is expected to end the current
			// follow within one frame.
			MainScene.SetField(schedule, "m_desiredDestinationObjectGuid", Guid.NewGuid().ToString());
			scene.Run(1);
			Assert.NotSame(follow, AITest.Stack(townie).CurrentBehavior);
		}

		[Fact]
		public void SummonFollowsAtThePaceItsDistanceCallsForAndSharesTheRetreatPoint()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			GameObject summon = scene.Hostile;
			// The summon starts 8 units behind on x while the player walks toward x = 20, so the
			// gap is wide enough that the follow is expected to run at first.
			summon.transform.position = new Vector3(-8f, 0f, 0f);
			scene.Run(1);
			summon.GetComponent<AIController>().Summoner = player;
			player.GetComponent<AIController>().RecordRetreatPosition(new Vector3(4f, 0f, 4f));
			player.GetComponent<Mover>().PathTo(new Vector3(20f, 0f, 0f), 0.1f, MovementType.Walk);
			AITest.Push(summon, AIBehaviorType.Follow, AITest.Params<Onyx.AIParams>());
			scene.Run(3);
			Mover mover = summon.GetComponent<Mover>();
			Assert.Equal(mover.RunSpeed, mover.DesiredSpeed);
			// The retreat position recorded on the player is expected to show up as the summon's
			// RetreatPosition.
			Assert.Equal(new Vector3(4f, 0f, 4f), summon.GetComponent<AIController>().RetreatPosition);
			// Within 150 frames the summon must drop to walk speed, and by then it must be within
			// 3 units of the player in 2D.
			Assert.True(AITest.RunUntil(scene, () => mover.DesiredSpeed == mover.WalkSpeed, 150));
			Assert.True(Onyx.Math.Distance2D(player.transform.position, summon.transform.position) < 3f);
		}

		[Fact]
		public void SummonThatRestartsFollowingAfterItsSummonerStoppedGoesToTheSummoner()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			GameObject summon = scene.Hostile;
			scene.Run(1);
			summon.GetComponent<AIController>().Summoner = player;
			Mover playerMover = player.GetComponent<Mover>();
			playerMover.PathTo(new Vector3(15f, 0f, 10f), 0.1f, MovementType.Walk);
			// Waits until the player's Goal is the zero vector, taken as the end of its path, so
			// the follow begins with the summoner standing still.
			Assert.True(AITest.RunUntil(scene, () => playerMover.Goal == Vector3.zero, 300));
			AITest.Push(summon, AIBehaviorType.Follow, AITest.Params<Onyx.AIParams>());
			scene.Run(240);
			// The allowed gap is 1.5 plus a 0.1 margin.
			Assert.True(Onyx.Math.Distance2D(player.transform.position, summon.transform.position) <= 1.5f + 0.1f);
		}

		[Fact]
		public void PetFollowsIdlesFidgetsAndInvestigatesNearItsSummoner()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			GameObject pet = scene.Hostile;
			AIController petAI = pet.GetComponent<AIController>();
			scene.Run(1);
			petAI.Summoner = player;
			petAI.SummonType = AISummonType.Pet;
			Mover mover = pet.GetComponent<Mover>();
			// Two rounds check that a repeated pet follow behaves the same: each time the pet is
			// reset to x = 10, must run, must end within 120 frames and must stop within 1.6 of
			// the player.
			for (int follows = 0; follows < 2; follows++)
			{
				pet.transform.position = new Vector3(10f, 0f, 0f);
				AIBehavior follow = AITest.Push(pet, AIBehaviorType.PetFollow, AITest.Params<Onyx.AIParams>());
				scene.Run(2);
				Assert.Equal(mover.RunSpeed, mover.DesiredSpeed);
				Assert.True(AITest.RunUntil(scene, () => AITest.Stack(pet).CurrentBehavior != follow, 120));
				Assert.InRange(Onyx.Math.Distance2D(player.transform.position, pet.transform.position), 0f, 1.6f);
				// Reads Mover's private OnMovementBlocked event field by reflection; null means no
				// handler is still subscribed after the follow ends, so repeated follows do not
				// build up handlers.
				var blocked = (EventHandler)typeof(Mover).GetField("OnMovementBlocked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(mover);
				Assert.Null(blocked);
			}

			TimerParams idleFor = AITest.Params<TimerParams>();
			AIBehavior idle = AITest.Push(pet, AIBehaviorType.PetIdle, idleFor);
			scene.Run(2);
			// The idle picks its own Duration between 2 and 10 and, while running, holds a
			// positive timer with the mover disabled.
			Assert.InRange(idleFor.Duration, 2f, 10f);
			Assert.True(idleFor.Timer > 0f && !mover.enabled);
			AITest.Stack(pet).PopCurrentBehavior();

			AIBehavior fidget = AITest.Push(pet, AIBehaviorType.PetFidget, AITest.Params<TimerParams>());
			scene.Run(2);
			// The fidget must play the Attack animation, passing 2 as the second argument, and end
			// within 60 frames.
			Assert.True(pet.GetComponent<AnimationController>().IsPlayingAnimation(AnimationType.Attack, 2));
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(pet).CurrentBehavior != fidget, 60));

			// Five pushes check that each investigate goal lies 3.5 to 4.5 from the player across
			// several goals.
			for (int i = 0; i < 5; i++)
			{
				AIBehavior investigate = AITest.Push(pet, AIBehaviorType.PetInvestigate, AITest.Params<Onyx.AIParams>());
				scene.Run(2);
				Assert.InRange(Onyx.Math.Distance2D(player.transform.position, mover.Goal), 3.5f, 4.5f);
				AITest.Stack(pet).PopCurrentBehavior();
			}
		}

		[Fact]
		public void DialogueHoldsTheConversationAnimationUntilTheConversationEnds()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			AnimationController anim = wolf.GetComponent<AnimationController>();
			AIBehavior none = AITest.Push(wolf, AIBehaviorType.Dialogue, AITest.Params<DialogueParams>());
			// With no conversation given, the dialogue is finished as soon as it is pushed.
			Assert.True(none.CurrentState.IsFinished);
			scene.Run(1);

			var conversation = new FlowChartPlayer();
			scene.ConversationManager.StartConversation(conversation);
			DialogueParams talk = AITest.Params<DialogueParams>();
			talk.Conversation = conversation;
			talk.DesiredAnimation = 3;
			talk.Target = scene.PlayerCharacter;
			talk.FaceUser = true;
			AIBehavior dialogue = AITest.Push(wolf, AIBehaviorType.Dialogue, talk);
			// DesiredAnimation 3 is applied to DialogueVariation on push, and it reads 0 again
			// once the conversation ends and the behaviour leaves the stack.
			Assert.Equal(3, anim.DialogueVariation);
			scene.Run(10);
			Assert.Same(dialogue, AITest.Stack(wolf).CurrentBehavior);
			Assert.True(wolf.GetComponent<AIController>().IsFacingTarget(scene.PlayerCharacter.transform.position));
			scene.ConversationManager.EndConversation(conversation);
			scene.Run(1);
			Assert.NotSame(dialogue, AITest.Stack(wolf).CurrentBehavior);
			Assert.Equal(0, anim.DialogueVariation);
		}

		[Fact]
		public void LurkerStaysHiddenAndInactiveUntilReleasedThenEmergesToIdle()
		{
			MainScene scene = MainScene.Build();
			GameObject wolf = scene.Hostile;
			EmergeController emerge = wolf.AddComponent<EmergeController>();
			AlphaControl alpha = wolf.AddComponent<AlphaControl>();
			scene.Run(1);
			AnimationController anim = wolf.GetComponent<AnimationController>();
			EmergeParams emergeParams = AITest.Params<EmergeParams>();
			emergeParams.AnimVariation = 2;
			AIBehavior lurk = AITest.Push(wolf, AIBehaviorType.EmergeLurk, emergeParams);
			// Entering the lurk copies AnimVariation into EmergeIndex and raises the lurk counter
			// to 1, while the emerge counter stays at 0.
			Assert.Equal((2, 1, 0), (anim.EmergeIndex, GlobalVariables.Instance.GetVariable(MainScene.WolfEmergeLurksVariable), GlobalVariables.Instance.GetVariable(MainScene.WolfEmergesVariable)));
			Assert.False(wolf.GetComponent<Health>().IsTargetable() || wolf.GetComponent<Faction>().enabled);
			Assert.True(wolf.GetComponent<AIController>().ThreatDisabled);
			// Setting LeaveLurkState does not act at once: the state is still EmergeLurkState
			// after 3 frames and becomes EmergeState after 2 more, which raises the emerge counter
			// to 1.
			emerge.LeaveLurkState = true;
			scene.Run(3);
			Assert.IsType<EmergeLurkState>(lurk.CurrentState);
			scene.Run(2);
			Assert.IsType<EmergeState>(lurk.CurrentState);
			Assert.True(wolf.GetComponent<AIController>().IsEmerging);
			Assert.Equal(1, GlobalVariables.Instance.GetVariable(MainScene.WolfEmergesVariable));
			// The behaviour must end within 3 more frames and undo every lurk effect: index 0,
			// targetable, faction enabled, threat and emerging flags off.
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(wolf).CurrentBehavior != lurk, 3));
			Assert.Equal(0, anim.EmergeIndex);
			Assert.True(wolf.GetComponent<Health>().IsTargetable() && wolf.GetComponent<Faction>().enabled);
			Assert.False(wolf.GetComponent<AIController>().ThreatDisabled || wolf.GetComponent<AIController>().IsEmerging);
		}

		[Fact]
		public void WaitsFaceWhatTheyAreGivenAndATimedWaitTakesItsParamsOverItsSettings()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			Mover mover = wolf.GetComponent<Mover>();
			// The wolf is given a path first, so the Inactive check shows its movement halted,
			// with the mover disabled and not moving.
			mover.PathTo(new Vector3(20f, 0f, 0f), 0.1f, MovementType.Walk);
			AITest.Push(wolf, AIBehaviorType.Inactive, AITest.Params<Onyx.AIParams>());
			scene.Run(2);
			Assert.False(mover.enabled || mover.IsMoving);
			AITest.Stack(wolf).PopCurrentBehavior();
			// The test re-enables the mover itself after popping Inactive.
			mover.enabled = true;

			MoveParams lookAt = AITest.Params<MoveParams>();
			lookAt.Position = new Vector3(10f, 0f, -5f);
			AITest.Push(wolf, AIBehaviorType.Wait, lookAt);
			scene.Run(2);
			// A Wait given MoveParams turns the wolf to face that Position.
			Assert.True(wolf.GetComponent<AIController>().IsFacingTarget(lookAt.Position));
			AITest.Stack(wolf).PopCurrentBehavior();

			AIBehavior settings = AITest.Push(wolf, AIBehaviorType.WaitDuration, AITest.Params<Onyx.AIParams>());
			// shortWait is built here but pushed only after the settings-driven wait ends.
			WaitDurationParams shortWait = AITest.Params<WaitDurationParams>();
			shortWait.WaitDuration = 1.5f;
			scene.Run(80);
			// With plain AIParams the wait runs on its own setting: it is still current at 80
			// frames and must end within 15 more.
			Assert.Same(settings, AITest.Stack(wolf).CurrentBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(wolf).CurrentBehavior != settings, 15));
			AIBehavior timed = AITest.Push(wolf, AIBehaviorType.WaitDuration, shortWait);
			scene.Run(40);
			// With WaitDuration 1.5 the wait is still current at 40 frames and must end within 10
			// more, sooner than the settings-driven wait, and the controller then falls back to
			// Idle.
			Assert.Same(timed, AITest.Stack(wolf).CurrentBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(wolf).CurrentBehavior != timed, 10));
			Assert.Equal(AIBehaviorType.Idle, wolf.GetComponent<AIController>().GetCurrentBehaviorType());
		}
	}
}
