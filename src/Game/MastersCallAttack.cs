using System;

namespace Game
{
	/// <summary>
	/// An attack made on its owner's call, resolved like any attack on its target.
	/// </summary>
	[Serializable]
	public class MastersCallAttack : AttackBase
	{
		public static readonly Guid TypeID = new Guid("4a81c5e2-7f39-4b06-9d2e-c35a80f16b74");

		public override string GetAnalyticName()
		{
			return "attack_mastersCall";
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
