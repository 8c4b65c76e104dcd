/*
 * Resolves a serialized ID into a BloodGameData the first time any property is read and forwards
 * its three effect strings. Every later read reuses the m_data that AssignReference cached.
 */
using System;
using Onyx;
using UnityEngine.Serialization;

namespace Game.GameData
{
	[Serializable]
	public class BloodGameDataReference : GameDataReference
	{
		public BloodGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public BloodGameData Data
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
		/// When the lookup fails, BloodGameData.Empty is cached; the ID is also cleared while the
		/// application is playing.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as BloodGameData;
			if (m_data == null)
			{
				m_data = BloodGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		public BloodComponent BloodComponent
		{
			get
			{
				if (m_data != null)
					return m_data.BloodComponent;
				AssignReference();
				return m_data.BloodComponent;
			}
		}

		public string SlashEffect { get { return BloodComponent.SlashEffect; } }
		public string PierceEffect { get { return BloodComponent.PierceEffect; } }
		public string CrushEffect { get { return BloodComponent.CrushEffect; } }

		private static Guid[] s_dataTypeIDs = { new Guid("9cbfedb4-5b02-4dd7-8f7c-feee1d3f9ef4") };
		private BloodGameData m_data;
	}
}
