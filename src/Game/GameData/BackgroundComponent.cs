/*
 * Holds a background's name and description string IDs, its icon and its skill bonuses;
 * GetSkillBonus totals the bonuses for one skill.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BackgroundComponent : GameDataComponent
	{
		public static BackgroundComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BackgroundComponent();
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

		public SpriteKey Icon { get; private set; }

		public SpriteKey GetSpriteIcon()
		{
			return Icon;
		}

		public SkillValue[] SkillBonuses { get; private set; } = new SkillValue[0];

		/// <summary>
		/// Adds up every entry whose Skill equals the argument under ==, so duplicates stack:
		/// entries of 1 and 2 for the same skill give 3. No match, or an empty array, gives 0.
		/// </summary>
		public int GetSkillBonus(SkillGameData skill)
		{
			int bonus = 0;
			for (int i = 0; i < SkillBonuses.Length; i++)
			{
				if (SkillBonuses[i].Skill == skill)
				{
					bonus += SkillBonuses[i].Value;
				}
			}
			return bonus;
		}
		public int Description { get; private set; } = -1;

		private static BackgroundComponent s_empty = null;
	}
}
