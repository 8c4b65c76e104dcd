/*
 * Plays AI audio events through the owner's AnimationAudioPlayer: the player is looked up on
 * enter, the enter event plays on the first update and the matching exit event on exit, and
 * subclasses choose the event type.
 */
using UnityEngine;

namespace Game.AI
{
	public abstract class AudioAIState : AIState
	{
		AnimationAudioPlayer m_animationAudioPlayer;
		protected AudioAIState() { }

		public override void Reset()
		{
			base.Reset();
			m_animationAudioPlayer = null;
		}
		/// <summary>
		/// Returns None unless a subclass overrides it.
		/// </summary>
		protected virtual GameData.AnimationAIAudioEventType GetAudioEventType()
		{
			return GameData.AnimationAIAudioEventType.None;
		}
		public override void OnEnter()
		{
			base.OnEnter();
			m_animationAudioPlayer = Owner.GetComponent<AnimationAudioPlayer>();
		}
		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
			if (m_animationAudioPlayer != null)
			{
				m_animationAudioPlayer.PlayAIEventEnter(GetAudioEventType());
			}
		}
		public override void OnExit()
		{
			if (m_animationAudioPlayer != null)
			{
				m_animationAudioPlayer.PlayAIEventExit(GetAudioEventType());
			}
			base.OnExit();
		}

	}
}
