using System;

namespace Game
{
	/// <summary>
	/// Finds global scripts by ID among the loaded game data.
	/// </summary>
	public class GlobalScriptDataManager
	{
		/// <summary>
		/// The global script with this ID; null when none is loaded.
		/// </summary>
		public GlobalScriptData GetGlobalScriptData(Guid id)
		{
			return id == Guid.Empty ? null : ResourceManager.GetGameDataObject<GlobalScriptData>(id);
		}
	}
}
