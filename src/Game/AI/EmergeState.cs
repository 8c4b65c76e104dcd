using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Emerges from the ground and prepares for combat
    /// </summary>
    public class EmergeState : AudioAIState
    {
        /// <summary>
        /// Characters with the EmergeState do not block pathing
        /// </summary>
        public override bool BlockPathing
        {
            get { return false; }
        }


        // Protected Variables
        //=================================================================================

        protected AnimationController m_animController = null;



        // Constructor
        //=================================================================================

        public EmergeState()
        {
        }



        // Common API
        //=================================================================================

        /// <summary>
        /// Returns what the audio event type is when the state is active
        /// </summary>
        /// <returns>audio event type</returns>
        protected override AnimationAIAudioEventType GetAudioEventType()
        {
            return AnimationAIAudioEventType.Emerge;
        }

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            // The base reset runs before the controller reference is cleared, so a base that reads
            // it still sees the old value.
            base.Reset();

            m_animController = null;
        }

        /// <summary>
        /// On entering the state, run the emerge script event, deactivate lurking
        /// and mark the character as emerging
        /// </summary>
        public override void OnEnter()
        {
            ScriptEvent scriptEvent = Owner.GetComponent<ScriptEvent>();
            if (scriptEvent)
            {
                scriptEvent.ExecuteScript(ScriptEvent.ScriptEvents.OnEmerge);
            }

            m_animController = Owner.GetComponent<AnimationController>();
            // Lurking is switched off while the emerge plays and switched back on in OnExit, so
            // the two states never run together.
            EmergeLurkState.SetIsActive(Owner, false);

            // No interruptions!
            AIController aiController = Owner.GetComponent<AIController>();
            if (aiController)
            {
                aiController.IsEmerging = true;
            }

            base.OnEnter();
        }

        /// <summary>
        /// Performs logic on the first update
        /// </summary>
        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update()
        {
            base.Update();

            // Check to see if we have looped back to idle
            if (!m_isStateFinished && m_animController.IsPlayingIdle)
            {
                m_isStateFinished = true;
            }
        }

        /// <summary>
        /// Cleans up after the state
        /// </summary>
        public override void OnExit()
        {
            // Clearing the emerge index means a later emerge does not replay the previous
            // variation.
            m_animController.EmergeIndex = 0;
            EmergeLurkState.SetIsActive(Owner, true);

            base.OnExit();
        }
    }
}
