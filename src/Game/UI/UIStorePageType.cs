namespace Game.UI
{
	/// <summary>
	/// The top level tabs of the store window.
	/// </summary>
	public enum UIStorePageType
	{
		Buy,
		Sell,
		Resupply
	}
}
