/*
 * HUD window that opens the inventory with the stash grid filtered to a chosen tab, and on closing
 * puts back any item being dragged out of the stash.
 */
using System;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	[Obsolete("This window needs to be reskinned and fixed if it's going to be used.")]
	public class UIStashManager : UISingletonHudWindow<UIStashManager>
	{
		public UIInventoryStashGrid StashGrid;

		public ItemFilter ShowOnTab = ItemFilter.Weapons;

		protected override void Show()
		{
			StashGrid.CurrentFilter = ShowOnTab;
			if (!UIInventoryManager.Instance.WindowActive())
			{
				UIInventoryManager.Instance.ShowWindow();
			}
		}

		protected override bool Hide(bool forced)
		{
			// The tab resets to Weapons, and an item mid-drag from the stash grid is returned to
			// it, with the drag ended, before the window hides.
			ShowOnTab = ItemFilter.Weapons;
			if ((bool)UIGlobalInventory.Instance.DraggedSource && UIGlobalInventory.Instance.DraggedSource.Owner == StashGrid.ItemGrid)
			{
				StashGrid.ItemGrid.AddItem(UIGlobalInventory.Instance.DraggedItem, null);
				UIGlobalInventory.Instance.FinishDrag();
			}
			return base.Hide(forced);
		}
	}
}
