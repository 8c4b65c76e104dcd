namespace Game.GameData
{
	/// <summary>
	/// The inventory group an item is filed under; it also sets how hard the item is to steal.
	/// </summary>
	public enum ItemFilterType
	{
		None,
		Weapons,
		Armor,
		Clothing,
		Consumables,
		Ingredients,
		Quest,
		Miscellaneous,
	}
}
