/*
 * Tests the AI action layer against a scene built with MainScene.Build. It covers use-limited
 * cooldowns, the pooled actions and params that AIBehaviorManager hands out, and the validity and
 * type rules of cast, attack, weapon-set and use-object actions. It also covers the values that
 * behavior params report and ability lookups in decision trees loaded from JSON. Each test builds
 * its own scene and advances it with Run where timing matters. Pooling is checked by freeing an
 * object and asserting that the next allocation returns the same instance with its fields reset.
 */
using System;
using System.IO;
using Game;
using Game.AI;
using Game.GameData;
using Host;
using OEIFormats.FlowCharts.AI;
using UnityEngine;
using Xunit;

namespace Tests.AI
{
	public class ActionTests
	{
		[Fact]
		public void CooldownSpacesUsesAndCountsThem()
		{
			MainScene scene = MainScene.Build();
			var cooldown = new ActionCooldown();
			// Two uses with a cooldown of 5f; the checks below show that the second BeginCooldown
			// uses them up.
			cooldown.Init(2, 5f);
			scene.Run(300);
			cooldown.BeginCooldown();
			scene.Run(60);
			// Still cooling after Run(60), but ended after a further Run(91), so expiry falls
			// between those two totals.
			Assert.True(cooldown.InCooldown);
			scene.Run(91);
			Assert.False(cooldown.InCooldown);
			Assert.True(cooldown.HasUsesLeft);
			cooldown.BeginCooldown();
			Assert.False(cooldown.HasUsesLeft);
			// A use count of 0 sets no limit here: after three uses HasUsesLeft is still true.
			cooldown.Init(0, 5f);
			cooldown.BeginCooldown();
			cooldown.BeginCooldown();
			cooldown.BeginCooldown();
			Assert.True(cooldown.HasUsesLeft);
		}

		[Fact]
		public void PooledActionIsForcedUntilATreeNodeChoosesIt()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			AttackAction action = AIBehaviorManager.AllocateAttackAction(scene.PlayerCharacter, scene.Hostile);
			// A freshly allocated action has no tree node (-1) and counts as forced until
			// SetAISource assigns one.
			Assert.Equal((-1, true, AllowedMovementToTargetType.BreakEngagement), (action.NodeID, action.IsForced, action.AllowedMovementType));
			Guid tree = Guid.NewGuid();
			action.SetAISource(tree, 7, AllowedMovementToTargetType.BreakEngagement);
			Assert.Equal((tree, 7, false), (action.DecisionTreeID, action.NodeID, action.IsForced));

			AttackAction other = AIBehaviorManager.AllocateAttackAction(scene.PlayerCharacter, scene.Hostile);
			// Equality follows the AI source, so the second allocation differs until it gets the
			// same tree and node 7.
			Assert.False(action.Equals(other));
			other.SetAISource(tree, 7, AllowedMovementToTargetType.BreakEngagement);
			Assert.True(action.Equals(other));

			var position = new Vector3(3f, 0f, 4f);
			other.SetTargetPosition(position);
			// Setting a fixed position drops the target object, while the first action still
			// reports the hostile's position.
			Assert.Null(other.GetTarget());
			Assert.Equal(position, other.GetTargetPosition());
			Assert.Equal(scene.Hostile.transform.position, action.GetTargetPosition());

			// Freeing returns the action to the pool and restores the unassigned source: node -1,
			// forced, and an empty tree id.
			AIBehaviorManager.FreeAction(action);
			Assert.Equal((-1, true, Guid.Empty), (action.NodeID, action.IsForced, action.DecisionTreeID));
		}

		[Fact]
		public void CastIsValidForItselfOrNoTargetUntilOutOfUses()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			GenericAbility spell = AITest.AddAbility(player, AITest.SpellID);
			CastAction onSelf = AITest.NewAction<CastAction>();
			onSelf.Init(player, player);
			onSelf.SetAbility(spell);
			CastAction atGround = AITest.NewAction<CastAction>();
			atGround.Init(player, new Vector3(2f, 0f, 2f));
			atGround.SetAbility(spell);
			Assert.True(onSelf.IsValid());
			Assert.True(atGround.IsValid());
			Assert.True(onSelf.IsReady());

			// Using up the spell invalidates both actions, whether they are aimed at the caster or
			// at a ground point.
			spell.ConsumeResources();
			Assert.False(onSelf.IsValid());
			Assert.False(atGround.IsValid());

