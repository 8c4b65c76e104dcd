/*
 * Holds a challenge ID and resolves it lazily to a GodChallengeGameData, caching it; an ID that
 * does not resolve maps to the shared empty challenge. GodChallengeComponent resolves in the same
 * way and then returns the record's component.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class GodChallengeGameDataReference : GameDataReference
	{
		public GodChallengeGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public GodChallengeGameData Data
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

		public static implicit operator GodChallengeGameData(GodChallengeGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as GodChallengeGameData;
			if (m_data == null)
			{
				m_data = GodChallengeGameData.Empty;
				if (Application.isPlaying)
				{
					// An ID that does not resolve is cleared during play but kept in the editor.
					ID = Guid.Empty;
				}
			}
		}

		public GodChallengeComponent GodChallengeComponent
		{
			get
			{
				if (m_data != null)
				{
					return m_data.GodChallengeComponent;
				}
				// After AssignReference, m_data is never null, so the member access below cannot
				// fail on m_data itself.
				AssignReference();
				return m_data.GodChallengeComponent;
			}
		}

		private static Guid[] s_dataTypeIDs = { new Guid(GodChallengeGameData.DataTypeID) };
		private GodChallengeGameData m_data;
	}
}
