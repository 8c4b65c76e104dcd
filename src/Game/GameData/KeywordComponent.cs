/*
 * Stores a keyword's name index, string table, icon path and advanced-mode flag, and turns them
 * into display text and a sprite key.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class KeywordComponent : GameDataComponent
	{
		public static KeywordComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new KeywordComponent();
				}
				return s_empty;
			}
		}

		public StringTableType DisplayNameStringTable { get; private set; } = StringTableType.Gui;
		public int DisplayName { get; private set; } = -1;
		public string Icon { get; private set; } = string.Empty;

		/// <summary>
		/// Whether the interface's advanced mode tells more of the keyword.
		/// </summary>
		public bool HasAdvancedMode { get; private set; }

		public SpriteKey GetSpriteIcon()
		{
			// Only the file name without its extension is kept, so a path such as
			// "ui/icons/fire.png" becomes the key "fire". An empty or null path gives
			// SpriteKey.Empty.
			return string.IsNullOrEmpty(Icon) ? SpriteKey.Empty : new SpriteKey(null, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}

		public string GetDisplayName()
		{
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			// A negative index, such as the default -1, means there is no name and yields an empty
			// string without a table lookup.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		private static KeywordComponent s_empty = null;
	}
}
