// Stand-in for the engine's UnityEngine.AI.NavMeshPathStatus.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}
}
