/*
 * Runs an AI toward the position in its PreparingToActParams, either to approach a combat target
 * or to retreat. OnEnter decides which periodic checks apply: search-tether timing, action
 * reevaluation and shouting to allies. Update advances the matching timers in the shared params
 * and finishes the state when one of them comes due. While a target controller is known, the
 * owner's run speed is matched to a slower moving target near the destination. Retreats drop the
 * line-of-sight requirement and finish at once if already close enough.
 */
using UnityEngine;
using Onyx;

using GameData = Game.GameData;


namespace Game.AI
{
    public class CombatMoveState : MoveState
    {
		private AIController m_aiController;
		private AIController m_targetAIController;
		GameData.AICombatMoveComponent		m_combatMoveComponent = null;
		PreparingToActParams				m_combatParams = null;
		/// <summary>
		/// Set only for a hostile target when the params have an active search tether.
		/// </summary>
		bool								m_shouldUpdateSearchTether;
		/// <summary>
		/// Set for retreats, and for hostile targets that are at least as fast as the owner or when
		/// the owner is frozen.
		/// </summary>
		bool								m_shouldReevaluateActionIntermittently;
		bool								m_shouldShoutToAlliesIntermittently;

		protected override GameData.MovementType GetMovementType()
		{
			return GameData.MovementType.Run;
		}

		protected override bool GetRequiresLOS()
		{
			// A retreat does not need line of sight to its destination.
			if (m_combatMoveComponent.Retreating)
			{
				return false;
			}
			return true;
		}

		protected override bool GetShowDestinationCircle()
		{
			return false;
		}

		public override void Reset()
		{
			base.Reset();

			m_combatMoveComponent = null;
			m_combatParams = null;
			m_aiController = null;
			m_targetAIController = null;
			m_shouldUpdateSearchTether = false;
			m_shouldReevaluateActionIntermittently = false;
			m_shouldShoutToAlliesIntermittently = false;
		}

		public override void OnEnter()
		{
			m_aiController		=  this.Owner.GetComponent<AIController>();

			m_combatMoveComponent = m_aiStateData.Component as GameData.AICombatMoveComponent;
			m_combatParams = m_params as PreparingToActParams;

			if ( m_combatMoveComponent.Retreating )
			{
				m_shouldUpdateSearchTether = false;
				m_shouldReevaluateActionIntermittently = true;

				Vector3 destination	= m_combatParams.GetPosition();
				float distanceSq = Onyx.Math.Distance2DSquared( m_aiController.transform.position, destination );
				// Squared 2D distance is compared to a squared setting, avoiding a square root.
				// Being already within range finishes the retreat without moving.
				if (distanceSq <= GameData.GlobalGameSettingsGameData.Instance.AISettingsComponent.RetreatMinimumDistanceSq)
				{
					m_isStateFinished	= true;
				}
			}
			else
			{
				// The target is the current target, or failing that the origin of a help request.
				m_targetAIController = ComponentUtils.GetComponent<AIController>( m_aiController.CurrentTarget );
				if (m_targetAIController == null)
				{
					m_targetAIController = ComponentUtils.GetComponent<AIController>(m_combatParams.RequestHelpOrigin);
				}

				if( m_targetAIController != null )
				{
					bool hostileTarget = m_aiController.Faction.IsHostile( m_targetAIController.Faction );
					if (hostileTarget)
					{
						// Chasing will not close the gap here, so the action is reevaluated. For
						// example, run speeds of 5 and 5 trigger it.
						bool shouldReevaluate = (m_targetAIController.Mover.GetRunSpeed() >= m_aiController.Mover.GetRunSpeed() || m_aiController.Mover.Frozen);
						if (m_combatParams.IsSearchTetherActive)
						{
							m_shouldUpdateSearchTether = true;
						}
						if( shouldReevaluate )
						{
							m_shouldReevaluateActionIntermittently = true;
						}
					}

					if (m_combatParams.CurrentAction != null)
					{
						m_shouldShoutToAlliesIntermittently = m_combatParams.CurrentAction.GetShouldShoutToAlliesIntermittently();
						// If the shout timer is already due on entry, it is reset, so the first
						// shout waits a full interval.
						if(m_shouldShoutToAlliesIntermittently && m_combatParams.IsTimeToShoutToAllies)
						{
							m_combatParams.ResetShoutToAlliesTimer();
						}
					}
				}
			}

			base.OnEnter();
		}

		public override void Update()
		{
			base.Update();

			// If we were able to get an AIController and we are checking for search tether distance, update that state
			if( m_shouldUpdateSearchTether )
			{
				// The tether timer advances only while the target is out of sight or the owner
				// cannot move.
				if( !GameUtilities.LineofSight(m_aiController.transform.position, m_targetAIController.transform.position, 1.0f) || m_aiController.Mover.CannotMove )
				{
					m_combatParams.UpdateSearchTetherTimer();

					if( m_combatParams.IsTimeToGiveUpOnSearch )
					{
						m_isStateFinished	= true;
					}
				}
			}

			// If the target is running and would pass me in the next X distance, we want to wait to be in range first
			if( m_targetAIController != null )
			{
				float distance	= m_combatParams.GetRadius() + GameData.GlobalGameSettingsGameData.Instance.CombatMoveSpeedMatchDistance;
				float targetSpeed = m_targetAIController.Mover.RunSpeed;
				// For example, a radius of 2 plus a match distance of 3 gives a 5-unit window,
				// compared as 25 squared. Inside it, a moving target slower than the owner sets
				// the owner's run speed to its own; otherwise the override is cleared.
				if( m_targetAIController.Mover.IsMoving && !m_targetAIController.Mover.CannotMove && targetSpeed < m_aiController.Mover.RunSpeed && Math.Distance2DSquared( this.Owner.transform.position, m_combatParams.GetPosition() ) <= distance * distance )
				{
					m_mover.OverrideRunSpeed( targetSpeed );
				}
				else
				{
					m_mover.ClearOverrideRunSpeed();
				}
			}

			if( m_shouldReevaluateActionIntermittently )
			{
				// Only non-party AI with no sub-behavior reevaluate.
				if (SubBehavior == null && !PartyManager.Instance.IsActivePartyMember(this.Owner))
				{
					m_combatParams.UpdateActionReevaluationTimer();

					if( m_combatParams.IsTimeToReevaluateAction )
					{
						m_isStateFinished	= true;
					}
				}
			}

			if( m_shouldShoutToAlliesIntermittently )
			{
				m_combatParams.UpdateShoutToAlliesTimer();
				if( m_combatParams.IsTimeToShoutToAllies )
				{
					m_combatParams.ResetShoutToAlliesTimer();
					m_aiController.ShoutToAllies( m_targetAIController.gameObject, m_aiController.ShoutRange, /* includeParty */ false, /* ignoreRange */ false, m_targetAIController.transform.position );
				}
			}

			if( m_combatMoveComponent.Retreating )
			{
				// The retreat timer advances on every update of a retreat, independent of the
				// other checks.
				m_combatParams.UpdateRetreatTimer();
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			// The help-request origin is consumed when the move ends, so a later move does not
			// fall back to it.
			m_combatParams.RequestHelpOrigin = null;
		}
    }
}
