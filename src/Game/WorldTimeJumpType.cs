namespace Game
{
	/// <summary>
	/// Why the game's clock jumped ahead.
	/// </summary>
	public enum WorldTimeJumpType
	{
		Rest,
		Travel,
		Script,
	}
}
