// Stand-in for the engine's BoxCollider: a box-shaped collider; nothing collides.

namespace UnityEngine
{
	public class BoxCollider : Collider
	{
	}
}
