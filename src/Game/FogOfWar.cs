using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Hides what the party cannot see: a point is fully visible when it lies within sight of an
	/// active party member. Without fog of war in the level everything is visible.
	/// </summary>
	public class FogOfWar : SingletonBehavior<FogOfWar>
	{
		public float SightRadius = 20f;

		public static bool IsFullyVisible(Vector3 point)
		{
			return Instance == null || Instance.PointFullyVisible(point);
		}

		public bool PointFullyVisible(Vector3 point)
		{
			if (PartyManager.Instance == null)
			{
				return true;
			}
			IList<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
			float sqrRadius = SightRadius * SightRadius;
			for (int i = 0; i < members.Count; ++i)
			{
				if (members[i] && (members[i].transform.position - point).sqrMagnitude <= sqrRadius)
				{
					return true;
				}
			}
			return false;
		}
	}
}
