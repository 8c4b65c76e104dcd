using Game.GameData;

namespace Game
{
	/// <summary>
	/// A mod (enchantment) put on an item.
	/// </summary>
	public class ItemMod
	{
		public ItemModGameData ItemModData;

		public EnchantCategory EnchantCategory
		{
			get { return ItemModData != null ? ItemModData.EnchantCategory : EnchantCategory.None; }
		}
	}
}
