using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The title line across the middle of the HUD, shown for a while and then faded out.
	/// </summary>
	public class UIHudTitleText : SingletonBehavior<UIHudTitleText>
	{
		private string m_title = string.Empty;
		private string m_subtitle = string.Empty;
		private float m_timeRemaining;

		/// <summary>
		/// The text showing; empty when none is.
		/// </summary>
		public string Title
		{
			get { return m_title; }
		}

		/// <summary>
		/// Shows the text for the duration plus the fade; a new text replaces the one showing.
		/// </summary>
		public void ShowText(string title, string subtitle, float duration, float fadeTime, Color color)
		{
			m_title = title ?? string.Empty;
			m_subtitle = subtitle ?? string.Empty;
			m_timeRemaining = duration + fadeTime;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if (m_timeRemaining > 0f)
			{
				m_timeRemaining -= Time.unscaledDeltaTime;
				if (m_timeRemaining <= 0f)
				{
					m_title = string.Empty;
					m_subtitle = string.Empty;
				}
			}
		}
	}
}
