using System.Linq;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using UnityEngine;
using Xunit;

namespace Tests.AI
{
	public class CombatStateTests
	{
		private static MainScene BuildFacingEachOther(out AttackBase sword)
		{
			MainScene scene = MainScene.Build();
			sword = AITest.Equip(scene.PlayerCharacter, AITest.SwordID);
			scene.Hostile.transform.position = new Vector3(1f, 0f, 0f);
			scene.Run(1);
			return scene;
		}

		[Fact]
		public void AttackWaitsForItsHitFrameThenFollowsThroughToIdle()
		{
			MainScene scene = BuildFacingEachOther(out AttackBase sword);
			GameObject player = scene.PlayerCharacter;
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			var intro = (AttackIntroState)attack.CurrentState;
			Assert.True(AITest.RunUntil(scene, () => intro.AnimationTimer >= 0.5f));
			Assert.Equal(1f, sword.GetAnimationHitTime(), 3);
			Assert.Equal((0.5f, 0.5f), (intro.GetNormalizedProgress(), intro.GetRemainingTime()), new FloatPairComparer(0.02f));

			AITest.Raise(player, "AnimEventHit");
			Assert.True(intro.IsFinished);
			Assert.True(((ActionParams)attack.AIParams).CurrentAction.IsActionFinished);
			Assert.True(player.GetComponent<CharacterStats>().RecoveryTimer > 0f);
			scene.Run(1);
			Assert.IsType<AttackFollowThroughState>(attack.CurrentState);
			Assert.True(AITest.RunUntil(scene, () => AITest.Stack(player).CurrentBehavior.BehaviorType == AIBehaviorType.Idle, 60));
		}

		[Fact]
		public void AttackIntroTurnsToItsTargetFirstAndStopsWhenItsAttackIsTaken()
		{
			MainScene scene = BuildFacingEachOther(out AttackBase sword);
			GameObject player = scene.PlayerCharacter;
			AnimationController anim = player.GetComponent<AnimationController>();
			scene.Hostile.transform.position = new Vector3(0f, 0f, -1f);
			AIBehavior attack = AIBehaviorManager.AllocateAttackBehavior(player, scene.Hostile);
			AITest.Stack(player).PushBehavior(attack);
			scene.Run(1);
			Assert.False(anim.IsAnimationPending());
			scene.Run(1);
			Assert.False(anim.IsAnimationPending());
			Assert.True(player.GetComponent<AIController>().IsFacingTarget(scene.Hostile.transform.position));

			sword.Owner = scene.Hostile;
			scene.Run(1);
			Assert.IsType<AttackFollowThroughState>(attack.CurrentState);
			Assert.True(((ActionParams)attack.AIParams).CurrentAction.IsActionFinished);
			Assert.False(anim.IsAnimationPending());
			Assert.Equal(AnimationType.None, anim.CurrentAnimationType);
		}

		[Fact]
		public void FullAttackRecoversOnTheLongerHalfAndACancelledCastFizzles()
		{
			MainScene scene = BuildFacingEachOther(out AttackBase sword);
			GameObject player = scene.PlayerCharacter;
			AttackBase dagger = AITest.Equip(player, AITest.DaggerID);
			GenericAbility fullAttack = AITest.AddAbility(player, AITest.FullAttackID);
			ActionParams actionParams = AITest.Params<ActionParams>();
			CastAction cast = AITest.NewAction<CastAction>();
			cast.Init(player, scene.Hostile);
			cast.SetAbility(fullAttack);
			actionParams.CurrentAction = cast;
			Assert.Same(dagger, cast.SecondaryAttack);
			AIBehavior behavior = AITest.Push(player, AIBehaviorType.FullAttack, actionParams);

			scene.Run(3);
			AITest.Raise(player, "AnimEventHit");
			Assert.Equal(0f, player.GetComponent<CharacterStats>().RecoveryTimer);
			scene.Run(3);
			Assert.True(((AICastIntroComponent)behavior.CurrentState.AIStateData.Component).IsSecondaryAttack);
			AITest.Raise(player, "AnimEventHit");
			Assert.Equal(cast.Attack.GetRecoveryDuration(), player.GetComponent<CharacterStats>().RecoveryTimer, 3);
			Assert.True(cast.Attack.GetRecoveryDuration() > dagger.GetRecoveryDuration());

			int messages = Game.Console.Messages.Count;
			GenericAbility spell = AITest.AddAbility(player, AITest.SpellID);
			ActionParams spellParams = AITest.Params<ActionParams>();
			CastAction spellCast = AITest.NewAction<CastAction>();
			spellCast.Init(player, scene.Hostile);
			spellCast.SetAbility(spell);
			spellParams.CurrentAction = spellCast;
			AITest.Stack(player).ClearAllBehaviors();
			AITest.Push(player, AIBehaviorType.Cast, spellParams);
			scene.Run(3);
			Assert.True(player.GetComponent<AIController>().InCastIntro);
			AITest.Stack(player).ClearAllBehaviors();
			Assert.False(player.GetComponent<AIController>().InCastIntro);
			Assert.Equal(messages + 1, Game.Console.Messages.Count);
			Assert.Same(player, Game.Console.Messages.Last().Owner);
		}
	}
}
