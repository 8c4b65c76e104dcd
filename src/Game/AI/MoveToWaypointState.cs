/*
 * Walks the owner to a Waypoint taken from the parent behavior's AI params. The waypoint's move
 * type picks walk or run, and the move never requires line of sight or shows a destination circle.
 * The waypoint is reserved on enter and its reservation cleared on exit, and a stealth waypoint
 * also turns sneaking on for the trip and off afterward.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
	public class MoveToWaypointState : MoveState
	{
		private Waypoint m_waypoint;

		private AnimationController m_animationController;

		public MoveToWaypointState()
			: base()
		{
		}

		protected override Game.GameData.MovementType GetMovementType()
		{
			if (m_waypoint != null)
			{
				switch (m_waypoint.MoveType)
				{
					case Waypoint.MovementType.Walk:
						return Game.GameData.MovementType.Walk;
					case Waypoint.MovementType.Run:
						return Game.GameData.MovementType.Run;
					case Waypoint.MovementType.Stealth:
						return Game.GameData.MovementType.Walk;		// at the moment stealth locomotion is driven via the AnimationController, but we still need to use the walk movement
					default:
						break;
				}
			}

			// Also the result for an unset waypoint or an unlisted move type.
			return Game.GameData.MovementType.Walk;
		}

		protected override bool GetRequiresLOS()
		{
			return false;
		}

		protected override bool GetShowDestinationCircle()
		{
			return false;
		}

		public override void Reset()
		{
			base.Reset();
			this.m_waypoint = null;
		}

		public override void OnEnter()
		{
			GameObject targetObject = this.ParentBehavior.AIParams.GetTargetObject();
			if (targetObject != null)
			{
				this.m_waypoint = targetObject.GetComponent<Waypoint>();
			}

			// Without a waypoint the state finishes before base.OnEnter, and OnExit returns early
			// in the same case, so neither base entry nor base exit runs.
			if (this.m_waypoint == null)
			{
				this.m_isStateFinished = true;
				return;
			}

			this.m_animationController = Owner.GetComponent<AnimationController>();
			// Reserved before base.OnEnter, which can finish the state at once; OnExit still
			// clears the reservation in that case.
			this.m_waypoint.Reserve();

			base.OnEnter();
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();

			if (m_animationController != null)
			{
				if (m_waypoint.MoveType == Waypoint.MovementType.Stealth)
				{
					m_animationController.SetSneaking(true);
				}
			}
		}

		public override void OnExit()
		{
			if (this.m_waypoint == null)
			{
				return;
			}

			base.OnExit();

			if (m_animationController != null)
			{
				if (m_waypoint.MoveType == Waypoint.MovementType.Stealth)
				{
					m_animationController.SetSneaking(false);
				}
			}

			this.m_waypoint.ClearReservation();
		}
	}
}
