/*
 * Holds an AI in place while it prepares to act in combat, optionally for a fixed time taken from
 * AICombatWaitComponent. Meanwhile it shouts to allies about its current target at intervals. The
 * shout timer lives in the shared PreparingToActParams, the same timer that CombatMoveState
 * advances.
 */
using UnityEngine;
using GameData = Game.GameData;

using Onyx;


namespace Game.AI
{
	public class CombatWaitState : WaitState
	{
		PreparingToActParams		m_combatParams				= null;
		AIController				m_aiController				= null;
		AIController				m_targetAIController		= null;

		/// <summary>
		/// With WaitForDuration off the state never ends on its own here; otherwise m_timer
		/// accumulates seconds toward m_duration.
		/// </summary>
		bool						m_waitForDuration			= false;
		float						m_timer						= 0.0f;
		float						m_duration					= 0.0f;
		bool						m_shouldShoutToAlliesIntermittently;

		//------------------------------------------------------------------------
		public override void Reset()
		{
			m_combatParams					= null;
			m_aiController					= null;
			m_targetAIController			= null;
			m_waitForDuration				= false;
			m_timer							= 0.0f;
			m_duration						= 0.0f;
			m_shouldShoutToAlliesIntermittently = false;

			base.Reset();
		}

		//-----------------------------------------------------------------------
		public override void OnEnter()
		{
			m_combatParams					= m_params as PreparingToActParams;
			m_aiController					= this.Owner.GetComponent<AIController>();
            m_targetAIController            = ComponentUtils.GetComponent<AIController>( m_aiController.CurrentTarget );

			if (m_combatParams.CurrentAction != null)
			{
				m_shouldShoutToAlliesIntermittently = m_combatParams.CurrentAction.GetShouldShoutToAlliesIntermittently();
				// A shout timer that is already due on entry is reset, so the first shout waits a
				// full interval.
				if(m_shouldShoutToAlliesIntermittently && m_combatParams.IsTimeToShoutToAllies)
				{
					m_combatParams.ResetShoutToAlliesTimer();
				}
			}

            GameData.AICombatWaitComponent data = m_aiStateData.Component as GameData.AICombatWaitComponent;
            m_waitForDuration               = data.WaitForDuration;
            m_duration                      = data.WaitDuration;

            base.OnEnter();
        }

        public override void Update()
        {
			// Without a target controller the shout timer is not advanced at all.
			if (m_shouldShoutToAlliesIntermittently && (m_targetAIController != null))
			{
				m_combatParams.UpdateShoutToAlliesTimer();
				if (m_combatParams.IsTimeToShoutToAllies)
				{
					m_combatParams.ResetShoutToAlliesTimer();
					m_aiController.ShoutToAllies( m_targetAIController.gameObject, m_aiController.ShoutRange, /* includeParty */ false, /* ignoreRange */ false, m_targetAIController.transform.position );
				}
			}

            if( m_waitForDuration )
            {
                m_timer            += Time.deltaTime;

                // A 2 s duration at 0.5 s frames finishes on the fourth update, and a duration of
                // 0 or less finishes on the first.
                if( m_timer >= m_duration )
                {
                    m_isStateFinished   = true;
                }
            }

            // The base update runs after these checks, so it sees a finish set this frame.
            base.Update();
        }
    }
}
