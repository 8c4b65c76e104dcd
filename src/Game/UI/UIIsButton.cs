using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Marks a widget as a button; a disabled one is drawn greyed out and its listeners ignore it.
	/// </summary>
	public class UIIsButton : MonoBehaviour
	{
		public UIWidget Widget;

		public Color DisabledColor = Color.gray;

		private Color m_enabledColor = Color.white;
		private bool m_colorStored;

		public void SetEnabled(bool isEnabled)
		{
			enabled = isEnabled;
			UIWidget widget = Widget != null ? Widget : GetComponent<UIWidget>();
			if (widget == null)
			{
				return;
			}
			if (!m_colorStored)
			{
				m_enabledColor = widget.color;
				m_colorStored = true;
			}
			widget.color = isEnabled ? m_enabledColor : DisabledColor;
		}
	}
}
