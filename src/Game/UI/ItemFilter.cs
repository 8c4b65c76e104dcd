namespace Game.UI
{
	/// <summary>
	/// The tabs of the inventory and stash grids.
	/// </summary>
	public enum ItemFilter
	{
		All,
		Weapons,
		Armor,
		Clothing,
		Consumables,
		Ingredients,
		Quest,
		Misc
	}
}
