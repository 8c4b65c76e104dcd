/*
 * Lists subrace kinds; only None is defined here.
 */
namespace Game.GameData
{
	public enum Subrace
	{
		None,
	}
}
