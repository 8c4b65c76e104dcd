/*
 * Holds a skill's display text index, description index, icon path and active flag; a display
 * index of -1 yields an empty name.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class SkillComponent : GameDataComponent
	{
		public static SkillComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SkillComponent();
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
		public string Icon { get; private set; } = string.Empty;

		/// <summary>
		/// Active skills are used on purpose (stealth, mechanics); the others work on their own.
		/// </summary>
		public bool ActiveSkill { get; private set; }

		public SpriteKey GetSpriteIcon()
		{
			// Only the file name, without folder or extension, becomes the sprite key: for example
			// an Icon of "icons/skills/lore.png" gives the key "lore". A null or empty Icon gives
			// SpriteKey.Empty.
			return string.IsNullOrEmpty(Icon) ? SpriteKey.Empty : new SpriteKey(null, System.IO.Path.GetFileNameWithoutExtension(Icon));
		}

		private static SkillComponent s_empty = null;
	}
}
