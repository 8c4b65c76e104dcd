namespace Game
{
	/// <summary>
	/// The game's difficulty. The value indexes the enemy difficulty adjustments of the global settings.
	/// </summary>
	public enum GameDifficulty
	{
		Easy,
		Normal,
		Hard,
		Expert,
		StoryTime,
		PathOfTheDamned,
	}
}
