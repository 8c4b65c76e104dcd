/*
 * Holds an item's raw data: name and description string IDs, icon paths, filter type, value, stack
 * limit and flags. By default an item stacks to 1, is worth 0 and can be pickpocketed, and every
 * other flag is false; string IDs of -1 mean no text.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ItemComponent : GameDataComponent
	{
		public static ItemComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; } = -1;
		public int DescriptionText { get; private set; } = -1;
		public string IconTextureSmall { get; private set; } = string.Empty;
		public string IconTextureLarge { get; private set; } = string.Empty;
		public ItemFilterType FilterType { get; private set; } = ItemFilterType.None;
		public int Value { get; private set; }
		/// <summary>
		/// Stacks hold one item unless the data sets a larger limit.
		/// </summary>
		public int MaxStackSize { get; private set; } = 1;
		public bool IsCurrency { get; private set; }
		public bool IsUnique { get; private set; }
		public bool IsQuestItem { get; private set; }
		public bool IsIngredient { get; private set; }
		public bool IsPlaceholder { get; private set; }
		public bool CanBePickpocketed { get; private set; } = true;
		public bool CanSellForFullValue { get; private set; }


		private static ItemComponent s_empty = null;
	}
}
