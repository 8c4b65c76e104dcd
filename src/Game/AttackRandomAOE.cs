using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An area attack whose blast lands at a random point within its blast radius of the target.
	/// </summary>
	[Serializable]
	public class AttackRandomAOE : AttackAOE
	{
		public static new readonly Guid TypeID = new Guid("5e93a0d6-1f7b-4c28-a4e5-d08b6c2973af");

		public override string GetAnalyticName()
		{
			return "attack_randomAOE";
		}

		protected override Vector3 GetAreaCenter()
		{
			Vector3 center = base.GetAreaCenter();
			float radius = AdjustedBlastRadius;
			float angle = OEIRandom.Range(0f, 360f) * Mathf.Deg2Rad;
			float distance = OEIRandom.Range(0f, radius);
			return center + new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
