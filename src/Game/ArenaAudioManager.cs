/*
 * Feeds the audio system two numeric parameters: the friendly and hostile remaining percentages
 * from GameState, each scaled by 100 and rounded to an int. Both are sent when combat starts and
 * on every friendly or hostile death that the combat event manager relays. The friendly value is
 * also re-sent about every three seconds from the per-frame update. A parameter is sent only when
 * the global audio manager exists and its name field is not empty.
 */
using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Handles the event updates for the arena stats.
    /// </summary>
    public class ArenaAudioManager : CombatEventListener
    {
        /// <summary>
        /// Left empty, the friendly parameter is never sent, by either the event path or the
        /// periodic update.
        /// </summary>
        [Tooltip("The WWISE Audio Event name for the friendly remaining percentage value")]
        public string RTPCArenaFriendlyHealthRemaining;

        [Tooltip("The WWISE Audio Event name for the hostile remaining  percentage value")]
        public string RTPCArenaHostileRemaining;

        /// <summary>
        /// Seconds gathered since the last periodic friendly send; it goes back to zero after each
        /// send.
        /// </summary>
        private float currentTimer;
        private float maxPollTimer = 3f;

        /// <summary>
        /// Calls the base first so any ScriptEvent on this object still runs, then refreshes the
        /// parameters for start and death events; every other event does nothing more here.
        /// </summary>
        public override void ExecuteSecript(ScriptEvent.ScriptEvents evnt)
        {
            base.ExecuteSecript(evnt);
            switch (evnt)
            {
                case ScriptEvent.ScriptEvents.OnEncounterStartCombat:
                    SetRTPCValues();
                    break;

                case ScriptEvent.ScriptEvents.OnFriendlyDeath:
                case ScriptEvent.ScriptEvents.OnHostileDeath:
                    SetRTPCValues();
                    break;
            }
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // The send happens on the first frame after more than maxPollTimer seconds have built
            // up, and that frame adds no time, so the interval is slightly over three seconds.
            if (this.currentTimer > maxPollTimer)
            {
                this.SetFriendlyRTPCValues();
                this.currentTimer = 0.0f;
            }
            else
            {
                this.currentTimer += Time.deltaTime;
            }
        }

        private void SetRTPCValues()
        {
            SetFriendlyRTPCValues();

            if (Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance != null &&
                !String.IsNullOrEmpty(RTPCArenaHostileRemaining))
            {
                // E.g. a HostileRemainingPercentage of 0.456 becomes 45.6 and is sent as 46.
                Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance.SetParameter(RTPCArenaHostileRemaining, Mathf.RoundToInt(GameState.HostileRemainingPercentage * 100));
            }
        }

        protected void SetFriendlyRTPCValues()
        {
            // Update our friendly percentage remaining value
            if (Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance != null &&
                !String.IsNullOrEmpty(RTPCArenaFriendlyHealthRemaining))
            {
                Onyx.SingletonBehavior<Onyx.GlobalAudioManager>.Instance.SetParameter(RTPCArenaFriendlyHealthRemaining, Mathf.RoundToInt(GameState.FriendlyHealthRemainingPercentage * 100));
            }
        }
    }
}
