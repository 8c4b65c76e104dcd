/*
 * Resolves a stored ID to an InnRoomGameData through ResourceManager, and maps an unknown ID, or a
 * record of another type, to InnRoomGameData.Empty.
 */
using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Serializable reference to an inn room record by ID, resolved on first access and cached.
	/// </summary>
	[Serializable]
	public class InnRoomGameDataReference : GameDataReference
	{
		public InnRoomGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public InnRoomGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				// AssignReference always sets m_data, so later reads skip the lookup.
				AssignReference();
				return m_data;
			}
		}

		public static implicit operator InnRoomGameData(InnRoomGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as InnRoomGameData;
			if (m_data == null)
			{
				m_data = InnRoomGameData.Empty;
				// The ID is cleared only while playing, which leaves editor data intact; during
				// play, a failed lookup drops the ID.
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(InnRoomGameData.DataTypeID) };
		private InnRoomGameData m_data;
	}
}
