using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A grid of inventory slots showing the items of a container, ordered by SortComparison when
	/// one is set, else in the order they came.
	/// </summary>
	public class UIInventoryItemGrid : MonoBehaviour
	{
		private readonly List<Item> m_items = new List<Item>();
		private Comparison<Item> m_sortComparison;

		public IList<Item> Items
		{
			get { return m_items; }
		}

		public Comparison<Item> SortComparison
		{
			get { return m_sortComparison; }
			set
			{
				m_sortComparison = value;
				Sort();
			}
		}

		/// <summary>
		/// Puts the item in the grid; the slot asked for is taken when free, else the item goes
		/// where the order puts it.
		/// </summary>
		public bool AddItem(Item item, UIInventoryGridItem slot)
		{
			if (item == null)
			{
				return false;
			}
			if (slot != null && slot.Owner == this && slot.InvItem == null)
			{
				slot.InvItem = item;
			}
			if (!m_items.Contains(item))
			{
				m_items.Add(item);
			}
			Sort();
			return true;
		}

		private void Sort()
		{
			if (m_sortComparison != null)
			{
				m_items.Sort(m_sortComparison);
			}
		}
	}
}
