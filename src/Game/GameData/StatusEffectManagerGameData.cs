/*
 * Gives access to the single global status effect settings object and looks up event strings in
 * it. Instance caches the first loaded object and fetches it again whenever
 * ResourceManager.LoadVersion changes, so reloads are picked up without a manual reset. The table
 * properties forward to a StatusEffectManagerComponent that AssignComponentLinks sets, and a
 * missing component is replaced by the shared Empty one. Both string getters use FindEventStrings
 * and turn a missing entry or a negative string ID into an empty string.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The status effect settings: the table of effect types and how events and keywords are voiced
	/// and described.
	/// </summary>
	public class StatusEffectManagerGameData : GameDataObject
	{
		public const string DataTypeID = "534a5700-82d9-4201-8b28-f743706ac0cb";
		public const string BundleName = "global";

		public StatusEffectManagerGameData() {}

		public static StatusEffectManagerGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectManagerGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// The first loaded StatusEffectManagerGameData; Empty when none is loaded.
		/// </summary>
		public static StatusEffectManagerGameData Instance
		{
			get
			{
				// When nothing is loaded, s_instance stays null, so every read repeats the lookup
				// and returns Empty until an object appears.
				if (s_instance == null || s_instanceLoadVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<StatusEffectManagerGameData>();
					s_instanceLoadVersion = ResourceManager.LoadVersion;
				}
				return s_instance ?? Empty;
			}
		}

		public StatusEffectManagerComponent StatusEffectManagerComponent { get; private set; }

		public StatusEffectTypeData[] StatusEffectTypeData { get { return StatusEffectManagerComponent.StatusEffectTypeData; } }
		public KeywordChatter[] KeywordToChatter { get { return StatusEffectManagerComponent.KeywordToChatter; } }
		public StatusEffectEventStrings[] EventStrings { get { return StatusEffectManagerComponent.EventStrings; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			StatusEffectManagerComponent = GetComponent(typeof(StatusEffectManagerComponent)) as StatusEffectManagerComponent;
			if (StatusEffectManagerComponent == null) StatusEffectManagerComponent = Game.GameData.StatusEffectManagerComponent.Empty;
		}

		public string GetStatusEffectEventFormatString(StatusEffectEventType eventType)
		{
			StatusEffectEventStrings strings = FindEventStrings(eventType);
			// strings is null when no entry has this event type, and a negative FormatString means
			// no text. Both cases give string.Empty.
			return strings == null || strings.FormatString < 0 ? string.Empty : GuiStringTable.GetText(strings.FormatString);
		}

		public string GetStatusEffectEventStandaloneString(StatusEffectEventType eventType)
		{
			StatusEffectEventStrings strings = FindEventStrings(eventType);
			return strings == null || strings.StandaloneString < 0 ? string.Empty : GuiStringTable.GetText(strings.StandaloneString);
		}

		private StatusEffectEventStrings FindEventStrings(StatusEffectEventType eventType)
		{
			StatusEffectEventStrings[] eventStrings = EventStrings;
			// A linear scan; when two entries share an event type, the first one in the array
			// wins.
			for (int i = 0; i < eventStrings.Length; i++)
			{
				if (eventStrings[i].EventType == eventType)
				{
					return eventStrings[i];
				}
			}
			return null;
		}

		private static StatusEffectManagerGameData s_empty = null;
		private static StatusEffectManagerGameData s_instance = null;
		/// <summary>
		/// Paired with s_instance. The first read fetches regardless of this value, because
		/// s_instance starts null.
		/// </summary>
		private static int s_instanceLoadVersion = -1;
	}
}
