using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A sustained attack: from its impact it hits its target, and the creatures between the owner
	/// and the target, again at every beam interval until the beam duration ends or the target is
	/// no longer valid.
	/// </summary>
	[Serializable]
	public class AttackBeam : AttackBase
	{
		public static new readonly Guid TypeID = new Guid("7c2f4e90-a6b1-4d38-8f5c-e19b03d7a624");

		private bool m_beaming;
		private float m_beamTimeLeft;
		private float m_beamTimer;

		public Game.GameData.AttackBeamGameData AttackBeamData
		{
			get { return AttackData as Game.GameData.AttackBeamGameData; }
		}

		public override string GetAnalyticName()
		{
			return "attack_beam";
		}

		/// <summary>
		/// The first impact hits at once and starts the beam.
		/// </summary>
		protected override void ImpactImpl()
		{
			ApplyOneHitUseEffects();
			BeamHit();

			Game.GameData.AttackBeamGameData beamData = AttackBeamData;
			if (beamData != null && beamData.BeamDuration > 0f && beamData.BeamInterval > 0f)
			{
				m_beaming = true;
				m_beamTimeLeft = beamData.BeamDuration;
				m_beamTimer = 0f;
			}
			else
			{
				BounceOrDie();
			}
		}

		protected override void UpdateImpl()
		{
			base.UpdateImpl();

			if (!m_beaming)
			{
				return;
			}

			m_beamTimeLeft -= Time.deltaTime;
			m_beamTimer += Time.deltaTime;
			if (m_beamTimer >= AttackBeamData.BeamInterval && m_beamTimeLeft > 0f)
			{
				m_beamTimer -= AttackBeamData.BeamInterval;
				if (!BeamHit())
				{
					m_beamTimeLeft = 0f;
				}
			}

			if (m_beamTimeLeft <= 0f)
			{
				m_beaming = false;
				BounceOrDie();
			}
		}

		/// <summary>
		/// Applies the attack to the creatures along the beam and, unless the beam excludes it, to
		/// the target, if the target is still a valid one. Returns whether it was.
		/// </summary>
		private bool BeamHit()
		{
			GameObject target = TargetObject;
			if (target == null || !(OverrideTargetCheck || IsValidTarget(target, AttackBeamData.BeamTargets)))
			{
				return false;
			}

			HandleBeam(Owner, target);
			if (m_ownerStats != null)
			{
				m_ownerStats.TriggerWhenBeamHits(target);
			}
			if (!AttackBeamData.BeamExcludesMainTarget)
			{
				ApplyEffects(target);
			}
			return true;
		}

		protected override void CleanUp()
		{
			m_beaming = false;
			m_beamTimeLeft = 0f;
			m_beamTimer = 0f;
			base.CleanUp();
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
