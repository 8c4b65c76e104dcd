/*
 * Each frame, sets the attached panel's alpha, or the widget's if there is no panel, to the
 * optional source panel's alpha (1 if unset), or to 0 when the Solid HUD option equals Invert.
 */
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Sets the alpha of the attached widget or panel such that is shows in Solid HUD mode and hides otherwise.")]
	public class UISolidHudAlphaControl : MonoBehaviour
	{
		public UIPanel CopyAlphaFrom;
		private UIPanel m_panel;
		private UIWidget m_widget;
		public bool Invert;

		private void Awake()
		{
			m_panel = GetComponent<UIPanel>();
			m_widget = GetComponent<UIWidget>();
		}

		private void Update()
		{
			float a = CopyAlphaFrom == null ? 1 : CopyAlphaFrom.alpha;
			float value = a * (GameState.Option.GetOption(GameOption.BoolOption.SOLID_HUD) == Invert ? 0 : 1);

			if (m_panel)
			{
				m_panel.alpha = value;
			}
			else if (m_widget != null)
			{
				m_widget.alpha = value;
			}
		}
	}
}
