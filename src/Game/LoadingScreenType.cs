namespace Game
{
	/// <summary>
	/// The kinds of place a loading screen leads to; tips can be restricted to one of them.
	/// </summary>
	public enum LoadingScreenType
	{
		Default,
		Town,
		Wilderness,
		Dungeon,
		Sea,
	}
}
