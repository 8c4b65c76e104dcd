using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Where a PathingController takes its mover and how: to Target while there is one, otherwise
	/// to Destination, arriving within ArrivalDistance.
	/// </summary>
	public class PathingParams
	{
		public Vector3 Destination;

		public GameObject Target;

		public float ArrivalDistance;

		public MovementType MovementType;

		/// <summary>
		/// The destination must be in sight when the mover arrives.
		/// </summary>
		public bool RequiresLOS;

		public bool IsTargetWaypoint;

		public bool OpensBlockingDoors;

		/// <summary>
		/// Doors opened on the way are closed again behind the mover.
		/// </summary>
		public bool RecloseBlockingDoors;

		public bool OverrideSpeed;

		public float OverrideSpeedValue;

		public PathingParams()
		{
			Reset();
		}

		public void Reset()
		{
			Destination = Vector3.zero;
			Target = null;
			ArrivalDistance = 0.0f;
			MovementType = MovementType.Walk;
			RequiresLOS = false;
			IsTargetWaypoint = false;
			OpensBlockingDoors = false;
			RecloseBlockingDoors = false;
			OverrideSpeed = false;
			OverrideSpeedValue = 0.0f;
		}

		/// <summary>
		/// The target's position while there is a target, otherwise the destination.
		/// </summary>
		public Vector3 GetGoal()
		{
			return Target != null ? Target.transform.position : Destination;
		}
	}
}
