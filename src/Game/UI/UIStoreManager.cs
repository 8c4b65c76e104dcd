using System;
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The store window; it shows the goods of the vendor the party is trading with, one tab at a
	/// time, and keeps the cart of what is to be bought.
	/// </summary>
	public class UIStoreManager : UISingletonHudWindow<UIStoreManager>
	{
		/// <summary>
		/// One line of the cart.
		/// </summary>
		public class CartEntry
		{
			public ItemGameData Item;
			public int Quantity;
			public int Cost;
		}

		[Tooltip("The panel the Resupply page opens.")]
		[SerializeField]
		private UIStoreResupply m_resupply;

		private UIStorePageType m_page;
		private readonly List<CartEntry> m_buyCart = new List<CartEntry>();

		public Vendor Vendor { get; private set; }

		public event Action<UIStorePageType> OnPageChanged;

		public UIStorePageType Page
		{
			get { return m_page; }
			set
			{
				if (m_page != value)
				{
					m_page = value;
					if (m_resupply)
					{
						if (m_page == UIStorePageType.Resupply)
						{
							m_resupply.Show();
						}
						else
						{
							m_resupply.Hide();
						}
					}
					if (OnPageChanged != null)
					{
						OnPageChanged(m_page);
					}
				}
			}
		}

		public IList<CartEntry> BuyCart
		{
			get { return m_buyCart; }
		}

		public void ShowWindow(Vendor vendor)
		{
			Vendor = vendor;
			m_buyCart.Clear();
			ShowWindow();
		}

		public void AddToBuyCart(ItemGameData item, int quantity, int cost)
		{
			m_buyCart.Add(new CartEntry { Item = item, Quantity = quantity, Cost = cost });
		}

		protected override bool Hide(bool forced)
		{
			Vendor = null;
			return base.Hide(forced);
		}
	}
}
