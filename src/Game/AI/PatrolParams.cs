using System;
using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// A walk along a chain of waypoints from CurrentWaypoint, pausing at each one.
	/// </summary>
	public class PatrolParams : Onyx.AIParams
	{
		public Waypoint CurrentWaypoint;

		/// <summary>
		/// The owner already stands at CurrentWaypoint, so its ambient animation starts midway.
		/// </summary>
		public bool IsOnDestination;

		/// <summary>
		/// The patrol ends after pausing at a waypoint with no next one, instead of staying there.
		/// </summary>
		public bool ShouldPopWhenComplete;

		public Guid DecisionTreeID = Guid.Empty;

		/// <summary>
		/// The decision tree node that sent the owner on this patrol; negative when none did.
		/// </summary>
		public int NodeID = -1;

		public override void Reset()
		{
			base.Reset();
			CurrentWaypoint = null;
			IsOnDestination = false;
			ShouldPopWhenComplete = false;
			DecisionTreeID = Guid.Empty;
			NodeID = -1;
		}

		public override GameObject GetTargetObject()
		{
			return CurrentWaypoint != null ? CurrentWaypoint.gameObject : null;
		}

		public override float GetRadius()
		{
			return Waypoint.ArrivalDistance;
		}

		/// <summary>
		/// Moves on to the next waypoint of the chain; false when there is none.
		/// </summary>
		public bool MoveToNextWaypoint()
		{
			if (CurrentWaypoint == null || CurrentWaypoint.NextWaypoint == null)
			{
				return false;
			}

			CurrentWaypoint = CurrentWaypoint.NextWaypoint;
			IsOnDestination = false;
			return true;
		}

		public override string GetDebugText()
		{
			return "Waypoint - " + (CurrentWaypoint != null ? CurrentWaypoint.name : "None");
		}
	}
}