			var crate = new GameObject("Crate");
			crate.AddComponent<Health>();
			crate.AddComponent<Destructible>();
			AttackDestructibleAction smash = AITest.NewAction<AttackDestructibleAction>();
			smash.Init(player, crate);
			Assert.True(smash.IsValid());
			// Killing the crate through its Health ends the attack's validity, but the action type
			// stays Attack.
			crate.GetComponent<Health>().Kill(player);
			Assert.False(smash.IsValid());
			Assert.Equal(Game.AI.Action.ActionType.Attack, smash.GetActionType());
		}

		[Fact]
		public void WeaponSetAndUseObjectActionsTakeTheirTypeFromWhatTheyAreGiven()
		{
			MainScene scene = MainScene.Build();
			GameObject player = scene.PlayerCharacter;
			player.transform.position = new Vector3(1f, 0f, 2f);
			SwitchWeaponSetAction swap = AITest.NewAction<SwitchWeaponSetAction>();
			swap.Init(player, scene.Hostile);
			swap.SetWeaponSetIndex(1);
			Assert.Equal((Game.AI.Action.ActionType.SwitchWeaponSet, true, "Weapon Set 1"), (swap.GetActionType(), swap.IsValid(), swap.GetDebugName()));
			// A weapon-set switch targets the caster's own position, not the hostile passed to
			// Init.
			Assert.Equal(player.transform.position, swap.GetTargetPosition());
			// An index of -1 leaves the action with no type and makes it invalid.
			swap.SetWeaponSetIndex(-1);
			Assert.Equal((Game.AI.Action.ActionType.None, false), (swap.GetActionType(), swap.IsValid()));

			var lever = new GameObject("Lever");
			lever.AddComponent<Waypoint>();
			UseObjectAction use = AITest.NewAction<UseObjectAction>();
			use.Init(player, lever);
			use.SetUseObject(lever);
			Assert.Equal(Game.AI.Action.ActionType.UseWaypoint, use.GetActionType());
			lever.AddComponent<Usable>();
			// The type is set when SetUseObject runs, so it is called again after Usable is added
			// to move from UseWaypoint to UseObject.
			use.SetUseObject(lever);
			Assert.Equal((Game.AI.Action.ActionType.UseObject, true, "Lever"), (use.GetActionType(), use.IsValid(), use.GetDebugName()));
			// Disabling Usable alone makes the action invalid, without another SetUseObject call.
			lever.GetComponent<Usable>().enabled = false;
			Assert.False(use.IsValid());
		}

		[Fact]
		public void BehaviorParamsAnswerForTheirActionOrTarget()
		{
			MainScene scene = MainScene.Build();
			ActionParams actionParams = AITest.Params<ActionParams>();
			Assert.Equal((Vector3.zero, "Action - None"), (actionParams.GetPosition(), actionParams.GetDebugText()));
			AttackAction attack = AIBehaviorManager.AllocateAttackAction(scene.PlayerCharacter, scene.Hostile);
			actionParams.CurrentAction = attack;
			// Once the params hold an attack, their position, radius and line-of-sight need all
			// come from that action and its target.
			Assert.Equal((scene.Hostile.transform.position, attack.GetArrivalDistance(), true), (actionParams.GetPosition(), actionParams.GetRadius(), actionParams.RequiresLOS));
			// FreeActions clears CurrentAction and pools the attack, so the next allocation hands
			// back that same instance.
			actionParams.FreeActions();
			Assert.Null(actionParams.CurrentAction);
			Assert.Same(attack, AIBehaviorManager.AllocateAttackAction(scene.PlayerCharacter, scene.Hostile));

			FleeParams flee = AITest.Params<FleeParams>();
			flee.Waypoint = scene.PatrolStart;
			Assert.Same(scene.PatrolStart.gameObject, flee.GetTargetObject());
			// A guard, once set, takes precedence over the waypoint as the flee target.
			flee.Guard = scene.Hostile.GetComponent<Faction>();
			Assert.Same(scene.Hostile, flee.GetTargetObject());

			CowerParams cower = AITest.Params<CowerParams>();
			cower.ResetInCombatTimer();
			Assert.True(cower.InCombat);
			scene.Run(1);
			// The update count is capped at 1000 so the test ends even if InCombat never clears.
			for (int i = 0; i < 1000 && cower.InCombat; i++)
			{
				cower.UpdateInCombatTimer();
			}
			Assert.False(cower.InCombat);
		}

		[Fact]
		public void ReusedActionsAndParamsForgetTheirLastUse()
		{
			MainScene scene = MainScene.Build();
			scene.Run(1);
			GameObject player = scene.PlayerCharacter;
			GenericAbility spell = AITest.AddAbility(player, AITest.SpellID);
			ConsumeItemAction drink = AITest.NewAction<ConsumeItemAction>();
			drink.Init(player, player);
			drink.SetAbility(spell);
			GrappleAction grapple = AITest.NewAction<GrappleAction>();
			grapple.Init(player, scene.Hostile);
			grapple.SetAbility(spell);
			Assert.NotNull(drink.Attack);
			AIBehaviorManager.FreeAction(drink);
			AIBehaviorManager.FreeAction(grapple);
			// Reallocating after FreeAction returns the same instances, with their attack and
			// ability cleared.
			Assert.Same(drink, AITest.NewAction<ConsumeItemAction>());
			Assert.Same(grapple, AITest.NewAction<GrappleAction>());
			Assert.Null(drink.Attack);
			Assert.Null(grapple.Ability);

			FleeParams flee = AITest.Params<FleeParams>();
			flee.Position = new Vector3(5f, 0f, 5f);
			flee.Radius = 2f;
			// Freeing a Flee behavior built on these params also resets the params' Position and
			// Radius.
			AIBehaviorManager.Instance.FreeAIBehavior(AIBehaviorManager.Instance.AllocateBehavior(AIBehaviorType.Flee, flee));
			Assert.Same(flee, AITest.Params<FleeParams>());
			Assert.Equal((Vector3.zero, 0f), (flee.Position, flee.Radius));
		}

		[Fact]
		public void DecisionTreeBundleFindsTheAbilityOfAnActionNode()
		{
			// The bundle is read from the test output folder, so the JSON file must be copied
			// there with the build.
			AIDecisionTreeBundle bundle = AIDecisionTreeBundle.LoadJson(Path.Combine(AppContext.BaseDirectory, "data/AI/decisiontrees.json"));
			AIDecisionTreeData withAction = bundle.DataObjects[0];
			// The first tree uses the spell but not the draught; the second tree lacks the spell.
			Assert.True(AIDecisionTreeUtils.DecisionTreeContainsAbility(withAction, AITest.SpellID));
			Assert.False(AIDecisionTreeUtils.DecisionTreeContainsAbility(withAction, AITest.DraughtID));
			Assert.False(AIDecisionTreeUtils.DecisionTreeContainsAbility(bundle.DataObjects[1], AITest.SpellID));
		}
	}
}
