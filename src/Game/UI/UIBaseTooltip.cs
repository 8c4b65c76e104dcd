using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The base of the tooltip windows: one shows at a time, with its text, next to the widget it
	/// describes. Without a tooltip window in the scene, the text is still kept.
	/// </summary>
	public class UIBaseTooltip : MonoBehaviour
	{
		private static UIBaseTooltip s_showing;

		public TextMeshPro Label;

		public static string ShownText { get; private set; }

		public static UIWidget ShownTarget { get; private set; }

		protected static void Show(UIBaseTooltip tooltip, UIWidget target, string text)
		{
			GlobalHide();
			ShownText = text ?? string.Empty;
			ShownTarget = target;
			s_showing = tooltip;
			if (tooltip != null)
			{
				if (tooltip.Label != null)
				{
					tooltip.Label.text = ShownText;
				}
				tooltip.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Hides the tooltip showing, if any.
		/// </summary>
		public static void GlobalHide()
		{
			if (s_showing != null)
			{
				s_showing.gameObject.SetActive(false);
			}
			s_showing = null;
			ShownText = null;
			ShownTarget = null;
		}
	}
}
