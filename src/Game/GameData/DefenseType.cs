/*
 * The four defenses, then Count for their number and None for no defense.
 */
namespace Game.GameData
{
	public enum DefenseType
	{
		Deflect,
		Fortitude,
		Reflex,
		Will,
		Count,
		None,
	}
}
