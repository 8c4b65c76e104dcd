using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A button drawn with several sprites that all change with its state: normal, hovered,
	/// pressed (toggled on) and disabled. The kit delivers clicks and hovers to it as OnClick and
	/// OnHover; a click on an enabled button flips a toggle button and raises onClick.
	/// </summary>
	public class UIMultiSpriteImageButton : OnyxBehavior
	{
		public UISprite[] Sprites = new UISprite[0];

		public string NormalSprite = string.Empty;
		public string HoverSprite = string.Empty;
		public string PressedSprite = string.Empty;
		public string DisabledSprite = string.Empty;

		[Tooltip("The label on the button.")]
		public TextMeshPro TextLabel;

		[Tooltip("A toggle button stays pressed after a click until clicked again.")]
		public bool IsToggle;

		public event UIEventListener.VoidDelegate onClick;

		private readonly OnyxEvent<UIMultiSpriteImageButton, bool> m_onToggleStateChanged = new OnyxEvent<UIMultiSpriteImageButton, bool>();
		private bool m_enabled = true;
		private bool m_appearEnabled = true;
		private bool m_toggleState;
		private bool m_hovered;

		public OnyxEvent<UIMultiSpriteImageButton, bool> OnToggleStateChanged
		{
			get { return m_onToggleStateChanged; }
		}

		public bool ToggleState
		{
			get { return m_toggleState; }
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			UpdateAllImages();
		}

		public void SetEnabled(bool enabled)
		{
			m_enabled = enabled;
			m_appearEnabled = enabled;
			UpdateAllImages();
		}

		/// <summary>
		/// Draws the button as enabled or not without changing whether it can be clicked.
		/// </summary>
		public void SetAppearEnabled(bool appearEnabled)
		{
			m_appearEnabled = appearEnabled;
			UpdateAllImages();
		}

		/// <summary>
		/// Sets the pressed state; a change raises OnToggleStateChanged.
		/// </summary>
		public void SetToggleState(bool toggleState)
		{
			if (m_toggleState != toggleState)
			{
				m_toggleState = toggleState;
				UpdateAllImages();
				m_onToggleStateChanged.Trigger(this, m_toggleState);
			}
		}

		public void SetToggleStateNoCallback(bool toggleState)
		{
			m_toggleState = toggleState;
			UpdateAllImages();
		}

		public void UpdateAllImages()
		{
			string sprite = GetStateSprite();
			for (int i = 0; i < Sprites.Length; i++)
			{
				if (Sprites[i] != null && !string.IsNullOrEmpty(sprite))
				{
					Sprites[i].spriteName = sprite;
				}
			}
		}

		private string GetStateSprite()
		{
			if (!m_appearEnabled)
			{
				return DisabledSprite;
			}
			if (m_toggleState)
			{
				return PressedSprite;
			}
			return m_hovered ? HoverSprite : NormalSprite;
		}

		private void OnClick()
		{
			if (!m_enabled || !enabled)
			{
				return;
			}
			if (IsToggle)
			{
				SetToggleState(!m_toggleState);
			}
			if (onClick != null)
			{
				onClick(gameObject);
			}
		}

		private void OnHover(bool over)
		{
			m_hovered = over;
			UpdateAllImages();
		}
	}
}
