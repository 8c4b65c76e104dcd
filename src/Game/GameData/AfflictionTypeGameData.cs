/*
 * Wraps an AfflictionTypeComponent and forwards every value it holds, so callers read afflictions,
 * the hard-counter type, the name and the icon here. AssignComponentLinks must run first, because
 * the component property starts out null. A type with no component attached links to the shared
 * empty component, so it reports no afflictions and an empty name.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A kind of affliction, with its afflictions ordered from weakest to strongest and the kind it
	/// hard-counters.
	/// </summary>
	public class AfflictionTypeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "8c42f482-79e9-494e-9ae5-a570b39b797b";
		public const string BundleName = "statuseffects";

		public AfflictionTypeGameData() {}

		public static AfflictionTypeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AfflictionTypeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AfflictionTypeComponent AfflictionTypeComponent { get; private set; }

		public List<AfflictionGameData> Afflictions { get { return AfflictionTypeComponent.Afflictions; } }
		public AfflictionTypeGameData HardCountersType { get { return AfflictionTypeComponent.HardCountersType; } }
		public Guid HardCountersTypeID { get { return AfflictionTypeComponent.HardCountersTypeID; } }
		public int DisplayName { get { return AfflictionTypeComponent.DisplayName; } }
		public string Icon { get { return AfflictionTypeComponent.Icon; } }
		public bool HasAdvancedMode { get { return AfflictionTypeComponent.HasAdvancedMode; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AfflictionTypeComponent = GetComponent(typeof(AfflictionTypeComponent)) as AfflictionTypeComponent;
			// The fallback keeps the forwarding getters and GetDisplayName from dereferencing
			// null.
			if (AfflictionTypeComponent == null) AfflictionTypeComponent = Game.GameData.AfflictionTypeComponent.Empty;
		}

		public string GetDisplayName()
		{
			return AfflictionTypeComponent.GetDisplayName();
		}

		/// <summary>
		/// The gender argument is ignored; every gender gets the same text from GetDisplayName.
		/// </summary>
		public string GetName(Gender gender)
		{
			return GetDisplayName();
		}

		private static AfflictionTypeGameData s_empty = null;
	}
}
