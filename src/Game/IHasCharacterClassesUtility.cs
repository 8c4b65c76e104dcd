using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Questions about the classes of anything that has class levels: a character, or a character
	/// being created.
	/// </summary>
	public static class IHasCharacterClassesUtility
	{
		public static bool HasClass(this IHasCharacterClasses owner, CharacterClassGameData characterClass)
		{
			CharacterClassLevelData levelData;
			return characterClass != null && owner.GetAllClassLevelData().TryGetValue(characterClass, out levelData) && levelData.HasClass();
		}

		/// <summary>
		/// True when any class the owner has matches the predicate.
		/// </summary>
		public static bool HasClass(this IHasCharacterClasses owner, Func<CharacterClassGameData, bool> predicate)
		{
			foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in owner.GetAllClassLevelData())
			{
				if (!DataObject.IsNullOrEmpty(entry.Key) && entry.Value.HasClass() && predicate(entry.Key))
				{
					return true;
				}
			}
			return false;
		}

		public static int GetClassCount(this IHasCharacterClasses owner)
		{
			int count = 0;
			foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in owner.GetAllClassLevelData())
			{
				if (entry.Value.HasClass())
				{
					count++;
				}
			}
			return count;
		}

		public static bool IsMulticlassed(this IHasCharacterClasses owner)
		{
			return owner.GetClassCount() > 1;
		}

		/// <summary>
		/// The highest level among the owner's classes; every class of a character advances with it.
		/// </summary>
		public static int GetCharacterLevel(this IHasCharacterClasses owner)
		{
			int level = 0;
			foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in owner.GetAllClassLevelData())
			{
				if (!DataObject.IsNullOrEmpty(entry.Key) && entry.Value.HasClass())
				{
					level = System.Math.Max(level, entry.Value.ClassLevel);
				}
			}
			return level;
		}

		/// <summary>
		/// The power level the owner has reached in a class; 0 for a class it does not have.
		/// </summary>
		public static int GetClassPowerLevel(this IHasCharacterClasses owner, CharacterClassGameData characterClass)
		{
			CharacterClassLevelData levelData;
			if (DataObject.IsNullOrEmpty(characterClass) || !owner.GetAllClassLevelData().TryGetValue(characterClass, out levelData) || !levelData.HasClass())
			{
				return 0;
			}
			return CharacterProgressionGameData.Instance.GetClassPowerLevel(owner.IsMulticlassed(), levelData.ClassLevel);
		}

		/// <summary>
		/// The subclass chosen in a class; Empty when none is chosen or the owner does not have the
		/// class.
		/// </summary>
		public static CharacterSubClassGameData GetSubClass(this IHasCharacterClasses owner, CharacterClassGameData characterClass)
		{
			CharacterClassLevelData levelData;
			if (characterClass == null || !owner.GetAllClassLevelData().TryGetValue(characterClass, out levelData) || levelData.CharacterSubClass == null)
			{
				return CharacterSubClassGameData.Empty;
			}
			return levelData.CharacterSubClass;
		}

		/// <summary>
		/// The first two classes the owner has, in the order it holds them; null where there is none.
		/// </summary>
		public static void GetPrimarySecondaryClasses(this IHasCharacterClasses owner, out CharacterClassGameData primary, out CharacterClassGameData secondary)
		{
			primary = null;
			secondary = null;
			foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> entry in owner.GetAllClassLevelData())
			{
				if (DataObject.IsNullOrEmpty(entry.Key) || !entry.Value.HasClass())
				{
					continue;
				}
				if (primary == null)
				{
					primary = entry.Key;
				}
				else
				{
					secondary = entry.Key;
					return;
				}
			}
		}

		/// <summary>
		/// The string ID of the owner's class title: its single class's title, or the title of its
		/// pair of classes; -1 when there is none.
		/// </summary>
		public static int GetClassTitleStringID(this IHasCharacterClasses owner)
		{
			CharacterClassGameData primary;
			CharacterClassGameData secondary;
			owner.GetPrimarySecondaryClasses(out primary, out secondary);
			if (primary == null)
			{
				return -1;
			}
			if (secondary == null)
			{
				return primary.ClassTitle;
			}
			return CharacterProgressionGameData.Instance.GetMulticlassTitle(primary, secondary);
		}

		public static void IncrementClassLevel(this IHasCharacterClasses owner, CharacterClassGameData characterClass)
		{
			Dictionary<CharacterClassGameData, CharacterClassLevelData> allClassLevelData = owner.GetAllClassLevelData();
			CharacterClassLevelData levelData;
			if (!allClassLevelData.TryGetValue(characterClass, out levelData))
			{
				levelData = new CharacterClassLevelData(characterClass);
				allClassLevelData[characterClass] = levelData;
			}
			levelData.ClassLevel += 1;
		}

		public static void DecrementClassLevel(this IHasCharacterClasses owner, CharacterClassGameData characterClass)
		{
			CharacterClassLevelData levelData;
			if (owner.GetAllClassLevelData().TryGetValue(characterClass, out levelData) && levelData.ClassLevel > 0)
			{
				levelData.ClassLevel -= 1;
			}
		}
	}
}
