/*
 * Lets the player cycle an inventory grid's sort key and flip its direction, setting the matching
 * comparison on the target grid after each change. Type starts at None, and the direction button
 * stays disabled while the key is None.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIInventorySortWidget : OnyxBehavior
	{
		public enum SortType
		{
			None,
			MoneyValue,
			EnchantValue,
			Chronological,
			/// <summary>
			/// Marks the number of real keys; cycling wraps modulo 4, so Type never takes this
			/// value.
			/// </summary>
			Count
		}

		[SerializeField]
		private UIInventoryItemGrid m_targetGrid;

		[SerializeField]
		private UISprite m_typeButton;

		private UIActionBarTooltipTrigger m_typeTooltipper;

		[SerializeField]
		private UISprite m_directionButton;

		private UIIsButton m_directionButtonButton;

		private UIActionBarTooltipTrigger m_directionTooltipper;

		[SerializeField]
		private bool m_isStore;

		public SortType Type { get; private set; }

		public bool SortAscending { get; private set; }

		protected override void OnyxStart()
		{
			base.OnyxStart();
			UIEventListener.Get(m_typeButton.gameObject).onClick += OnTypeClicked;
			UIEventListener.Get(m_directionButton.gameObject).onClick += OnDirectionClicked;
			m_directionButtonButton = m_directionButton.GetComponent<UIIsButton>();
			m_directionButtonButton.SetEnabled(Type != SortType.None);
			// Tooltip triggers are added to the buttons if not already present, then both tooltips
			// are filled from the initial state.
			m_typeTooltipper = ResourceManager.GetOrAddComponent<UIActionBarTooltipTrigger>(m_typeButton.gameObject);
			m_directionTooltipper = ResourceManager.GetOrAddComponent<UIActionBarTooltipTrigger>(m_directionButton.gameObject);
			UpdateTooltips();
		}

		private void OnTypeClicked(GameObject sender)
		{
			// Cycles None, MoneyValue, EnchantValue, Chronological, then back to None; in a store,
			// EnchantValue (2) steps to 3, which is skipped straight to 0.
			Type = (SortType)(((int)(Type + 1)) % 4);
			if (m_isStore && Type == SortType.Chronological)
			{
				Type = (SortType)(((int)(Type + 1)) % 4);
			}
			m_typeButton.spriteName = GetSortTypeSprite(Type);
			m_typeButton.MakePixelPerfect();
			ReSort();
			UpdateTypeTooltip();
			// Choosing None disables the direction button, and OnDirectionClicked ignores clicks
			// while it reports disabled.
			m_directionButtonButton.SetEnabled(Type != SortType.None);
		}

		private void OnDirectionClicked(GameObject sender)
		{
			if (m_directionButtonButton.enabled)
			{
				SortAscending = !SortAscending;
				m_directionButton.spriteName = GetDirectionSprite(SortAscending);
				m_directionButton.MakePixelPerfect();
				ReSort();
				UpdateDirectionTooltip();
			}
		}

		private void UpdateTooltips()
		{
			UpdateTypeTooltip();
			UpdateDirectionTooltip();
		}

		private void UpdateTypeTooltip()
		{
			m_typeTooltipper.SetText(StringTableType.Gui, GetSortTypeStringID(Type));
		}

		private void UpdateDirectionTooltip()
		{
			// String 3575 describes ascending order and 3576 descending.
			m_directionTooltipper.SetText(StringTableType.Gui, (!SortAscending) ? 3576 : 3575);
		}

		private int GetSortTypeStringID(SortType sortType)
		{
			switch (sortType)
			{
			case SortType.None:
				return 3572;
			case SortType.MoneyValue:
				return 3573;
			case SortType.EnchantValue:
				return 3574;
			case SortType.Chronological:
				return 4471;
			default:
				throw new System.NotImplementedException();
			}
		}

		private static string GetSortTypeSprite(SortType type)
		{
			switch (type)
			{
			case SortType.None:
				return "ICO_filterNone";
			case SortType.MoneyValue:
				return "ICO_filterValue";
			case SortType.EnchantValue:
				return "ICO_filterEnchantment";
			case SortType.Chronological:
				return "ICO_filterChronological";
			default:
				throw new System.NotImplementedException();
			}
		}

		private static string GetDirectionSprite(bool ascending)
		{
			return (!ascending) ? "ICO_filterDown" : "ICO_filterUp";
		}

		private void ReSort()
		{
			switch (Type)
			{
			case SortType.None:
				// None clears the grid's comparison; each other key below picks its forward or
				// reverse BaseInventory comparer by SortAscending.
				m_targetGrid.SortComparison = null;
				break;
			case SortType.MoneyValue:
				if (SortAscending)
				{
					m_targetGrid.SortComparison = BaseInventory.CompareItemsBySellValue;
				}
				else
				{
					m_targetGrid.SortComparison = BaseInventory.ReverseCompareItemsBySellValue;
				}
				break;
			case SortType.EnchantValue:
				if (SortAscending)
				{
					m_targetGrid.SortComparison = BaseInventory.CompareItemsByEnchantment;
				}
				else
				{
					m_targetGrid.SortComparison = BaseInventory.ReverseCompareItemsByEnchantment;
				}
				break;
			case SortType.Chronological:
				if (SortAscending)
				{
					m_targetGrid.SortComparison = BaseInventory.CompareItemsByTimeAcquired;
				}
				else
				{
					m_targetGrid.SortComparison = BaseInventory.ReverseCompareItemsByTimeAcquired;
				}
				break;
			default:
				// Count or any other unlisted value throws.
				throw new System.NotImplementedException();
			}
		}
	}
}
