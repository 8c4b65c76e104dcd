/*
 * Holds a bestiary entry's settings: linked character stats and parent entry, kills needed to
 * master it, an experience multiplier, a picture path, a description, optional damage overrides
 * and reveal point overrides.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BestiaryEntryComponent : GameDataComponent
	{
		public static BestiaryEntryComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BestiaryEntryComponent();
				}
				return s_empty;
			}
		}

		public CharacterStatsGameData CharacterStats
		{
			// An unset link reads as CharacterStatsGameData.Empty, so CharacterStatsID gives that
			// object's ID instead of throwing.
			get { return m_characterStats ?? CharacterStatsGameData.Empty; }
			private set { m_characterStats = value; }
		}
		public Guid CharacterStatsID { get { return CharacterStats.ID; } }

		public int KillsToMaster { get; private set; }
		public float ExperienceMultiplier { get; private set; } = 1f;

		public BestiaryEntryGameData ParentObject
		{
			get { return m_parentObject ?? BestiaryEntryGameData.Empty; }
			private set { m_parentObject = value; }
		}
		public Guid ParentObjectID { get { return ParentObject.ID; } }

		public string PicturePath { get; private set; } = string.Empty;
		public int Description { get; private set; } = -1;

		public string GetDescription()
		{
			return GetDescription(Gender.Neuter);
		}

		public string GetDescription(Gender gender)
		{
			// Unlike the display names elsewhere, this text always comes from the Characters
			// table; a negative ID, such as the default -1, gives an empty string.
			return Description < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Characters, Description, gender);
		}

		public bool OverrideDamage { get; private set; }
		/// <summary>
		/// Each component gets its own DamageData instances, though everyone who reads Empty shares
		/// that instance's pair.
		/// </summary>
		public DamageData PrimaryDamage { get; private set; } = new DamageData();
		public DamageData SecondaryDamage { get; private set; } = new DamageData();
		public BestiaryRevealPointOverride[] OverrideRevealPoints { get; private set; } = new BestiaryRevealPointOverride[0];

		private CharacterStatsGameData m_characterStats;
		private BestiaryEntryGameData m_parentObject;

		private static BestiaryEntryComponent s_empty = null;
	}
}
