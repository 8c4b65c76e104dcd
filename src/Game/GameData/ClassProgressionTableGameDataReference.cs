/*
 * Holds a serializable ID that resolves to a ClassProgressionTableGameData through ResourceManager
 * on first use and caches the result. Data, the implicit conversion and the component accessor all
 * resolve lazily in the same way.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class ClassProgressionTableGameDataReference : GameDataReference
	{
		public ClassProgressionTableGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public ClassProgressionTableGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}
				AssignReference();
				return m_data;
			}
		}

		public static implicit operator ClassProgressionTableGameData(ClassProgressionTableGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as ClassProgressionTableGameData;
			if (m_data == null)
			{
				m_data = ClassProgressionTableGameData.Empty;
				if (Application.isPlaying)
				{
					// At runtime an ID that matches no progression table is cleared, so the
					// reference afterwards reads as unset; in the editor the ID is kept.
					ID = Guid.Empty;
				}
			}
		}

		public ClassProgressionTableComponent ClassProgressionTableComponent
		{
			get
			{
				if (m_data != null)
				{
					return m_data.ClassProgressionTableComponent;
				}
				AssignReference();
				return m_data.ClassProgressionTableComponent;
			}
		}

		/// <summary>
		/// Only progression table records are accepted by this reference.
		/// </summary>
		private static Guid[] s_dataTypeIDs = { new Guid(ClassProgressionTableGameData.DataTypeID) };
		private ClassProgressionTableGameData m_data;
	}
}
