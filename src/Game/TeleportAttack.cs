/*
 * Moves the attack's owner to a free navmesh spot near its target when the attack lands. Entering
 * the attack picks the destination once and allocates a phantom mover there, sized to the owner's
 * radius. The impact moves the owner's transform, frees the phantom and restores visibility, and
 * cleanup repeats the freeing and restoring, which its guards make harmless. An interrupt sets a
 * flag that blocks both the move and becoming invisible. Saving writes a version number ahead of
 * the base data and adds no fields of its own.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	[System.Serializable]
	public class TeleportAttack : AttackBase
	{
		[System.Serializable]
		private class PersistentData
		{}

		public TeleportAttack()
		{}

		public Game.GameData.TeleportAttackGameData TeleportAttackData
		{
			get { return AttackData as Game.GameData.TeleportAttackGameData; }
		}

		public override string GetAnalyticName()
		{
			return "attack_teleport";
		}

		
		public override bool DropsTarget
		{
			get { return true; }
		}
		
		
		protected override void EnterImpl()
		{
			m_ownerMover = Owner.GetComponent<Mover>();
			m_ownerTransform = Owner.transform;

			// The destination must be set before CreatePhantomMover runs, because the phantom is
			// allocated at m_destination.
			m_destination = GetDestination();		
			m_triggeredTeleport = false;
			m_interrupted = false;
			CreatePhantomMover();
			
			base.EnterImpl();
		}

		protected override void HitFrameImpl()
		{
			base.HitFrameImpl();

		}

		protected override void ImpactImpl()
		{
			Teleport();
			BecomeVisible();
			
			base.ImpactImpl();
		}
		
		protected override void InterruptImpl()
		{
			m_interrupted = true;
			base.InterruptImpl();
		}

		protected override void CleanUp()
		{
			ClearPhantomMover();
			BecomeVisible();
			base.CleanUp();
		}

		private void CreatePhantomMover()
		{
			m_phantomMover = SingletonBehavior<PathFindingManager>.Instance.PhantomMoverManager.Allocate(m_destination, m_ownerMover.Radius);
		}

		private void ClearPhantomMover()
		{
			if (m_phantomMover != null)
			{
				SingletonBehavior<PathFindingManager>.Instance.PhantomMoverManager.Free(m_phantomMover);
				m_phantomMover = null;		
			}
		}

		/// <summary>
		/// Does nothing if the owner is already invisible or the attack was interrupted.
		/// BecomeVisible reverses every change here except the broken threats.
		/// </summary>
		public void BecomeInvisible()
		{
			if (m_isCasterInvisible || m_interrupted)
			{
				return;
			}

			AIController.BreakAllThreats(Owner, false);
			m_ownerStats.SetInvisible(true);
			m_isCasterInvisible = true;
			m_ownerHealth.SetIsTargetable(false);
			m_ownerStats.EvadeEverything = true;
		}

		public void BecomeVisible()
		{
			if (m_isCasterInvisible)
			{
				m_ownerStats.SetInvisible(false);
				m_isCasterInvisible = false;
				m_ownerHealth.SetIsTargetable(true);
				m_ownerStats.EvadeEverything = false;
			}

		}
		
		private Vector3 GetDestination()
		{
			Vector3 dest;
			if (CurrentTargetStyle == TargetStyle.Object)
			{
				// Looks for the nearest unoccupied spot within 10 units of the target object or
				// target point, using the owner's mover for the search.
				dest = NavMeshUtility.NearestUnoccupiedLocation(TargetObject, 10f, m_ownerMover);
			}
			else
			{
				dest = NavMeshUtility.NearestUnoccupiedLocation(TargetLocation, 10f, m_ownerMover);	
			}
			
			return dest;
		}

		public virtual void Teleport()
		{
			// This guard makes the move happen at most once per entry, and not at all after an
			// interrupt. EnterImpl resets both flags.
			if (m_triggeredTeleport || m_interrupted)
			{
				return;
			}

			if (m_ownerTransform != null)
			{
				m_ownerTransform.position = m_destination;	
			}
			
			ClearPhantomMover();
			
			m_triggeredTeleport = true;
		}
		
		public override Guid GetTypeID()
		{
			return TypeID;
		}
		
		public static readonly Guid TypeID = new Guid("fabd9eeb-02b3-46b9-bfcf-06c9ac6dce0c");
		
		protected Transform m_ownerTransform;
		
		private bool m_isCasterInvisible = false;
		
		private Mover m_ownerMover;
		
		private Vector3 m_destination = Vector3.zero;
		private GameObject m_phantomMover;
		
		protected bool m_triggeredTeleport;
		private bool m_interrupted;

		
		#region Persistance
		public const int SaveVersion = 1;
        
		public override int GetSaveVersion()
		{
			return SaveVersion;
		}
        
		public override void Save(BinaryWriter writer)
		{
			// The base save version is written before the base data. LoadVersion1 reads it back
			// and passes it to base.Load, so these two methods must keep the same order.
			PersistentUtils.WriteInt(writer, base.GetSaveVersion());
			
			base.Save(writer);
		}
        
    
		public override void SaveJson(StringBuilder writer)
		{
			base.SaveJson(writer);
		}
        
		[NonSerialized]
		private int m_loadVersion = 0;
        
		public override void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				
			case 1:
				LoadVersion1(reader);
				break;
			default:
				// Any version other than 1 throws, including the default 0.
				throw new System.Exception("Invalid version number " + version + " passed into TeleportAttack.");
			}
		}
		
		public override void LoadJson(Newtonsoft.Json.JsonTextReader jsonReader)
		{
		}
		
		private void LoadVersion1(BinaryReader reader)
		{
			int saveVersion = PersistentUtils.ReadInt(reader);
			base.Load(reader, saveVersion);
		}
		#endregion
	}
}
