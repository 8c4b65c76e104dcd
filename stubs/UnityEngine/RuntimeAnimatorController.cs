// Stand-in for the engine's UnityEngine.RuntimeAnimatorController: an animation state machine asset, held and passed on, with the clips its states play.
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}
}
