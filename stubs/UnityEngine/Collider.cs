// Stand-in for the engine's UnityEngine.Collider and Rigidbody: switches kept for the game to read back; no physics runs.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Rigidbody : Component
	{
		public bool detectCollisions { get; set; } = true;
	}
}
