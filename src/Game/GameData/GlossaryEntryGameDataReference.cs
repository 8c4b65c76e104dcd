/*
 * Holds a glossary entry ID and resolves it to a GlossaryEntryGameData the first time Data is
 * read, then caches the result. An ID that does not resolve maps to the shared empty entry.
 */
using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class GlossaryEntryGameDataReference : GameDataReference
	{
		public GlossaryEntryGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public GlossaryEntryGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}
				// AssignReference always leaves m_data set, so the lookup runs at most once per
				// reference.
				AssignReference();
				return m_data;
			}
		}

		public static implicit operator GlossaryEntryGameData(GlossaryEntryGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as GlossaryEntryGameData;
			if (m_data == null)
			{
				m_data = GlossaryEntryGameData.Empty;
				if (Application.isPlaying)
				{
					// During play, an ID that did not resolve is cleared to Guid.Empty; in the
					// editor it is kept.
					ID = Guid.Empty;
				}
			}
		}

		/// <summary>
		/// Points the reference at no entry.
		/// </summary>
		public void Clear()
		{
			Assign(null);
		}

		private static Guid[] s_dataTypeIDs = { new Guid(GlossaryEntryGameData.DataTypeID) };
		private GlossaryEntryGameData m_data;
	}
}
