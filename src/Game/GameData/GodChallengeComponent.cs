/*
 * Holds a challenge's data: display-name and description string IDs, the ability it gives the
 * party, an experience multiplier, mode flags and sprite names. The string IDs are turned into
 * text, and a negative ID gives an empty string. Defaults are a multiplier of 1, every flag false,
 * empty sprite names and type God.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GodChallengeComponent : GameDataComponent
	{
		public static GodChallengeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GodChallengeComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// The display name can come from any table (Gui by default), while the description below
		/// always comes from Gui.
		/// </summary>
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
			// A negative ID, such as the default -1, skips the string-table lookup entirely.
			return Description < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, Description, gender);
		}

		public GenericAbilityGameData AddAbilityToParty
		{
			// A null backing field reads as GenericAbilityGameData.Empty, so AddAbilityToPartyID
			// returns that record's ID instead of throwing.
			get { return m_addAbilityToParty ?? GenericAbilityGameData.Empty; }
			private set { m_addAbilityToParty = value; }
		}
		public Guid AddAbilityToPartyID { get { return AddAbilityToParty.ID; } }

		/// <summary>
		/// Defaults to 1.
		/// </summary>
		public float ExperienceMultiplier { get; private set; } = 1f;

		public GodChallengeType Type { get; private set; } = GodChallengeType.God;
		public bool PathOfTheDamned { get; private set; }
		public bool LevelScalingOnlyUp { get; private set; }
		public bool ExpertMode { get; private set; }
		public bool TrialOfIron { get; private set; }
		public string StarsSprite { get; private set; } = string.Empty;
		public string SelectedConstellationSprite { get; private set; } = string.Empty;
		public string FilledConstellationSprite { get; private set; } = string.Empty;

		private GenericAbilityGameData m_addAbilityToParty;

		private static GodChallengeComponent s_empty = null;
	}
}
