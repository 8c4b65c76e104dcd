using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Gives a GameObject an ID that survives saving, by which GetObjectByID finds it while it is
	/// awake.
	/// </summary>
	public class InstanceID : MonoBehaviour
	{
		private static readonly Dictionary<Guid, GameObject> s_objects = new Dictionary<Guid, GameObject>();

		[SerializeField]
		private string m_uniqueID = string.Empty;

		private Guid m_guid;

		public Guid GetUniqueID()
		{
			return m_guid;
		}

		/// <summary>
		/// The live object with this ID, or null.
		/// </summary>
		public static GameObject GetObjectByID(Guid id)
		{
			GameObject result;
			if (id != Guid.Empty && s_objects.TryGetValue(id, out result))
			{
				if (result != null)
				{
					return result;
				}
				s_objects.Remove(id);
			}
			return null;
		}

		/// <summary>
		/// Lets GetObjectByID find the object under one of the IDs scripts use for special
		/// objects, such as the owner of what is being scripted.
		/// </summary>
		public static void AddSpecialObjectID(GameObject obj, Guid id)
		{
			if (obj != null && id != Guid.Empty)
			{
				s_objects[id] = obj;
			}
		}

		private void Awake()
		{
			// A copy of a saved object keeps its ID only while no live object holds it.
			Guid parsed;
			if (!string.IsNullOrEmpty(m_uniqueID) && Guid.TryParse(m_uniqueID, out parsed) && GetObjectByID(parsed) == null)
			{
				m_guid = parsed;
			}
			else
			{
				m_guid = Guid.NewGuid();
				m_uniqueID = m_guid.ToString();
			}
			Register();
		}

		private void OnDestroy()
		{
			Unregister();
		}

		private void Register()
		{
			if (m_guid != Guid.Empty)
			{
				s_objects[m_guid] = gameObject;
			}
		}

		private void Unregister()
		{
			GameObject registered;
			if (m_guid != Guid.Empty && s_objects.TryGetValue(m_guid, out registered) && registered == gameObject)
			{
				s_objects.Remove(m_guid);
			}
		}
	}
}
