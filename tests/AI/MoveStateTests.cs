/*
 * Tests movement behaviors: party pace, jumps, patrols to waypoints, waiting for a blocker and
 * scripted moves. Each test builds a MainScene and sets run speeds by reflection where it needs
 * them. It pushes a move, patrol, jump or wait onto a character's stack and steps frames, raising
 * animation events by hand. It then checks DesiredSpeed, states, positions, waypoint reservation
 * and a global variable set by scripts.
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
	public class MoveStateTests
	{
		[Fact]
		public void SelectedPartyRunsAtItsSlowestPaceAndAJumpOnTheWayHoldsBackOtherBehaviors()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			// Two companions on the party team are built at 4 and 6 run speed around a player at
			// 5, and all three are selected.
			GameObject slow = scene.BuildCharacter("Slow Companion", MainScene.PlayerStatsID, MainScene.PartyTeamID, new Vector3(0f, 0f, 3f), true);
			GameObject fast = scene.BuildCharacter("Fast Companion", MainScene.PlayerStatsID, MainScene.PartyTeamID, new Vector3(0f, 0f, -3f), true);
			Mover mover = player.GetComponent<Mover>();
			MainScene.SetField(mover, "m_runSpeed", 5f);
			MainScene.SetField(slow.GetComponent<Mover>(), "m_runSpeed", 4f);
			MainScene.SetField(fast.GetComponent<Mover>(), "m_runSpeed", 6f);
			scene.Run(1);
			foreach (GameObject member in new[] { player, slow, fast })
			{
				PartyManager.Instance.GetPartyMemberData(member).Selected = true;
			}
			var goal = new GameObject("Goal");
			goal.transform.position = new Vector3(10f, 0f, 0f);
			AIBehavior move = AIBehaviorManager.AllocateMoveBehavior(goal, 0.5f, MovementType.Run, false);
			AITest.Stack(player).PushBehavior(move);
			scene.Run(1);
			// The player's move takes the slowest selected pace, 4.
			Assert.Equal(4f, mover.DesiredSpeed);

			// A jump triggered mid-move becomes the move's sub-behavior. A HitReact pushed then is
			// accepted but queued behind the move, and it becomes current within 5 frames, with
			// DesiredSpeed back at the player's own 5.
			mover.OnJump.Trigger(player.transform.position, player.transform.position + new Vector3(2f, 0f, 0f));
			Assert.Equal(AIBehaviorType.Jump, move.CurrentState.SubBehavior.BehaviorType);
			Assert.True(AITest.Stack(player).PushBehavior(AIBehaviorManager.AllocateReactionBehavior(AIBehaviorType.HitReact)));
			Assert.Same(move, AITest.Stack(player).CurrentBehavior);
			Assert.NotNull(AITest.Stack(player).QueuedBehavior);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior.BehaviorType == AIBehaviorType.HitReact, 5));
			Assert.Equal(5f, mover.DesiredSpeed);
		}

		[Fact]
		public void SneakingToAWaypointReservesItAndWaitingForABlockerEndsOnceItIsClear()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject player = scene.PlayerCharacter;
			AnimationController anim = player.GetComponent<AnimationController>();
			Waypoint stealthy = scene.PatrolStart;
			// A stealth waypoint makes the patrol sneak at walk speed and reserve the waypoint
			// while moving to it.
			stealthy.MoveType = Waypoint.MovementType.Stealth;
			AITest.Stack(player).PushBehavior(AIBehaviorManager.AllocatePatrolBehavior(stealthy, false));
			scene.Run(2);
			Assert.IsType<MoveToWaypointState>(AITest.State(player));
			Assert.True(stealthy.IsPartiallyOccupied() && anim.IsSneaking());
			Assert.Equal(player.GetComponent<Mover>().WalkSpeed, player.GetComponent<Mover>().DesiredSpeed);

			Mover wolf = scene.Hostile.GetComponent<Mover>();
			wolf.transform.position = player.transform.position + new Vector3(1f, 0f, 0f);
			wolf.PathTo(wolf.transform.position + new Vector3(10f, 0f, 0f), 0.1f, MovementType.Walk);
			// Pushing a wait on the wolf, placed 1 unit away and walking off, drops the
			// reservation and the sneaking.
			WaitForClearPathParams waitParams = AITest.Params<WaitForClearPathParams>();
			waitParams.Blocker = wolf;
			AIBehavior wait = AITest.Push(player, AIBehaviorType.WaitForClearPath, waitParams);
			Assert.False(stealthy.IsPartiallyOccupied() || anim.IsSneaking());
			float seen = 0f;
			// Each pass asserts that the distance taken on the previous frame was under 1.5, so
			// the wait has to end on the frame after the wolf is measured 1.5 or more away. The
			// loop stops after 9 frames at most.
			for (int frames = 0; AITest.Stack(player).CurrentBehavior == wait && frames < 9; frames++)
			{
				Assert.True(seen < 1.5f);
				seen = Onyx.Math.Distance2D(player.transform.position, wolf.transform.position);
				scene.Run(1);
			}
			Assert.True(seen >= 1.5f);
			Assert.IsType<MoveToWaypointState>(AITest.State(player));
		}

		/// <summary>
		/// Pushes a Move to the given offset with ScriptCallback set and a 0.1 radius.
		/// </summary>
		private static AIBehavior ScriptedMove(GameObject character, Vector3 offset)
		{
			MoveParams scripted = AITest.Params<MoveParams>();
			scripted.Position = character.transform.position + offset;
			scripted.Radius = 0.1f;
			scripted.ScriptCallback = true;
			return AITest.Push(character, AIBehaviorType.Move, scripted);
		}

		[Fact]
		public void AScriptedMoveRunsItsScriptOnArrivalButNotWhenCutShort()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject wolf = scene.Hostile;
			ScriptedMove(wolf, new Vector3(0f, 0f, 2f));
			// Popping the first move after 5 frames, short of arrival, leaves the script count at
			// 0. The second move runs to arrival and raises it to 1.
			scene.Run(5);
			AITest.Stack(wolf).PopCurrentBehavior();
			Assert.Equal(0, GlobalVariables.Instance.GetVariable(MainScene.WolfScriptedMovesVariable));
			AIBehavior move = ScriptedMove(wolf, new Vector3(0f, 0f, 2f));
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(wolf).CurrentBehavior != move, 120));
			Assert.Equal(1, GlobalVariables.Instance.GetVariable(MainScene.WolfScriptedMovesVariable));
		}

		[Fact]
		public void PatrolWithNoWaypointEndsWithoutError()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			using (var log = new ErrorLog())
			{
				GameObject player = scene.PlayerCharacter;
				// A patrol with a null waypoint falls back to Idle within 3 frames, with nothing
				// logged.
				AIBehavior patrol = AIBehaviorManager.AllocatePatrolBehavior(null, false);
				AITest.Stack(player).PushBehavior(patrol);
				scene.Run(3);
				Assert.Equal(AIBehaviorType.Idle, player.GetComponent<AIController>().GetCurrentBehaviorType());
				Assert.Empty(log.Errors);
			}
		}

		[Fact]
		public void JumpCrossesInAStraightLineOnceItsAnimationTakesOff()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject player = scene.PlayerCharacter;
			var end = new Vector3(6f, 0f, 0f);
			AIBehavior jump = AIBehaviorManager.AllocateJumpBehavior(Vector3.zero, end, 2);
			AITest.Stack(player).PushBehavior(jump);
			scene.Run(1);
			// Entering the tagged jump state keeps the player busy and jumping but still at the
			// origin for 5 frames, until AnimEventJumpStart.
			player.GetComponent<AnimationController>().AnimPlayer.EnterTaggedState("jump", 2f);
			scene.Run(5);
			Assert.Equal(Vector3.zero, player.transform.position);
			Assert.True(player.GetComponent<AIController>().IsBusy && player.GetComponent<Mover>().IsJumping);
			AITest.Raise(player, "AnimEventJumpStart");
			scene.Run(15);
			// Travel speed is the 6-unit distance over JumpTravelTimes[2], so after 15 frames x
			// equals that speed times 15 frame times.
			float speed = 6f / GlobalGameSettingsGameData.Instance.JumpTravelTimes[2];
			Assert.Equal(speed * 15 * MainScene.FrameTime, player.transform.position.x, 3);
			// When the jump ends, the player sits exactly on the end point and is neither busy nor
			// jumping.
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior != jump, 30));
			Assert.Equal(end, player.transform.position);
			Assert.False(player.GetComponent<AIController>().IsBusy || player.GetComponent<Mover>().IsJumping);
		}
	}
}
