using UnityEngine;

namespace Game
{
	/// <summary>
	/// The visual state of an object that scripts can move between named states, such as a door
	/// breaking or a statue waking. The state is passed on to the object's Animator as a trigger.
	/// </summary>
	public class OVS : Onyx.OnyxBehavior
	{
		private string m_currentState;

		/// <summary>
		/// Moves to the named state at a script's request.
		/// </summary>
		public void OnScriptedTransition(string stateName)
		{
			if (string.IsNullOrEmpty(stateName) || stateName == m_currentState)
			{
				return;
			}

			m_currentState = stateName;
			Animator animator = GetComponentInChildren<Animator>();
			if (animator != null)
			{
				animator.SetTrigger(Animator.StringToHash(stateName));
			}
		}
	}
}
