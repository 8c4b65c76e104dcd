using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The team a character belongs to, which decides who it is hostile to. A temporary team (a
	/// charm, a domination) overrides the real one until it is popped again.
	/// </summary>
	public class Faction : OnyxBehavior
	{
		private static readonly List<Faction> s_activeFactions = new List<Faction>();

		[Tooltip("The team this character belongs to.")]
		[SerializeField]
		private TeamGameData m_realTeam;

		/// <summary>
		/// When set, the character's health bar and other UI are hidden.
		/// </summary>
		[HideInInspector]
		public bool HideUIInfo;

		private readonly List<TeamGameData> m_temporaryTeams = new List<TeamGameData>();

		private AIController m_aiController;
		private CharacterStats m_characterStats;
		private Health m_health;
		private Mover m_mover;
		private SelectionCircle m_selectionCircle;

		/// <summary>
		/// The enabled factions in the scene.
		/// </summary>
		public static IList<Faction> ActiveFactions
		{
			get { return s_activeFactions; }
		}

		public TeamGameData RealTeam
		{
			get { return m_realTeam; }
			set { m_realTeam = value; }
		}

		public TeamGameData CurrentTeam
		{
			get { return m_temporaryTeams.Count > 0 ? m_temporaryTeams[m_temporaryTeams.Count - 1] : m_realTeam; }
		}

		public AIController AIController
		{
			get
			{
				if (m_aiController == null)
				{
					m_aiController = GetComponent<AIController>();
				}
				return m_aiController;
			}
		}

		public CharacterStats CharacterStats
		{
			get
			{
				if (m_characterStats == null)
				{
					m_characterStats = GetComponent<CharacterStats>();
				}
				return m_characterStats;
			}
		}

		public Health Health
		{
			get
			{
				if (m_health == null)
				{
					m_health = GetComponent<Health>();
				}
				return m_health;
			}
		}

		public SelectionCircle SelectionCircle
		{
			get
			{
				if (m_selectionCircle == null)
				{
					m_selectionCircle = GetComponentInChildren<SelectionCircle>();
				}
				return m_selectionCircle;
			}
		}

		/// <summary>
		/// The radius of the character's mover, 0 without one.
		/// </summary>
		public float CachedRadius
		{
			get
			{
				if (m_mover == null)
				{
					m_mover = GetComponent<Mover>();
				}
				return m_mover != null ? m_mover.Radius : 0f;
			}
		}

		public bool IsInPlayerFaction
		{
			get
			{
				TeamManager teams = TeamManager.Instance;
				return teams != null && teams.PlayerTeamData != null && CurrentTeam == teams.PlayerTeamData;
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if (!s_activeFactions.Contains(this))
			{
				s_activeFactions.Add(this);
			}
		}

		protected override void OnyxDisable()
		{
			s_activeFactions.Remove(this);
			base.OnyxDisable();
		}

		protected override void OnyxDestroy()
		{
			s_activeFactions.Remove(this);
			base.OnyxDestroy();
		}

		/// <summary>
		/// Joins another team until PopTemporaryTeam; the changes stack.
		/// </summary>
		public void TemporarilyChangeTeam(TeamGameData team)
		{
			m_temporaryTeams.Add(team);
		}

		public void PopTemporaryTeam()
		{
			if (m_temporaryTeams.Count > 0)
			{
				m_temporaryTeams.RemoveAt(m_temporaryTeams.Count - 1);
			}
		}

		/// <summary>
		/// How this character's current team stands towards the other's current team.
		/// </summary>
		public Relationship GetRelationship(Faction other)
		{
			if (other == null)
			{
				return Relationship.Neutral;
			}
			return GetRelationship(CurrentTeam, other.CurrentTeam);
		}

		/// <summary>
		/// As GetRelationship, with both sides on their real teams, ignoring temporary teams.
		/// </summary>
		public Relationship GetRelationshipIgnoringOverride(Faction other)
		{
			if (other == null)
			{
				return Relationship.Neutral;
			}
			return GetRelationship(RealTeam, other.RealTeam);
		}

		public Relationship GetRelationshipToPlayer()
		{
			TeamManager teams = TeamManager.Instance;
			if (teams == null || teams.PlayerTeamData == null)
			{
				return Relationship.Neutral;
			}
			return GetRelationship(CurrentTeam, teams.PlayerTeamData);
		}

		public bool IsHostile(Faction other)
		{
			return GetRelationship(other) == Relationship.Hostile;
		}

		private static Relationship GetRelationship(TeamGameData from, TeamGameData to)
		{
			if (from == null || to == null)
			{
				return Relationship.Neutral;
			}
			if (from == to)
			{
				return Relationship.Friendly;
			}
			TeamManager teams = TeamManager.Instance;
			return teams != null ? teams.GetRelationship(from, to) : Relationship.Neutral;
		}

		/// <summary>
		/// Whether the character stands where the fog of war lets the player see it.
		/// </summary>
		public bool IsFowVisible()
		{
			return FogOfWar.IsFullyVisible(transform.position);
		}
	}
}
