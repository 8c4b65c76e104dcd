/*
 * Fixed targets an attack can be forced onto; None is the default.
 */
namespace Game.GameData
{
	public enum AttackForcedTarget
	{
		None,
		Self,
		AnimalCompanion,
		AnimalCompanionMaster,
	}
}
