/*
 * Serializable reference to a CharacterClassGameData by ID, which it resolves lazily on first use
 * and caches. A missing or wrongly typed object resolves to CharacterClassGameData.Empty. During
 * play the ID is also cleared to Guid.Empty; outside play mode it is kept.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class CharacterClassGameDataReference : GameDataReference
	{
		public CharacterClassGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public CharacterClassGameData Data
		{
			get
			{
				// Once resolved, even to Empty, m_data is non-null, so the lookup is not repeated.
				if (m_data != null)
				{
					return m_data;
				}
				AssignReference();
				return m_data;
			}
		}

		/// <summary>
		/// Throws NullReferenceException when the reference itself is null.
		/// </summary>
		public static implicit operator CharacterClassGameData(CharacterClassGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as CharacterClassGameData;
			if (m_data == null)
			{
				m_data = CharacterClassGameData.Empty;
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public CharacterClassComponent CharacterClassComponent
		{
			get
			{
				if (m_data != null)
				{
					return m_data.CharacterClassComponent;
				}
				AssignReference();
				return m_data.CharacterClassComponent;
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(CharacterClassGameData.DataTypeID) };
		private CharacterClassGameData m_data;
	}
}
