/*
 * Checks how a bouncing attack picks its chain of targets. Fire records each impact's target and
 * bounce multiplier from OnPreImpact, runs ten frames and requires the attack to be Idle
 * afterwards, so every test also proves that the chain ends. Wolves are laid along the x axis or
 * around the first target, and the order recorded is compared against rules for distance, angle,
 * falloff or shuffling. One test lands the last bounce on a wolf whose AI has just stepped into a
 * bite, and checks that nothing is logged as an error.
 */
namespace Tests.Combat
{
	using System.Collections.Generic;
	using Game;
	using Game.GameData;
	using Host;
	using UnityEngine;
	using Xunit;

	public class BounceTests
	{
		/// <summary>
		/// Fires the attack at the target and runs frames until it is done; returns the targets of
		/// its impacts in order, each with the bounce multiplier of its damage.
		/// </summary>
		private static List<(GameObject, float)> Fire(MainScene scene, AttackBase attack, GameObject target)
		{
			var impacts = new List<(GameObject, float)>();
			// The handler reads the target and multiplier at each pre-impact, so the list is in
			// impact order. It stays subscribed to the attack after Fire returns.
			attack.OnPreImpact += (a, e) => impacts.Add((a.TargetObject, a.CurrentBounceMultiplier()));
			Fight.Strike(attack, target);
			scene.Run(10);
			Assert.Equal(AttackBase.State.Idle, attack.CurrentState);
			return impacts;
		}

		[Fact]
		public void EachBounceDoesLessDamageUntilTheBouncesRunOut()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			scene.Hostile.transform.position = new Vector3(2f, 0f, 0f);
			GameObject second = Fight.Wolf(scene, "Second", new Vector3(4f, 0f, 0f));
			GameObject third = Fight.Wolf(scene, "Third", new Vector3(6f, 0f, 0f));
			Fight.Wolf(scene, "Fourth", new Vector3(8f, 0f, 0f));
			AttackBase bolt = Fight.Attack<AttackBase>(scene, "Combat Chain Bolt");
			int completed = 0;
			bolt.OnComplete += (a, e) => completed++;
			// The multiplier halves on each bounce, giving 1, 0.5 and 0.25. The Fourth wolf at x=8
			// is never reached, so this bolt stops after two bounces, and OnComplete fires once
			// for the whole chain.
			Assert.Equal(new[] { (scene.Hostile, 1f), (second, 0.5f), (third, 0.25f) }, Fire(scene, bolt, scene.Hostile));
			Assert.Equal(1, completed);
		}

		[Fact]
		public void TheLastBounceWoundsAWolfThatPushedItsBiteTheFrameBefore()
		{
			using (var log = new ErrorLog())
			{
				MainScene scene = Fight.Scene();
				Fight.SureAim(scene);
				scene.Hostile.transform.position = new Vector3(3f, 0f, 0f);
				Fight.Wolf(scene, "Beside", new Vector3(4.2f, 0f, 0f));
				// Called over by the first hit, it steps into bite reach of the player and bites.
				GameObject biter = Fight.Wolf(scene, "Biter", new Vector3(1.6f, 0f, 0f));
				AIController ai = biter.GetComponent<AIController>();
				Health health = biter.GetComponent<Health>();
				AttackBase bolt = Fight.Attack<AttackBase>(scene, "Combat Chain Bolt");
				// Records the biter's AI behaviour at each impact on it, to see what it was doing
				// when the bounce arrived.
				var behaviorsHit = new List<AIBehaviorType>();
				bolt.OnPreImpact += (a, e) =>
				{
					if (a.TargetObject == biter)
					{
						behaviorsHit.Add(ai.GetCurrentBehaviorType());
					}
				};
				Fight.Strike(bolt, scene.Hostile);
				// Steps frames, within the limit passed to RunUntil, until the biter has lost
				// health.
				Assert.True(Tests.AI.AITest.RunUntil(scene, () => health.CurrentHealth < health.MaxHealth, 5));
				// The biter was hit exactly once, and it was in its Attack behaviour at that
				// moment; the hit then moves it to HitReact.
				Assert.Equal(new[] { AIBehaviorType.Attack }, behaviorsHit);
				Assert.Equal(AIBehaviorType.HitReact, ai.GetCurrentBehaviorType());
				scene.Run(10);
				Assert.Equal(AttackBase.State.Idle, bolt.CurrentState);
				// Interrupting the bite with the bounce's damage must not log any error.
				Assert.Empty(log.Errors);
			}
		}

