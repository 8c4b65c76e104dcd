/*
 * Tracks the conversations being played and, for each speaker ID, the scene objects registered to
 * speak for it. The speaker lists sit in a static dictionary: a list is made on its ID's first add
 * and dropped when its last object leaves. The conversation list belongs to the singleton
 * instance, and IsConversationOrSIRunning joins it with the scripted-interaction flag.
 */
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps the conversations being played and, for each speaker, the characters in the scene
	/// that can speak its lines.
	/// </summary>
	public class ConversationManager : SingletonBehavior<ConversationManager>
	{
		private static readonly Dictionary<string, List<GameObject>> s_activeSpeakers = new Dictionary<string, List<GameObject>>();

		private readonly List<FlowChartPlayer> m_activeConversations = new List<FlowChartPlayer>();

		/// <summary>
		/// Set while a scripted interaction (a conversation told in pictures and text) is shown.
		/// </summary>
		public bool ScriptedInteractionRunning { get; set; }

		public static void AddObjectToActiveSpeakerGuidCache(string speakerId, GameObject speaker)
		{
			if (string.IsNullOrEmpty(speakerId) || speaker == null)
			{
				return;
			}
			List<GameObject> speakers;
			if (!s_activeSpeakers.TryGetValue(speakerId, out speakers))
			{
				speakers = new List<GameObject>();
				s_activeSpeakers.Add(speakerId, speakers);
			}
			// Nothing checks for duplicates, so an object added twice needs two removals before
			// its ID is dropped.
			speakers.Add(speaker);
		}

		public static void RemoveObjectFromActiveSpeakerGuidCache(string speakerId, GameObject speaker)
		{
			List<GameObject> speakers;
			if (string.IsNullOrEmpty(speakerId) || !s_activeSpeakers.TryGetValue(speakerId, out speakers))
			{
				return;
			}
			speakers.Remove(speaker);
			// Dropping the emptied list means an ID with no speakers is not found at all.
			if (speakers.Count == 0)
			{
				s_activeSpeakers.Remove(speakerId);
			}
		}

		public void StartConversation(FlowChartPlayer conversation)
		{
			// Skipping duplicates means a single EndConversation call always takes the
			// conversation out.
			if (conversation != null && !m_activeConversations.Contains(conversation))
			{
				m_activeConversations.Add(conversation);
			}
		}

		public void EndConversation(FlowChartPlayer conversation)
		{
			m_activeConversations.Remove(conversation);
		}

		public bool IsConversationActive(FlowChartPlayer conversation)
		{
			return conversation != null && m_activeConversations.Contains(conversation);
		}

		public bool IsConversationOrSIRunning()
		{
			return m_activeConversations.Count > 0 || ScriptedInteractionRunning;
		}
	}
}
