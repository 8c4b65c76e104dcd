// Stand-in for the engine's UnityEngine.AI.NavMesh: one unbounded flat walkable plane at height 0, with no
// obstacles or edges, so every point is on the mesh and every path is the straight line between its ends.
namespace UnityEngine.AI
{
	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3 onPlane = OnPlane(sourcePosition);
			float distance = Mathf.Abs(sourcePosition.y);
			hit = new NavMeshHit();
			if (distance > maxDistance)
			{
				hit.position = sourcePosition;
				hit.distance = float.PositiveInfinity;
				return false;
			}

			hit.position = onPlane;
			hit.normal = Vector3.up;
			hit.distance = distance;
			hit.mask = areaMask;
			hit.hit = true;
			return true;
		}

		/// <summary>
		/// Nothing lies between two points of the plane, so the ray always reaches its target.
		/// </summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = OnPlane(targetPosition);
			hit.normal = Vector3.zero;
			hit.distance = Vector3.Distance(OnPlane(sourcePosition), hit.position);
			hit.mask = areaMask;
			hit.hit = false;
			return false;
		}

		/// <summary>
		/// The plane has no edge, so none is found.
		/// </summary>
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit();
			hit.position = OnPlane(sourcePosition);
			hit.normal = Vector3.zero;
			hit.distance = float.PositiveInfinity;
			hit.mask = areaMask;
			hit.hit = false;
			return false;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			path.corners = new Vector3[] { OnPlane(sourcePosition), OnPlane(targetPosition) };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		private static Vector3 OnPlane(Vector3 position)
		{
			return new Vector3(position.x, 0.0f, position.z);
		}
	}
}
