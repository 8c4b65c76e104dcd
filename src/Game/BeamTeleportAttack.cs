using System;

namespace Game
{
	/// <summary>
	/// A teleport whose owner travels along a beam to the destination.
	/// </summary>
	[Serializable]
	public class BeamTeleportAttack : TeleportAttack
	{
		public static readonly Guid TypeID = new Guid("d09b6a38-4e2c-4f71-a5d3-8b7e1c60f2a9");

		public override string GetAnalyticName()
		{
			return "attack_beamTeleport";
		}

		public override Guid GetTypeID()
		{
			return TypeID;
		}
	}
}
