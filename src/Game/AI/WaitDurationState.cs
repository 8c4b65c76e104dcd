/*
 * Waits in place, as WaitState does, for a set number of seconds and then finishes. The duration
 * comes from the state's data component; wait parameters, when present, replace it. A zero
 * duration ends the state on its first Update.
 */
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
    public class WaitDurationState : WaitState
    {
        float m_timer;
        float m_duration;

        public WaitDurationState() {}

        public override void Reset()
        {
            base.Reset();
            m_timer = 0.0f;
            m_duration = 0.0f;
        }

        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

            AIWaitDurationComponent data = m_aiStateData.Component as AIWaitDurationComponent;
            if (data != null)
            {
                m_duration = data.Duration;
            }

            WaitDurationParams stateParams = m_params as WaitDurationParams;
            if (stateParams != null)
            {
                // The parameters take priority over the component because they are read second.
                m_duration = stateParams.WaitDuration;
            }
        }

        public override void Update()
        {
            // The base Update clears the current animation and faces the target before the timer
            // advances.
            base.Update();

            m_timer += Time.deltaTime;
            if (m_timer >= m_duration)
            {
                m_isStateFinished = true;
                return;
            }
        }
    }
}
