/*
 * Names the kinds of consumable item, with None as the default value.
 */
namespace Game
{
	public enum ConsumableType
	{
		None,
		Potion,
		Scroll,
		Figurine,
		Food,
		Drug,
		Trap,
	}
}
