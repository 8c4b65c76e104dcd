// Stand-in for the engine's UnityEngine.AnimationEvent: the parameters an animation event hands to its receiver.
namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float floatParameter { get; set; }

		public int intParameter { get; set; }

		public string stringParameter { get; set; }

		public AnimatorClipInfo animatorClipInfo { get; set; }
	}
}
