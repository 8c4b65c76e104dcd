namespace Game.GameData
{
	/// <summary>
	/// How one team stands towards another.
	/// </summary>
	public enum Relationship
	{
		Neutral,
		Friendly,
		Hostile,
	}
}
