/*
 * Component holding two string table IDs, a display name and a description, and turning them into
 * text for a gender. Both IDs default to -1, meaning unset. A negative ID returns string.Empty
 * without any lookup.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ChallengeComponent : GameDataComponent
	{
		public static ChallengeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChallengeComponent();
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
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public int Description { get; private set; } = -1;

		public string GetDescription()
		{
			return GetDescription(Gender.Neuter);
		}

		public string GetDescription(Gender gender)
		{
			// The description is always read from the Gui table, whatever DisplayNameStringTable
			// holds. The parameterless overload passes Gender.Neuter.
			return Description < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, Description, gender);
		}

		private static ChallengeComponent s_empty = null;
	}
}
