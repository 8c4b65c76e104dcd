/*
 * Holds three lists: completed challenges, tracked stat integers and completed god challenges.
 * They live inside a private PersistentData object and are reached through properties. The binary
 * save writes each list as a count followed by its items, with challenges written as GUID IDs.
 * Load turns each GUID back into a game data object through ResourceManager, putting the type's
 * Empty entry where none is found. Version 2 carries all three lists and version 1 only the first
 * two. The JSON save writes three named arrays, while the JSON load reads nothing and only
 * registers the object with SaveLoadManager.
 */
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using Game.GameData;
using Onyx;
using Game;

namespace Game
{
	[System.Serializable]
	public class GlobalAchievementData
		: Onyx.IPersistentData
		, Onyx.IPersistentDataJson
	{
		[System.Serializable]
		private class PersistentData
		{
			/// <summary>
			/// The lists are kept out of the serializer and are persisted only through Save and
			/// Load.
			/// </summary>
			[System.NonSerialized]
			public List<ChallengeGameData>	CompletedAchievements		= new List<ChallengeGameData>();
			[System.NonSerialized]
			public List<int> TrackedAchievementStats = new List<int>();
			[System.NonSerialized]
			public List<GodChallengeGameData> CompletedGodChallenges = new List<GodChallengeGameData>();
		}

		public static readonly System.Guid TypeID = new System.Guid("cc1f6634-6d22-4976-a37b-343a7b5461aa");
		
		// Save handling
		public const int SaveVersion = 2;
		[System.NonSerialized]
		private int m_loadVersion = 0;
		
		[HideInInspector]
		private GlobalAchievementData.PersistentData m_persistentGlobalAchievementData = new GlobalAchievementData.PersistentData();
		
		/// <summary>
		/// The setters replace the list inside PersistentData, so callers holding the old list no
		/// longer see this object's data.
		/// </summary>
		public List<ChallengeGameData> CompletedAchievements
		{
			get{ return this.m_persistentGlobalAchievementData.CompletedAchievements; }
			set{ this.m_persistentGlobalAchievementData.CompletedAchievements = value; }
		}
		public List<int> TrackedAchievementStats
		{
			get { return this.m_persistentGlobalAchievementData.TrackedAchievementStats; }
			set { this.m_persistentGlobalAchievementData.TrackedAchievementStats = value; }
		}
		public List<GodChallengeGameData> CompletedGodChallenges
		{
			get { return this.m_persistentGlobalAchievementData.CompletedGodChallenges; }
			set { this.m_persistentGlobalAchievementData.CompletedGodChallenges = value; }
		}

		// ISaveable interface
		public virtual System.Guid GetTypeID() { return TypeID; }
		public virtual int GetSaveVersion() { return SaveVersion; }
		public virtual void PreSave() {}
		public virtual void PostLoad() {}
		public virtual bool ShouldSave() { return true; }
		
		public virtual void Save(System.IO.BinaryWriter writer)
		{
			// Layout example: two achievements, no stats and one god challenge are written as the
			// int 2 with two GUIDs, the int 0, then the int 1 with one GUID. This is the version 2
			// layout that LoadVersion2 reads back in the same order.
			PersistentUtils.WriteInt(writer, this.m_persistentGlobalAchievementData.CompletedAchievements.Count);
			{
				for(int i = 0; i < this.m_persistentGlobalAchievementData.CompletedAchievements.Count; ++i)
				{
					PersistentUtils.WriteGuid(writer, this.m_persistentGlobalAchievementData.CompletedAchievements[i].ID);
				}
			}

			PersistentUtils.WriteInt(writer, this.m_persistentGlobalAchievementData.TrackedAchievementStats.Count);
			{
				for (int i = 0; i < this.m_persistentGlobalAchievementData.TrackedAchievementStats.Count; ++i)
				{
					PersistentUtils.WriteInt(writer, this.m_persistentGlobalAchievementData.TrackedAchievementStats[i]);
				}
			}

			PersistentUtils.WriteInt(writer, this.m_persistentGlobalAchievementData.CompletedGodChallenges.Count);
			{
				for (int i = 0; i < this.m_persistentGlobalAchievementData.CompletedGodChallenges.Count; ++i)
				{
					PersistentUtils.WriteGuid(writer, this.m_persistentGlobalAchievementData.CompletedGodChallenges[i].ID);
				}
			}
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			Onyx.PersistentUtils.WriteJsonArrayBegin(writer, "CompletedAchievements");
			{
				for(int i = 0; i < this.m_persistentGlobalAchievementData.CompletedAchievements.Count; ++i)
				{
					// The comma goes before every item but the first, so three IDs come out as a,
					// b, c with no trailing comma.
					if(i != 0)
					{
						Onyx.PersistentUtils.WriteJsonComma(writer);
					}
					Onyx.PersistentUtils.WriteJsonArrayValue(writer, this.m_persistentGlobalAchievementData.CompletedAchievements[i].ID.ToString());
				}
			}
			Onyx.PersistentUtils.WriteJsonArrayEnd(writer);
			// A comma separates each array from the next, and none follows the last one.
			Onyx.PersistentUtils.WriteJsonComma(writer);
			Onyx.PersistentUtils.WriteJsonArrayBegin(writer, "TrackedAchievementStats");
			{
				for (int i = 0; i < this.m_persistentGlobalAchievementData.TrackedAchievementStats.Count; ++i)
				{
					if (i != 0)
					{
						Onyx.PersistentUtils.WriteJsonComma(writer);
					}
					// Stat values are written as their decimal strings, the same way as the GUID
					// IDs in the other arrays.
					Onyx.PersistentUtils.WriteJsonArrayValue(writer, this.m_persistentGlobalAchievementData.TrackedAchievementStats[i].ToString());
				}
			}
			Onyx.PersistentUtils.WriteJsonArrayEnd(writer);
			Onyx.PersistentUtils.WriteJsonComma(writer);
			Onyx.PersistentUtils.WriteJsonArrayBegin(writer, "CompletedGodChallenges");
			{
				for (int i = 0; i < this.m_persistentGlobalAchievementData.CompletedGodChallenges.Count; ++i)
				{
					if (i != 0)
					{
						Onyx.PersistentUtils.WriteJsonComma(writer);
					}
					Onyx.PersistentUtils.WriteJsonArrayValue(writer, this.m_persistentGlobalAchievementData.CompletedGodChallenges[i].ID.ToString());
				}
			}
			Onyx.PersistentUtils.WriteJsonArrayEnd(writer);
		}

		public virtual void Load(System.IO.BinaryReader reader, int version)
		{
			// Store off SaveLoadManager info.
			m_loadVersion = version;
			// The object is registered with the version it was saved under, before any data is
			// read, so registration still happens if the version is rejected just after.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded( this, version );
			
			// Deserialize.
			switch( m_loadVersion )
			{
				case 2:
					{
						LoadVersion2(reader);
						break;
					}
				case 1:
					{
						LoadVersion1(reader);
						break;
					}
				default:
					throw new System.Exception("Invalid version number " + version + " passed into GlobalAchievementData.");
			}
		}
		
		public virtual void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
			// JSON loading registers version 1 whatever the JSON holds, and the three lists keep
			// whatever they held before.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}

		private void LoadVersion2(System.IO.BinaryReader reader)
		{
			// Clearing first means a reused object does not keep earlier entries. It also makes
			// index i match the item just added.
			CompletedAchievements.Clear();
			int completedAchievementCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < completedAchievementCount; ++i)
			{
				Guid id = PersistentUtils.ReadGuid(reader);
				// The 'as' cast yields null for an ID that resolves to nothing or to another type.
				// Null entries are swapped for ChallengeGameData.Empty, so the list length always
				// equals the saved count.
				this.m_persistentGlobalAchievementData.CompletedAchievements.Add(ResourceManager.GetGameDataObject(id) as ChallengeGameData);

				if (this.m_persistentGlobalAchievementData.CompletedAchievements[i] == null)
				{
					this.m_persistentGlobalAchievementData.CompletedAchievements[i] = ChallengeGameData.Empty;
				}
			}
			TrackedAchievementStats.Clear();
			int trackedCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < trackedCount; ++i)
			{
				// Each stat is read as one int, in the order Save wrote them.
				this.m_persistentGlobalAchievementData.TrackedAchievementStats.Add(PersistentUtils.ReadInt(reader));
			}

