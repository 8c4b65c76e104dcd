/*
 * Serializable reference that resolves a stored ID to a SkillGameData on first use and caches it,
 * using SkillGameData.Empty when the ID does not name a skill.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	[Serializable]
	public class SkillGameDataReference : GameDataReference
	{
		public SkillGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public SkillGameData Data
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

		public static implicit operator SkillGameData(SkillGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as SkillGameData;
			if (m_data == null)
			{
				m_data = SkillGameData.Empty;
				// During play a failed lookup also clears the ID to Guid.Empty; in the editor the
				// stored ID is left as it was.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public SkillComponent SkillComponent
		{
			// Resolves the same way Data does and returns the cached record's component.
			get
			{
				if (m_data != null)
				{
					return m_data.SkillComponent;
				}
				AssignReference();
				return m_data.SkillComponent;
			}
		}

		/// <summary>
		/// Whether the skill referenced is used on purpose; false with none.
		/// </summary>
		public bool ActiveSkill
		{
			get { return Data.ActiveSkill; }
		}

		private static Guid[] s_dataTypeIDs = { new Guid(SkillGameData.DataTypeID) };
		private SkillGameData m_data;
	}
}
