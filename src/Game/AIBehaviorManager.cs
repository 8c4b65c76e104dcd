using System;
using System.Collections.Generic;
using Game.AI;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Builds AI behaviors from their definitions and pools everything they are made of: the
	/// behaviors, their states, their params and the actions the params carry. Allocated pieces
	/// are Reset before they are handed out; freed ones wait in the pools for reuse. The core
	/// behaviors are defined here; the game data's AIBehaviorGameData records define the others,
	/// and a record replaces the definition here of the same type.
	/// </summary>
	public class AIBehaviorManager
	{
		/// <summary>
		/// Seconds a character let go by a grapple stays down.
		/// </summary>
		public const float GrabbedDownDuration = 2.0f;

		/// <summary>
		/// How close a character comes to the spot it investigates.
		/// </summary>
		public const float InvestigateArrivalDistance = 1.0f;

		private static AIBehaviorManager s_instance;

		private readonly Stack<AIBehavior> m_behaviorPool = new Stack<AIBehavior>();

		private readonly Dictionary<Type, Stack<AI.AIState>> m_statePools = new Dictionary<Type, Stack<AI.AIState>>();

		private readonly Dictionary<Type, Stack<Onyx.AIParams>> m_paramsPools = new Dictionary<Type, Stack<Onyx.AIParams>>();

		private readonly Dictionary<Type, Stack<AI.Action>> m_actionPools = new Dictionary<Type, Stack<AI.Action>>();

		private readonly Dictionary<AIBehaviorType, AIStateData[]> m_definitions = new Dictionary<AIBehaviorType, AIStateData[]>();

		private readonly Dictionary<AIBehaviorType, AIBehaviorGameData> m_dataDefinitions = new Dictionary<AIBehaviorType, AIBehaviorGameData>();

		private int m_dataVersion = -1;

		private AIBehaviorManager()
		{
			Define(AIBehaviorType.Idle, new AIStateData(typeof(IdleState), null));
			Define(AIBehaviorType.Move, new AIStateData(typeof(MoveState), null));
			Define(AIBehaviorType.Investigate, new AIStateData(typeof(MoveState), null));
			Define(AIBehaviorType.Patrol, new AIStateData(typeof(MoveToWaypointState), null), new AIStateData(typeof(UseWaypointState), null));
			Define(AIBehaviorType.Jump, new AIStateData(typeof(JumpState), null));
			Define(AIBehaviorType.Grabbed, new AIStateData(typeof(GrabbedState), null), new AIStateData(typeof(KnockedDownState), null));
			Define(AIBehaviorType.PreparingToAct, new AIStateData(typeof(CombatMoveState), new AICombatMoveComponent()), new AIStateData(typeof(CombatWaitState), new AICombatWaitComponent()));
			Define(AIBehaviorType.Attack, new AIStateData(typeof(AttackIntroState), null), new AIStateData(typeof(AttackFollowThroughState), null));
			Define(AIBehaviorType.Cast, new AIStateData(typeof(CastIntroState), new AICastIntroComponent()), new AIStateData(typeof(AttackFollowThroughState), null));
			Define(AIBehaviorType.Flee, new AIStateData(typeof(FleeState), null));
			Define(AIBehaviorType.HitReact, new AIStateData(typeof(HitReactState), null));
			Define(AIBehaviorType.Unconscious, new AIStateData(typeof(UnconsciousState), null));
			Define(AIBehaviorType.Dead, new AIStateData(typeof(DeadState), null));
		}

		public static AIBehaviorManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new AIBehaviorManager();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// The idle behavior characters fall back to: stand still and wait.
		/// </summary>
		public static AIBehavior AllocateIdleBehavior()
		{
			return Instance.AllocateBehavior(AIBehaviorType.Idle, Instance.AllocateParams<Onyx.AIParams>());
		}

		/// <summary>
		/// A move to the target object, ending within radius of it.
		/// </summary>
		public static AIBehavior AllocateMoveBehavior(GameObject target, float radius, MovementType movementType, bool showDestinationCircle)
		{
			MoveParams moveParams = Instance.AllocateParams<MoveParams>();
			moveParams.Target = target;
			moveParams.Radius = radius;
			moveParams.MovementType = movementType;
			moveParams.ShowDestinationCircle = showDestinationCircle;
			return Instance.AllocateBehavior(AIBehaviorType.Move, moveParams);
		}

		/// <summary>
		/// A walk over to look at position.
		/// </summary>
		public static AIBehavior AllocateInvestigateBehavior(Vector3 position)
		{
			MoveParams moveParams = Instance.AllocateParams<MoveParams>();
			moveParams.Position = position;
			moveParams.Radius = InvestigateArrivalDistance;
			moveParams.MovementType = MovementType.Walk;
			return Instance.AllocateBehavior(AIBehaviorType.Investigate, moveParams);
		}

		/// <summary>
		/// A run to destination away from enemy, last seen at enemyPosition.
		/// </summary>
		public static AIBehavior AllocateFleeBehavior(GameObject enemy, Vector3 enemyPosition, Vector3 destination)
		{
			FleeParams fleeParams = Instance.AllocateParams<FleeParams>();
			fleeParams.Enemy = enemy;
			fleeParams.LastSeenEnemyPosition = enemyPosition;
			fleeParams.Position = destination;
			fleeParams.Radius = Waypoint.ArrivalDistance;
			return Instance.AllocateBehavior(AIBehaviorType.Flee, fleeParams);
		}

		/// <summary>
		/// An attack with the owner's weapon at target.
		/// </summary>
		public static AIBehavior AllocateAttackBehavior(GameObject owner, GameObject target)
		{
			ActionParams actionParams = Instance.AllocateParams<ActionParams>();
			actionParams.CurrentAction = AllocateAttackAction(owner, target);
			return Instance.AllocateBehavior(AIBehaviorType.Attack, actionParams);
		}

		/// <summary>
		/// A reaction that needs no params: being hit, knocked out or killed.
		/// </summary>
		public static AIBehavior AllocateReactionBehavior(AIBehaviorType behaviorType)
		{
			return Instance.AllocateBehavior(behaviorType, Instance.AllocateParams<Onyx.AIParams>());
		}

		/// <summary>
		/// A walk along the waypoint chain starting at waypoint.
		/// </summary>
		public static AIBehavior AllocatePatrolBehavior(Waypoint waypoint, bool isOnDestination)
		{
			PatrolParams patrolParams = Instance.AllocateParams<PatrolParams>();
			patrolParams.CurrentWaypoint = waypoint;
			patrolParams.IsOnDestination = isOnDestination;
			return Instance.AllocateBehavior(AIBehaviorType.Patrol, patrolParams);
		}

		public static AIBehavior AllocateJumpBehavior(Vector3 startPosition, Vector3 endPosition, int animationVariation)
		{
			JumpParams jumpParams = Instance.AllocateParams<JumpParams>();
			jumpParams.StartPosition = startPosition;
			jumpParams.EndPosition = endPosition;
			jumpParams.AnimationVariation = animationVariation;
			return Instance.AllocateBehavior(AIBehaviorType.Jump, jumpParams);
		}

		/// <summary>
		/// Held by a grapple attack, then down for the grapple's duration once let go.
		/// </summary>
		public static AIBehavior AllocateGrabbedBehavior(AttackGrapple attack)
		{
			GrabbedParams grabbedParams = Instance.AllocateParams<GrabbedParams>();
			grabbedParams.Attack = attack;
			grabbedParams.Duration = GrabbedDownDuration;
			return Instance.AllocateBehavior(AIBehaviorType.Grabbed, grabbedParams);
		}

		/// <summary>
		/// Combat, answering helpOrigin's call for help.
		/// </summary>
		public static AIBehavior AllocatePreparingToActBehaviorWithHelpRequest(GameObject helpOrigin, bool isAttackingParty)
		{
			PreparingToActParams preparingParams = Instance.AllocateParams<PreparingToActParams>();
			preparingParams.RequestHelpOrigin = helpOrigin;
			preparingParams.IsAttackingParty = isAttackingParty;
			return Instance.AllocateBehavior(AIBehaviorType.PreparingToAct, preparingParams);
		}

		/// <summary>
		/// Combat against a chosen enemy.
		/// </summary>
		public static AIBehavior AllocatePreparingToActBehaviorWithPreferredTarget(Faction preferredTarget, bool isAttackingParty)
		{
			PreparingToActParams preparingParams = Instance.AllocateParams<PreparingToActParams>();
			preparingParams.ForcedHostileTarget = preferredTarget;
			preparingParams.IsSearchTetherActive = preferredTarget != null;
			preparingParams.IsAttackingParty = isAttackingParty;
			return Instance.AllocateBehavior(AIBehaviorType.PreparingToAct, preparingParams);
		}

		/// <summary>
		/// Combat that starts with the given action. With isForcedHostileTarget, the action's
		/// target is kept as the enemy to fight.
		/// </summary>
		public static AIBehavior AllocatePreparingToActBehaviorWithForcedAction(AIController aiController, AI.Action action, bool isForcedHostileTarget, bool isAttackingParty)
		{
			PreparingToActParams preparingParams = Instance.AllocateParams<PreparingToActParams>();
			preparingParams.ForcedAction = action;
			preparingParams.CurrentAction = action;
			preparingParams.IsAttackingParty = isAttackingParty;
			if (isForcedHostileTarget && action != null)
			{
				preparingParams.ForcedHostileTarget = ComponentUtils.GetComponent<Faction>(action.GetTarget());
				preparingParams.IsSearchTetherActive = preparingParams.ForcedHostileTarget != null;
			}
			return Instance.AllocateBehavior(AIBehaviorType.PreparingToAct, preparingParams);
		}

		/// <summary>
		/// An attack with the owner's weapon at target.
		/// </summary>
		public static AttackAction AllocateAttackAction(GameObject owner, GameObject target)
		{
			AttackAction action = Instance.AllocateAction<AttackAction>();
			action.Init(owner, target);
			return action;
		}

		public static void FreeAction(AI.Action action)
		{
			if (action == null)
			{
				return;
			}

			action.Reset();
			ReturnToPool(Instance.m_actionPools, action);
		}

		/// <summary>
		/// Takes back a behavior that has been exited, with its states, params and actions.
		/// </summary>
		public void FreeAIBehavior(AIBehavior behavior)
		{
			if (behavior == null || m_behaviorPool.Contains(behavior))
			{
				return;
			}

			for (int i = 0; i < behavior.States.Count; ++i)
			{
				ReturnToPool(m_statePools, behavior.States[i]);
			}

			Onyx.AIParams aiParams = behavior.AIParams;
			if (aiParams != null)
			{
				PreparingToActParams preparingParams = aiParams as PreparingToActParams;
				if (preparingParams != null)
				{
					if (preparingParams.ForcedAction != preparingParams.CurrentAction)
					{
						FreeAction(preparingParams.ForcedAction);
					}
					preparingParams.ForcedAction = null;
				}

				ActionParams actionParams = aiParams as ActionParams;
				if (actionParams != null)
				{
					actionParams.FreeActions();
				}

				FleeCombatParams fleeParams = aiParams as FleeCombatParams;
				if (fleeParams != null)
				{
					fleeParams.FreeActions();
				}

				ReturnToPool(m_paramsPools, aiParams);
			}

			behavior.Reset();
			m_behaviorPool.Push(behavior);
		}

		private void Define(AIBehaviorType behaviorType, params AIStateData[] states)
		{
			m_definitions[behaviorType] = states;
		}

		/// <summary>
		/// A behavior of the given type, with its states as its definition lists them, sharing
		/// aiParams. A type with no definition logs an error and gives null.
		/// </summary>
		public AIBehavior AllocateBehavior(AIBehaviorType behaviorType, Onyx.AIParams aiParams)
		{
			LoadDataDefinitions();
			AIStateData[] states;
			if (!m_definitions.TryGetValue(behaviorType, out states))
			{
				Debug.LogError("No AI behavior is defined for " + behaviorType + ".");
				return null;
			}

			AIBehaviorGameData data;
			bool isData = m_dataDefinitions.TryGetValue(behaviorType, out data);
			AIBehavior behavior = m_behaviorPool.Count > 0 ? m_behaviorPool.Pop() : new AIBehavior();
			behavior.Reset();
			behavior.Setup(behaviorType, isData ? data.Priority : GetPriority(behaviorType), isData ? data.Repeats : behaviorType == AIBehaviorType.Patrol, aiParams);

			for (int i = 0; i < states.Length; ++i)
			{
				behavior.AddState(AllocateState(states[i].StateType), states[i]);
			}
			return behavior;
		}

		/// <summary>
		/// Reads the behavior definitions of the game data loaded since the last look.
		/// </summary>
		private void LoadDataDefinitions()
		{
			if (m_dataVersion == ResourceManager.LoadVersion)
			{
				return;
			}
			m_dataVersion = ResourceManager.LoadVersion;

			List<AIBehaviorGameData> records = new List<AIBehaviorGameData>();
			ResourceManager.GetGameDataObjects(records);
			foreach (AIBehaviorGameData record in records)
			{
				AIStateData[] states = new AIStateData[record.States.Count];
				for (int i = 0; i < states.Length; ++i)
				{
					AIStateGameData state = record.States[i] ?? AIStateGameData.Empty;
					Type stateType = typeof(AI.AIState).Assembly.GetType("Game.AI." + state.StateType);
					if (stateType == null || !typeof(AI.AIState).IsAssignableFrom(stateType) || stateType.IsAbstract)
					{
						Debug.LogError("AI behavior '" + record.DebugName + "' names an unknown state '" + state.StateType + "'.");
						states = null;
						break;
					}
					states[i] = new AIStateData(stateType, state.Settings, state.Condition);
				}

				if (states != null)
				{
					m_definitions[record.BehaviorType] = states;
					m_dataDefinitions[record.BehaviorType] = record;
				}
			}
		}

		/// <summary>
		/// Reactions to being hit outrank ordinary behaviors, so nothing ordinary interrupts them.
		/// </summary>
		private static int GetPriority(AIBehaviorType behaviorType)
		{
			switch (behaviorType)
			{
				case AIBehaviorType.Dead:
					return 4;
				case AIBehaviorType.Unconscious:
					return 3;
				case AIBehaviorType.Grabbed:
					return 2;
				case AIBehaviorType.Jump:
				case AIBehaviorType.HitReact:
					return 1;
				default:
					return 0;
			}
		}

		private AI.AIState AllocateState(Type stateType)
		{
			AI.AIState state;
			if (!TakeFromPool(m_statePools, stateType, out state))
			{
				state = (AI.AIState)Activator.CreateInstance(stateType);
			}
			state.Reset();
			return state;
		}

		public T AllocateParams<T>() where T : Onyx.AIParams, new()
		{
			Onyx.AIParams pooled;
			T aiParams = TakeFromPool(m_paramsPools, typeof(T), out pooled) ? (T)pooled : new T();
			aiParams.Reset();
			return aiParams;
		}

		public T AllocateAction<T>() where T : AI.Action, new()
		{
			AI.Action pooled;
			T action = TakeFromPool(m_actionPools, typeof(T), out pooled) ? (T)pooled : new T();
			action.Reset();
			return action;
		}

		private static bool TakeFromPool<T>(Dictionary<Type, Stack<T>> pools, Type type, out T item)
		{
			Stack<T> pool;
			if (pools.TryGetValue(type, out pool) && pool.Count > 0)
			{
				item = pool.Pop();
				return true;
			}
			item = default(T);
			return false;
		}

		private static void ReturnToPool<T>(Dictionary<Type, Stack<T>> pools, T item)
		{
			Stack<T> pool;
			if (!pools.TryGetValue(item.GetType(), out pool))
			{
				pool = new Stack<T>();
				pools[item.GetType()] = pool;
			}
			if (!pool.Contains(item))
			{
				pool.Push(item);
			}
		}
	}
}
