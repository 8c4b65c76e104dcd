namespace Game.GameData
{
	/// <summary>
	/// The moments of play that can show a tutorial.
	/// </summary>
	public enum TutorialEventType
	{
		LevelUpAvailable,
		PartyMemberDeath,
		PartyMemberEngaged,
		PartyMemberHasAffliction,
		PartyMemberHasEmpower,
		PartyMemberInjury,
		PartyMemberInterrupted,
		PartyMemberLowHealth,
		PartyMemberMaxInjuries,
		Count,
	}
}
