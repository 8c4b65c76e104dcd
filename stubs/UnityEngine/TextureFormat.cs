// Stand-in for the engine's UnityEngine.TextureFormat enum (the values the game names).
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		BGRA32 = 14
	}
}
