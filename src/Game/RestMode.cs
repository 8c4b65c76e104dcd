namespace Game
{
	/// <summary>
	/// Where the party rests; every mode but camping restores fully.
	/// </summary>
	public enum RestMode
	{
		Camp,
		Inn,
		Scripted,
	}
}
