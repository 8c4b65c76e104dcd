/*
 * Tracks how many times each bestiary entry has been killed and answers visibility questions from
 * those counts. The manager is a lazily created single instance that holds the kill table in
 * memory. RecordKill fills the table, and GetEntryVisible and CanSeeStat read it through
 * GetKillCount. The entry lists come fresh from the loaded game data on every call, so nothing
 * about the entries themselves is cached.
 */
using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Counts the kills of each bestiary entry and decides from them what the bestiary shows: an
	/// entry appears after its first kill, and each stat once its reveal count of kills is reached
	/// (the entry's own count, else the bestiary default, else mastery).
	/// </summary>
	public class BestiaryManager
	{
		public static BestiaryManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new BestiaryManager();
				}
				return s_instance;
			}
		}

		public static IEnumerable<BestiaryEntryGameData> GetAllEntries()
		{
			List<BestiaryEntryGameData> entries = new List<BestiaryEntryGameData>();
			ResourceManager.GetGameDataObjects(entries);
			return entries;
		}

		/// <summary>
		/// Scans every loaded entry on each enumeration; a null parent matches every entry whose
		/// ParentObject is null.
		/// </summary>
		public IEnumerable<BestiaryEntryGameData> GetChildren(BestiaryEntryGameData parent)
		{
			foreach (BestiaryEntryGameData entry in GetAllEntries())
			{
				if (entry.ParentObject == parent)
				{
					yield return entry;
				}
			}
		}

		public void RecordKill(BestiaryEntryGameData entry)
		{
			if (DataObject.IsNullOrEmpty(entry))
			{
				return;
			}
			int kills;
			// An entry with no earlier kills reads as 0, so its first kill stores 1.
			m_kills.TryGetValue(entry, out kills);
			m_kills[entry] = kills + 1;
		}

		public int GetKillCount(BestiaryEntryGameData entry)
		{
			int kills;
			// A null entry, or one never killed, reports 0 kills, so it stays hidden.
			return entry != null && m_kills.TryGetValue(entry, out kills) ? kills : 0;
		}

		public bool GetEntryVisible(BestiaryEntryGameData entry)
		{
			return GetKillCount(entry) > 0;
		}

		public bool CanSeeStat(BestiaryEntryGameData entry, IndexableStat stat)
		{
			if (DataObject.IsNullOrEmpty(entry))
			{
				return false;
			}
			int kills = GetKillCount(entry);
			int required;
			// The lookup order is the entry's own overrides, then the shared default list, then
			// KillsToMaster. For example, with no override and a default of 2 for the stat, one
			// kill keeps the stat hidden and two kills show it.
			if (!TryGetRevealKills(entry.OverrideRevealPoints, stat, out required) &&
				!TryGetRevealKills(BestiarySettingsGameData.Instance != null ? BestiarySettingsGameData.Instance.DefaultReveal : null, stat, out required))
			{
				required = entry.KillsToMaster;
			}
			return kills >= required;
		}

		private static bool TryGetRevealKills(BestiaryRevealPointOverride[] revealPoints, IndexableStat stat, out int kills)
		{
			if (revealPoints != null)
			{
				for (int i = 0; i < revealPoints.Length; i++)
				{
					// The first point listed for the stat wins; later points for the same stat are
					// never reached.
					if (revealPoints[i] != null && revealPoints[i].Stat == stat)
					{
						kills = revealPoints[i].Kills;
						return true;
					}
				}
			}
			// When this returns false, the caller never uses the 0: either the next lookup
			// overwrites it or KillsToMaster replaces it.
			kills = 0;
			return false;
		}

		private readonly Dictionary<BestiaryEntryGameData, int> m_kills = new Dictionary<BestiaryEntryGameData, int>();
		private static BestiaryManager s_instance;
	}
}
