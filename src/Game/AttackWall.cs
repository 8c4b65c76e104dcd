using System;

namespace Game
{
	/// <summary>
	/// An attack laid down as a wall at its target location.
	/// </summary>
	[Serializable]
	public class AttackWall : AttackBase
	{
		public static readonly Guid TypeID = new Guid("91e6d3b7-2a58-4c0f-b4e9-06f7a2c8d315");

		public override string GetAnalyticName()
		{
			return "attack_wall";
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
