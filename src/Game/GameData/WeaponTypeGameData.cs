/*
 * Gives a weapon family its name and WeaponType by forwarding to the WeaponTypeComponent found in
 * AssignComponentLinks. A family without the component gets the shared empty one, so its name is
 * empty and its Type is the enum's first member, Unarmed.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A weapon family, such as unarmed.
	/// </summary>
	public class WeaponTypeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "148f2e5c-0c8d-5f7e-8c5c-6cc612368b03";

		public WeaponTypeGameData() {}

		public static WeaponTypeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponTypeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeaponTypeComponent WeaponTypeComponent { get; private set; }

		public int DisplayName { get { return WeaponTypeComponent.DisplayName; } }
		public string GetDisplayName() { return WeaponTypeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return WeaponTypeComponent.GetDisplayName(gender); }
		public WeaponType Type { get { return WeaponTypeComponent.Type; } }

		/// <summary>
		/// Returns the same text as GetDisplayName(gender).
		/// </summary>
		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// Must run before any forwarding member is read, because the component property starts
		/// null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			WeaponTypeComponent = GetComponent(typeof(WeaponTypeComponent)) as WeaponTypeComponent;
			if (WeaponTypeComponent == null) WeaponTypeComponent = Game.GameData.WeaponTypeComponent.Empty;
		}

		private static WeaponTypeGameData s_empty = null;
	}
}
