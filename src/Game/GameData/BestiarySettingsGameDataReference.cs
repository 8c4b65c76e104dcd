/*
 * Resolves a serialized ID into a BestiarySettingsGameData on first use and forwards its two
 * settings. Unlike BestiarySettingsGameData.Instance, which takes the first settings object
 * loaded, this reads whichever object its ID names.
 */
using System;
using Onyx;
using UnityEngine.Serialization;

namespace Game.GameData
{
	[Serializable]
	public class BestiarySettingsGameDataReference : GameDataReference
	{
		public BestiarySettingsGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public BestiarySettingsGameData Data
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
		/// A failed lookup caches BestiarySettingsGameData.Empty, and the ID is cleared only while
		/// playing.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as BestiarySettingsGameData;
			if (m_data == null)
			{
				m_data = BestiarySettingsGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		public BestiarySettingsComponent BestiarySettingsComponent
		{
			get
			{
				if (m_data != null)
					return m_data.BestiarySettingsComponent;
				AssignReference();
				return m_data.BestiarySettingsComponent;
			}
		}

		/// <summary>
		/// Both read through BestiarySettingsComponent, which resolves the reference if it has not
		/// been resolved yet.
		/// </summary>
		public int LevelScalingThresholdModifier { get { return BestiarySettingsComponent.LevelScalingThresholdModifier; } }
		public BestiaryRevealPointOverride[] DefaultReveal { get { return BestiarySettingsComponent.DefaultReveal; } }

		private static Guid[] s_dataTypeIDs = { new Guid("a8333031-150e-4ef4-9a93-2eb1ef8f94f0") };
		private BestiarySettingsGameData m_data;
	}
}
