using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// What a character leaves behind. When the body goes, the items are dropped in a container
	/// where the body lay.
	/// </summary>
	public class Loot : OnyxBehavior
	{
		public void DestroyBody()
		{
			Inventory inventory = GetComponent<Inventory>();
			if (inventory == null || inventory.ItemList.Count == 0)
			{
				return;
			}
			GameObject drop = new GameObject(gameObject.name + " Loot");
			drop.transform.position = transform.position;
			Inventory dropped = drop.AddComponent<Inventory>();
			for (int i = inventory.ItemList.Count - 1; i >= 0; i--)
			{
				Item item = inventory.RemoveItem(inventory.ItemList[i]);
				if (item != null)
				{
					dropped.AddItem(item);
				}
			}
		}
	}
}
