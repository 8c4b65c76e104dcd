/*
 * Makes a townie cower in fear, occupying a waypoint if the params target one, and rescans every
 * ScanInterval seconds for the nearest party member within cower distance. While one is nearby,
 * the cower timer runs. When the timer is due and the townie can flee, a combat reaction toward
 * that party member starts and the timer is set back one interval to retry. Exit clears the fear
 * animation, the waypoint and the reacting flag set on first update.
 */
using UnityEngine;
using Onyx;

using GameData = Game.GameData;


namespace Game.AI
{
    public class CowerState : AudioAIState
    {
        protected AIController              m_aiController                  = null;
        protected AnimationController       m_animationController           = null;
		/// <summary>
		/// Seconds between party-member scans; IsAbleToFlee also uses it as the dot-product
		/// threshold.
		/// </summary>
		private const float ScanInterval = 0.2f;
		/// <summary>
		/// Countdown to the next scan.
		/// </summary>
		private float m_scanWaitDuration = 0f;

        Townie                              m_townie                        = null;
        Transform                           m_transform                     = null;
        CowerParams                         m_cowerParams                   = null;
        Waypoint                            m_occupiedWaypoint              = null;
        PartyMember                         m_nearbyPartyMember             = null;

        protected override GameData.AnimationAIAudioEventType GetAudioEventType()
        {
            return GameData.AnimationAIAudioEventType.Cower;
        }

        public override void Reset()
        {
            base.Reset();

            m_aiController              = null;
			m_animationController       = null;
            m_townie                    = null;
            m_transform                 = null;
            m_cowerParams               = null;
            m_occupiedWaypoint          = null;
            m_nearbyPartyMember         = null;
			m_scanWaitDuration			= 0f;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            m_aiController                          = this.Owner.GetComponent<AIController>();
			m_animationController                   = this.Owner.GetComponent<AnimationController>();
            m_cowerParams                           = m_params as CowerParams;
            // The in-combat timer restarts on each entry and then advances on every update.
            m_cowerParams.ResetInCombatTimer();

            GameObject waypointObj = m_cowerParams.GetTargetObject();
            if (waypointObj != null)
            {
                m_occupiedWaypoint = waypointObj.GetComponent<Waypoint>();
                if( m_occupiedWaypoint != null )
                {
                    // Paired with ClearOccupied in OnExit.
                    m_occupiedWaypoint.Occupy();
                }
            }
        }

        public override void OnFirstUpdate()
        {
            base.OnFirstUpdate();

			m_animationController.ClearCurrentAnimation();
            m_animationController.SetStatusEffect( GameData.StatusEffectAnimType.Fear );

            m_townie                                = this.Owner.GetComponent<Townie>();
            m_transform                             = m_aiController.transform;

            m_nearbyPartyMember                     = null;
            // The first scan waits one interval after the first update.
            m_scanWaitDuration                      = ScanInterval;

            if (m_cowerParams != null)
            {
                // Replaces any duration in the params with the townie minimum cower time.
                m_cowerParams.Duration              = Townie.MinCowerTime;
            }

            if (m_townie)
            {
                m_townie.IsReacting                 = true;
            }

            // Start Reactive Barks
            SingletonBehavior<ChatterManager>.Instance.StartNPCReactiveBarkChatter( Game.GameData.ChatterEventType.Cower, this.Owner );
        }

        public override void Update()
        {
            base.Update();

            m_cowerParams.UpdateInCombatTimer();

            if( m_nearbyPartyMember != null )
            {
                m_cowerParams.UpdateTimer();
                if (m_cowerParams.IsTime() && IsAbleToFlee())
                {
                    m_townie.BeginCombatReaction( m_nearbyPartyMember.gameObject, m_nearbyPartyMember.transform.position );
                    // Set one ScanInterval below Duration rather than to zero, so another flee
                    // attempt comes soon if the townie is still cowering.
                    m_cowerParams.Timer             = m_cowerParams.Duration - ScanInterval;
                }
            }

			// Skip frame if not yet time to scan
			m_scanWaitDuration -= Time.deltaTime;
			// The overshoot is kept when the interval is added back. With 0.2 s and a 0.25 s
			// frame, the countdown goes to -0.05 and then 0.15, which holds the average scan rate.
			if(m_scanWaitDuration > 0f)
			{
				return;
			}

			// Handle Frame loss
			m_scanWaitDuration += ScanInterval;

            // Null when no party member is within cower distance, which also pauses the flee
            // timer.
            m_nearbyPartyMember = m_townie.FindNearestPartyMemberWithinCowerDistance();
        }

        public override void OnExit()
        {
			m_animationController.SetStatusEffect( GameData.StatusEffectAnimType.None );

            if( m_occupiedWaypoint != null )
            {
                m_occupiedWaypoint.ClearOccupied();
            }

            if( m_townie )
            {
                m_townie.IsReacting     = false;
            }

            base.OnExit();
        }

        bool IsAbleToFlee()
        {
            if (m_nearbyPartyMember == null)
            {
                return false;
            }

            // Only horizontal distance counts. Beyond MinCowerDistanceToBeAbleToFlee, compared
            // squared, fleeing is always allowed.
            Vector3 distance        = m_transform.position - m_nearbyPartyMember.transform.position;
            distance.y              = 0;

            float offDistance       = distance.sqrMagnitude;
            float minDistance       = (Townie.MinCowerDistanceToBeAbleToFlee * Townie.MinCowerDistanceToBeAbleToFlee);
            if (offDistance > minDistance)
            {   // No distance requirement needed
                return true;
            }

            // If the party member is facing away and running, we can run behind them
            distance.Normalize();

            // The party member's forward is dotted with the direction from them to the townie.
            // Below 0.2 means they are not facing the townie closely; facing straight away gives
            // -1.
            float dotAngle          = Vector3.Dot(m_nearbyPartyMember.transform.forward, distance);
            return (dotAngle < ScanInterval);
        }
    }
}
