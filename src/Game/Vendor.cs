using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A character or object that trades: its prices, its money, and what it says of the items
	/// it will not sell yet.
	/// </summary>
	public class Vendor : OnyxBehavior
	{
		public VendorRatesGameData Rates;

		public int Money;

		/// <summary>
		/// Shown on the items the vendor keeps locked until a condition is met.
		/// </summary>
		public string LockedDescriptionText = string.Empty;

		public VendorRatesGameData GetRates()
		{
			return Rates ?? VendorRatesGameData.Empty;
		}

		public string GetLockedDescriptionText()
		{
			return LockedDescriptionText;
		}
	}
}
