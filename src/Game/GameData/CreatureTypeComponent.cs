/*
 * Holds a creature type's name ID and its links to base stats, blood, gib and rig records. Each
 * link is kept in a private field and read through a property that substitutes the matching Empty
 * record when the field is null. As a result the record and its ID are always readable, and an
 * unset link reports the empty record's ID.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CreatureTypeComponent : GameDataComponent
	{
		public static CreatureTypeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CreatureTypeComponent();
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
			// For example, DisplayName 12 looks up entry 12 in DisplayNameStringTable for the
			// given gender, while the default -1 returns an empty string.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public BaseStatsGameData BaseStats
		{
			get { return m_baseStats ?? BaseStatsGameData.Empty; }
			private set { m_baseStats = value; }
		}
		public Guid BaseStatsID { get { return BaseStats.ID; } }

		public BloodGameData BloodData
		{
			get { return m_bloodData ?? BloodGameData.Empty; }
			private set { m_bloodData = value; }
		}
		public Guid BloodDataID { get { return BloodData.ID; } }

		public GibGameData GibData
		{
			get { return m_gibData ?? GibGameData.Empty; }
			private set { m_gibData = value; }
		}
		public Guid GibDataID { get { return GibData.ID; } }

		public CreatureRigGameData RigType
		{
			get { return m_rigType ?? CreatureRigGameData.Empty; }
			private set { m_rigType = value; }
		}
		public Guid RigTypeID { get { return RigType.ID; } }

		private BaseStatsGameData m_baseStats;
		private BloodGameData m_bloodData;
		private GibGameData m_gibData;
		private CreatureRigGameData m_rigType;

		private static CreatureTypeComponent s_empty = null;
	}
}
