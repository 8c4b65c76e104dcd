/*
 * Holds a personality's display-name index and table, its numeric Value, and whether character
 * creation offers it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class PersonalityComponent : GameDataComponent
	{
		public static PersonalityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PersonalityComponent();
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
			// Index -1, the default, gives an empty name without a lookup. GetDisplayName() with
			// no argument asks for the neuter form.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		/// <summary>
		/// No default is set, so the shared Empty instance reports 0.
		/// </summary>
		public int Value { get; private set; }

		/// <summary>
		/// Whether the personality is offered as a pose in character creation.
		/// </summary>
		public bool AvailableInCharacterCreation { get; private set; }

		private static PersonalityComponent s_empty = null;
	}
}
