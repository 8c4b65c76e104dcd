/*
 * Backs EquippableGameData reference fields: Data, the implicit conversion and GetGameDataObject
 * all go through the same cached lookup. The accepted data types list weapon records as well as
 * plain equippables. An unresolvable ID yields EquippableGameData.Empty; during play the ID itself
 * is cleared, while in the editor it is kept.
 */
using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Serializable reference to an equippable item record by ID, resolved on first access and cached.
	/// </summary>
	[Serializable]
	public class EquippableGameDataReference : GameDataReference
	{
		public EquippableGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public EquippableGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		public static implicit operator EquippableGameData(EquippableGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as EquippableGameData;
			if (m_data == null)
			{
				m_data = EquippableGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(EquippableGameData.DataTypeID), new Guid(WeaponGameData.DataTypeID) };
		private EquippableGameData m_data;
	}
}
