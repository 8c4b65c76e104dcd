using System;

namespace Game
{
	/// <summary>
	/// An attack made by a hazard of the level rather than by a character.
	/// </summary>
	[Serializable]
	public class HazardAttack : AttackBase
	{
		public static readonly Guid TypeID = new Guid("f35c0a19-8d64-4e27-a1b6-7e92d4c3508b");

		public override string GetAnalyticName()
		{
			return "attack_hazard";
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
