using System.Collections.Generic;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A window that asks the player to pick one of a list of things; Callback is told the pick,
	/// or null when the window is cancelled, and is emptied after each answer.
	/// </summary>
	public class UISelectorWindow : UISingletonHudWindow<UISelectorWindow>
	{
		public TextMeshPro TitleLabel;

		public TextMeshPro TextLabel;

		private readonly List<IDisplayName> m_options = new List<IDisplayName>();
		private OnyxEvent<IDisplayName> m_callback = new OnyxEvent<IDisplayName>();

		public OnyxEvent<IDisplayName> Callback
		{
			get { return m_callback; }
		}

		public IList<IDisplayName> Options
		{
			get { return m_options; }
		}

		public void Set(IEnumerable<IDisplayName> options, string title, string text)
		{
			m_options.Clear();
			m_options.AddRange(options);
			if (TitleLabel)
			{
				TitleLabel.text = title;
			}
			if (TextLabel)
			{
				TextLabel.text = text;
			}
		}

		public void Select(IDisplayName option)
		{
			OnyxEvent<IDisplayName> callback = m_callback;
			m_callback = new OnyxEvent<IDisplayName>();
			HideWindow(true);
			callback.Trigger(option);
		}
	}
}
