namespace Game.AI
{
	/// <summary>
	/// A wait of WaitDuration seconds.
	/// </summary>
	public class WaitDurationParams : Onyx.AIParams
	{
		public float WaitDuration;

		public override void Reset()
		{
			base.Reset();
			WaitDuration = 0.0f;
		}

		public override string GetDebugText()
		{
			return "Wait - " + WaitDuration.ToString("F2");
		}
	}
}