			CompletedGodChallenges.Clear();
			int completedGodChallengeCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < completedGodChallengeCount; ++i)
			{
				Guid id = PersistentUtils.ReadGuid(reader);
				this.m_persistentGlobalAchievementData.CompletedGodChallenges.Add(ResourceManager.GetGameDataObject(id) as GodChallengeGameData);

				// Unresolved god challenge IDs become GodChallengeGameData.Empty, so the entries
				// are kept rather than dropped.
				if (this.m_persistentGlobalAchievementData.CompletedGodChallenges[i] == null)
				{
					this.m_persistentGlobalAchievementData.CompletedGodChallenges[i] = GodChallengeGameData.Empty;
				}
			}
		}

		private void LoadVersion1(System.IO.BinaryReader reader)
		{
			// Version 1 data holds no god challenges, so CompletedGodChallenges is left empty.
			CompletedAchievements.Clear();
			int completedAchievementCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < completedAchievementCount; ++i)
			{
				Guid id = PersistentUtils.ReadGuid(reader);
				this.m_persistentGlobalAchievementData.CompletedAchievements.Add(ResourceManager.GetGameDataObject(id) as ChallengeGameData);

				if (this.m_persistentGlobalAchievementData.CompletedAchievements[i] == null)
				{
					this.m_persistentGlobalAchievementData.CompletedAchievements[i] = ChallengeGameData.Empty;
				}
			}
			TrackedAchievementStats.Clear();
			int trackedCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < trackedCount; ++i)
			{
				this.m_persistentGlobalAchievementData.TrackedAchievementStats.Add(PersistentUtils.ReadInt(reader));
			}
			CompletedGodChallenges.Clear();
		}
	}
}
