using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterProgressionComponent : GameDataComponent
	{
		public static CharacterProgressionComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterProgressionComponent();
				}
				return s_empty;
			}
		}

		public int MaxClasses { get; private set; } = 2;
		public int[] SingleClassPowerLevelLevels { get; private set; } = new int[0];
		public int[] MulticlassPowerLevelLevels { get; private set; } = new int[0];
		public List<int> BaseMaxPowerPoolByPowerLevel { get; private set; } = new List<int>();
		public int[] SuperChargesAllowedByLevel { get; private set; } = new int[0];
		public MulticlassTitle[] MulticlassTitles { get; private set; } = new MulticlassTitle[0];
		public List<RaceGameData> CharacterCreationValidRaces { get; private set; } = new List<RaceGameData>();
		public List<CultureGameData> CharacterCreationValidCultures { get; private set; } = new List<CultureGameData>();

		/// <summary>
		/// The power level reached at a character level: one for each threshold level reached.
		/// </summary>
		public int GetClassPowerLevel(bool isMulticlassed, int characterLevel)
		{
			int[] levels = isMulticlassed ? MulticlassPowerLevelLevels : SingleClassPowerLevelLevels;
			int powerLevel = 0;
			for (int i = 0; i < levels.Length; i++)
			{
				if (characterLevel >= levels[i])
				{
					powerLevel = i + 1;
				}
			}
			return powerLevel;
		}

		/// <summary>
		/// The character level at which the given power level is reached; past the table, the last level.
		/// </summary>
		public int PowerLevelIncreasesAtWhatCharacterLevel(int powerLevel, bool isMulticlassed)
		{
			int[] levels = isMulticlassed ? MulticlassPowerLevelLevels : SingleClassPowerLevelLevels;
			if (levels.Length == 0)
			{
				return 0;
			}
			return levels[Mathf.Clamp(powerLevel - 1, 0, levels.Length - 1)];
		}

		/// <summary>
		/// The title string ID of a character with both classes, in either order; -1 when none is set.
		/// </summary>
		public int GetMulticlassTitle(CharacterClassGameData first, CharacterClassGameData second)
		{
			for (int i = 0; i < MulticlassTitles.Length; i++)
			{
				MulticlassTitle title = MulticlassTitles[i];
				if ((title.FirstClass == first && title.SecondClass == second) || (title.FirstClass == second && title.SecondClass == first))
				{
					return title.Title;
				}
			}
			return -1;
		}

		/// <summary>
		/// Indexed by character level; levels past the table use its last entry.
		/// </summary>
		public int GetNumSuperChargesAllowed(int characterLevel)
		{
			if (SuperChargesAllowedByLevel.Length == 0)
			{
				return 0;
			}
			return SuperChargesAllowedByLevel[Mathf.Clamp(characterLevel, 0, SuperChargesAllowedByLevel.Length - 1)];
		}

		private static CharacterProgressionComponent s_empty = null;
	}
}
