/*
 * Wraps an enchantment record and forwards its category and cost to the ItemModComponent that
 * AssignComponentLinks looks up. Until that method runs, the component is null and both forwarding
 * properties throw. The shared Empty record is built and initialised once.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An enchantment that can be put on an item, with its category and base cost.
	/// </summary>
	public class ItemModGameData : GameDataObject
	{
		public const string DataTypeID = "7c888f8b-ffc0-4784-a79b-3b9e77e3b214";
		public const string BundleName = "items";

		public ItemModGameData() {}

		public static ItemModGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ItemModGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ItemModComponent ItemModComponent { get; private set; }

		public EnchantCategory EnchantCategory { get { return ItemModComponent.EnchantCategory; } }
		public float Cost { get { return ItemModComponent.Cost; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ItemModComponent = GetComponent(typeof(ItemModComponent)) as ItemModComponent;
			// Substituting the shared empty component keeps EnchantCategory and Cost readable on
			// records without one, giving None and 0.
			if (ItemModComponent == null) ItemModComponent = Game.GameData.ItemModComponent.Empty;
		}

		private static ItemModGameData s_empty = null;
	}
}
