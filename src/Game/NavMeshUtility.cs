using UnityEngine;
using UnityEngine.AI;

namespace Game
{
	/// <summary>
	/// Navigation mesh queries as the game's movers make them.
	/// </summary>
	public static class NavMeshUtility
	{
		public const int WalkableAreasMask = NavMesh.AllAreas;

		/// <summary>
		/// How far from a point the mesh is searched for the point's place on it.
		/// </summary>
		public const float SampleDistance = 2.0f;

		public static bool SamplePosition(Vector3 position, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			return NavMesh.SamplePosition(position, out hit, maxDistance, areaMask);
		}

		/// <summary>
		/// The point of the mesh nearest position; false, with position unchanged, when the mesh is
		/// not within reach.
		/// </summary>
		public static bool GetPositionOnNavMesh(Vector3 position, Mover mover, out Vector3 positionOnNavMesh)
		{
			NavMeshHit hit;
			if (NavMesh.SamplePosition(position, out hit, SampleDistance, WalkableAreasMask))
			{
				positionOnNavMesh = hit.position;
				return true;
			}

			positionOnNavMesh = position;
			return false;
		}

		/// <summary>
		/// True when an edge of the mesh lies between from and to; hit is where the line stops.
		/// </summary>
		public static bool Raycast(Vector3 from, Vector3 to, out NavMeshHit hit, Mover mover)
		{
			return NavMesh.Raycast(from, to, out hit, WalkableAreasMask);
		}

		public static bool FindClosestEdge(Vector3 position, out NavMeshHit hit, Mover mover)
		{
			return NavMesh.FindClosestEdge(position, out hit, WalkableAreasMask);
		}

		public static Vector3 NearestUnoccupiedLocation(GameObject target, float maxDistance, Mover mover)
		{
			if (target == null)
			{
				return mover != null ? mover.transform.position : Vector3.zero;
			}
			return NearestUnoccupiedLocation(target.transform.position, maxDistance, mover);
		}

		/// <summary>
		/// The nearest point of the mesh within maxDistance of position where mover fits without
		/// overlapping another mover, searched in rings one mover-width apart. Falls back to
		/// position's own place on the mesh when nothing is free.
		/// </summary>
		public static Vector3 NearestUnoccupiedLocation(Vector3 position, float maxDistance, Mover mover)
		{
			Vector3 center;
			GetPositionOnNavMesh(position, mover, out center);
			if (mover == null || !mover.PositionOverlaps(center, mover, false))
			{
				return center;
			}

			float step = Mathf.Max(mover.Radius * 2.0f, 0.1f);
			for (float ring = step; ring <= maxDistance; ring += step)
			{
				int count = Mathf.Max(6, Mathf.CeilToInt(2.0f * Mathf.PI * ring / step));
				for (int i = 0; i < count; ++i)
				{
					float angle = 2.0f * Mathf.PI * i / count;
					Vector3 candidate = center + new Vector3(Mathf.Cos(angle), 0.0f, Mathf.Sin(angle)) * ring;
					Vector3 onMesh;
					NavMeshHit hit;
					if (GetPositionOnNavMesh(candidate, mover, out onMesh) &&
						!Raycast(center, onMesh, out hit, mover) &&
						!mover.PositionOverlaps(onMesh, mover, false))
					{
						return onMesh;
					}
				}
			}
			return center;
		}
	}
}
