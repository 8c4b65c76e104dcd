using System;
using System.IO;
using System.Text;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A reference to a scene object that survives saving: it is saved as the object's InstanceID
	/// and found again by it after loading.
	/// </summary>
	[Serializable]
	public class SavedGameObject
	{
		public const int SaveVersion = 1;

		[NonSerialized]
		private GameObject m_gameObject;
		private Guid m_id;

		public GameObject GameObject
		{
			get
			{
				if (m_gameObject == null && m_id != Guid.Empty)
				{
					m_gameObject = InstanceID.GetObjectByID(m_id);
				}
				return m_gameObject;
			}
			set
			{
				m_gameObject = value;
				m_id = Guid.Empty;
			}
		}

		public static explicit operator GameObject(SavedGameObject saved)
		{
			return saved != null ? saved.GameObject : null;
		}

		public static explicit operator SavedGameObject(GameObject gameObject)
		{
			SavedGameObject saved = new SavedGameObject();
			saved.GameObject = gameObject;
			return saved;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// Takes the object's ID to be saved; an object without an InstanceID is saved as none.
		/// </summary>
		public void PreSave()
		{
			InstanceID instance = m_gameObject != null ? m_gameObject.GetComponent<InstanceID>() : null;
			if (instance != null)
			{
				m_id = instance.GetUniqueID();
			}
		}

		public void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteGuid(writer, m_id);
		}

		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "GameObject", m_id);
		}

		public void Load(BinaryReader reader, int version)
		{
			switch (version)
			{
				case SaveVersion:
					m_id = PersistentUtils.ReadGuid(reader);
					m_gameObject = null;
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into SavedGameObject.");
			}
		}
	}
}
