namespace Game
{
	/// <summary>
	/// Named IDs of the GUI string table.
	/// </summary>
	public static class StringTableId
	{
		public const int IntervalValue = 2586;
		public const int Total = 3155;
		public const int NumberBonusSeconds = 9001;
		public const int UnitNameMeters = 9003;
	}
}
