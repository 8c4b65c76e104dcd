namespace Game.GameData
{
	/// <summary>
	/// How a character came to follow another: not at all, summoned by an ability, as an animal
	/// companion, or as a pet.
	/// </summary>
	public enum AISummonType
	{
		None,
		Summoned,
		AnimalCompanion,
		Pet
	}
}
