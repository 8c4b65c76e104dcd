using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The panel that breaks a skill down: its name, the bonuses it is built from with assists,
	/// and the rank a pick in character creation adds.
	/// </summary>
	public class UISkillAssistContent : MonoBehaviour
	{
		public TextMeshPro TitleLabel;

		public TextMeshPro BreakdownLabel;

		public TextMeshPro TotalLabel;

		public void Set(AssistBreakdown breakdown, Color color, int stackCount)
		{
			if (TitleLabel)
			{
				TitleLabel.text = breakdown.Skill != null ? breakdown.Skill.GetDisplayName() : string.Empty;
				TitleLabel.color = color;
			}
			if (BreakdownLabel)
			{
				BreakdownLabel.text = breakdown.GetString("\n", true);
				BreakdownLabel.color = color;
			}
			if (TotalLabel)
			{
				TotalLabel.text = IntUtils.ToStringLocal(Mathf.RoundToInt(breakdown.Total) + stackCount);
				TotalLabel.color = color;
			}
		}
	}
}
