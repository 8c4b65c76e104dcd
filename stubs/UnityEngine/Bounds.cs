// Stand-in for the engine's UnityEngine.Bounds value type: computes for real.
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
		}

		public void Encapsulate(Bounds bounds)
		{
			Vector3 half = bounds.size * 0.5f;
			Encapsulate(bounds.center - half);
			Encapsulate(bounds.center + half);
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 min = m_Center - m_Extents;
			Vector3 max = m_Center + m_Extents;
			min = new Vector3(Mathf.Min(min.x, point.x), Mathf.Min(min.y, point.y), Mathf.Min(min.z, point.z));
			max = new Vector3(Mathf.Max(max.x, point.x), Mathf.Max(max.y, point.y), Mathf.Max(max.z, point.z));
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public float SqrDistance(Vector3 point)
		{
			float dx = Outside(point.x - m_Center.x, m_Extents.x);
			float dy = Outside(point.y - m_Center.y, m_Extents.y);
			float dz = Outside(point.z - m_Center.z, m_Extents.z);
			return dx * dx + dy * dy + dz * dz;
		}

		private static float Outside(float offset, float extent)
		{
			if (offset < -extent)
			{
				return offset + extent;
			}
			if (offset > extent)
			{
				return offset - extent;
			}
			return 0f;
		}
	}
}
