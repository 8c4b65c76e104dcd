/*
 * Weapon kinds; Unarmed is the WeaponComponent default.
 */
namespace Game.GameData
{
	public enum WeaponType
	{
		Unarmed,
		All,
	}
}
