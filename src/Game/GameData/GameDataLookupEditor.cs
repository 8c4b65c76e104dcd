using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Looks authored data objects up by ID for debugging and editing tools.
	/// </summary>
	public static class GameDataLookupEditor
	{
		/// <summary>
		/// Finds the loaded records by ID.
		/// </summary>
		public class DataLookup
		{
			/// <summary>
			/// The record with this ID; null when none is loaded. The bundle only names where the
			/// record is authored: every loaded record is found whatever its bundle.
			/// </summary>
			public DataObject GetDataObject(Guid id, string bundleName, bool logMissing)
			{
				GameDataObject gameData = ResourceManager.GetGameDataObject(id);
				if (gameData == null && logMissing)
				{
					UnityEngine.Debug.LogWarning("No game data with ID " + id + " in bundle '" + bundleName + "'.");
				}
				return gameData;
			}
		}

		public static DataLookup GameDataLookup
		{
			get { return s_gameDataLookup; }
		}

		public static GameDataEntry GetEntry(DataObjectType dataObjectType, Guid id)
		{
			return new GameDataEntry(dataObjectType, id, dataObjectType == DataObjectType.GameData ? ResourceManager.GetGameDataObject(id) : null);
		}

		private static readonly DataLookup s_gameDataLookup = new DataLookup();
	}
}
