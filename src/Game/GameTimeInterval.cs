/*
 * Stores a game time span as whole seconds and splits it into days, hours and minutes, dropping
 * any leftover seconds.
 */
using System;

namespace Game
{
	/// <summary>
	/// A span of game time, in whole game seconds.
	/// </summary>
	[Serializable]
	public struct GameTimeInterval
	{
		public const int SecondsPerMinute = 60;
		public const int SecondsPerHour = 60 * SecondsPerMinute;
		public const int SecondsPerDay = 24 * SecondsPerHour;

		public int TotalSeconds;

		public GameTimeInterval(int totalSeconds)
		{
			TotalSeconds = totalSeconds;
		}

		public static GameTimeInterval FromHours(int hours)
		{
			// Any hour count above 596523 gives a result outside the int range.
			return new GameTimeInterval(hours * SecondsPerHour);
		}

		public int Days
		{
			get { return TotalSeconds / SecondsPerDay; }
		}

		public int Hours
		{
			// For example, 90061 seconds gives 1 day with 3661 seconds left over, so Hours is 1
			// and Minutes is 1, and the text is "1d 1h 1m".
			get { return TotalSeconds % SecondsPerDay / SecondsPerHour; }
		}

		public int Minutes
		{
			get { return TotalSeconds % SecondsPerHour / SecondsPerMinute; }
		}

		public override string ToString()
		{
			return Days + "d " + Hours + "h " + Minutes + "m";
		}
	}
}
