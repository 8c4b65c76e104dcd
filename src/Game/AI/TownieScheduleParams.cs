namespace Game.AI
{
	/// <summary>
	/// Params of a townie following its daily schedule.
	/// </summary>
	public class TownieScheduleParams : Onyx.AIParams
	{
		/// <summary>
		/// Seconds the schedule says the townie has already spent at its current waypoint.
		/// </summary>
		public float UseTime;

		public override void Reset()
		{
			base.Reset();
			UseTime = 0.0f;
		}
	}
}
