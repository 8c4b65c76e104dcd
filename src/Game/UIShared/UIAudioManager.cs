using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Plays the interface's sounds. The audio engine plays nothing, so only the last sound asked
	/// for is kept. The scene's manager is found, or made, the first time it is asked for.
	/// </summary>
	public class UIAudioManager : MonoBehaviour
	{
		private static UIAudioManager s_instance;

		public static UIAudioManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<UIAudioManager>();
					if (s_instance == null)
					{
						s_instance = new GameObject("UIAudioManager").AddComponent<UIAudioManager>();
					}
				}
				return s_instance;
			}
		}

		private UIAudioEventType m_lastPlayed;

		public void Play(UIAudioEventType eventType)
		{
			m_lastPlayed = eventType;
		}
	}
}
