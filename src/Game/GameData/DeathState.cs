/*
 * Lists the life states a character can be in, from alive through dead.
 */
namespace Game.GameData
{
	public enum DeathState
	{
		Alive,
		Unconscious,
		Dead,
	}
}
