// Stand-in for the engine's UnityEngine.RuntimeAnimatorController: an animation state machine asset, held and passed on only.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
