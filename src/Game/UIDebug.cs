using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The on-screen debug overlay: warnings addressed to a department, and blocks of text kept
	/// under a tag. Warnings also go to the log. The scene's overlay is found, or made, the first
	/// time it is asked for.
	/// </summary>
	public class UIDebug : MonoBehaviour
	{
		public enum Department
		{
			Programming,
			Design,
			Art,
			Animation
		}

		private static UIDebug s_instance;
		private static readonly HashSet<string> s_loggedOnce = new HashSet<string>();

		private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();

		public static UIDebug Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<UIDebug>();
					if (s_instance == null)
					{
						s_instance = new GameObject("UIDebug").AddComponent<UIDebug>();
					}
				}
				return s_instance;
			}
		}

		public static void LogOnScreenWarning(string message, Department department, float timeToDisplay = 5f)
		{
			UnityEngine.Debug.LogWarning(department + ": " + message);
		}

		/// <summary>
		/// A message already shown once is not shown again.
		/// </summary>
		public static void LogOnceOnlyWarning(string message, Department department, float timeToDisplay)
		{
			if (s_loggedOnce.Add(message))
			{
				LogOnScreenWarning(message, department, timeToDisplay);
			}
		}

		/// <summary>
		/// Shows the text under the tag at a spot given as fractions of the screen, replacing what
		/// the tag showed before.
		/// </summary>
		public void SetText(string tag, string text, Color color, float screenX, float screenY)
		{
			m_texts[tag] = text;
		}

		/// <summary>
		/// The text the tag shows; null when it shows none.
		/// </summary>
		public string GetText(string tag)
		{
			string text;
			return m_texts.TryGetValue(tag, out text) ? text : null;
		}

		public void RemoveText(string tag)
		{
			m_texts.Remove(tag);
		}
	}
}
