using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The state of the running game: its options, the player character, whether the party is in
	/// combat and whether a level is loading, with the events raised when these change.
	/// </summary>
	public class GameState : SingletonBehavior<GameState>
	{
		public enum ResetStyle
		{
			NewGame,
			LoadedGame,
		}

		public static OnyxEvent<string> OnLevelLoaded = new OnyxEvent<string>();
		public static OnyxEvent OnCombatStart = new OnyxEvent();
		public static OnyxEvent OnCombatEnd = new OnyxEvent();
		public static OnyxEvent<LevelScalingOption> OnLevelScalingChanged = new OnyxEvent<LevelScalingOption>();
		public static OnyxEvent<GameDifficulty> OnDifficultyChanged = new OnyxEvent<GameDifficulty>();
		public static OnyxEvent<ResetStyle> OnReset = new OnyxEvent<ResetStyle>();

		private static GameMode s_option = new GameMode();
		private static bool s_inCombat;

		/// <summary>
		/// The options of the current game.
		/// </summary>
		public static GameMode Option
		{
			get { return s_option; }
			set { s_option = value ?? new GameMode(); }
		}

		/// <summary>
		/// The player's own character, set when its Player component wakes.
		/// </summary>
		public static Player PlayerCharacter { get; set; }

		public static bool IsLoading { get; set; }

		public static bool Paused
		{
			get { return TimeController.Instance != null && TimeController.Instance.IsPlayerPaused; }
		}

		public static bool PartyDead { get; set; }

		public static bool BackerBetaMode { get; set; }

		/// <summary>
		/// Whether the party is fighting. Changing it raises OnCombatStart or OnCombatEnd.
		/// </summary>
		public static bool InCombat
		{
			get { return s_inCombat; }
			set
			{
				if (s_inCombat == value)
				{
					return;
				}
				s_inCombat = value;
				if (value)
				{
					OnCombatStart.Trigger();
				}
				else
				{
					if (Instance != null)
					{
						Instance.m_isInTrapTriggeredCombat = false;
					}
					OnCombatEnd.Trigger();
				}
			}
		}

		/// <summary>
		/// The share of hostile characters still standing, 0 to 1; 0 when there are none.
		/// </summary>
		public static float HostileRemainingPercentage
		{
			get
			{
				int total = 0;
				int standing = 0;
				foreach (Faction faction in Faction.ActiveFactions)
				{
					if (faction.GetRelationshipToPlayer() != Relationship.Hostile)
					{
						continue;
					}
					Health health = faction.Health;
					if (health == null)
					{
						continue;
					}
					total++;
					if (!health.IsDeadOrUnconscious)
					{
						standing++;
					}
				}
				return total > 0 ? (float)standing / total : 0f;
			}
		}

		/// <summary>
		/// The active party's current health over its maximum health, 0 to 1.
		/// </summary>
		public static float FriendlyHealthRemainingPercentage
		{
			get
			{
				if (PartyManager.Instance == null)
				{
					return 0f;
				}
				float current = 0f;
				float max = 0f;
				foreach (PartyMember member in PartyManager.Instance.GetActivePartyMembers())
				{
					Health health = member != null ? member.GetComponent<Health>() : null;
					if (health == null)
					{
						continue;
					}
					current += Mathf.Max(0f, health.CurrentHealth);
					max += health.MaxHealth;
				}
				return max > 0f ? current / max : 0f;
			}
		}

		public GameDifficulty Difficulty
		{
			get { return Option.Difficulty; }
			set
			{
				if (Option.Difficulty == value)
				{
					return;
				}
				Option.Difficulty = value;
				OnDifficultyChanged.Trigger(value);
			}
		}

		public bool IsDifficultyStoryTime
		{
			get { return Difficulty == GameDifficulty.StoryTime; }
		}

		/// <summary>
		/// Debug switch: abilities ignore their per-rest and per-encounter limits.
		/// </summary>
		public bool IgnoreResourceLimits;

		/// <summary>
		/// The highest level the player character can reach with its experience, cached on level-up checks.
		/// </summary>
		public int CachedPlayerLevel;

		/// <summary>
		/// Whether the current map is a map of the sea, sailed by ship.
		/// </summary>
		public bool CurrentMapIsSeaMap;

		/// <summary>
		/// Whether the ship's crew is on the current map.
		/// </summary>
		public bool CurrentMapHasShipCrew;

		private bool m_isInTrapTriggeredCombat;

		/// <summary>
		/// A trap hit a party member: the party is in combat until the combat ends.
		/// </summary>
		public void ForceIsInTrapTriggeredCombat()
		{
			m_isInTrapTriggeredCombat = true;
			InCombat = true;
		}

		/// <summary>
		/// Pauses the game when the player's auto-pause options ask for the event. Events about
		/// characters (the target and the source) pause only when one of them is an active party member.
		/// </summary>
		public static void AutoPause(AutoPauseOptions.PauseEvent pauseEvent, GameObject target, GameObject source = null, GenericAbility ability = null)
		{
			if (IsLoading || TimeController.Instance == null || !Option.AutoPause.IsEventSet(pauseEvent))
			{
				return;
			}
			PartyManager party = PartyManager.Instance;
			if (party == null || !(party.IsActivePartyMember(target) || party.IsActivePartyMember(source)))
			{
				return;
			}
			TimeController.Instance.IsPlayerPaused = true;
		}

		public static bool IsCutsceneOrConversationRunning()
		{
			if (Cutscene.CutsceneActive)
			{
				return true;
			}
			return ConversationManager.Instance != null && ConversationManager.Instance.IsConversationOrSIRunning();
		}

		/// <summary>
		/// The character whose turn it is in turn-based combat; combat here runs in real time, so
		/// there is none.
		/// </summary>
		public static GameObject GetActiveCombatant()
		{
			return null;
		}

		/// <summary>
		/// Starts combat once a hostile character that is alive is engaged in a fight, and ends it
		/// once none is left.
		/// </summary>
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (IsLoading || m_isInTrapTriggeredCombat)
			{
				return;
			}
			foreach (Faction faction in Faction.ActiveFactions)
			{
				if (faction.GetRelationshipToPlayer() != Relationship.Hostile)
				{
					continue;
				}
				Health health = faction.Health;
				if (health != null && !health.IsDeadOrUnconscious && faction.AIController != null && faction.AIController.IsInCombat)
				{
					InCombat = true;
					return;
				}
			}
			InCombat = false;
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				s_inCombat = false;
				PlayerCharacter = null;
			}
			base.OnyxDestroy();
		}
	}
}
