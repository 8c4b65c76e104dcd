using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Picks how many of one supply to buy in the store's resupply panel with clicks on its down
	/// and up arrows; the cost follows the quantity.
	/// </summary>
	public class UIResourceSlider : MonoBehaviour
	{
		public delegate void OnValueChanged(int value);

		public ItemGameData Resource;

		public int UnitCost = 1;

		public int MaxQuantity = 10;

		public TextMeshPro QuantityLabel;

		public Collider DownArrow;

		public Collider UpArrow;

		public OnValueChanged OnChanged;

		private int m_quantity;

		public int Quantity
		{
			get { return m_quantity; }
			set
			{
				int quantity = Mathf.Clamp(value, 0, MaxQuantity);
				if (quantity != m_quantity)
				{
					m_quantity = quantity;
					if (QuantityLabel)
					{
						QuantityLabel.text = IntUtils.ToStringLocal(m_quantity);
					}
					if (OnChanged != null)
					{
						OnChanged(m_quantity);
					}
				}
			}
		}

		public int TotalCost
		{
			get { return m_quantity * UnitCost; }
		}

		private void Awake()
		{
			UIEventListener.Get(DownArrow).onClick += sender => Quantity--;
			UIEventListener.Get(UpArrow).onClick += sender => Quantity++;
		}

		/// <summary>
		/// Starts the panel again from none.
		/// </summary>
		public void Init()
		{
			Quantity = 0;
		}

		/// <summary>
		/// Puts the quantity picked in the store's cart.
		/// </summary>
		public void SendToBuyGrid()
		{
			if (m_quantity > 0 && UIStoreManager.Instance)
			{
				UIStoreManager.Instance.AddToBuyCart(Resource, m_quantity, TotalCost);
			}
			Init();
		}
	}
}
