/*
 * Gives a vendor's price multipliers by forwarding to the VendorRatesComponent linked in
 * AssignComponentLinks. A vendor without the component gets the empty one, so it reads
 * BuyMultiplier 0.2, SellMultiplier 1.5 and InnMultiplier 1.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The rates a vendor deals at: what it pays for items, what it charges for them and its inn rate.
	/// </summary>
	public class VendorRatesGameData : GameDataObject
	{
		public const string DataTypeID = "f9c130db-2415-48c8-b138-346a079ef8d4";
		public const string BundleName = "items";

		public VendorRatesGameData() {}

		public static VendorRatesGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VendorRatesGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public VendorRatesComponent VendorRatesComponent { get; private set; }

		/// <summary>
		/// These throw if read before AssignComponentLinks has run, because the component property
		/// starts null.
		/// </summary>
		public float InnMultiplier { get { return VendorRatesComponent.InnMultiplier; } }
		public float BuyMultiplier { get { return VendorRatesComponent.BuyMultiplier; } }
		public float SellMultiplier { get { return VendorRatesComponent.SellMultiplier; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			VendorRatesComponent = GetComponent(typeof(VendorRatesComponent)) as VendorRatesComponent;
			if (VendorRatesComponent == null) VendorRatesComponent = Game.GameData.VendorRatesComponent.Empty;
		}

		private static VendorRatesGameData s_empty = null;
	}
}
