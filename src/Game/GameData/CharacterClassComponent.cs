/*
 * Component holding what a character class defines: string table IDs for its name, power pool name
 * and title, base stats, skill bonuses for single and multiclassed use, recommended attributes,
 * icon paths and a light colour. Text getters return string.Empty for a negative ID; otherwise
 * they look the string up with a gender, Neuter by default. Icon getters turn a stored path into a
 * SpriteKey.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterClassComponent : GameDataComponent
	{
		public static CharacterClassComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterClassComponent();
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

		public int PowerPoolName { get; private set; } = -1;

		public string GetPowerPoolName()
		{
			return GetPowerPoolName(Gender.Neuter);
		}

		public string GetPowerPoolName(Gender gender)
		{
			// PowerPoolName and ClassTitle are always read from the Gui table; only the display
			// name uses DisplayNameStringTable.
			return PowerPoolName < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, PowerPoolName, gender);
		}

		public int ClassTitle { get; private set; } = -1;

		public string GetClassTitle()
		{
			return GetClassTitle(Gender.Neuter);
		}

		public string GetClassTitle(Gender gender)
		{
			return ClassTitle < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, ClassTitle, gender);
		}

		/// <summary>
		/// Falls back to BaseStatsGameData.Empty when unset, so BaseStatsID can be read without a
		/// null check.
		/// </summary>
		public BaseStatsGameData BaseStats
		{
			get { return m_baseStats ?? BaseStatsGameData.Empty; }
			private set { m_baseStats = value; }
		}
		public Guid BaseStatsID { get { return BaseStats.ID; } }

		public SkillValue[] SkillBonuses { get; private set; } = new SkillValue[0];
		public SkillValue[] MulticlassedSkillBonuses { get; private set; } = new SkillValue[0];
		public float ResourceConversionRate { get; private set; }
		public bool ImprovedUnarmedAttack { get; private set; }

		public int GetSkillBonus(SkillGameData skill)
		{
			return SumSkillValues(SkillBonuses, skill);
		}

		public int GetMulticlassedSkillBonus(SkillGameData skill)
		{
			return SumSkillValues(MulticlassedSkillBonuses, skill);
		}

		/// <summary>
		/// Adds the Value of every entry whose Skill equals the given skill under ==, so repeated
		/// entries add up. For example, (A,2),(B,1),(A,1) gives 3 for A and 0 for a skill not
		/// listed. An empty array gives 0; a null array throws.
		/// </summary>
		private static int SumSkillValues(SkillValue[] values, SkillGameData skill)
		{
			int bonus = 0;
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i].Skill == skill)
				{
					bonus += values[i].Value;
				}
			}
			return bonus;
		}

		private BaseStatsGameData m_baseStats;
		public int Description { get; private set; } = -1;
		public bool RequireSubclass { get; private set; }
		public AttributeRecommendation[] GodTierAttributes { get; private set; } = new AttributeRecommendation[0];
		public AttributeRecommendation[] ProTierAttributes { get; private set; } = new AttributeRecommendation[0];
		public string Icon { get; private set; } = string.Empty;
		public string PowerPoolIcon { get; private set; } = string.Empty;
		public string AccruedResourceIcon { get; private set; } = string.Empty;
		public StringTableType AccruedResourceNameStringTable { get; private set; } = StringTableType.Gui;
		public int AccruedResourceName { get; private set; } = -1;
		/// <summary>
		/// Defaults to all four components set to 1.
		/// </summary>
		public OEIFormats.OEIColor LightColor { get; private set; } = new OEIFormats.OEIColor(1f, 1f, 1f, 1f);

		public SpriteKey GetSpriteIcon()
		{
			return GetSprite(Icon);
		}

		public SpriteKey GetPowerPoolIcon()
		{
			return GetSprite(PowerPoolIcon);
		}

		public SpriteKey GetAccruedResourceIcon()
		{
			return GetSprite(AccruedResourceIcon);
		}

		public string GetAccruedResourceName()
		{
			// Unlike the other text getters this has no gender overload and always passes
			// Gender.Neuter.
			return AccruedResourceName < 0 ? string.Empty : StringTableManager.GetText(AccruedResourceNameStringTable, AccruedResourceName, Gender.Neuter);
		}

		/// <summary>
		/// A null or empty path gives SpriteKey.Empty. Otherwise only the file name, without
		/// folders or extension, is kept, with null as the first argument; for example,
		/// "ui/icons/a_large.png" becomes "a_large".
		/// </summary>
		private static SpriteKey GetSprite(string path)
		{
			return string.IsNullOrEmpty(path) ? SpriteKey.Empty : new SpriteKey(null, System.IO.Path.GetFileNameWithoutExtension(path));
		}

		private static CharacterClassComponent s_empty = null;
	}
}
