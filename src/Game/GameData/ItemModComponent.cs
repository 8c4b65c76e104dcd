/*
 * Holds an enchantment's category and cost for ItemModGameData. Empty is one shared, lazily built
 * instance with category None and cost 0.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ItemModComponent : GameDataComponent
	{
		public static ItemModComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemModComponent();
				}
				return s_empty;
			}
		}

		public EnchantCategory EnchantCategory { get; private set; } = EnchantCategory.None;
		public float Cost { get; private set; }


		private static ItemModComponent s_empty = null;
	}
}
