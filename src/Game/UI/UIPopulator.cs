using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Fills a list by cloning a template child once per item. Clones sit beside the template, in
	/// order; the first ones are active and the rest are hidden for reuse.
	/// </summary>
	public class UIPopulator : OnyxBehavior
	{
		[Tooltip("The child that is cloned once per item.")]
		public GameObject RootPopulatedObject;

		protected List<GameObject> m_clones = new List<GameObject>();

		/// <summary>
		/// The number of clones in use; clones past it are hidden.
		/// </summary>
		private int m_activeCount;

		public int ActiveChildCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < m_activeCount && i < m_clones.Count; i++)
				{
					if (m_clones[i] && m_clones[i].activeSelf)
					{
						count++;
					}
				}
				return count;
			}
		}

		public IEnumerable<GameObject> ActiveChildren
		{
			get
			{
				for (int i = 0; i < m_activeCount && i < m_clones.Count; i++)
				{
					if (m_clones[i] && m_clones[i].activeSelf)
					{
						yield return m_clones[i];
					}
				}
			}
		}

		/// <summary>
		/// Uses the first count clones, making any that are missing, and hides the rest.
		/// </summary>
		public void Populate(int count)
		{
			for (int i = 0; i < count; i++)
			{
				ActivateClone(i);
			}
			for (int i = count; i < m_clones.Count; i++)
			{
				if (m_clones[i])
				{
					m_clones[i].SetActive(false);
				}
			}
			m_activeCount = count;
		}

		/// <summary>
		/// Hides every clone, so that the next ActivateClone starts the list again.
		/// </summary>
		public void Populate()
		{
			Populate(0);
		}

		/// <summary>
		/// Shows the clone at index, making clones up to it when there are not enough.
		/// </summary>
		public virtual GameObject ActivateClone(int index)
		{
			while (m_clones.Count <= index)
			{
				m_clones.Add(CreateClone());
			}
			GameObject clone = m_clones[index];
			clone.SetActive(true);
			if (index >= m_activeCount)
			{
				m_activeCount = index + 1;
			}
			return clone;
		}

		/// <summary>
		/// Shows the next clone after those in use.
		/// </summary>
		public GameObject ActivateClone()
		{
			return ActivateClone(m_activeCount);
		}

		public T ActivateClone<T>()
		{
			return ActivateClone().GetComponent<T>();
		}

		public T ActivateClone<T>(int index)
		{
			return ActivateClone(index).GetComponent<T>();
		}

		/// <summary>
		/// Destroys every clone.
		/// </summary>
		public void ClearClones()
		{
			for (int i = 0; i < m_clones.Count; i++)
			{
				if (m_clones[i])
				{
					m_clones[i].SetActive(false);
					Destroy(m_clones[i]);
				}
			}
			m_clones.Clear();
			m_activeCount = 0;
		}

		/// <summary>
		/// Called once for each clone as it is made.
		/// </summary>
		protected virtual void InitClone(GameObject clone)
		{
		}

		private GameObject CreateClone()
		{
			if (RootPopulatedObject == null)
			{
				throw new System.InvalidOperationException("UIPopulator '" + name + "' has no RootPopulatedObject to clone.");
			}
			Transform parent = RootPopulatedObject.transform.parent != null ? RootPopulatedObject.transform.parent : transform;
			GameObject clone = Instantiate(RootPopulatedObject, parent);
			clone.name = RootPopulatedObject.name + m_clones.Count;
			clone.SetActive(true);
			InitClone(clone);
			return clone;
		}
	}
}
