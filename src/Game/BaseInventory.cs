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
	}
}
