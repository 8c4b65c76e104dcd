/*
 * Holds an inspector-editable item reference with a stack size, where a missing reference or a
 * zero stack counts as empty. It also adds a container lookup that returns the first non-null item
 * matching a given type, or null.
 */
using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class InspectorItem
	{
		[Tooltip( "The game data of the item to use." )]
		public ItemGameDataReference Item = new ItemGameDataReference();

		[Tooltip( "The number of items in the stack." )]
		public int StackSize = 1;

		public bool IsEmpty
		{
			get
			{
				return DataReference.IsNullOrEmpty( Item ) || StackSize == 0;
			}
		}

		public override string ToString()
		{
			return "{" + StackSize + "x " + Item.Data.GetDebugName() + "}";
		}
	}

	public static class IItemContainerUtility
	{
		public static Item FindFirstItemOfType( this IItemContainer container, ItemGameData dataType )
		{
			foreach (var item in container)
			{
				if (item != null && item.IsInstanceOf( dataType ))
				{
					return item;
				}
			}

			return null;
		}
	}
}
