using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// An ordered list of states that share one params object. The behavior runs its states one
	/// after another, each until it is finished, skipping those kept for a hit when its action
	/// missed and those kept for a miss when it hit; a repeating behavior starts over from its first
	/// state while its params have more to do. Behaviors come from AIBehaviorManager's pool and go
	/// back to it when they are popped.
	/// </summary>
	public class AIBehavior
	{
		private readonly List<AIState> m_states = new List<AIState>();

		private readonly List<AIStateData> m_stateData = new List<AIStateData>();

		private AIBehaviorType m_behaviorType;

		private int m_priority;

		private bool m_repeats;

		private Onyx.AIParams m_params;

		private GameObject m_owner;

		private int m_stateIndex;

		private bool m_isActive;

		private bool m_isFirstUpdatePending;

		private bool m_isComplete;

		public AIBehaviorType BehaviorType
		{
			get { return m_behaviorType; }
		}

		/// <summary>
		/// A behavior of lower priority than the current one is turned away by the stack.
		/// </summary>
		public int Priority
		{
			get { return m_priority; }
		}

		public Onyx.AIParams AIParams
		{
			get { return m_params; }
		}

		public GameObject Owner
		{
			get { return m_owner; }
		}

		public AIState CurrentState
		{
			get
			{
				if (m_stateIndex >= 0 && m_stateIndex < m_states.Count)
				{
					return m_states[m_stateIndex];
				}
				return null;
			}
		}

		/// <summary>
		/// True once the last state has finished and there is nothing more to repeat.
		/// </summary>
		public bool IsComplete
		{
			get { return m_isComplete; }
		}

		/// <summary>
		/// The states, for the manager returning them to its pool.
		/// </summary>
		public List<AIState> States
		{
			get { return m_states; }
		}

		public void Setup(AIBehaviorType behaviorType, int priority, bool repeats, Onyx.AIParams aiParams)
		{
			m_behaviorType = behaviorType;
			m_priority = priority;
			m_repeats = repeats;
			m_params = aiParams;
		}

		public void AddState(AIState state, AIStateData stateData)
		{
			m_states.Add(state);
			m_stateData.Add(stateData);
		}

		public void Reset()
		{
			m_states.Clear();
			m_stateData.Clear();
			m_behaviorType = AIBehaviorType.None;
			m_priority = 0;
			m_repeats = false;
			m_params = null;
			m_owner = null;
			m_stateIndex = 0;
			m_isActive = false;
			m_isFirstUpdatePending = false;
			m_isComplete = false;
		}

		/// <summary>
		/// Gives the behavior its owner and starts it over from its first state.
		/// </summary>
		public void Init(GameObject owner)
		{
			m_owner = owner;
			m_stateIndex = 0;
			m_isActive = false;
			m_isFirstUpdatePending = false;
			m_isComplete = m_states.Count == 0;
		}

		/// <summary>
		/// Enters the current state afresh; a behavior resumed after one above it was popped starts
		/// its interrupted state again.
		/// </summary>
		public void OnEnter()
		{
			if (m_isActive || m_isComplete)
			{
				return;
			}

			m_isActive = true;
			if (m_behaviorType == AIBehaviorType.PreparingToAct && m_params is PreparingToActParams preparing)
			{
				AIController ai = m_owner.GetComponent<AIController>();
				if (ai != null)
				{
					ai.PrepareCombatAction(preparing);
				}
			}
			EnterCurrentState();
		}

		public void OnExit()
		{
			if (!m_isActive)
			{
				return;
			}

			m_isActive = false;
			AIState state = CurrentState;
			if (state != null)
			{
				state.OnExit();
			}
		}

		/// <summary>
		/// Runs the current state for one frame: OnFirstUpdate on its first frame, Update after
		/// that, and only UpdateWhenPaused while paused. A finished state is exited and the next one
		/// entered.
		/// </summary>
		public void Update(bool isPaused)
		{
			if (!m_isActive || m_isComplete)
			{
				return;
			}

			AIState state = CurrentState;
			if (isPaused)
			{
				state.UpdateWhenPaused();
				return;
			}

			if (!state.IsFinished)
			{
				if (m_isFirstUpdatePending)
				{
					m_isFirstUpdatePending = false;
					state.OnFirstUpdate();
				}
				else
				{
					state.Update();
				}

				// The update may have ended this behavior, for example by clearing the stack.
				if (!m_isActive || state != CurrentState)
				{
					return;
				}

				AIBehavior subBehavior = state.SubBehavior;
				if (subBehavior != null && subBehavior.IsComplete)
				{
					state.PopSubBehavior();
				}
			}

			if (m_isActive && state == CurrentState && state.IsFinished)
			{
				AdvanceState();
			}
		}

		public bool IsReadyToExit()
		{
			AIState state = CurrentState;
			return !m_isActive || state == null || state.IsReadyForExit();
		}

		public void PrepareStateForExit()
		{
			AIState state = CurrentState;
			if (m_isActive && state != null)
			{
				state.PrepareForExit();
			}
		}

		public string GetDebugText()
		{
			string text = "Behavior - " + m_behaviorType + "\n";
			if (m_params != null)
			{
				string paramsText = m_params.GetDebugText();
				if (!string.IsNullOrEmpty(paramsText))
				{
					text += paramsText + "\n";
				}
			}

			AIState state = CurrentState;
			if (state != null)
			{
				text += state.GetDebugText();
			}
			return text;
		}

		private void EnterCurrentState()
		{
			AIState state = CurrentState;
			state.Reset();
			state.Init(m_owner, this, m_params, m_stateData[m_stateIndex]);
			m_isFirstUpdatePending = true;
			state.OnEnter();
		}

		private void AdvanceState()
		{
			CurrentState.OnExit();

			++m_stateIndex;
			while (m_stateIndex < m_states.Count && !ShouldRun(m_stateData[m_stateIndex]))
			{
				++m_stateIndex;
			}
			if (m_stateIndex >= m_states.Count)
			{
				if (m_repeats && PrepareRepeat())
				{
					m_stateIndex = 0;
				}
				else
				{
					m_isComplete = true;
					m_isActive = false;
					return;
				}
			}

			EnterCurrentState();
		}

		/// <summary>
		/// A state kept for a hit or a miss runs only when the behavior's action ended that way.
		/// </summary>
		private bool ShouldRun(AIStateData stateData)
		{
			if (stateData.Condition == AIStateCondition.Always)
			{
				return true;
			}

			ActionParams actionParams = m_params as ActionParams;
			bool isMiss = actionParams != null && actionParams.IsMiss;
			return (stateData.Condition == AIStateCondition.OnMiss) == isMiss;
		}

		/// <summary>
		/// A patrol goes on to the next waypoint and ends where there is none; other repeating
		/// behaviors start over as they are.
		/// </summary>
		private bool PrepareRepeat()
		{
			PatrolParams patrolParams = m_params as PatrolParams;
			if (patrolParams != null)
			{
				return patrolParams.MoveToNextWaypoint();
			}
			return true;
		}
	}
}
