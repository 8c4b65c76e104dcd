using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Drives an owner's Mover toward the goal its PathingParams describe, following a moving
	/// target and starting over when the mover stops short, and says when the owner has arrived.
	/// </summary>
	public class PathingController
	{
		/// <summary>
		/// A target that moves this far from where the path leads gets a new path.
		/// </summary>
		public const float RepathDistance = 0.5f;

		/// <summary>
		/// Arrival is never asked to be closer than this.
		/// </summary>
		public const float MinimumArrivalDistance = 0.1f;

		private GameObject m_owner;

		private Mover m_mover;

		private PathingParams m_params;

		private Vector3 m_pathGoal;

		public Mover Mover
		{
			get { return m_mover; }
		}

		public void Reset()
		{
			m_owner = null;
			m_mover = null;
			m_params = null;
			m_pathGoal = Vector3.zero;
		}

		/// <summary>
		/// Takes the owner's mover and, with startPath, sends it on its way at once.
		/// </summary>
		public void Init(GameObject owner, PathingParams pathingParams, bool startPath)
		{
			m_owner = owner;
			m_params = pathingParams;
			m_mover = owner.GetComponent<Mover>();
			if (m_mover == null)
			{
				return;
			}

			if (m_params.OverrideSpeed)
			{
				m_mover.OverrideRunSpeed(m_params.OverrideSpeedValue);
			}

			if (startPath)
			{
				StartPath();
			}
		}

		public void Update()
		{
			if (m_mover == null || m_params == null)
			{
				return;
			}

			if (m_params.Target != null && Math.Distance2DSquared(m_params.Target.transform.position, m_pathGoal) > RepathDistance * RepathDistance)
			{
				StartPath();
			}
			else if (!m_mover.IsMoving && !m_mover.Frozen && !m_mover.GoalUnreachable && !ReachedDestination())
			{
				StartPath();
			}
		}

		/// <summary>
		/// In stealth the owner keeps to walking pace.
		/// </summary>
		public void UpdateStealth()
		{
			if (m_mover == null || m_params == null)
			{
				return;
			}

			if (Stealth.IsInStealthMode(m_owner, false))
			{
				m_mover.UseWalkSpeed();
			}
			else
			{
				m_mover.SetMovementType(m_params.MovementType);
			}
		}

		/// <summary>
		/// Within arrival distance of the goal, and in sight of it where that is required.
		/// </summary>
		public bool ReachedDestination()
		{
			if (m_mover == null || m_params == null)
			{
				return true;
			}

			Vector3 goal = m_params.GetGoal();
			float arrivalDistance = GetArrivalDistance();
			if (Math.Distance2DSquared(m_mover.transform.position, goal) > arrivalDistance * arrivalDistance)
			{
				return false;
			}

			if (m_params.RequiresLOS && !GameUtilities.LineofSight(m_mover.transform.position, goal, 1.0f))
			{
				return false;
			}
			return true;
		}

		public MovementType GetMovementType()
		{
			return m_params != null ? m_params.MovementType : MovementType.Walk;
		}

		public void SetMovementType(MovementType movementType)
		{
			if (m_params != null)
			{
				m_params.MovementType = movementType;
			}
			if (m_mover != null)
			{
				m_mover.SetMovementType(movementType);
			}
		}

		private float GetArrivalDistance()
		{
			return Mathf.Max(m_params.ArrivalDistance, MinimumArrivalDistance);
		}

		private void StartPath()
		{
			m_pathGoal = m_params.GetGoal();
			m_mover.PathTo(m_pathGoal, GetArrivalDistance(), m_params.MovementType);
		}
	}
}
