// Stand-in for the engine's UnityEngine.Avatar: a skeleton description asset; only whether it is humanoid is kept.
namespace UnityEngine
{
	public class Avatar : Object
	{
		public bool isHuman { get; set; }
	}
}
