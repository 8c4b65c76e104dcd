using System;

namespace Game
{
	/// <summary>
	/// A moment of game time, counted in game seconds from the start of the calendar.
	/// </summary>
	[Serializable]
	public struct GameDateTime
	{
		public long TotalSeconds;

		public GameDateTime(long totalSeconds)
		{
			TotalSeconds = totalSeconds;
		}

		public int Day
		{
			get { return (int)(TotalSeconds / GameTimeInterval.SecondsPerDay); }
		}

		public int Hour
		{
			get { return (int)(TotalSeconds % GameTimeInterval.SecondsPerDay / GameTimeInterval.SecondsPerHour); }
		}

		public int Minute
		{
			get { return (int)(TotalSeconds % GameTimeInterval.SecondsPerHour / GameTimeInterval.SecondsPerMinute); }
		}

		public override string ToString()
		{
			return "Day " + Day + ", " + Hour.ToString("00") + ":" + Minute.ToString("00");
		}

		/// <summary>
		/// The time of day in the format, with the hour as {0} and the minute as {1}, both of two
		/// digits.
		/// </summary>
		public string Format(string format)
		{
			return string.Format(format ?? string.Empty, Hour.ToString("00"), Minute.ToString("00"));
		}

		/// <summary>
		/// The day, counted from 1.
		/// </summary>
		public string GetDate()
		{
			return (Day + 1).ToString();
		}
	}
}
