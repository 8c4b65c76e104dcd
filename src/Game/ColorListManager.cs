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
		/// The colours of the region for the subrace; null when the subrace has none. Regions
		/// shared by every subrace, such as clothing, are listed for the empty subrace.
		/// </summary>
		public static List<Color> GetColorList(CharacterColorType colorType, SubraceGameData subrace)
		{
			List<ColorListData> lists = NPCAppearanceOptionsGameData.Instance.NPCAppearanceOptionsComponent.ColorLists;
			for (int i = 0; i < lists.Count; i++)
			{
				if (lists[i].ColorType != colorType)
				{
					continue;
				}
				bool shared = DataObject.IsNullOrEmpty(lists[i].Subrace);
				if (DataObject.IsNullOrEmpty(subrace) ? shared : lists[i].Subrace == subrace)
				{
					return lists[i].Colors;
				}
			}
			return null;
		}
	}
}
