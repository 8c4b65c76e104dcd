namespace Game.UI
{
	public static class UIConstants
	{
		/// <summary>
		/// IDs of the GUI string table used by the UI.
		/// </summary>
		public static class StringTableEntry
		{
			public const int CharacterSheetUnknownClass = 9130;
			public const int CharacterSheetLevelClass = 9131;
		}
	}
}
