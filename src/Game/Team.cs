using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A team at run time: its data and how it stands towards the other teams. A team is friendly
	/// to itself; towards a team it has no entry for it is neutral.
	/// </summary>
	public class Team
	{
		private readonly Dictionary<TeamGameData, Relationship> m_relationships = new Dictionary<TeamGameData, Relationship>();

		public Team(TeamGameData data)
		{
			Data = data;
		}

		public TeamGameData Data { get; private set; }

		public Relationship GetRelationship(TeamGameData other)
		{
			if (other == null || Data == null)
			{
				return Relationship.Neutral;
			}
			if (other == Data)
			{
				return Relationship.Friendly;
			}
			Relationship relationship;
			return m_relationships.TryGetValue(other, out relationship) ? relationship : Relationship.Neutral;
		}

		public void SetRelationship(TeamGameData other, Relationship relationship)
		{
			if (other != null)
			{
				m_relationships[other] = relationship;
			}
		}

		public string GetDebugInfo()
		{
			string result = "Team: " + (Data != null ? Data.ToString() : "none");
			foreach (KeyValuePair<TeamGameData, Relationship> pair in m_relationships)
			{
				result += "\n  " + pair.Value + " to " + pair.Key;
			}
			return result;
		}
	}
}
