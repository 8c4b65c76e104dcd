/*
 * Resolves a stored ID to a PropsGameData the first time Data is read, then keeps the result,
 * including a fallback. GetDataTypes reports the single accepted data type, parsed once from
 * PropsGameData.DataTypeID.
 */
using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Serializable reference to a props record by ID, resolved on first access and cached.
	/// </summary>
	[Serializable]
	public class PropsGameDataReference : GameDataReference
	{
		public PropsGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public PropsGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		public static implicit operator PropsGameData(PropsGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			// The as-cast turns an object of another type into null, so a wrong-typed ID is
			// treated like a missing one.
			m_data = ResourceManager.GetGameDataObject(ID) as PropsGameData;
			if (m_data == null)
			{
				m_data = PropsGameData.Empty;
				// While the game runs, a failed lookup also clears ID to Guid.Empty; in the editor
				// the stored ID is left as it was.
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		public EquippableGameData PrimaryProp { get { return Data.PrimaryProp; } }
		public EquippableGameData SecondaryProp { get { return Data.SecondaryProp; } }

		private static Guid[] s_dataTypeIDs = { new Guid(PropsGameData.DataTypeID) };
		private PropsGameData m_data;
	}
}
