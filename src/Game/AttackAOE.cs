using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An attack that affects every valid target within its blast radius, or within its cone, at
	/// impact.
	/// </summary>
	[Serializable]
	public class AttackAOE : AttackRanged
	{
		public static new readonly Guid TypeID = new Guid("2b7d9e41-6c53-4f0a-8e2d-1a9c3b5f7e06");

		private static List<GameObject> s_creaturesInArea = new List<GameObject>();

		public Game.GameData.AttackAOEGameData AttackAOEData
		{
			get { return AttackData as Game.GameData.AttackAOEGameData; }
		}

		/// <summary>
		/// The blast radius after shaping and the owner's area bonuses.
		/// </summary>
		public float AdjustedBlastRadius
		{
			get
			{
				Game.GameData.AttackAOEGameData aoeData = AttackAOEData;
				AdjustedValue radius = (aoeData != null ? aoeData.BlastRadius : 0f) * ShapeAdjust;
				if (m_ownerStats != null)
				{
					radius = m_ownerStats.AdjustEffectRadius(radius, this, AttackData);
				}
				return (float)radius;
			}
		}

		public override string GetAnalyticName()
		{
			return "attack_AOE";
		}

		/// <summary>
		/// Effects are scaled with the blast, so a radius grown from 2 to 3 plays them at 1.5.
		/// </summary>
		protected override float GetDesiredEffectScale()
		{
			Game.GameData.AttackAOEGameData aoeData = AttackAOEData;
			if (aoeData == null || aoeData.BlastRadius <= 0f)
			{
				return 1f;
			}
			return AdjustedBlastRadius / aoeData.BlastRadius;
		}

		/// <summary>
		/// The centre of the blast: the owner for a cone, otherwise the projectile if there is one,
		/// then the target, then the target location.
		/// </summary>
		protected virtual Vector3 GetAreaCenter()
		{
			if (AttackAOEData != null && AttackAOEData.IsCone)
			{
				return Owner.transform.position;
			}
			if (CurrentProjectile != null)
			{
				return CurrentProjectile.transform.position;
			}
			if (TargetObject != null)
			{
				return TargetObject.transform.position;
			}
			return TargetLocation;
		}

		/// <summary>
		/// Applies the effects in the area instead of to the target alone. While the projectile
		/// pulses the attack stays alive; otherwise it bounces or ends.
		/// </summary>
		protected override void ImpactImpl()
		{
			ApplyOneHitUseEffects();
			ApplyEffectsInArea(GetAreaCenter(), null);

			if (CurrentProjectile == null || !CurrentProjectile.IsPulsing)
			{
				BounceOrDie();
			}
		}

		/// <summary>
		/// Applies the attack's effects to every valid target in the blast around the position,
		/// except the excluded object. A cone points from the owner toward the target location.
		/// </summary>
		public virtual void ApplyEffectsInArea(Vector3 position, GameObject excludedObject)
		{
			Vector3 forward = TargetLocation - Owner.transform.position;
			forward.y = 0f;
			forward = forward.sqrMagnitude > 0f ? forward.normalized : Owner.transform.forward;

			DebugAttacks.LogAttackAOEApplyEffectsInAreaStatic(position, forward, this);

			Game.GameData.AttackAOEGameData aoeData = AttackAOEData;
			float halfAngle = (aoeData != null && aoeData.IsCone) ? aoeData.DamageAngle * 0.5f : 180f;

			s_creaturesInArea.Clear();
			GameUtilities.GetCreaturesInRange(s_creaturesInArea, new CreaturesInRangeParams(position, AdjustedBlastRadius)
			{
				Predicate = (Faction target) => target.gameObject != excludedObject && IsInCone(position, forward, halfAngle, target.transform.position) && IsValidTarget(target.gameObject)
			});

			// The list is copied first, because applying effects can start other area attacks
			// that reuse the shared list.
			GameObject[] targets = s_creaturesInArea.ToArray();
			s_creaturesInArea.Clear();
			for (int i = 0; i < targets.Length; ++i)
			{
				if (targets[i] != null)
				{
					ApplyEffects(targets[i]);
				}
			}
		}

		private static bool IsInCone(Vector3 apex, Vector3 forward, float halfAngle, Vector3 point)
		{
			if (halfAngle >= 180f)
			{
				return true;
			}
			Vector3 toPoint = point - apex;
			toPoint.y = 0f;
			if (toPoint.sqrMagnitude <= 0.0001f)
			{
				return true;
			}
			return Vector3.Angle(forward, toPoint) <= halfAngle;
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
