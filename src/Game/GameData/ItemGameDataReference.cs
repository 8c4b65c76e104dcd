/*
 * Looks the ID up through ResourceManager when Data is first read. A missing record, or one that
 * is not an ItemGameData, leaves the shared empty item cached, and during play the ID is also
 * cleared to Guid.Empty. The implicit conversion reads Data, so converting a null reference throws
 * a NullReferenceException.
 */
using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Serializable reference to an item record by ID, resolved on first access and cached.
	/// </summary>
	[Serializable]
	public class ItemGameDataReference : GameDataReference
	{
		public ItemGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public ItemGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		public static implicit operator ItemGameData(ItemGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as ItemGameData;
			// Caching the empty fallback keeps m_data non-null, so later reads of Data do not
			// repeat a failed lookup.
			if (m_data == null)
			{
				m_data = ItemGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(ItemGameData.DataTypeID), new Guid(EquippableGameData.DataTypeID), new Guid(WeaponGameData.DataTypeID) };
		private ItemGameData m_data;
	}
}
