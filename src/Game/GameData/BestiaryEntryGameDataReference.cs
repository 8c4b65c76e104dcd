/*
 * Resolves a serialized ID into a BestiaryEntryGameData on first access and forwards the entry's
 * component fields, so holders of the reference can read them without doing the lookup themselves.
 * Each getter checks the cached m_data and calls AssignReference only while it is unset.
 */
using System;
using Onyx;
using UnityEngine.Serialization;

namespace Game.GameData
{
	[Serializable]
	public class BestiaryEntryGameDataReference : GameDataReference
	{
		public BestiaryEntryGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public BestiaryEntryGameData Data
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
		/// If the ID is unknown or names another type, the cast yields null and
		/// BestiaryEntryGameData.Empty is cached instead. While the application is playing, the ID
		/// is also cleared. Later reads return the Empty entry without another lookup.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as BestiaryEntryGameData;
			if (m_data == null)
			{
				m_data = BestiaryEntryGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		public BestiaryEntryComponent BestiaryEntryComponent
		{
			get
			{
				if (m_data != null)
					return m_data.BestiaryEntryComponent;
				AssignReference();
				return m_data.BestiaryEntryComponent;
			}
		}

		/// <summary>
		/// Each of these reads through BestiaryEntryComponent, so each can resolve the reference on
		/// demand.
		/// </summary>
		public CharacterStatsGameData CharacterStats { get { return BestiaryEntryComponent.CharacterStats; } }
		public Guid CharacterStatsID { get { return BestiaryEntryComponent.CharacterStatsID; } }
		public int KillsToMaster { get { return BestiaryEntryComponent.KillsToMaster; } }
		public float ExperienceMultiplier { get { return BestiaryEntryComponent.ExperienceMultiplier; } }
		public BestiaryEntryGameData ParentObject { get { return BestiaryEntryComponent.ParentObject; } }
		public Guid ParentObjectID { get { return BestiaryEntryComponent.ParentObjectID; } }
		public string PicturePath { get { return BestiaryEntryComponent.PicturePath; } }
		public int Description { get { return BestiaryEntryComponent.Description; } }
		public string GetDescription() { return BestiaryEntryComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return BestiaryEntryComponent.GetDescription(gender); }
		public bool OverrideDamage { get { return BestiaryEntryComponent.OverrideDamage; } }
		public DamageData PrimaryDamage { get { return BestiaryEntryComponent.PrimaryDamage; } }
		public DamageData SecondaryDamage { get { return BestiaryEntryComponent.SecondaryDamage; } }
		public BestiaryRevealPointOverride[] OverrideRevealPoints { get { return BestiaryEntryComponent.OverrideRevealPoints; } }

		/// <summary>
		/// Holds the same value as BestiaryEntryGameData.DataTypeID and is the single type ID that
		/// GetDataTypes returns.
		/// </summary>
		private static Guid[] s_dataTypeIDs = { new Guid("fc1cbcae-4d42-44bd-a8a0-cae9fb2cc9ce") };
		private BestiaryEntryGameData m_data;
	}
}
