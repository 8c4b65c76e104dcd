/*
 * Perception modifier options: normal, keen or poor.
 */
namespace Game.GameData
{
	public enum PerceptionAdjustment
	{
		Normal,
		Keen,
		Poor,
	}
}
