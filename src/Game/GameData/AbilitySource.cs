/*
 * Where an ability comes from; Undefined is zero, the default value.
 */
namespace Game.GameData
{
	public enum AbilitySource
	{
		Undefined,
		Ability,
		Attribute,
		Progression,
		Racial,
		WeaponOrShield,
		Trap,
	}
}
