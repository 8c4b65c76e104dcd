using System.Collections;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A list of items owned by an object. Items know the inventory that stores them.
	/// </summary>
	public class BaseInventory : OnyxBehavior, IItemContainer
	{
		public OnyxEvent<BaseInventory, Item> OnItemAdded = new OnyxEvent<BaseInventory, Item>();
		public OnyxEvent<BaseInventory, Item> OnItemRemoved = new OnyxEvent<BaseInventory, Item>();

		protected readonly List<Item> m_itemList = new List<Item>();

		/// <summary>
		/// The order in which items first came into any inventory, for sorting by time acquired.
		/// </summary>
		private static readonly Dictionary<Item, long> s_acquiredOrder = new Dictionary<Item, long>();
		private static long s_nextAcquiredOrder;

		public List<Item> ItemList
		{
			get { return m_itemList; }
		}

		/// <summary>
		/// The most items the inventory holds; 0 means no limit.
		/// </summary>
		public virtual int GetMaxItems()
		{
			return 0;
		}

		/// <summary>
		/// Stores the item and returns it; returns null when the inventory is full.
		/// </summary>
		public virtual Item AddItem(Item item)
		{
			if (item == null)
			{
				return null;
			}
			if (m_itemList.Contains(item))
			{
				return item;
			}
			int max = GetMaxItems();
			if (max > 0 && m_itemList.Count >= max)
			{
				return null;
			}
			if (item.StoredInventory != null && !ReferenceEquals(item.StoredInventory, this))
			{
				BaseInventory previous = item.StoredInventory as BaseInventory;
				if (previous != null)
				{
					previous.RemoveItem(item);
				}
			}
			m_itemList.Add(item);
			item.StoredInventory = this;
			if (!s_acquiredOrder.ContainsKey(item))
			{
				s_acquiredOrder.Add(item, s_nextAcquiredOrder++);
			}
			NotifyItemAdded(item);
			return item;
		}

		/// <summary>
		/// Takes the item out of the inventory and returns it, or null when it was not here.
		/// </summary>
		public virtual Item RemoveItem(Item item)
		{
			if (item == null || !m_itemList.Remove(item))
			{
				return null;
			}
			item.StoredInventory = null;
			NotifyItemRemoved(item, item.Original);
			return item;
		}

		public void NotifyItemAdded(Item item)
		{
			OnItemAdded.Trigger(this, item);
		}

		public void NotifyItemRemoved(Item item, bool original)
		{
			OnItemRemoved.Trigger(this, item);
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public void DestroyItem(Item item)
		{
			Item removed = RemoveItem(item);
			if (removed != null)
			{
				removed.Destroy();
			}
		}

		/// <summary>
		/// Puts the new item where the current one was and returns the current one, taken out.
		/// </summary>
		public Item ReplaceItem(Item currentItem, Item newItem)
		{
			int index = m_itemList.IndexOf(currentItem);
			if (index < 0)
			{
				return null;
			}
			m_itemList[index] = newItem;
			currentItem.StoredInventory = null;
			if (newItem != null)
			{
				newItem.StoredInventory = this;
			}
			return currentItem;
		}

		public IEnumerator<Item> GetEnumerator()
		{
			return m_itemList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public static int CompareItemsBySellValue(Item a, Item b)
		{
			return a.GetDefaultSellValue().CompareTo(b.GetDefaultSellValue());
		}

		public static int ReverseCompareItemsBySellValue(Item a, Item b)
		{
			return CompareItemsBySellValue(b, a);
		}

		/// <summary>
		/// Items that cannot be enchanted first, then those with enchantments still to take, then
		/// the fully enchanted.
		/// </summary>
		public static int CompareItemsByEnchantment(Item a, Item b)
		{
			return GetEnchantmentRank(a).CompareTo(GetEnchantmentRank(b));
		}

		public static int ReverseCompareItemsByEnchantment(Item a, Item b)
		{
			return CompareItemsByEnchantment(b, a);
		}

		/// <summary>
		/// The items acquired first come first.
		/// </summary>
		public static int CompareItemsByTimeAcquired(Item a, Item b)
		{
			return GetAcquiredOrder(a).CompareTo(GetAcquiredOrder(b));
		}

		public static int ReverseCompareItemsByTimeAcquired(Item a, Item b)
		{
			return CompareItemsByTimeAcquired(b, a);
		}

		private static int GetEnchantmentRank(Item item)
		{
			if (!item.CanEnchantItem())
			{
				return 0;
			}
			return item.IsFullyEnchanted() ? 2 : 1;
		}

		private static long GetAcquiredOrder(Item item)
		{
			long order;
			return s_acquiredOrder.TryGetValue(item, out order) ? order : long.MaxValue;
		}
	}
}
