namespace Game.GameData
{
	/// <summary>
	/// Whether an openable object is open, closed or locked.
	/// </summary>
	public enum OCLState
	{
		Open,
		Closed,
		Locked
	}
}
