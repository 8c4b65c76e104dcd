/*
 * Game data object exposing character progression rules from its component: maximum class count,
 * power level tables for single and multiclassed characters, power pool sizes, super charges,
 * multiclass titles, and the races and cultures valid at character creation. Instance caches the
 * first loaded object per ResourceManager.LoadVersion. The other members forward to the component,
 * which exists only once AssignComponentLinks has set it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Rules of character progression: class count, power levels and power pools.
	/// </summary>
	public class CharacterProgressionGameData : GameDataObject
	{
		public const string DataTypeID = "21876ef3-b1bb-5b19-b845-5e600ec2358a";

		public CharacterProgressionGameData() {}

		public static CharacterProgressionGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterProgressionGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterProgressionComponent CharacterProgressionComponent { get; private set; }

		public int MaxClasses { get { return CharacterProgressionComponent.MaxClasses; } }
		public int[] SingleClassPowerLevelLevels { get { return CharacterProgressionComponent.SingleClassPowerLevelLevels; } }
		public int[] MulticlassPowerLevelLevels { get { return CharacterProgressionComponent.MulticlassPowerLevelLevels; } }
		public List<int> BaseMaxPowerPoolByPowerLevel { get { return CharacterProgressionComponent.BaseMaxPowerPoolByPowerLevel; } }
		public int[] SuperChargesAllowedByLevel { get { return CharacterProgressionComponent.SuperChargesAllowedByLevel; } }
		public MulticlassTitle[] MulticlassTitles { get { return CharacterProgressionComponent.MulticlassTitles; } }
		public List<RaceGameData> CharacterCreationValidRaces { get { return CharacterProgressionComponent.CharacterCreationValidRaces; } }
		public List<CultureGameData> CharacterCreationValidCultures { get { return CharacterProgressionComponent.CharacterCreationValidCultures; } }

		public int GetClassPowerLevel(bool isMulticlassed, int characterLevel) { return CharacterProgressionComponent.GetClassPowerLevel(isMulticlassed, characterLevel); }
		public int PowerLevelIncreasesAtWhatCharacterLevel(int powerLevel, bool isMulticlassed) { return CharacterProgressionComponent.PowerLevelIncreasesAtWhatCharacterLevel(powerLevel, isMulticlassed); }
		public int GetNumSuperChargesAllowed(int characterLevel) { return CharacterProgressionComponent.GetNumSuperChargesAllowed(characterLevel); }
		/// <summary>
		/// Returns the int ID the component computes for the pair; GetHybridClassTitleID turns it
		/// into text.
		/// </summary>
		public int GetMulticlassTitle(CharacterClassGameData first, CharacterClassGameData second) { return CharacterProgressionComponent.GetMulticlassTitle(first, second); }

		/// <summary>
		/// The gui string ID, as text, of the title of a character with both classes; "-1" when none
		/// is set.
		/// </summary>
		public string GetHybridClassTitleID(CharacterClassGameData first, CharacterClassGameData second)
		{
			// Invariant culture keeps the digits and the minus sign independent of the current
			// culture; for example, 1234 gives "1234".
			return GetMulticlassTitle(first, second).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The first loaded CharacterProgressionGameData, looked up again after each load; Empty while none is loaded.
		/// </summary>
		public static CharacterProgressionGameData Instance
		{
			get
			{
				// Compares LoadVersion with the version stored at the last lookup. The field
				// starts at -1, so the first read does the lookup unless LoadVersion is -1.
				if (s_instanceVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<CharacterProgressionGameData>();
					s_instanceVersion = ResourceManager.LoadVersion;
				}
				// A missing object is remembered as null until LoadVersion changes, and Empty is
				// returned in its place.
				return s_instance ?? Empty;
			}
		}

		private static CharacterProgressionGameData s_instance;
		private static int s_instanceVersion = -1;

		/// <summary>
		/// Until this runs, CharacterProgressionComponent is null and every forwarder throws
		/// NullReferenceException. A missing component is replaced by the shared Empty one.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterProgressionComponent = GetComponent(typeof(CharacterProgressionComponent)) as CharacterProgressionComponent;
			if (CharacterProgressionComponent == null) CharacterProgressionComponent = Game.GameData.CharacterProgressionComponent.Empty;
		}

		private static CharacterProgressionGameData s_empty = null;
	}
}
