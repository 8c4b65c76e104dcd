namespace Game
{
	/// <summary>
	/// The party's shared inventory, with the party's money.
	/// </summary>
	public class PlayerInventory : Inventory
	{
		public int Money;
	}
}
