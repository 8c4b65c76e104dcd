using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// One step of an AI behavior. States are pooled and reused: each time its behavior makes it
	/// current, the state is Reset, given its owner, behavior, params and state data, and then run
	/// as OnEnter, OnFirstUpdate on the next frame, Update on every frame after that, and OnExit,
	/// until it marks itself finished or the behavior is interrupted. While time is paused only
	/// UpdateWhenPaused runs.
	/// </summary>
	public abstract class AIState
	{
		protected Onyx.AIParams m_params;

		protected AIStateData m_aiStateData;

		protected bool m_isStateFinished;

		private GameObject m_owner;

		private AIBehavior m_parentBehavior;

		protected AIState()
		{
		}

		public GameObject Owner
		{
			get { return m_owner; }
		}

		public AIBehavior ParentBehavior
		{
			get { return m_parentBehavior; }
		}

		public AIStateData AIStateData
		{
			get { return m_aiStateData; }
		}

		public bool IsFinished
		{
			get { return m_isStateFinished; }
		}

		/// <summary>
		/// A behavior this state runs inside itself, such as the jump in the middle of a move.
		/// </summary>
		public virtual AIBehavior SubBehavior
		{
			get { return null; }
		}

		public virtual bool IsMoving
		{
			get { return false; }
		}

		/// <summary>
		/// Whether other characters path around the owner while it is in this state.
		/// </summary>
		public virtual bool BlockPathing
		{
			get { return true; }
		}

		public void Init(GameObject owner, AIBehavior parentBehavior, Onyx.AIParams aiParams, AIStateData stateData)
		{
			m_owner = owner;
			m_parentBehavior = parentBehavior;
			m_params = aiParams;
			m_aiStateData = stateData;
		}

		public virtual void Reset()
		{
			m_owner = null;
			m_parentBehavior = null;
			m_params = null;
			m_aiStateData = null;
			m_isStateFinished = false;
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnFirstUpdate()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void UpdateWhenPaused()
		{
		}

		public virtual void OnExit()
		{
		}

		/// <summary>
		/// Called when the sub-behavior has run its last state.
		/// </summary>
		public virtual void PopSubBehavior()
		{
		}

		/// <summary>
		/// Whether the state can end now without cutting something short.
		/// </summary>
		public virtual bool IsReadyForExit()
		{
			return true;
		}

		/// <summary>
		/// Asks the state to wind down and finish as soon as it can.
		/// </summary>
		public virtual void PrepareForExit()
		{
		}

		public virtual bool CanBehaviorBeCancelledByUser()
		{
			return true;
		}

		public virtual float GetDesiredAlpha()
		{
			return 1.0f;
		}

		public virtual Waypoint GetCurrentWaypoint()
		{
			return null;
		}

		public virtual string GetDebugText()
		{
			return "State - " + GetType().Name + (m_isStateFinished ? " (Finished)" : "") + "\n";
		}
	}
}
