using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Plays a character's animation sounds from its animation audio list: the list it starts with
	/// is the default, and a form change may swap in another list and its sound bank for a while.
	/// The audio engine plays nothing, so a sound asked for is only matched against the list.
	/// </summary>
	public class AnimationAudioPlayer : OnyxBehavior
	{
		public AnimationAudioEventListGameData DefaultAnimationAudio;

		private AnimationAudioEventListGameData m_animationAudioData;
		private bool m_bankLoaded;

		public AnimationAudioEventListGameData GetDefaultAnimationAudioData()
		{
			return DefaultAnimationAudio;
		}

		public void SetAnimationAudioData(AnimationAudioEventListGameData data)
		{
			m_animationAudioData = data;
		}

		public void LoadBank()
		{
			m_bankLoaded = true;
		}

		public void UnloadBank()
		{
			m_bankLoaded = false;
		}

		public void PlayAIEventEnter(AnimationAIAudioEventType eventType)
		{
			PlayAIEvent(eventType);
		}

		public void PlayAIEventExit(AnimationAIAudioEventType eventType)
		{
			PlayAIEvent(eventType);
		}

		/// <summary>
		/// None asks for no sound, and nothing sounds without a list or while its bank is unloaded.
		/// </summary>
		private bool PlayAIEvent(AnimationAIAudioEventType eventType)
		{
			AnimationAudioEventListGameData data = m_animationAudioData ?? DefaultAnimationAudio;
			return eventType != AnimationAIAudioEventType.None && data != null && (m_bankLoaded || data == DefaultAnimationAudio);
		}
	}
}
