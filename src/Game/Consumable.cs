using System;

namespace Game
{
	/// <summary>
	/// An item used up to produce an effect, through the ability it holds for its carrier.
	/// </summary>
	[Serializable]
	public class Consumable : Item
	{
		public ConsumableType ConsumableType = ConsumableType.None;

		/// <summary>
		/// The ability used when the item is consumed, or null while nobody carries it.
		/// </summary>
		public GenericAbility Ability { get; set; }

		/// <summary>
		/// Food and drugs are eaten rather than used in combat.
		/// </summary>
		public static bool IsFoodType(ConsumableType type)
		{
			return type == ConsumableType.Food || type == ConsumableType.Drug;
		}
	}
}