		[Fact]
		public void InRangeOrderBouncesToTheCreatureNearestTheLastTargetFirst()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			scene.Hostile.transform.position = new Vector3(5f, 0f, 0f);
			GameObject nearTarget = Fight.Wolf(scene, "Near Target", new Vector3(8f, 0f, 0f));
			GameObject nearOwner = Fight.Wolf(scene, "Near Owner", new Vector3(1f, 0f, 0f));
			List<(GameObject, float)> impacts = Fire(scene, Fight.Attack<AttackBase>(scene, "Combat Chain Bolt"), scene.Hostile);
			// Starting from the wolf at x=5, Near Target at x=8 is 3 away and Near Owner at x=1 is
			// 4 away. The nearer one is hit first, even though Near Owner is closer to the player.
			Assert.Equal(new[] { scene.Hostile, nearTarget, nearOwner }, impacts.ConvertAll(i => i.Item1));
		}

		[Fact]
		public void StraightBouncesPassOnlyToCreaturesWithinFortyFiveDegreesOfTheLine()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			Fight.AddEffect(scene.PlayerCharacter, "Combat Straight Bounce");
			scene.Hostile.transform.position = new Vector3(2f, 0f, 0f);
			GameObject behind = Fight.Wolf(scene, "Behind", new Vector3(2.3f, 0f, 0f));
			Fight.Wolf(scene, "Aside", new Vector3(3f, 0f, 2f));
			List<(GameObject, float)> impacts = Fire(scene, Fight.Attack<AttackBase>(scene, "Combat Piercing Bolt"), scene.Hostile);
			// The line runs from the player at the origin to the wolf at (2,0,0). Behind, at
			// (2.3,0,0), lies straight along it. Aside sits at offset (1,0,2) from the wolf, about
			// 63 degrees off the line, so the bolt skips it.
			Assert.Equal(new[] { scene.Hostile, behind }, impacts.ConvertAll(i => i.Item1));
		}

		[Fact]
		public void ABounceWithoutRepeatsVisitsEachNeighbourOnceInAShuffledOrder()
		{
			MainScene scene = Fight.Scene();
			Fight.SureAim(scene);
			scene.Hostile.transform.position = new Vector3(2f, 0f, 0f);
			var neighbours = new[] { Fight.Wolf(scene, "North", new Vector3(2f, 0f, 1.5f)), Fight.Wolf(scene, "South", new Vector3(2f, 0f, -1.5f)), Fight.Wolf(scene, "East", new Vector3(3.5f, 0f, 0f)) };
			var firstBounces = new HashSet<GameObject>();
			for (int i = 0; i < 6; i++)
			{
				foreach (Health health in Object.FindObjectsOfType<Health>())
				{
					// Healing everyone each round keeps earlier rounds' damage from changing later
					// ones.
					health.SetCurrentHealth(health.MaxHealth);
				}
				List<(GameObject, float)> impacts = Fire(scene, Fight.Attack<AttackBase>(scene, "Combat Scatter Bolt"), scene.Hostile);
				// Index 0 is the first target; the next three impacts are the bounces. GetRange
				// throws if there were fewer than four impacts.
				List<GameObject> bounced = impacts.ConvertAll(t => t.Item1).GetRange(1, 3);
				Assert.Equal(new HashSet<GameObject>(neighbours), new HashSet<GameObject>(bounced));
				firstBounces.Add(bounced[0]);
			}
			// Across six rounds the first bounce has to land on more than one neighbour, which
			// shows that the order is shuffled.
			Assert.True(firstBounces.Count > 1);
		}
	}
}
