/*
 * Provides cached lists of the loaded game data records used in character building, plus lookups
 * that find the record matching an enum value. Every list goes through GetAll, which keeps one
 * cache per record type, stamped with ResourceManager.LoadVersion. GetAll rebuilds a cache
 * whenever its stamp no longer matches, so callers see fresh data after a reload without clearing
 * anything. Lookups scan the cached list in order and return the type's Empty record when nothing
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Lists and lookups over the loaded records of the character-building types. Each list is built on
	/// first use and rebuilt after the game data is loaded again.
	/// </summary>
	public static class CustomGameDataLookup
	{
		public static ReadOnlyCollection<CharacterClassGameData> GetAllClasses()
		{
			return GetAll(ref s_classes);
		}

		public static ReadOnlyCollection<CharacterSubClassGameData> GetAllSubclasses()
		{
			return GetAll(ref s_subclasses);
		}

		public static ReadOnlyCollection<SkillGameData> GetAllSkills()
		{
			return GetAll(ref s_skills);
		}

		public static ReadOnlyCollection<AttributeGameData> GetAllAttributes()
		{
			return GetAll(ref s_attributes);
		}

		public static ReadOnlyCollection<GodChallengeGameData> GetAllGodChallenges()
		{
			return GetAll(ref s_godChallenges);
		}

		public static ReadOnlyCollection<ModalGroupGameData> GetAllModalGroups()
		{
			return GetAll(ref s_modalGroups);
		}

		/// <summary>
		/// The attribute record of the given type, or AttributeGameData.Empty when none is loaded.
		/// </summary>
		public static AttributeGameData GetAttributeGameDataObject(AttributeType attributeType)
		{
			// Returns the first match in load order; a later record with the same attribute type
			// is never reached.
			foreach (AttributeGameData attribute in GetAllAttributes())
			{
				if (attribute.AttributeType == attributeType)
				{
					return attribute;
				}
			}
			return AttributeGameData.Empty;
		}

		public static RaceGameData GetRace(Race race)
		{
			foreach (RaceGameData raceData in GetAll(ref s_races))
			{
				if (raceData.Type == race)
				{
					return raceData;
				}
			}
			return RaceGameData.Empty;
		}

		public static SubraceGameData GetSubrace(Subrace subrace)
		{
			foreach (SubraceGameData subraceData in GetAll(ref s_subraces))
			{
				if (subraceData.Type == subrace)
				{
					return subraceData;
				}
			}
			return SubraceGameData.Empty;
		}

		public static GenderGameData GetGenderDataObject(Gender gender)
		{
			foreach (GenderGameData genderData in GetAll(ref s_genders))
			{
				if (genderData.Type == gender)
				{
					return genderData;
				}
			}
			return GenderGameData.Empty;
		}

		public static WeaponTypeGameData GetWeaponTypeGameDataObject(WeaponType weaponType)
		{
			foreach (WeaponTypeGameData weaponTypeData in GetAll(ref s_weaponTypes))
			{
				if (weaponTypeData.Type == weaponType)
				{
					return weaponTypeData;
				}
			}
			return WeaponTypeGameData.Empty;
		}

		/// <summary>
		/// One snapshot of a record list, together with the load version it was built from.
		/// </summary>
		private class Cache<T> where T : GameDataObject
		{
			public int Version;
			public ReadOnlyCollection<T> Items;
		}

		/// <summary>
		/// The cache is passed by ref so that a rebuilt cache is written back into the caller's
		/// static field.
		/// </summary>
		private static ReadOnlyCollection<T> GetAll<T>(ref Cache<T> cache) where T : GameDataObject
		{
			// A null cache means first use; a version mismatch means the data was loaded again
			// after the list was built.
			if (cache == null || cache.Version != ResourceManager.LoadVersion)
			{
				List<T> items = new List<T>();
				ResourceManager.GetGameDataObjects(items);
				// A new Cache object is assigned instead of refilling the old one, so a list a
				// caller already holds keeps its earlier contents.
				cache = new Cache<T>();
				cache.Version = ResourceManager.LoadVersion;
				// AsReadOnly wraps the list, so callers cannot add records to the cached list or
				// remove them from it.
				cache.Items = items.AsReadOnly();
			}
			return cache.Items;
		}

		private static Cache<CharacterClassGameData> s_classes;
		private static Cache<CharacterSubClassGameData> s_subclasses;
		private static Cache<SkillGameData> s_skills;
		private static Cache<AttributeGameData> s_attributes;
		private static Cache<GodChallengeGameData> s_godChallenges;
		private static Cache<ModalGroupGameData> s_modalGroups;
		private static Cache<RaceGameData> s_races;
		private static Cache<SubraceGameData> s_subraces;
		private static Cache<GenderGameData> s_genders;
		private static Cache<WeaponTypeGameData> s_weaponTypes;
	}
}
