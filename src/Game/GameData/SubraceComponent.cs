/*
 * Stores a subrace's display name, description and effects string IDs, its race and its face
 * customization flag, which SubraceGameData reads.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class SubraceComponent : GameDataComponent
	{
		public static SubraceComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SubraceComponent();
				}
				return s_empty;
			}
		}

		public StringTableType DisplayNameStringTable { get; private set; } = StringTableType.Gui;
		/// <summary>
		/// -1 marks no string, so GetDisplayName returns an empty string instead of looking one up.
		/// </summary>
		public int DisplayName { get; private set; } = -1;

		public string GetDisplayName()
		{
			// Uses Gender.Neuter for callers that give no gender.
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public Subrace Type { get; private set; }

		public RaceGameData Race
		{
			// Never null: with no race set it returns RaceGameData.Empty, and RaceID then reads
			// that object's ID.
			get { return m_race ?? RaceGameData.Empty; }
			private set { m_race = value; }
		}
		public Guid RaceID { get { return Race.ID; } }

		public bool HasFaceCustomization { get; private set; } = true;

		private RaceGameData m_race;
		public int Description { get; private set; } = -1;
		public int Effects { get; private set; } = -1;

		private static SubraceComponent s_empty = null;
	}
}
