using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The store window; it shows the goods of the vendor the party is trading with.
	/// </summary>
	public class UIStoreManager : SingletonBehavior<UIStoreManager>
	{
		public Vendor Vendor { get; private set; }
	}
}
