/*
 * Checks NavigationPath status and gap bookkeeping, OffMeshArea sides and direction, and soft
 * steering between movers. The path test builds paths directly. The others use a MainScene and
 * step one frame so moving neighbours are in place before SpreadOut or SoftObstacle are read.
 */
using System.Collections.Generic;
using Game;
using Host;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

namespace Tests.AI
{
	public class NavigationTests
	{
		[Fact]
		public void PartialRouteMeasuresTheGapLeftAndClearForgetsIt()
		{
			var path = new NavigationPath();
			var corners = new List<PathingNetwork.Vertex>
			{
				new PathingNetwork.Vertex { Position = new Vector2(9f, 9f), NavMeshPosition = new Vector3(9f, 0f, 9f) },
				new PathingNetwork.Vertex { Position = new Vector2(3f, 4f), NavMeshPosition = new Vector3(3f, 0f, 4f), IsNavMeshLink = true }
			};
			// The last corner is (3, 4) and the unreachable point is the origin, so the expected
			// gap of 5 is the distance between them.
			path.InitializeNavigationPathPartial(corners, new PathingNetwork.Vertex { Position = Vector2.zero });
			Assert.Equal((NavMeshPathStatus.PathPartial, 5f, Vector2.zero), (path.Status, path.ClosestPossibleDistance, path.ClosestUnreachablePosition));

			// Clear resets the status to invalid and the gap to 0.
			path.Clear();
			Assert.Equal((NavMeshPathStatus.PathInvalid, 0f), (path.Status, path.ClosestPossibleDistance));
			// A mesh path with a non-null off-mesh link entry is left invalid, while
			// InitializeNavigationPathClear gives a complete path.
			path.InitializeNavMeshPath(new[] { Vector3.zero, Vector3.one, Vector3.right }, new List<NavMeshInfo.OffMeshLinkInfo> { null, new NavMeshInfo.OffMeshLinkInfo(), null }, NavMeshPathStatus.PathComplete);
			Assert.Equal(NavMeshPathStatus.PathInvalid, path.Status);
			path.InitializeNavigationPathClear();
			Assert.Equal(NavMeshPathStatus.PathComplete, path.Status);
		}

		[Fact]
		public void OffMeshAreaSidesComeFromItsStartAndEndLinks()
		{
			MainScene scene = MainScene.Build();
			OffMeshArea area = scene.OffMeshArea;
			Assert.Equal((Vector3.zero, new Vector3(3f, 0f, 0f)), (area.StartSideLeft, area.StartSideRight));
			Assert.Equal((new Vector3(0f, 0f, 5f), new Vector3(3f, 0f, 5f)), (area.EndSideLeft, area.EndSideRight));
			Assert.Equal(2, area.Links.Length);
			// BiDirectional stays true while the first link is still bidirectional, and turns
			// false once both links are not.
			area.Links[1].biDirectional = false;
			Assert.True(area.BiDirectional);
			area.Links[0].biDirectional = false;
			Assert.False(area.BiDirectional);
		}

		[Fact]
		public void SoftSteeringStepsAwayFromTheClosestMovingNeighbour()
		{
			MainScene scene = MainScene.Build();
			Mover player = scene.PlayerCharacter.GetComponent<Mover>();
			Mover wolf = scene.Hostile.GetComponent<Mover>();
			wolf.transform.position = new Vector3(-0.5f, 0f, 0f);
			wolf.PathTo(new Vector3(-10f, 0f, 0f), 0.1f, Game.GameData.MovementType.Walk);
			scene.Run(1);
			Vector3 wolfAt = wolf.transform.position;

			// The heading is set to the right before spreading.
			player.SoftSteering.UpdateHeading(MainScene.FrameTime, Vector2.right);
			Vector3 halfAway = wolfAt + new Vector3(0.5f, 0f, 0f);
			// Points at half a unit from the moving wolf and on top of it are both pushed 0.025
			// along x. A point 1.5 units away is returned unchanged.
			Assert.Equal(halfAway.x + 0.025f, player.SoftSteering.SpreadOut(halfAway).x, 4);
			Assert.Equal(wolfAt + new Vector3(0.025f, 0f, 0f), player.SoftSteering.SpreadOut(wolfAt));
			Vector3 clear = wolfAt + new Vector3(1.5f, 0f, 0f);
			Assert.Equal(clear, player.SoftSteering.SpreadOut(clear));
		}

		[Fact]
		public void OnlyThePartySideStepsWhenTwoMoversMeetHeadOn()
		{
			MainScene scene = MainScene.Build();
			Mover player = scene.PlayerCharacter.GetComponent<Mover>();
			Mover wolf = scene.Hostile.GetComponent<Mover>();
			player.transform.position = new Vector3(0f, 0f, -3f);
			wolf.transform.position = new Vector3(2f, 0f, -3f);
			player.PathTo(new Vector3(10f, 0f, -3f), 0.1f, Game.GameData.MovementType.Walk);
			wolf.PathTo(new Vector3(-10f, 0f, -3f), 0.1f, Game.GameData.MovementType.Walk);
			// After one frame of the two walking toward each other along z = -3, only the player
			// takes the wolf as its soft obstacle and leaves the line. The wolf stays on it.
			scene.Run(1);
			Assert.Same(wolf, player.SoftSteering.SoftObstacle);
			Assert.Null(wolf.SoftSteering.SoftObstacle);
			Assert.True(Mathf.Abs(player.transform.position.z + 3f) > 0.01f);
			Assert.Equal(-3f, wolf.transform.position.z, 4);
		}
	}
}
