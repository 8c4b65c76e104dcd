namespace Game
{
	/// <summary>
	/// The movie shown while the party rests.
	/// </summary>
	public enum MovieType
	{
		None,
		Rest,
	}
}
