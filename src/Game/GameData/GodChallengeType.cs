namespace Game.GameData
{
	/// <summary>
	/// The kinds of challenge: those a new game turns on by default, and those of the gods.
	/// </summary>
	public enum GodChallengeType
	{
		None,
		Default,
		God
	}
}
