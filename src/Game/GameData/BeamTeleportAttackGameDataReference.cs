/*
 * Resolves a serialized ID into a BeamTeleportAttackGameData on first use and exposes that
 * object's components and hit flags through forwarding properties. Each getter checks the cached
 * m_data and calls AssignReference only while it is still unset. After that it reads from the
 * cache, so the ResourceManager lookup happens once per reference unless AssignReference is called
 * again.
 */
using System;
using Onyx;
using UnityEngine.Serialization;

namespace Game.GameData
{
	[Serializable]
	public class BeamTeleportAttackGameDataReference : GameDataReference
	{
		public BeamTeleportAttackGameDataReference() {}

		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public BeamTeleportAttackGameData Data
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
		/// The conversion goes through Data, so it can trigger the first lookup just as reading the
		/// property does.
		/// </summary>
		public static implicit operator BeamTeleportAttackGameData(BeamTeleportAttackGameDataReference reference)
		{
			return reference.Data;
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as BeamTeleportAttackGameData;
			// An unknown ID or an object of another type leaves the cast null, and
			// BeamTeleportAttackGameData.Empty is cached instead. The ID is cleared only while the
			// application is playing, so IDs set in the editor stay as authored.
			if (m_data == null)
			{
				m_data = BeamTeleportAttackGameData.Empty;
				if (UnityEngine.Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		public AttackBaseComponent AttackBaseComponent
		{
			get
			{
				if (m_data != null)
					return m_data.AttackBaseComponent;
				AssignReference();
				return m_data.AttackBaseComponent;
			}
		}

		public BeamTeleportAttackComponent BeamTeleportAttackComponent
		{
			get
			{
				if (m_data != null)
					return m_data.BeamTeleportAttackComponent;
				AssignReference();
				return m_data.BeamTeleportAttackComponent;
			}
		}

		public TeleportAttackComponent TeleportAttackComponent
		{
			get
			{
				if (m_data != null)
					return m_data.TeleportAttackComponent;
				AssignReference();
				return m_data.TeleportAttackComponent;
			}
		}

		/// <summary>
		/// These four flags read through BeamTeleportAttackComponent, so each can resolve the
		/// reference on demand.
		/// </summary>
		public bool HitWithPrimaryAttack { get { return BeamTeleportAttackComponent.HitWithPrimaryAttack; } }
		public bool HitWithSecondaryAttack { get { return BeamTeleportAttackComponent.HitWithSecondaryAttack; } }
		public bool HitTargetWithPrimaryAttack { get { return BeamTeleportAttackComponent.HitTargetWithPrimaryAttack; } }
		public bool HitTargetWithSecondaryAttack { get { return BeamTeleportAttackComponent.HitTargetWithSecondaryAttack; } }

		private static Guid[] s_dataTypeIDs = { new Guid("4bf636a3-9ee8-44f6-b1ae-5fc664419bef") };
		private BeamTeleportAttackGameData m_data;
	}
}
