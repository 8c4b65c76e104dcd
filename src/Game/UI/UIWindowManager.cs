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
		private readonly Dictionary<MonoBehaviour, List<MonoBehaviour>> m_suspendedBy = new Dictionary<MonoBehaviour, List<MonoBehaviour>>();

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
			List<MonoBehaviour> suspended;
			if (window != null && m_suspendedBy.TryGetValue(window, out suspended))
			{
				m_suspendedBy.Remove(window);
				for (int i = 0; i < suspended.Count; i++)
				{
					if (suspended[i] != null)
					{
						suspended[i].gameObject.SetActive(true);
					}
				}
			}
		}

		/// <summary>
		/// Hides the open windows while window shows over them; they come back when it closes.
		/// </summary>
		public void SuspendFor(MonoBehaviour window)
		{
			m_openWindows.RemoveAll(open => open == null);
			var suspended = new List<MonoBehaviour>();
			for (int i = 0; i < m_openWindows.Count; i++)
			{
				if (m_openWindows[i] != window && m_openWindows[i].gameObject.activeSelf)
				{
					m_openWindows[i].gameObject.SetActive(false);
					suspended.Add(m_openWindows[i]);
				}
			}
			m_suspendedBy[window] = suspended;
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
