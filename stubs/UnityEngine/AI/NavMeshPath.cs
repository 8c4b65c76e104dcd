// Stand-in for the engine's UnityEngine.AI.NavMeshPath: the corners of a path NavMesh.CalculatePath found.
namespace UnityEngine.AI
{
	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];

		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}
}
