/*
 * Chooses one of four sprite names for a UISprite from three inputs: the component's enabled flag,
 * a toggle state and hover. The choice is made again whenever the toggle, the normal sprite or the
 * hover state changes.
 */
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A button drawn with one sprite that changes with its state: normal, hovered, pressed and
	/// disabled.
	/// </summary>
	public class UIImageButtonRevised : MonoBehaviour
	{
		public UISprite Target;

		public string NormalSprite = string.Empty;
		public string HoverSprite = string.Empty;
		public string PressedSprite = string.Empty;
		public string DisabledSprite = string.Empty;

		private bool m_toggleState;
		private bool m_hovered;

		private void Awake()
		{
			if (Target == null)
			{
				Target = GetComponent<UISprite>();
			}
		}

		public void ChangeNormalSprite(string sprite)
		{
			NormalSprite = sprite ?? string.Empty;
			UpdateImage();
		}

		public void SetToggleState(bool toggleState)
		{
			m_toggleState = toggleState;
			UpdateImage();
		}

		public void UpdateImage()
		{
			// Looked up again here, so the method still works when it is called while Target is
			// unset, e.g. before Awake has run.
			if (Target == null)
			{
				Target = GetComponent<UISprite>();
			}
			if (Target == null)
			{
				return;
			}
			// Disabled wins over toggled, toggled wins over hovered, and hovered wins over normal.
			// For example, an enabled button that is both toggled and hovered shows PressedSprite.
			string sprite = !enabled ? DisabledSprite : m_toggleState ? PressedSprite : m_hovered ? HoverSprite : NormalSprite;
			// An empty name for the chosen state keeps the current sprite instead of clearing it.
			if (!string.IsNullOrEmpty(sprite))
			{
				Target.spriteName = sprite;
			}
		}

		private void OnHover(bool over)
		{
			m_hovered = over;
			UpdateImage();
		}
	}
}
