namespace Game
{
	/// <summary>
	/// IDs of the GUI string table used on the character sheet.
	/// </summary>
	public enum CharSheetString
	{
		AccuracyRoll = 9120,
		DamageRoll = 9121,
		Penetration = 9122,
		AR = 9123,
	}
}
