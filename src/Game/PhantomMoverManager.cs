using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Hands out phantom movers: objects with a stationary Mover that other movers path around,
	/// reserving a spot, such as the landing point of a jump or teleport, until it is freed.
	/// </summary>
	public class PhantomMoverManager
	{
		private readonly Stack<GameObject> m_pool = new Stack<GameObject>();

		public GameObject Allocate(Vector3 position, float radius)
		{
			GameObject phantom = null;
			while (m_pool.Count > 0 && phantom == null)
			{
				phantom = m_pool.Pop();
			}

			if (phantom == null)
			{
				phantom = new GameObject("PhantomMover");
				phantom.AddComponent<Mover>();
			}

			phantom.transform.position = position;
			phantom.GetComponent<Mover>().Radius = radius;
			phantom.SetActive(true);
			return phantom;
		}

		public void Free(GameObject phantom)
		{
			if (phantom == null)
			{
				return;
			}

			phantom.SetActive(false);
			if (!m_pool.Contains(phantom))
			{
				m_pool.Push(phantom);
			}
		}
	}
}
