/*
 * Equipment slots, including two weapon sets; Count gives the number of slots.
 */
namespace Game.GameData
{
	public enum EquipmentSlot
	{
		Head,
		Armor,
		PrimaryWeapon,
		SecondaryWeapon,
		PrimaryWeapon2,
		SecondaryWeapon2,
		Pet,
		Count,
	}
}
