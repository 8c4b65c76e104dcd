using Game.GameData;

namespace Game
{
	public static class ItemTextUtils
	{
		/// <summary>
		/// The item's description from the items table, with its glossary terms linked.
		/// </summary>
		public static string GetDescription(ItemGameData item)
		{
			if (item == null)
			{
				return string.Empty;
			}
			return Glossary.AddUrlTags(StringTableManager.GetText(StringTableType.Items, item.DescriptionText));
		}
	}
}
