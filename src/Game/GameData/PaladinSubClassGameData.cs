/*
 * Adds the paladin order to the subclass data, forwarding PaladinOrder and PaladinOrderID to the
 * PaladinSubClassComponent that AssignComponentLinks attaches.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A paladin subclass: the order the paladin belongs to.
	/// </summary>
	public class PaladinSubClassGameData : CharacterSubClassGameData
	{
		public const string DataTypeID = "70868195-5eee-52c0-890e-3684c0fd4f2c";

		public PaladinSubClassGameData() {}

		/// <summary>
		/// Built and initialised once, on the first read, then shared by every later caller.
		/// </summary>
		public static PaladinSubClassGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PaladinSubClassGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PaladinSubClassComponent PaladinSubClassComponent { get; private set; }

		public PaladinOrderGameData PaladinOrder { get { return PaladinSubClassComponent.PaladinOrder; } }
		public Guid PaladinOrderID { get { return PaladinSubClassComponent.PaladinOrderID; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			PaladinSubClassComponent = GetComponent(typeof(PaladinSubClassComponent)) as PaladinSubClassComponent;
			// Falling back to the shared empty component means PaladinOrder still resolves, to the
			// empty order, instead of throwing.
			if (PaladinSubClassComponent == null) PaladinSubClassComponent = Game.GameData.PaladinSubClassComponent.Empty;
		}

		private static PaladinSubClassGameData s_empty = null;
	}
}
