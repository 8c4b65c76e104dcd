/*
 * Reuses the area attack's impact and targeting, changing only the blast centre, the analytic name
 * and the type ID that identifies the class.
 */
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An area attack centred on its owner.
	/// </summary>
	[Serializable]
	public class AttackAura : AttackAOE
	{
		public static new readonly Guid TypeID = new Guid("c41e8b7a-95d2-4f36-b0a8-7e3d62f1c594");

		public override string GetAnalyticName()
		{
			return "attack_aura";
		}

		/// <summary>
		/// The base uses the owner only for cones and otherwise the projectile, target or target
		/// location; this always centres the blast on the owner.
		/// </summary>
		protected override Vector3 GetAreaCenter()
		{
			return Owner.transform.position;
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
