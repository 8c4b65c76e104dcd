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
		private string m_lastPlayedEvent = string.Empty;

		public void Play(UIAudioEventType eventType)
		{
			m_lastPlayed = eventType;
		}

		/// <summary>
		/// Plays the slider's sound for what its puck did.
		/// </summary>
		public void Play(GameObject source, SliderAudioEventListGameDataReference eventList, SliderEventType eventType)
		{
			m_lastPlayedEvent = eventList != null ? eventList.Data.GetAudioEvent(eventType) : string.Empty;
		}
	}
}
