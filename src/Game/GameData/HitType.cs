/*
 * Outcome grades in order None, Miss, Graze, Hit, Crit; the default is None.
 */
namespace Game.GameData
{
	public enum HitType
	{
		None,
		Miss,
		Graze,
		Hit,
		Crit,
	}
}
