using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The stash's item grid, with the filter tab it shows.
	/// </summary>
	public class UIInventoryStashGrid : MonoBehaviour
	{
		public UIInventoryItemGrid ItemGrid;

		public ItemFilter CurrentFilter = ItemFilter.All;
	}
}
