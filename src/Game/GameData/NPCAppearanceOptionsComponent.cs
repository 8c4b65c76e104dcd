/*
 * Holds per-subrace appearance options and colour lists for an NPC, and looks up the options by
 * subrace.
 */
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class NPCAppearanceOptionsComponent : GameDataComponent
	{
		public static NPCAppearanceOptionsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NPCAppearanceOptionsComponent();
				}
				return s_empty;
			}
		}

		public List<SubraceAppearanceData> SubraceAppearances { get; private set; } = new List<SubraceAppearanceData>();
		public List<ColorListData> ColorLists { get; private set; } = new List<ColorListData>();

		/// <summary>
		/// The options of the subrace; a subrace without any offers nothing.
		/// </summary>
		public SubraceAppearanceData GetSubraceAppearanceData(SubraceGameData subrace)
		{
			for (int i = 0; i < SubraceAppearances.Count; i++)
			{
				// If a subrace is listed twice, the first matching entry wins.
				if (SubraceAppearances[i].Subrace == subrace)
				{
					return SubraceAppearances[i];
				}
			}
			// With no match, including on an empty list, the shared SubraceAppearanceData.None is
			// returned instead of null.
			return SubraceAppearanceData.None;
		}

		private static NPCAppearanceOptionsComponent s_empty = null;
	}
}
