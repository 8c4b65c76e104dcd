using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The colours offered for each colour region of a character, per subrace, from the appearance
	/// options.
	/// </summary>
	public static class ColorListManager
	{
		/// <summary>
		/// The colours of the region for the subrace, else the list shared by every subrace (such
		/// as clothing, listed for the empty subrace); null when there is neither.
		/// </summary>
		public static List<Color> GetColorList(CharacterColorType colorType, SubraceGameData subrace)
		{
			List<ColorListData> lists = NPCAppearanceOptionsGameData.Instance.NPCAppearanceOptionsComponent.ColorLists;
			List<Color> sharedColors = null;
			for (int i = 0; i < lists.Count; i++)
			{
				if (lists[i].ColorType != colorType)
				{
					continue;
				}
				if (DataObject.IsNullOrEmpty(lists[i].Subrace))
				{
					sharedColors = sharedColors ?? lists[i].Colors;
				}
				else if (!DataObject.IsNullOrEmpty(subrace) && lists[i].Subrace == subrace)
				{
					return lists[i].Colors;
				}
			}
			return sharedColors;
		}
	}
}
