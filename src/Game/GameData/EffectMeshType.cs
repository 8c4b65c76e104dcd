/*
 * Effect mesh kinds; None is the only value.
 */
namespace Game.GameData
{
	public enum EffectMeshType
	{
		None
	}
}
