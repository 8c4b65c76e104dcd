using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;
using Game.AI;

namespace Game.GameData
{
	public class AttackAOEGameData : AttackRangedGameData
	{
		public new const string DataTypeID = "17b4dd75-792b-4050-863c-896a5d58e34e";
		public new const string BundleName = "attacks";

		public AttackAOEGameData() {}

		public new static AttackAOEGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackAOEGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackAOEComponent AttackAOEComponent { get; private set; }

		public float BlastRadius { get { return AttackAOEComponent.BlastRadius; } }
		public float DamageAngle { get { return AttackAOEComponent.DamageAngle; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackAOEComponent = GetComponent(typeof(AttackAOEComponent)) as AttackAOEComponent;
			if (AttackAOEComponent == null) AttackAOEComponent = Game.GameData.AttackAOEComponent.Empty;
		}

		/// <summary>
		/// A cone covers less than a full circle around the attacker.
		/// </summary>
		public bool IsCone
		{
			get { return DamageAngle > 0f && DamageAngle < 360f; }
		}

		/// <summary>
		/// When the target stands beyond the attack's reach but within reach plus the blast radius,
		/// the blast is aimed at the point along the line to the target where the reach ends, so the
		/// blast still covers the target without walking up to it.
		/// </summary>
		public bool GetAdjustedTargetLocation(AIController aiController, Game.AI.Action action, out Vector3 adjustedLocation)
		{
			adjustedLocation = Vector3.zero;
			if (aiController == null || action == null)
			{
				return false;
			}

			Vector3 origin = aiController.transform.position;
			Vector3 target = action.GetTargetPosition();
			Vector3 toTarget = target - origin;
			toTarget.y = 0f;
			float distance = toTarget.magnitude;
			float reach = GetTotalAttackDistance(aiController.gameObject, action.Attack);

			if (distance <= reach || distance > reach + BlastRadius || distance <= float.Epsilon)
			{
				return false;
			}

			adjustedLocation = origin + toTarget * (reach / distance);
			adjustedLocation.y = target.y;
			return true;
		}

		private static AttackAOEGameData s_empty = null;
	}
}
