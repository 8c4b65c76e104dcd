namespace Game.GameData
{
	/// <summary>
	/// The body types of the playable races; also chooses the model and animation set.
	/// </summary>
	public enum Race
	{
		None,
		Human,
		Elf,
		Dwarf,
		Godlike,
		Orlan,
		Aumaua,
	}
}
