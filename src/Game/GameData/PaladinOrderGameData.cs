/*
 * Exposes a paladin order's display name through the PaladinOrderComponent that
 * AssignComponentLinks attaches. GetName(Gender) is another route to the same gendered text.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An order a paladin can belong to.
	/// </summary>
	public class PaladinOrderGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "f8b0cfc6-e3d4-5b2d-b4e1-dad8dc79316c";

		public PaladinOrderGameData() {}

		public static PaladinOrderGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PaladinOrderGameData();
					// Built on first use and then shared, so later reads return the same instance.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PaladinOrderComponent PaladinOrderComponent { get; private set; }

		public int DisplayName { get { return PaladinOrderComponent.DisplayName; } }
		public string GetDisplayName() { return PaladinOrderComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return PaladinOrderComponent.GetDisplayName(gender); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			PaladinOrderComponent = GetComponent(typeof(PaladinOrderComponent)) as PaladinOrderComponent;
			// With no component, the shared empty one is used, so DisplayName reads -1 and the
			// name getters return an empty string.
			if (PaladinOrderComponent == null) PaladinOrderComponent = Game.GameData.PaladinOrderComponent.Empty;
		}

		private static PaladinOrderGameData s_empty = null;
	}
}
