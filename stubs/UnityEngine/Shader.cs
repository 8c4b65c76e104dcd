// Stand-in for the engine's UnityEngine.Shader: a named shader; Find hands back one of that name, nothing is compiled.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public static Shader Find(string name)
		{
			return string.IsNullOrEmpty(name) ? null : new Shader { name = name };
		}
	}
}
