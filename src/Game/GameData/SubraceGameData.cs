/*
 * Presents a subrace to the interface as a named, iconed, inspectable item by forwarding each
 * value to its SubraceComponent. Name, description and effects text all come from the string table
 * of the component's display name, and any ID below zero gives an empty string. The icon is the
 * race's, and the stat and type blocks are empty. AssignComponentLinks must run before the
 * forwarding members are used, since the component property starts null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A subrace of a race.
	/// </summary>
	public class SubraceGameData : GameDataObject, IDisplayName, IIcon, IInspectable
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

		public int Description { get { return SubraceComponent.Description; } }

		public string GetFlavorText()
		{
			// Description is looked up in the display name's table and always with Gender.Neuter.
			return Description < 0 ? string.Empty : StringTableManager.GetText(SubraceComponent.DisplayNameStringTable, Description, Gender.Neuter);
		}

		public string GetStatBlock(GameObject owner)
		{
			return string.Empty;
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		/// <summary>
		/// Returns the passed effects unchanged, adding nothing for a subrace.
		/// </summary>
		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Large;
		}

		public int Effects { get { return SubraceComponent.Effects; } }

		public SpriteKey GetSpriteIcon()
		{
			// Race is never null here, because the component falls back to RaceGameData.Empty.
			return Race.GetSpriteIcon();
		}

		public string GetDescriptionText()
		{
			return GetFlavorText();
		}

		/// <summary>
		/// What the subrace gives a character beyond its race's attributes.
		/// </summary>
		public string GetSubraceEffects()
		{
			// Works like the flavor text: -1 gives an empty string, and any other ID is read from
			// the display name's table.
			return Effects < 0 ? string.Empty : StringTableManager.GetText(SubraceComponent.DisplayNameStringTable, Effects, Gender.Neuter);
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
