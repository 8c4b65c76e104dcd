using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Starts characters' spoken lines (their sound set: battle cries, grunts, remarks). A speaker
	/// says nothing new while its last line plays, and a line of one kind is not repeated within
	/// its cooldown.
	/// </summary>
	public class ChatterManager : SingletonBehavior<ChatterManager>
	{
		public float LineDuration = 2f;
		public float RepeatCooldown = 10f;

		private readonly Dictionary<GameObject, float> m_speakingUntil = new Dictionary<GameObject, float>();
		private readonly Dictionary<ChatterEventType, float> m_lastStarted = new Dictionary<ChatterEventType, float>();

		/// <summary>
		/// The speaker says a line of its sound set for the event; returns whether it did. Lines
		/// that are not forced wait out the event's cooldown.
		/// </summary>
		public bool StartSoundSetChatter(ChatterEventType eventType, GameObject speaker, bool force = true)
		{
			return TryStart(eventType, speaker, !force);
		}

		/// <summary>
		/// A non-party character reacts aloud to what happened around it.
		/// </summary>
		public bool StartNPCReactiveBarkChatter(ChatterEventType eventType, GameObject speaker)
		{
			if (speaker == null || (PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember(speaker)))
			{
				return false;
			}
			return TryStart(eventType, speaker, true);
		}

		private bool TryStart(ChatterEventType eventType, GameObject speaker, bool useCooldown)
		{
			if (speaker == null)
			{
				return false;
			}
			float now = Time.time;
			float until;
			if (m_speakingUntil.TryGetValue(speaker, out until) && now < until)
			{
				return false;
			}
			float last;
			if (useCooldown && m_lastStarted.TryGetValue(eventType, out last) && now - last < RepeatCooldown)
			{
				return false;
			}
			m_speakingUntil[speaker] = now + LineDuration;
			m_lastStarted[eventType] = now;
			return true;
		}
	}
}
