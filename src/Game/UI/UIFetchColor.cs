using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Colours the widget or text on its object with one of the interface's preset colours.
	/// </summary>
	public class UIFetchColor : MonoBehaviour
	{
		public PresetColor Color;

		private void Start()
		{
			Apply();
		}

		public void SetColor(PresetColor color)
		{
			Color = color;
			Apply();
		}

		private void Apply()
		{
			UnityEngine.Color color = UIGlobalColor.SGet(Color);
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.color = color;
			}
			TMP_Text text = GetComponent<TMP_Text>();
			if (text != null)
			{
				text.color = color;
			}
		}
	}
}
