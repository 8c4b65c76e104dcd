/*
 * Serializable reference that resolves a stored ID to a SliderAudioEventListGameData on the first
 * read of Data and caches it. A failed or wrong-typed lookup caches
 * SliderAudioEventListGameData.Empty instead.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class SliderAudioEventListGameDataReference : GameDataReference
	{
		public SliderAudioEventListGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public SliderAudioEventListGameData Data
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

		public static implicit operator SliderAudioEventListGameData(SliderAudioEventListGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as SliderAudioEventListGameData;
			if (m_data == null)
			{
				m_data = SliderAudioEventListGameData.Empty;
				// The ID is cleared to Guid.Empty after a failed lookup only during play;
				// references at edit time keep their ID.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(SliderAudioEventListGameData.DataTypeID) };
		private SliderAudioEventListGameData m_data;
	}
}
