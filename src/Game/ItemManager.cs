using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Makes items from their game data, of the item class the data calls for.
	/// </summary>
	public static class ItemManager
	{
		/// <summary>
		/// A new stack of one of the item; null (with an error) for no data.
		/// </summary>
		public static Item Allocate(ItemGameData data, bool mirrored = false)
		{
			if (data == null)
			{
				Debug.LogError("Attempting to allocate an item with null game data.");
				return null;
			}
			Item item = Instantiate(data);
			item.ItemData = data;
			item.StackSize = 1;
			item.FirstTimeInitialize(mirrored);
			return item;
		}

		private static Item Instantiate(ItemGameData data)
		{
			if (data is WeaponGameData)
			{
				return new Weapon();
			}
			EquippableGameData equippable = data as EquippableGameData;
			if (equippable != null)
			{
				if (equippable.GetComponent(typeof(ShieldComponent)) != null)
				{
					return new Shield();
				}
				return new Equippable();
			}
			return new Item();
		}
	}
}
