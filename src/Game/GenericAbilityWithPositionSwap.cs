/*
 * A GenericAbility subclass that, when its beam hits a victim, calls BreakAllThreats on both the
 * victim and the owner and then swaps their world positions. Saving writes the base class's save
 * version ahead of the base data. LoadVersion1 reads that number back and passes it to base.Load,
 * so Save and LoadVersion1 must keep the same order.
 */
using UnityEngine;
using Game.GameData;

namespace Game
{
	[System.Serializable]
	public class GenericAbilityWithPositionSwap : GenericAbility
	{
		[System.Serializable]
		private class PersistentData
		{
		}

		public static readonly System.Guid TypeID = new System.Guid("94939e86-eb53-4ff2-a366-7795d0d3410c");

		public const int SaveVersion = 1;
		[System.NonSerialized]
		private int m_loadVersion = 0;

		// Construction
		public GenericAbilityWithPositionSwap() { }
		
		// ISaveable interface
		public override System.Guid GetTypeID() { return TypeID; }
		public override int GetSaveVersion() { return SaveVersion; }
		public override void Save(System.IO.BinaryWriter writer)
		{
			// This writes base.GetSaveVersion(), not this class's SaveVersion, because
			// LoadVersion1 hands the number it reads straight to base.Load.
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
				// Only version 1 is accepted, and any other number throws before the reader is
				// touched.
				case SaveVersion:
				{
					LoadVersion1( reader );
					break;
				}
				default:
					throw new System.Exception("Invalid version number " + version + " passed into GenericAbilityWithPositionSwap.");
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
		// Stat hooks
		protected override void HandleStatsOnBeamHits( UnityEngine.GameObject source, CombatEventArgs args )
		{
			base.HandleStatsOnBeamHits( source, args );
			
			// With no victim the base stat handling still runs, but no threats are broken and
			// nothing moves.
			if( args.Victim != null )
			{
				AIController.BreakAllThreats(args.Victim, false);
				AIController.BreakAllThreats(Owner, false);
				// The owner's position is cached before it is overwritten; without the copy, both
				// objects would end up on the victim's spot.
				Vector3 oldPosition = Owner.transform.position;
				Owner.transform.position = args.Victim.transform.position;
				args.Victim.transform.position = oldPosition;
			}
		}
	}
}
