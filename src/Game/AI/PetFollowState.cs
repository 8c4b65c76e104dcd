/*
 * Paths the owner toward its follow object and finishes when the pathing controller reports
 * arrival within the follow component's arrival distance. The pet starts out walking or running
 * depending on distance, and switches to running once the gap grows past the component's run
 * threshold, never back to walking. If the mover reports blocked movement while the goal is
 * unreachable, the owner is snapped to a NavMesh point between itself and the follow object.
 */
using Game.GameData;
using Onyx;
using System;
using UnityEngine;

namespace Game.AI
{
	public class PetFollowState : AIState
	{
		GameObject m_summoner;
		Mover m_mover;
		AIPetFollowComponent m_followComponent;

		private PathingParams m_pathingParams;
		private PathingController m_pathingController;

		private const float runDistanceSq = 6 * 6;
		private const float arrivalDistance = 1.5f;

		public PetFollowState()
			: base()
		{
			m_pathingParams = new PathingParams();
			m_pathingController = new PathingController();
		}

		public override void Reset()
		{
			base.Reset();
			m_summoner = null;
			m_mover = null;
			m_followComponent = null;

			m_pathingParams.Reset();
			m_pathingController.Reset();
		}

		public override void OnFirstUpdate()
		{
			AIController aiController = Owner.GetComponent<AIController>();

			GameObject summoner = aiController.GetFollowObject();

			// With nothing to follow, the state finishes and no mover or pathing is set up.
			if (summoner == null)
			{
				m_isStateFinished = true;
				return;
			}

			m_summoner = summoner;

			m_mover = Owner.GetComponent<Mover>();
			m_followComponent = m_aiStateData.Component as AIPetFollowComponent;

			m_pathingParams.Target = m_summoner;
			m_pathingParams.ArrivalDistance = m_followComponent.ArrivalDistance;

			// Squared distances are compared, so RunDistanceSq is the square of the threshold:
			// with 36 and the owner 7 units away, 49 > 36 selects Run.
			if (GetSqrDistanceToSummoner() > m_followComponent.RunDistanceSq)
			{
				m_pathingParams.MovementType = Game.GameData.MovementType.Run;
			}
			else
			{
				m_pathingParams.MovementType = Game.GameData.MovementType.Walk;
			}

			m_mover.enabled = true;
			m_pathingController.Init(Owner, m_pathingParams, true);
			// Subscribes through the pathing controller's mover; OnExit removes the handler
			// through m_mover.
			m_pathingController.Mover.OnMovementBlocked += OnMovementBlocked;
		}

		public override void OnExit()
		{
			if (m_mover != null)
			{
				m_mover.OnMovementBlocked -= OnMovementBlocked;
			}
			base.OnExit();
		}

		private void OnMovementBlocked(System.Object sender, EventArgs e)
		{
			// We can end up here before this state is properly initialized.
			if (Owner == null)
			{
				// With no owner the event is ignored, and the handler detaches itself only when
				// the sender is a GameObject.
				if (sender is GameObject)
				{
					m_mover.OnMovementBlocked -= OnMovementBlocked;
				}
				return;
			}

			// If the NavMesh Agent gets stuck somehow, we will snap back onto a valid position next to our summoner.
			UnityEngine.AI.NavMeshHit hit;
			if (m_mover.GoalUnreachable)
			{
				// Casts from the follow object toward the owner; on a hit, the owner moves to the
				// hit position on the NavMesh.
				if (NavMeshUtility.Raycast(m_summoner.transform.position, Owner.transform.position, out hit, m_mover))
				{
					// Snap us back to a place that we know is a valid NavMesh position
					Owner.transform.position = hit.position;
				}
			}
		}

		public override void Update()
		{
			// Only ever upgrades to Run, so a pet that closes the gap keeps running.
			if (m_pathingController.GetMovementType() != Game.GameData.MovementType.Run && GetSqrDistanceToSummoner() > m_followComponent.RunDistanceSq)
			{
				m_pathingController.SetMovementType(Game.GameData.MovementType.Run);
			}

			m_pathingController.Update();

			if (m_pathingController.ReachedDestination())
			{
				m_isStateFinished = true;
				return;
			}
		}

		private float GetSqrDistanceToSummoner()
		{
			if (m_summoner != null)
			{
				return (m_summoner.transform.position - Owner.transform.position).sqrMagnitude;
			}
			// With no follow object the distance counts as zero, so no switch to Run happens.
			return 0.0f;
		}
	}
}
