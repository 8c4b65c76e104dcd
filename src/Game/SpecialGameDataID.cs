using System.Collections.Generic;
using Onyx;

namespace Game
{
	/// <summary>
	/// Game data that scripts refer to by a role rather than by ID, such as the ability the player
	/// picked for an interaction.
	/// </summary>
	public static class SpecialGameDataID
	{
		public enum SpecialGameDataType
		{
			InteractionSelected
		}

		private static readonly Dictionary<SpecialGameDataType, List<GameDataObject>> s_data = new Dictionary<SpecialGameDataType, List<GameDataObject>>();

		public static void Add(GameDataObject gameData, SpecialGameDataType type)
		{
			if (gameData == null)
			{
				return;
			}
			List<GameDataObject> list;
			if (!s_data.TryGetValue(type, out list))
			{
				list = new List<GameDataObject>();
				s_data.Add(type, list);
			}
			if (!list.Contains(gameData))
			{
				list.Add(gameData);
			}
		}
	}
}
