/*
 * On each enable, fills the attached text with string 606, then string 451 formatted with the
 * completed count and the total count of m_includeType challenges.
 */
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent(typeof(TMP_Text))]
	public class UICompletedGodChallengesLabel : OnyxBehavior
	{
		[SerializeField]
		private GameData.GodChallengeType m_includeType = GameData.GodChallengeType.God;

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			// Counts every challenge whose Type equals m_includeType; for example, three God
			// challenges give a total of 3.
			int count = 0;
			foreach(GameData.GodChallengeGameData gc in CustomGameDataLookup.GetAllGodChallenges())
			{
				if(gc.Type == m_includeType)
					++count;
			}

			TMP_Text text = GetComponent<TMP_Text>();
			text.text = GuiStringTable.GetText(606) + " " + GuiStringTable.Format(451, GlobalAchievementTracker.GetCompletedGodChallengeCount(m_includeType), count);
		}
	}
}
