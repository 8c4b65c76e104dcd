// Stand-in for the engine's UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer: they hold their materials and settings; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material m_material;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial { get; set; }

		/// <summary>
		/// The renderer's own material: the first read makes a copy of the shared one, as the engine does.
		/// </summary>
		public Material material
		{
			get
			{
				if (m_material == null && sharedMaterial != null)
				{
					m_material = new Material(sharedMaterial);
					sharedMaterial = m_material;
				}
				return m_material;
			}
			set
			{
				m_material = value;
				sharedMaterial = value;
			}
		}

		public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public bool updateWhenOffscreen { get; set; }

		public bool skinnedMotionVectors { get; set; } = true;
	}

	public enum MotionVectorGenerationMode
	{
		Camera = 0,
		Object = 1,
		ForceNoMotion = 2
	}
}
