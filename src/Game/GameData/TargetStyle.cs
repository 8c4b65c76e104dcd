/*
 * Whether something is aimed at an object or at a location.
 */
namespace Game.GameData
{
	public enum TargetStyle
	{
		Object,
		Location,
	}
}
