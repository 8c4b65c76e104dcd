/*
 * Hostility choices; Calculated is first, so default(HostilityType) is Calculated.
 */
namespace Game.GameData
{
	public enum HostilityType
	{
		Calculated,
		Hostile,
		NonHostile,
		All,
	}
}
