namespace Game.GameData
{
	/// <summary>
	/// When spell casts or power pools refill.
	/// </summary>
	public enum ConsumableUsageType
	{
		PerRest,
		PerEncounter,
	}
}
