using Onyx;

namespace Game
{
	/// <summary>
	/// Helpers for game data records and the objects built from them.
	/// </summary>
	public static class GameDataUtility
	{
		/// <summary>
		/// Wraps text in a link to the record, so the UI can show the record when the text is
		/// clicked; a null or Empty record leaves the text as it is.
		/// </summary>
		public static string AddGameDataLink(GameDataObject gameData, string text)
		{
			if (DataObject.IsNullOrEmpty(gameData))
			{
				return text;
			}
			return TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, gameData.ID.ToString(), text);
		}

		/// <summary>
		/// True when instance was built from gameData.
		/// </summary>
		public static bool IsInstanceOf(this IGameDataInstance instance, GameDataObject gameData)
		{
			return instance != null && gameData != null && instance.GetGameData() == gameData;
		}

		public static string GetDebugName(IGameDataInstance instance)
		{
			if (instance == null)
			{
				return "null";
			}
			GameDataObject gameData = instance.GetGameData();
			return gameData == null ? "null" : gameData.DebugName;
		}
	}
}
