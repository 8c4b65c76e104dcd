using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// A character's behaviors, the newest on top. Only the top behavior runs; the ones beneath it
	/// are suspended (their state exited) and resume when everything above them is popped. The
	/// default behavior sits at the bottom and is never popped by finishing. A behavior pushed while
	/// the current state is in the middle of a jump waits as the queued behavior.
	/// </summary>
	public class AIBehaviorStack
	{
		private readonly List<AIBehavior> m_behaviors = new List<AIBehavior>();

		private readonly GameObject m_owner;

		private AIBehavior m_defaultBehavior;

		private AIBehavior m_queuedBehavior;

		private bool m_isDestroyed;

		public AIBehaviorStack(GameObject owner)
		{
			m_owner = owner;
		}

		/// <summary>
		/// Every behavior on the stack, the default one included.
		/// </summary>
		public int BehaviorCount
		{
			get { return m_behaviors.Count; }
		}

		public AIBehavior CurrentBehavior
		{
			get { return m_behaviors.Count > 0 ? m_behaviors[m_behaviors.Count - 1] : null; }
		}

		public AIBehavior QueuedBehavior
		{
			get { return m_queuedBehavior; }
		}

		public AIBehavior DefaultBehavior
		{
			get { return m_defaultBehavior; }
		}

		public bool IsDestroyed
		{
			get { return m_isDestroyed; }
		}

		/// <summary>
		/// Replaces the behavior at the bottom of the stack, entering it when nothing is above it.
		/// </summary>
		public void SetDefaultBehavior(AIBehavior behavior)
		{
			if (m_isDestroyed)
			{
				FreeBehavior(behavior);
				return;
			}

			if (m_defaultBehavior != null)
			{
				if (CurrentBehavior == m_defaultBehavior)
				{
					m_defaultBehavior.OnExit();
				}
				m_behaviors.Remove(m_defaultBehavior);
				FreeBehavior(m_defaultBehavior);
			}

			m_defaultBehavior = behavior;
			if (behavior == null)
			{
				ResumeCurrentBehavior();
				return;
			}

			behavior.Init(m_owner);
			m_behaviors.Insert(0, behavior);
			if (CurrentBehavior == behavior)
			{
				behavior.OnEnter();
			}
		}

		/// <summary>
		/// Puts a behavior on top. A behavior of lower priority than the current one is turned away
		/// and freed; while the current state runs a jump the new one is queued instead.
		/// With replaceSameType, behaviors of the same type already on the stack, and everything
		/// above them, are popped first so the new one takes their place.
		/// </summary>
		public bool PushBehavior(AIBehavior behavior, bool replaceSameType = false)
		{
			if (behavior == null)
			{
				return false;
			}

			if (m_isDestroyed || IsOutranked(behavior))
			{
				FreeBehavior(behavior);
				return false;
			}

			AIBehavior current = CurrentBehavior;
			if (current != null && current.CurrentState != null && current.CurrentState.SubBehavior != null && current.CurrentState.SubBehavior.BehaviorType == AIBehaviorType.Jump)
			{
				QueueBehavior(behavior);
				return true;
			}

			if (replaceSameType)
			{
				PopBehaviorsOfType(behavior.BehaviorType);
			}

			current = CurrentBehavior;
			if (current != null)
			{
				current.OnExit();
			}

			behavior.Init(m_owner);
			m_behaviors.Add(behavior);
			behavior.OnEnter();
			return true;
		}

		/// <summary>
		/// Whether the current behavior, other than the default one, is of higher priority.
		/// </summary>
		public bool IsOutranked(AIBehavior behavior)
		{
			AIBehavior current = CurrentBehavior;
			return current != null && current != m_defaultBehavior && current.Priority > behavior.Priority;
		}

		/// <summary>
		/// Keeps a behavior to push once the current one is popped, in place of one kept before.
		/// </summary>
		public void QueueBehavior(AIBehavior behavior)
		{
			if (m_queuedBehavior != null)
			{
				FreeBehavior(m_queuedBehavior);
			}
			m_queuedBehavior = behavior;
		}

		/// <summary>
		/// Exits and frees the top behavior, then pushes the queued behavior if there is one, or
		/// resumes the behavior beneath. The default behavior is not popped.
		/// </summary>
		public void PopCurrentBehavior()
		{
			AIBehavior current = CurrentBehavior;
			if (current != null && current != m_defaultBehavior)
			{
				RemoveCurrentBehavior();
			}

			if (m_queuedBehavior != null)
			{
				AIBehavior queued = m_queuedBehavior;
				m_queuedBehavior = null;
				if (PushBehavior(queued))
				{
					return;
				}
			}

			ResumeCurrentBehavior();
		}

		/// <summary>
		/// Pops everything above the default behavior, then resumes the default. The behaviors
		/// beneath the top are freed without being resumed, so none of them starts its state again
		/// only to be ended.
		/// </summary>
		public void ClearAllBehaviors()
		{
			if (m_queuedBehavior != null)
			{
				FreeBehavior(m_queuedBehavior);
				m_queuedBehavior = null;
			}

			while (CurrentBehavior != null && CurrentBehavior != m_defaultBehavior)
			{
				RemoveCurrentBehavior();
			}

			ResumeCurrentBehavior();
		}

		public void ClearAllBehaviorsIncludingDefaultBehavior()
		{
			ClearAllBehaviors();
			SetDefaultBehavior(null);
		}

		/// <summary>
		/// Ends and frees every behavior; nothing can be pushed afterwards.
		/// </summary>
		public void Destroy()
		{
			if (m_isDestroyed)
			{
				return;
			}

			ClearAllBehaviorsIncludingDefaultBehavior();
			m_isDestroyed = true;
		}

		/// <summary>
		/// The topmost behavior of the given type, or null.
		/// </summary>
		public AIBehavior GetBehavior(AIBehaviorType behaviorType)
		{
			for (int i = m_behaviors.Count - 1; i >= 0; --i)
			{
				if (m_behaviors[i].BehaviorType == behaviorType)
				{
					return m_behaviors[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Runs the top behavior for one frame and pops it once it is complete.
		/// </summary>
		public void Update(bool isPaused)
		{
			AIBehavior current = CurrentBehavior;
			if (m_isDestroyed || current == null)
			{
				return;
			}

			current.Update(isPaused);

			if (!m_isDestroyed && current == CurrentBehavior && current.IsComplete)
			{
				if (current == m_defaultBehavior)
				{
					current.Init(m_owner);
					current.OnEnter();
				}
				else
				{
					PopCurrentBehavior();
				}
			}
		}

		public string GetDebugText()
		{
			string text = string.Empty;
			for (int i = m_behaviors.Count - 1; i >= 0; --i)
			{
				text += m_behaviors[i].GetDebugText();
			}
			return text;
		}

		private void PopBehaviorsOfType(AIBehaviorType behaviorType)
		{
			int index = -1;
			for (int i = m_behaviors.Count - 1; i >= 0; --i)
			{
				if (m_behaviors[i] != m_defaultBehavior && m_behaviors[i].BehaviorType == behaviorType)
				{
					index = i;
					break;
				}
			}

			if (index < 0)
			{
				return;
			}

			AIBehavior current = CurrentBehavior;
			current.OnExit();
			while (m_behaviors.Count > index)
			{
				AIBehavior behavior = m_behaviors[m_behaviors.Count - 1];
				m_behaviors.RemoveAt(m_behaviors.Count - 1);
				FreeBehavior(behavior);
			}
		}

		/// <summary>
		/// Exits the top behavior, takes it off the stack and frees it, resuming nothing.
		/// </summary>
		private void RemoveCurrentBehavior()
		{
			AIBehavior current = CurrentBehavior;
			current.OnExit();
			m_behaviors.RemoveAt(m_behaviors.Count - 1);
			FreeBehavior(current);
		}

		private void ResumeCurrentBehavior()
		{
			AIBehavior current = CurrentBehavior;
			if (current != null)
			{
				current.OnEnter();
			}
		}

		private static void FreeBehavior(AIBehavior behavior)
		{
			if (behavior != null)
			{
				AIBehaviorManager.Instance.FreeAIBehavior(behavior);
			}
		}
	}
}
