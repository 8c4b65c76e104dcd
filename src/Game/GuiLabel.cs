namespace Game
{
	/// <summary>
	/// Named IDs of the GUI string table.
	/// </summary>
	public enum GuiLabel
	{
		UICharacterPanel_Crit = 9100,
		Penetration_FormPiercing = 9101,
		Penetration_FormOver = 9102,
		Penetration_FormNone = 9103,
		Penetration_NoPen = 9104,
		Immunity_Immune = 9105,
	}
}
