namespace Game
{
	/// <summary>
	/// The class of a character in saves of an older format, which named classes by this value
	/// instead of by their records. It is read only to step over it.
	/// </summary>
	public enum CharacterClass
	{
		Undefined,
	}
}
