// Stand-in for the engine's UnityEngine.AnimatorClipInfo: a clip playing in an Animator layer, with its blend weight.
namespace UnityEngine
{
	public struct AnimatorClipInfo
	{
		public float weight { get; set; }
	}
}
