namespace Game
{
	/// <summary>
	/// The named colours of the interface; UIGlobalColor holds their values.
	/// </summary>
	public enum PresetColor
	{
		Cream,
		Dark,
		BrownNeutral,
		ParchmentGreenFill,
		Concentration,
		HostileEffect,
		HostileInlineTextEffect,
		ConsoleSystemMessage
	}
}
