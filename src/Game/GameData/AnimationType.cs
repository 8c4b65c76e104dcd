/*
 * Animation kinds; None is zero and so the default.
 */
namespace Game.GameData
{
	public enum AnimationType
	{
		None,
		Attack,
	}
}
