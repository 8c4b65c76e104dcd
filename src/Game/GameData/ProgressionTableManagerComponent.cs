/*
 * Gathers the progression tables: one per character class, plus a racial and a proficiencies
 * table, along with the base stat used in character creation, which is 10 by default. Every table
 * getter falls back to an Empty record, so callers never receive null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ProgressionTableManagerComponent : GameDataComponent
	{
		public static ProgressionTableManagerComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ProgressionTableManagerComponent();
				}
				return s_empty;
			}
		}

		public List<ClassProgressionTableGameData> ClassProgressionTables { get; private set; } = new List<ClassProgressionTableGameData>();

		public BaseProgressionTableGameData RacialProgressionTable
		{
			get { return m_racialProgressionTable ?? BaseProgressionTableGameData.Empty; }
			private set { m_racialProgressionTable = value; }
		}
		/// <summary>
		/// These IDs come from the resolved table, so an unset table yields the empty table's ID.
		/// </summary>
		public Guid RacialProgressionTableID { get { return RacialProgressionTable.ID; } }

		public BaseProgressionTableGameData ProficienciesProgressionTable
		{
			get { return m_proficienciesProgressionTable ?? BaseProgressionTableGameData.Empty; }
			private set { m_proficienciesProgressionTable = value; }
		}
		public Guid ProficienciesProgressionTableID { get { return ProficienciesProgressionTable.ID; } }

		public int CharacterCreationBaseStat { get; private set; } = 10;

		public ClassProgressionTableGameData GetClassProgressionTable(CharacterClassGameData characterClass)
		{
			for (int i = 0; i < ClassProgressionTables.Count; i++)
			{
				// Null entries are skipped and the first entry whose class matches wins. With no
				// match, including on an empty list, ClassProgressionTableGameData.Empty is
				// returned.
				if (ClassProgressionTables[i] != null && ClassProgressionTables[i].CharacterClass == characterClass)
				{
					return ClassProgressionTables[i];
				}
			}
			return ClassProgressionTableGameData.Empty;
		}

		private BaseProgressionTableGameData m_racialProgressionTable;
		private BaseProgressionTableGameData m_proficienciesProgressionTable;

		private static ProgressionTableManagerComponent s_empty = null;
	}
}
