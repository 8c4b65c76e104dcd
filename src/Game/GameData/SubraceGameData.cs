using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A subrace of a race.
	/// </summary>
	public class SubraceGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "9f776266-f7a6-558a-8659-fc1944ac40dc";

		public SubraceGameData() {}

		public static SubraceGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SubraceGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SubraceComponent SubraceComponent { get; private set; }

		public int DisplayName { get { return SubraceComponent.DisplayName; } }
		public string GetDisplayName() { return SubraceComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return SubraceComponent.GetDisplayName(gender); }
		public Subrace Type { get { return SubraceComponent.Type; } }
		public RaceGameData Race { get { return SubraceComponent.Race; } }
		public Guid RaceID { get { return SubraceComponent.RaceID; } }
		public bool HasFaceCustomization { get { return SubraceComponent.HasFaceCustomization; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			SubraceComponent = GetComponent(typeof(SubraceComponent)) as SubraceComponent;
			if (SubraceComponent == null) SubraceComponent = Game.GameData.SubraceComponent.Empty;
		}

		private static SubraceGameData s_empty = null;
	}
}
