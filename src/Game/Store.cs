using Onyx;

namespace Game
{
	/// <summary>
	/// The stock a vendor sells; its multipliers come from the vendor on the same object.
	/// </summary>
	public class Store : OnyxBehavior
	{
		/// <summary>
		/// The share of an item's value the store pays when the party sells it.
		/// </summary>
		public float GetBuyMultiplier()
		{
			Vendor vendor = GetComponent<Vendor>();
			return vendor != null ? vendor.GetRates().BuyMultiplier : 0.2f;
		}

		/// <summary>
		/// How many times an item's value the store asks when the party buys it.
		/// </summary>
		public float GetSellMultiplier()
		{
			Vendor vendor = GetComponent<Vendor>();
			return vendor != null ? vendor.GetRates().SellMultiplier : 1.5f;
		}
	}
}
