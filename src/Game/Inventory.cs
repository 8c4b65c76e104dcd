namespace Game
{
	/// <summary>
	/// The general inventory of a character or container; a store's stock when IsStore is set.
	/// </summary>
	public class Inventory : BaseInventory
	{
		public bool IsStore;
	}
}
