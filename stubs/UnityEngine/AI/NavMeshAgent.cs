// Stand-in for the engine's UnityEngine.AI.NavMeshAgent: the engine's own path-following agent.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public bool isStopped { get; set; }
	}
}
