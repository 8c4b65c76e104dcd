/*
 * Holds an attribute's type and the string table IDs of its name and description, where -1 marks
 * an absent string.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttributeComponent : GameDataComponent
	{
		public static AttributeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttributeComponent();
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
			// A negative ID returns an empty string without a table lookup; otherwise the name is
			// fetched from the configured table in the given gender.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public AttributeType AttributeType { get; private set; }

		public int Description { get; private set; } = -1;

		private static AttributeComponent s_empty = null;
	}
}
