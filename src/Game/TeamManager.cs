using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Holds the teams and their relationships, and tells listeners when a member of a team dies.
	/// </summary>
	public class TeamManager : SingletonBehavior<TeamManager>
	{
		/// <summary>
		/// The team of the player's party.
		/// </summary>
		public TeamGameData PlayerTeamData;

		public OnyxEvent<GameObject, TeamGameData> OnTeamDeath = new OnyxEvent<GameObject, TeamGameData>();

		private readonly Dictionary<TeamGameData, Team> m_teams = new Dictionary<TeamGameData, Team>();

		public Team PlayerTeam
		{
			get { return GetTeam(PlayerTeamData); }
		}

		/// <summary>
		/// The run-time team of this data, made on first use; null for no data.
		/// </summary>
		public Team GetTeam(TeamGameData data)
		{
			if (data == null)
			{
				return null;
			}
			Team team;
			if (!m_teams.TryGetValue(data, out team))
			{
				team = new Team(data);
				m_teams.Add(data, team);
			}
			return team;
		}

		public Relationship GetRelationship(TeamGameData from, TeamGameData to)
		{
			Team team = GetTeam(from);
			return team != null ? team.GetRelationship(to) : Relationship.Neutral;
		}

		/// <summary>
		/// Sets how two teams stand towards each other, both ways.
		/// </summary>
		public void SetRelationship(TeamGameData a, TeamGameData b, Relationship relationship)
		{
			if (a == null || b == null)
			{
				return;
			}
			GetTeam(a).SetRelationship(b, relationship);
			GetTeam(b).SetRelationship(a, relationship);
		}

		/// <summary>
		/// Raises OnTeamDeath for the dead character's current team.
		/// </summary>
		public void BroadcastTeamDeathEvent(GameObject dead)
		{
			Faction faction = dead != null ? dead.GetComponent<Faction>() : null;
			if (faction == null)
			{
				return;
			}
			OnTeamDeath.Trigger(dead, faction.CurrentTeam);
		}

		public string GetTeamDebugInfo(TeamGameData data)
		{
			Team team = GetTeam(data);
			return team != null ? team.GetDebugInfo() : "Team: none";
		}
	}
}
