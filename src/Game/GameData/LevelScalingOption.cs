/*
 * Whether level scaling applies to nothing or to everything.
 */
namespace Game.GameData
{
	public enum LevelScalingOption
	{
		None,
		All,
	}
}
