/*
 * Inspect window sizes; SubraceGameData asks for Large.
 */
namespace Game
{
	public enum InspectWindowType
	{
		Small,
		Large,
	}
}
