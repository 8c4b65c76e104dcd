// Stand-in for the engine's UnityEngine.AudioClip: a sound asset; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}
}
