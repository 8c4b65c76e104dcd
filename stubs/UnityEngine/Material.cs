// Stand-in for the engine's UnityEngine.Material: a shader and a name; nothing is rendered.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : string.Empty;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
		}

		public Shader shader { get; set; }
	}
}
