/*
 * Hit reaction strengths; None is first, so it is the default value.
 */
namespace Game.GameData
{
	public enum HitReactType
	{
		None,
		Light,
		Medium,
		Heavy,
	}
}
