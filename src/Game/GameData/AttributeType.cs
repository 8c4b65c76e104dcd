/*
 * Names the six attributes.
 */
namespace Game.GameData
{
	public enum AttributeType
	{
		Might,
		Constitution,
		Dexterity,
		Perception,
		Intellect,
		Resolve,
		/// <summary>
		/// Its value, 6, equals the number of attributes listed before it.
		/// </summary>
		Count,
	}
}
