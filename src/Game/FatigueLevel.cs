namespace Game
{
	/// <summary>
	/// How tired a character is; each level worsens its afflictions.
	/// </summary>
	public enum FatigueLevel
	{
		None,
		Minor,
		Major,
		Critical,
	}
}
