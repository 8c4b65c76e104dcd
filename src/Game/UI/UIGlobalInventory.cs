using Onyx;

namespace Game.UI
{
	/// <summary>
	/// What the player is dragging between inventory grids: the item and the slot it came from.
	/// </summary>
	public class UIGlobalInventory : SingletonBehavior<UIGlobalInventory>
	{
		public UIInventoryGridItem DraggedSource { get; private set; }

		public Item DraggedItem { get; private set; }

		public void BeginDrag(UIInventoryGridItem source, Item item)
		{
			DraggedSource = source;
			DraggedItem = item;
		}

		public void FinishDrag()
		{
			DraggedSource = null;
			DraggedItem = null;
		}
	}
}
