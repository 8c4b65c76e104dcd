/*
 * Holds the GUI string ID of a format string and resolves it through StringTableManager's Gui
 * table.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackFilterDisplayStyleComponent : GameDataComponent
	{
		public static AttackFilterDisplayStyleComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackFilterDisplayStyleComponent();
				}
				return s_empty;
			}
		}

		public int FormatString { get; private set; } = -1;

		public string GetFormatString()
		{
			// The overload without a gender uses Gender.Neuter.
			return GetFormatString(Gender.Neuter);
		}

		public string GetFormatString(Gender gender)
		{
			// An ID of -1, the default, means no string, so an empty text is returned without a
			// lookup.
			return FormatString < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, FormatString, gender);
		}

		private static AttackFilterDisplayStyleComponent s_empty = null;
	}
}
