using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows a text tooltip while its widget is hovered; the kit delivers the hover as OnTooltip.
	/// </summary>
	public class UIActionBarTooltipTrigger : MonoBehaviour
	{
		[SerializeField]
		private string m_text = string.Empty;

		public string Text
		{
			get { return m_text; }
		}

		public void SetText(string text)
		{
			m_text = text ?? string.Empty;
		}

		public void SetText(StringTableType table, int stringID)
		{
			SetText(StringTableManager.GetText(table, stringID, Gender.Neuter));
		}

		private void OnTooltip(bool over)
		{
			if (!enabled)
			{
				return;
			}
			if (over && !string.IsNullOrEmpty(m_text))
			{
				UIActionBarTooltip.GlobalShow(GetComponent<UIWidget>(), m_text);
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}
	}
}
