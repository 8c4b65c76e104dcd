/*
 * Presents a creature type as a game data record whose name, base stats, blood, gibs and rig all
 * come from the attached CreatureTypeComponent. The forwarding properties have no null checks of
 * their own, so AssignComponentLinks must have run first; it links the found component or the
 * shared empty one. Because the component already turns unset links into Empty records, none of
 * the properties here returns null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A kind of creature: its base stats, blood and gibs.
	/// </summary>
	public class CreatureTypeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "c678a529-97a0-573c-951b-dfd92ce68193";

		public CreatureTypeGameData() {}

		public static CreatureTypeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CreatureTypeGameData();
					// Created once on first access and shared; later calls return the same
					// instance.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CreatureTypeComponent CreatureTypeComponent { get; private set; }

		public int DisplayName { get { return CreatureTypeComponent.DisplayName; } }
		public string GetDisplayName() { return CreatureTypeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CreatureTypeComponent.GetDisplayName(gender); }
		public BaseStatsGameData BaseStats { get { return CreatureTypeComponent.BaseStats; } }
		public Guid BaseStatsID { get { return CreatureTypeComponent.BaseStatsID; } }
		public BloodGameData BloodData { get { return CreatureTypeComponent.BloodData; } }
		public Guid BloodDataID { get { return CreatureTypeComponent.BloodDataID; } }
		public GibGameData GibData { get { return CreatureTypeComponent.GibData; } }
		public Guid GibDataID { get { return CreatureTypeComponent.GibDataID; } }
		public CreatureRigGameData RigType { get { return CreatureTypeComponent.RigType; } }
		public Guid RigTypeID { get { return CreatureTypeComponent.RigTypeID; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CreatureTypeComponent = GetComponent(typeof(CreatureTypeComponent)) as CreatureTypeComponent;
			// Without this fallback every forwarding property would throw on a record that lacks
			// the component.
			if (CreatureTypeComponent == null) CreatureTypeComponent = Game.GameData.CreatureTypeComponent.Empty;
		}

		private static CreatureTypeGameData s_empty = null;
	}
}
