using System;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests.AI
{
	public class Scratch
	{
		private readonly ITestOutputHelper m_out;
		public Scratch(ITestOutputHelper o) { m_out = o; }

		[Fact]
		public void Explore()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			AITest.Equip(player, AITest.SwordID);
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			scene.Run(1);
			scene.Hostile.transform.position = new Vector3(0f, 0f, -1f);
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			for (int i = 0; i < 4; i++)
			{
				scene.Run(1);
				Vector3 f = player.transform.forward; Vector3 h = scene.Hostile.transform.position; m_out.WriteLine(i + " face " + player.GetComponent<AIController>().IsFacingTarget(h) + " f " + f.x + "," + f.z + " h " + h.x + "," + h.z + " rot " + player.transform.rotation + " pos " + player.transform.position + " " + AITest.Stack(player).GetDebugText().Replace("\n"," | ") + " pend " + player.GetComponent<AnimationController>().IsAnimationPending());
			}
		}
	}
}
