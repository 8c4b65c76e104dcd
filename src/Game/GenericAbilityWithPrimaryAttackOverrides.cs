/*
 * A GenericAbility subclass that, before an attack roll is worked out, sets the damage's
 * DefendedBy from its own typed game data. Saving writes an int holding the base class's save
 * version, then the base data. Load accepts version 1 only, reads that int back and passes it on
 * to base.Load. JSON save defers to the base class, and JSON load reads nothing.
 */
using UnityEngine;
using Game.GameData;

namespace Game
{
	[System.Serializable]
	public class GenericAbilityWithPrimaryAttackOverrides : GenericAbility
	{
		[System.Serializable]
		private class PersistentData
		{
		}

		public static readonly System.Guid TypeID = new System.Guid("c516acd2-38ad-4f17-b171-3a1eb8671866");

		public const int SaveVersion = 1;
		[System.NonSerialized]
		private int m_loadVersion = 0;

		// Construction
		public GenericAbilityWithPrimaryAttackOverrides() { }
		
		// ISaveable interface
		public override System.Guid GetTypeID() { return TypeID; }
		public override int GetSaveVersion() { return SaveVersion; }
		public override void Save(System.IO.BinaryWriter writer)
		{
			// The base class's version is written first so LoadVersion1 can read it and forward it
			// to base.Load; the two methods must keep this order.
			Onyx.PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			base.Save(writer);
		}

		public override void SaveJson(System.Text.StringBuilder writer)
		{
			base.SaveJson(writer);
		}

		public override void Load(System.IO.BinaryReader reader, int version)
		{
			// Store off SaveLoadManager info.
			m_loadVersion = version;
			
			// Deserialize.
			switch( m_loadVersion )
			{
				// Any version other than 1 throws instead of guessing at the layout.
				case SaveVersion:
				{
					LoadVersion1( reader );
					break;
				}
				default:
					throw new System.Exception("Invalid version number " + version + " passed into GenericAbilityWithPrimaryAttackOverrides.");
			}
		}
		
		public override void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
		}
		
		private void LoadVersion1( System.IO.BinaryReader reader )
		{
			var m_baseSaveVersion = Onyx.PersistentUtils.ReadInt(reader);
			base.Load(reader, m_baseSaveVersion);
		}

		// Convenience methods to access the data as it's regarding it's generic data class type
		public Game.GameData.GenericAbilityWithPrimaryAttackOverridesGameData GenericAbilityWithPrimaryAttackOverridesData{ get { return this.GenericAbilityData as Game.GameData.GenericAbilityWithPrimaryAttackOverridesGameData; } }
		
		// Stat hooks
		protected override void HandleStatsOnPreAttackRollCalculated( CombatEventArgs args )
		{
			// This needs the ability's data to be a
			// GenericAbilityWithPrimaryAttackOverridesGameData, since a null from the property
			// makes this line throw. The base handler is not called, so this replaces whatever it
			// would have done.
			args.Damage.DefendedBy = this.GenericAbilityWithPrimaryAttackOverridesData.DefendedBy;
		}
	}
}
