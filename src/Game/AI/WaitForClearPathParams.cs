using System.Collections.Generic;

namespace Game.AI
{
	/// <summary>
	/// What a blocked mover waits on: one blocking character, a door, or a list of obstacles, with
	/// the timings of the checks.
	/// </summary>
	public class WaitForClearPathParams : Onyx.AIParams
	{
		public Mover Blocker;

		public Door BlockingDoor;

		/// <summary>
		/// The gap, beyond both radii, that counts as clear of the blocker.
		/// </summary>
		public float BlockerDistance = 0.5f;

		public List<Mover> Obstacles;

		public float WaitToCheckDuration;

		public float WaitToCheckAngleDuration = 0.35f;

		public float MaxWaitDuration = 3.0f;

		public override void Reset()
		{
			base.Reset();
			Blocker = null;
			BlockingDoor = null;
			BlockerDistance = 0.5f;
			Obstacles = null;
			WaitToCheckDuration = 0.0f;
			WaitToCheckAngleDuration = 0.35f;
			MaxWaitDuration = 3.0f;
		}
	}
}
