// Stand-in for the engine's UnityEngine.AI.OffMeshLink: a link between two transforms on the navigation mesh.
namespace UnityEngine.AI
{
	public sealed class OffMeshLink : Behaviour
	{
		public Transform startTransform { get; set; }

		public Transform endTransform { get; set; }

		public bool biDirectional { get; set; } = true;
	}
}
