/*
 * Serializable reference that resolves a stored ID to a SpeakerGameData on first use and caches
 * it. A failed or wrong-typed lookup caches SpeakerGameData.Empty and, during play, clears the ID.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class SpeakerGameDataReference : GameDataReference
	{
		public SpeakerGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public SpeakerGameData Data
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

		public static implicit operator SpeakerGameData(SpeakerGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			// The as-cast makes an object of another data type count as not found.
			m_data = ResourceManager.GetGameDataObject(ID) as SpeakerGameData;
			if (m_data == null)
			{
				m_data = SpeakerGameData.Empty;
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public SpeakerComponent SpeakerComponent
		{
			// Resolves like Data, then returns the cached record's SpeakerComponent.
			get
			{
				if (m_data != null)
				{
					return m_data.SpeakerComponent;
				}
				AssignReference();
				return m_data.SpeakerComponent;
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(SpeakerGameData.DataTypeID) };
		private SpeakerGameData m_data;
	}
}
