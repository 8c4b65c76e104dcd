/*
 * Lists how a decision tree is chosen; RandomOrder is the only value.
 */
namespace Game.GameData
{
	public enum AIDecisionTreeSelectionType
	{
		RandomOrder,
	}
}
