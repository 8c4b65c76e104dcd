using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A slot of an inventory grid, holding at most one item.
	/// </summary>
	public class UIInventoryGridItem : MonoBehaviour
	{
		public UIInventoryItemGrid Owner;

		public Item InvItem;
	}
}
