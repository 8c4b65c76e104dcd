using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A townsperson going about the day, who cowers when fighting breaks out and runs from it when
	/// a way opens.
	/// </summary>
	public class Townie : MonoBehaviour
	{
		/// <summary>
		/// Seconds a townie cowers before it may run.
		/// </summary>
		public const float MinCowerTime = 2.0f;

		/// <summary>
		/// A party member closer than this blocks the way out, unless it is facing away.
		/// </summary>
		public const float MinCowerDistanceToBeAbleToFlee = 3.0f;

		/// <summary>
		/// Party members within this distance are what the townie cowers from.
		/// </summary>
		public const float CowerDistance = 10.0f;

		/// <summary>
		/// How far a townie runs from the threat.
		/// </summary>
		public const float FleeDistance = 15.0f;

		/// <summary>
		/// Set while the townie is reacting to danger rather than following its schedule.
		/// </summary>
		public bool IsReacting { get; set; }

		/// <summary>
		/// Runs away from threat, last seen at threatPosition.
		/// </summary>
		public void BeginCombatReaction(GameObject threat, Vector3 threatPosition)
		{
			AIController aiController = GetComponent<AIController>();
			if (aiController == null)
			{
				return;
			}

			Vector3 away = transform.position - threatPosition;
			away.y = 0.0f;
			if (away.sqrMagnitude <= float.Epsilon)
			{
				away = -transform.forward;
			}

			Vector3 destination = NavMeshUtility.NearestUnoccupiedLocation(transform.position + away.normalized * FleeDistance, FleeDistance, aiController.Mover);
			aiController.BehaviorStack.PushBehavior(AIBehaviorManager.AllocateFleeBehavior(threat, threatPosition, destination));
		}

		/// <summary>
		/// The nearest active party member within CowerDistance; null when there is none.
		/// </summary>
		public PartyMember FindNearestPartyMemberWithinCowerDistance()
		{
			if (PartyManager.Instance == null)
			{
				return null;
			}

			PartyMember nearest = null;
			float nearestDistanceSq = CowerDistance * CowerDistance;
			List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
			for (int i = 0; i < members.Count; ++i)
			{
				PartyMember member = members[i];
				if (member == null)
				{
					continue;
				}

				float distanceSq = Onyx.Math.Distance2DSquared(transform.position, member.transform.position);
				if (distanceSq <= nearestDistanceSq)
				{
					nearestDistanceSq = distanceSq;
					nearest = member;
				}
			}
			return nearest;
		}
	}
}
