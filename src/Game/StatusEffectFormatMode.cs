namespace Game
{
	/// <summary>
	/// Where a status effect's text is shown, which decides what is visible and how durations are
	/// written.
	/// </summary>
	public enum StatusEffectFormatMode
	{
		Default,
		Tooltip,
		InspectWindow,
		CharacterSheet,
		PartyBar,
		CombatLog,
		RestWindow,
		Cooldown,
		Purifies,
	}
}
