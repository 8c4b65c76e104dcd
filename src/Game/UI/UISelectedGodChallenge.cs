/*
 * Shows the selected challenge's name and effects in m_label, and clears the text when nothing is
 * selected. Default-type challenges are italic and use m_defaultColor, while others are upright
 * and use the label's original color. The label refreshes on enable and on each selection change.
 */
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UISelectedGodChallenge : UISelectAnObject<GameData.GodChallengeGameData>
	{
		[SerializeField]
		private TMP_Text m_label;

		private Color m_initialColor;

		[SerializeField]
		private Color m_defaultColor = Color.white;

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			Refresh();
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Captured once so that non-Default challenges get back the color the label started
			// with.
			m_initialColor = m_label.color;
		}

		protected override void NotifySelectionChanged(GameData.GodChallengeGameData selection)
		{
			base.NotifySelectionChanged(selection);

			Refresh();
		}

		private void Refresh()
		{
			m_label.text = SelectedObject != null ? SelectedObject.GetDisplayName() + "\n" + SelectedObject.GetEffectsList() : string.Empty;

			if(SelectedObject != null && SelectedObject.Type == GameData.GodChallengeType.Default)
			{
				m_label.fontStyle |= FontStyles.Italic;
				m_label.color = m_defaultColor;
			}
			else
			{
				// Clears only the italic bit, leaving any other font styles set.
				m_label.fontStyle &= ~FontStyles.Italic;
				m_label.color = m_initialColor;
			}
		}
	}
}
