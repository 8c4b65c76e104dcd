using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Brings characters that are not in the party up to the level their data gives them.
	/// </summary>
	public static class CharacterProgression
	{
		/// <summary>
		/// Raises the classes of the character's progression table to its base level plus
		/// levelAdjustment (at least 1), then grants what its tables hand out up to that level.
		/// </summary>
		public static void HandleCharacterProgressionNPC(CharacterStats stats, CharacterProgressionTableGameData table, int levelAdjustment)
		{
			if (stats == null || DataObject.IsNullOrEmpty(table))
			{
				return;
			}

			int targetLevel = Mathf.Max(1, stats.BaseLevel + levelAdjustment);
			RaiseClassLevel(stats, table.DefaultClass, targetLevel);
			RaiseClassLevel(stats, table.MultiClass, targetLevel);
			stats.RecalculateCharacterLevel();

			stats.AddNewUnlockables(table);
			stats.AddNewAutoGrants();
		}

		/// <summary>
		/// Encounters do not scale the characters they spawn here: they progress as their data says.
		/// </summary>
		public static void HandleEncounterCharacterProgressionNPC(Encounter encounter, CharacterStats stats, CharacterProgressionTableGameData table)
		{
			HandleCharacterProgressionNPC(stats, table, 0);
		}

		private static void RaiseClassLevel(CharacterStats stats, CharacterClassGameData characterClass, int level)
		{
			if (DataObject.IsNullOrEmpty(characterClass))
			{
				return;
			}
			CharacterClassLevelData levelData;
			while (!stats.GetAllClassLevelData().TryGetValue(characterClass, out levelData) || levelData.ClassLevel < level)
			{
				IHasCharacterClassesUtility.IncrementClassLevel(stats, characterClass);
			}
		}
	}
}
