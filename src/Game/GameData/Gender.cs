/*
 * Grammatical genders for string lookups; Neuter is the form used when none is given.
 */
namespace Game.GameData
{
	public enum Gender
	{
		Male,
		Female,
		Neuter,
	}
}
