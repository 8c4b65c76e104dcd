/*
 * Holds the game's progression table settings and hands them out through a lazily resolved
 * singleton. The data lives on a ProgressionTableManagerComponent. Every public property and
 * GetClassProgressionTable forward to that component, so AssignComponentLinks must run before any
 * of them is read. Instance asks ResourceManager for the first loaded object of this type and
 * caches the answer per ResourceManager.LoadVersion, so a new load forces a fresh lookup. Empty is
 * a shared placeholder handed out while nothing is loaded.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Finds the progression tables of classes, races and proficiencies.
	/// </summary>
	public class ProgressionTableManagerGameData : GameDataObject
	{
		public const string DataTypeID = "a6da6e3b-e2c3-53e5-b539-ba5401587a89";

		public ProgressionTableManagerGameData() {}

		public static ProgressionTableManagerGameData Empty
		{
			get
			{
				// Created on first read and shared afterwards; InitEmptyGameDataObject runs once,
				// before the getter first returns it.
				if (s_empty == null)
				{
					s_empty = new ProgressionTableManagerGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ProgressionTableManagerComponent ProgressionTableManagerComponent { get; private set; }

		public List<ClassProgressionTableGameData> ClassProgressionTables { get { return ProgressionTableManagerComponent.ClassProgressionTables; } }
		public BaseProgressionTableGameData RacialProgressionTable { get { return ProgressionTableManagerComponent.RacialProgressionTable; } }
		public Guid RacialProgressionTableID { get { return ProgressionTableManagerComponent.RacialProgressionTableID; } }
		public BaseProgressionTableGameData ProficienciesProgressionTable { get { return ProgressionTableManagerComponent.ProficienciesProgressionTable; } }
		public Guid ProficienciesProgressionTableID { get { return ProgressionTableManagerComponent.ProficienciesProgressionTableID; } }
		public int CharacterCreationBaseStat { get { return ProgressionTableManagerComponent.CharacterCreationBaseStat; } }
		public ClassProgressionTableGameData GetClassProgressionTable(CharacterClassGameData characterClass) { return ProgressionTableManagerComponent.GetClassProgressionTable(characterClass); }

		/// <summary>
		/// The first loaded ProgressionTableManagerGameData, looked up again after each load; Empty while none is loaded.
		/// </summary>
		public static ProgressionTableManagerGameData Instance
		{
			get
			{
				// A null result is cached too: if no object was found, Empty is returned on every
				// read until LoadVersion changes, without searching again.
				if (s_instanceVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<ProgressionTableManagerGameData>();
					s_instanceVersion = ResourceManager.LoadVersion;
				}
				return s_instance ?? Empty;
			}
		}

		private static ProgressionTableManagerGameData s_instance;
		/// <summary>
		/// -1 marks that no lookup has happened yet, so the first read of Instance searches unless
		/// LoadVersion is itself -1.
		/// </summary>
		private static int s_instanceVersion = -1;

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ProgressionTableManagerComponent = GetComponent(typeof(ProgressionTableManagerComponent)) as ProgressionTableManagerComponent;
			// Falling back to the component's Empty keeps the forwarding properties from meeting
			// null when the record has no such component.
			if (ProgressionTableManagerComponent == null) ProgressionTableManagerComponent = Game.GameData.ProgressionTableManagerComponent.Empty;
		}

		private static ProgressionTableManagerGameData s_empty = null;
	}
}
