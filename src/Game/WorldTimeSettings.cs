namespace Game
{
	/// <summary>
	/// How the game's clock runs.
	/// </summary>
	public static class WorldTimeSettings
	{
		public class TimeSettings
		{
			/// <summary>
			/// Game seconds that pass in one real second.
			/// </summary>
			public float GameToRealTimeRatio = 24f;

			/// <summary>
			/// The game time when a new game starts, in game seconds.
			/// </summary>
			public long StartTime = 8 * GameTimeInterval.SecondsPerHour;

			/// <summary>
			/// How long a rest lasts, in game hours.
			/// </summary>
			public int RestHours = 8;
		}

		private static readonly TimeSettings s_timeComponent = new TimeSettings();

		public static TimeSettings TimeComponent
		{
			get { return s_timeComponent; }
		}
	}
}
