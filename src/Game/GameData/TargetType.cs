/*
 * Target types that TargetTypeUtils maps to allowed self, ally and hostile targets.
 */
namespace Game.GameData
{
	public enum TargetType
	{
		None,
		All,
		Self,
		NotSelf,
		Hostile,
		AllyNotSelf,
		AllyNotSelfOrHostile,
	}
}
