/*
 * Resolves a serialized ID into a BloodlustAbilityGameData and exposes three of its components:
 * the generic ability and progression components, which the data inherits, and its own bloodlust
 * component. Every getter uses the cached data and calls AssignReference only while nothing is
 * cached.
 */
using System;
using Onyx;
using UnityEngine.Serialization;

namespace Game.GameData
{
	[Serializable]
	public class BloodlustAbilityGameDataReference : GameDataReference
	{
		public BloodlustAbilityGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public BloodlustAbilityGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		/// <summary>
		/// A missing or mismatched object leaves BloodlustAbilityGameData.Empty in the cache, and
		/// the ID is cleared only in play mode.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as BloodlustAbilityGameData;
			if (m_data == null)
			{
				m_data = BloodlustAbilityGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Comes from the resolved data's base class, because BloodlustAbilityGameData does not
		/// declare it.
		/// </summary>
		public GenericAbilityComponent GenericAbilityComponent
		{
			get
			{
				if (m_data != null)
					return m_data.GenericAbilityComponent;
				AssignReference();
				return m_data.GenericAbilityComponent;
			}
		}

		public BloodlustAbilityComponent BloodlustAbilityComponent
		{
			get
			{
				if (m_data != null)
					return m_data.BloodlustAbilityComponent;
				AssignReference();
				return m_data.BloodlustAbilityComponent;
			}
		}

		public ProgressionUnlockableComponent ProgressionUnlockableComponent
		{
			get
			{
				if (m_data != null)
					return m_data.ProgressionUnlockableComponent;
				AssignReference();
				return m_data.ProgressionUnlockableComponent;
			}
		}

		public int NumberOfKills { get { return BloodlustAbilityComponent.NumberOfKills; } }

		private static Guid[] s_dataTypeIDs = { new Guid("19a62597-b712-4d1a-a4f0-6ce06628f601") };
		private BloodlustAbilityGameData m_data;
	}
}
