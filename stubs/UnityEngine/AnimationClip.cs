// Stand-in for the engine's UnityEngine.AnimationClip: a clip of an animation state machine, known by its name and length in seconds.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}
}
