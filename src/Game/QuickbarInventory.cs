using Game.GameData;

namespace Game
{
	/// <summary>
	/// The items a character has at hand in its quick slots; the character's stats decide how many.
	/// </summary>
	public class QuickbarInventory : BaseInventory
	{
		public override int GetMaxItems()
		{
			CharacterStats stats = GetComponent<CharacterStats>();
			return stats != null ? stats.MaxQuickSlots : 0;
		}

		/// <summary>
		/// Stores the item in the quick slot it names when that slot is free, otherwise in the
		/// lowest free one.
		/// </summary>
		public override Item AddItem(Item item)
		{
			Item added = base.AddItem(item);
			int max = GetMaxItems();
			if (added != null && (added.UiSlot < 0 || (max > 0 && added.UiSlot >= max) || IsSlotTaken(added.UiSlot, added)))
			{
				int slot = 0;
				while (IsSlotTaken(slot, added))
				{
					slot++;
				}
				added.UiSlot = slot;
			}
			return added;
		}

		private bool IsSlotTaken(int slot, Item except)
		{
			return m_itemList.Exists(other => other != except && other.UiSlot == slot);
		}

		/// <summary>
		/// Adds up to count items of the data, as many as there are free slots; returns how many
		/// were added.
		/// </summary>
		public int AddItems(ItemGameData data, int count)
		{
			int added = 0;
			while (added < count)
			{
				Item item = ItemManager.Allocate(data);
				if (item == null || AddItem(item) == null)
				{
					break;
				}
				added++;
			}
			return added;
		}

		/// <summary>
		/// Destroys up to count items of the data; returns how many were destroyed.
		/// </summary>
		public int DestroyItems(ItemGameData data, int count)
		{
			int destroyed = 0;
			for (int i = m_itemList.Count - 1; i >= 0 && destroyed < count; i--)
			{
				if (i < m_itemList.Count && m_itemList[i].ItemData == data)
				{
					DestroyItem(m_itemList[i]);
					destroyed++;
				}
			}
			return destroyed;
		}
	}
}
