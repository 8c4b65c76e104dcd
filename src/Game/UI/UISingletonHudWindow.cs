using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A HUD window of which the scene holds one; it registers itself as the instance when it wakes.
	/// The window's panel is Window (the object itself when none is set): ShowWindow shows it and
	/// HideWindow hides it, and the window manager is told of both.
	/// </summary>
	public class UISingletonHudWindow<T> : OnyxBehavior where T : UISingletonHudWindow<T>
	{
		public static T Instance { get; private set; }

		[Tooltip("The panel shown and hidden with the window.")]
		public GameObject Window;

		[Tooltip("Whether the game is paused while the window shows.")]
		public bool PausesGame;

		private bool m_windowActive;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Instance = (T)this;
		}

		protected override void OnyxDestroy()
		{
			if (m_windowActive && UIWindowManager.Instance)
			{
				UIWindowManager.Instance.WindowHidden(this);
			}
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		public bool WindowActive()
		{
			return m_windowActive;
		}

		public void ShowWindow()
		{
			if (m_windowActive)
			{
				return;
			}
			m_windowActive = true;
			Show();
			if (Window)
			{
				Window.SetActive(true);
			}
			if (UIWindowManager.Instance)
			{
				UIWindowManager.Instance.WindowShown(this, PausesGame);
			}
		}

		/// <summary>
		/// Hides the window unless Hide refuses; forced asks the window not to refuse. Returns
		/// whether the window is hidden.
		/// </summary>
		public bool HideWindow(bool forced = false)
		{
			if (!m_windowActive)
			{
				return true;
			}
			if (!Hide(forced) && !forced)
			{
				return false;
			}
			m_windowActive = false;
			if (Window)
			{
				Window.SetActive(false);
			}
			if (UIWindowManager.Instance)
			{
				UIWindowManager.Instance.WindowHidden(this);
			}
			return true;
		}

		/// <summary>
		/// Called as the window is shown, before its panel shows.
		/// </summary>
		protected virtual void Show()
		{
		}

		/// <summary>
		/// Called before the window is hidden; false keeps it showing.
		/// </summary>
		protected virtual bool Hide(bool forced)
		{
			return true;
		}
	}
}
