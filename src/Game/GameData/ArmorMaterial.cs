/*
 * Armor materials; None is zero and so the default.
 */
namespace Game.GameData
{
	public enum ArmorMaterial
	{
		None,
		Cloth,
		Leather,
		Metal,
	}
}
