/*
 * Firearm kinds, with None for weapons that are not firearms.
 */
namespace Game.GameData
{
	public enum FirearmType
	{
		None,
		Pistol,
		Arquebus,
		Blunderbuss,
	}
}
