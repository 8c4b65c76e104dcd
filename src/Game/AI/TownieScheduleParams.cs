using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// Params of a townie following its daily schedule: the waypoint it is at, and how long it has
	/// been there.
	/// </summary>
	public class TownieScheduleParams : Onyx.AIParams
	{
		public Waypoint Waypoint;

		/// <summary>
		/// Seconds the schedule says the townie has already spent at its current waypoint.
		/// </summary>
		public float UseTime;

		public override void Reset()
		{
			base.Reset();
			Waypoint = null;
			UseTime = 0.0f;
		}

		public override GameObject GetTargetObject()
		{
			return Waypoint != null ? Waypoint.gameObject : null;
		}
	}
}
