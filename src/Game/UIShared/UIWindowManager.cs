using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Keeps track of the interface windows that are open, and of which of them pause the game.
	/// </summary>
	public class UIWindowManager : SingletonBehavior<UIWindowManager>
	{
		private readonly List<MonoBehaviour> m_openWindows = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> m_pausingWindows = new List<MonoBehaviour>();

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
	}
}
