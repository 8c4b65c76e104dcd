/*
 * Holds a subclass's data: a display-name string ID, the class it belongs to, a description ID and
 * the subclasses it excludes. A missing class link reads as CharacterClassGameData.Empty, so
 * ForClass is never null and an unset link reports the empty record's ID.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterSubClassComponent : GameDataComponent
	{
		public static CharacterSubClassComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterSubClassComponent();
				}
				return s_empty;
			}
		}

		public StringTableType DisplayNameStringTable { get; private set; } = StringTableType.Gui;
		public int DisplayName { get; private set; } = -1;

		public string GetDisplayName()
		{
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			// A negative ID, such as the default -1, means no name and yields an empty string
			// without a table lookup.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public CharacterClassGameData ForClass
		{
			get { return m_forClass ?? CharacterClassGameData.Empty; }
			private set { m_forClass = value; }
		}
		public Guid ForClassID { get { return ForClass.ID; } }

		private CharacterClassGameData m_forClass;
		public int Description { get; private set; } = -1;
		public List<CharacterSubClassGameData> BannedSubclasses { get; private set; } = new List<CharacterSubClassGameData>();

		private static CharacterSubClassComponent s_empty = null;
	}
}
