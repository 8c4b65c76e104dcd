/*
 * Holds a vendor's inn, buy and sell multipliers, which default to 1, 0.2 and 1.5; the shared
 * empty instance keeps these defaults.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class VendorRatesComponent : GameDataComponent
	{
		public static VendorRatesComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VendorRatesComponent();
				}
				return s_empty;
			}
		}

		public float InnMultiplier { get; private set; } = 1f;
		public float BuyMultiplier { get; private set; } = 0.2f;
		public float SellMultiplier { get; private set; } = 1.5f;


		private static VendorRatesComponent s_empty = null;
	}
}
