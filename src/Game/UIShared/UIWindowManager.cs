using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps track of the interface windows that are open, and of which of them pause the game;
	/// brings up message boxes.
	/// </summary>
	public class UIWindowManager : SingletonBehavior<UIWindowManager>
	{
		private readonly List<MonoBehaviour> m_openWindows = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> m_pausingWindows = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> m_suspendedWindows = new List<MonoBehaviour>();

		public bool AnyWindowShowing()
		{
			m_openWindows.RemoveAll(window => window == null);
			return m_openWindows.Count > 0;
		}

		public bool AnyWindowPausingGame()
		{
			m_pausingWindows.RemoveAll(window => window == null);
			return m_pausingWindows.Count > 0;
		}

		public bool IsWindowSuspended(MonoBehaviour window)
		{
			return m_suspendedWindows.Contains(window);
		}

		public void WindowShown(MonoBehaviour window, bool pausesGame)
		{
			if (!m_openWindows.Contains(window))
			{
				m_openWindows.Add(window);
			}
			if (pausesGame && !m_pausingWindows.Contains(window))
			{
				m_pausingWindows.Add(window);
			}
		}

		/// <summary>
		/// A window that closes gives back the screen to the windows it suspended.
		/// </summary>
		public void WindowHidden(MonoBehaviour window)
		{
			m_openWindows.Remove(window);
			m_pausingWindows.Remove(window);
			m_suspendedWindows.Remove(window);
		}

		/// <summary>
		/// Marks the open windows as suspended while window shows over them.
		/// </summary>
		public void SuspendFor(MonoBehaviour window)
		{
			m_openWindows.RemoveAll(open => open == null);
			for (int i = 0; i < m_openWindows.Count; i++)
			{
				if (m_openWindows[i] != window && !m_suspendedWindows.Contains(m_openWindows[i]))
				{
					m_suspendedWindows.Add(m_openWindows[i]);
				}
			}
		}

		/// <summary>
		/// Opens a message box with the buttons of style; the caller listens to its events.
		/// </summary>
		public static UIMessageBox ShowMessageBox(UIMessageBox.ButtonStyle style, string title, string message)
		{
			GameObject box = new GameObject("MessageBox");
			if (Instance)
			{
				box.transform.SetParent(Instance.transform, false);
			}
			UIMessageBox messageBox = box.AddComponent<UIMessageBox>();
			messageBox.SetData(style, title, message);
			if (Instance)
			{
				Instance.WindowShown(messageBox, true);
			}
			return messageBox;
		}
	}
}
