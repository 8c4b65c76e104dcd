using System;

namespace Game
{
	/// <summary>
	/// A ranged attack whose projectile keeps level, flying flat to its target.
	/// </summary>
	[Serializable]
	public class AttackRangedHorizontal : AttackRanged
	{
		public static new readonly Guid TypeID = new Guid("e7a16c03-b84f-4d95-92c1-3f50d8e6a72b");

		public override string GetAnalyticName()
		{
			return "attack_rangedHorizontal";
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
