/*
 * Checks that an AIBehaviorStack refuses a lesser behavior. With the hostile paralyzed, a pushed
 * Wait is refused and Paralyzed stays current. A HitReact reaction is accepted, which brings the
 * count to three.
 */
using Game;
using Game.AI;
using Game.GameData;
using Host;
using Xunit;

namespace Tests.AI
{
	public class BehaviorStackTests
	{
		[Fact]
		public void StackTurnsAwayLesserBehaviorsAndTheManagerRefusesUndefinedOnes()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			using (var log = new ErrorLog())
			{
				AIBehaviorStack stack = AITest.Stack(scene.Hostile);
				AIBehavior paralyzed = AITest.Push(scene.Hostile, AIBehaviorType.Paralyzed, AITest.Params<Onyx.AIParams>());
				Assert.False(stack.PushBehavior(AIBehaviorManager.Instance.AllocateBehavior(AIBehaviorType.Wait, AITest.Params<Onyx.AIParams>())));
				Assert.Same(paralyzed, stack.CurrentBehavior);
				Assert.True(stack.PushBehavior(AIBehaviorManager.AllocateReactionBehavior(AIBehaviorType.HitReact)));
				Assert.Equal(3, stack.BehaviorCount);

				// Allocating type None returns null and logs exactly one error naming None.
				// Pushing that null is refused.
				Assert.Null(AIBehaviorManager.Instance.AllocateBehavior(AIBehaviorType.None, AITest.Params<Onyx.AIParams>()));
				Assert.False(stack.PushBehavior(null));
				Assert.Single(log.Errors, e => e.Contains("None"));
			}
		}
	}
}
