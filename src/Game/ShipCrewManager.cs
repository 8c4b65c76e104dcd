using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps the crew of the party's ship; crew who die in a fight are lost from the ship.
	/// </summary>
	public class ShipCrewManager : SingletonBehavior<ShipCrewManager>
	{
		public ShipState Ship = new ShipState();

		public bool IsCrewMember(GameObject character)
		{
			ShipCrewMember member = Ship.FindCrewMember(character);
			return member != null && !member.IsDead;
		}

		public bool IsShipDefender(GameObject character)
		{
			ShipCrewMember member = Ship.FindCrewMember(character);
			return member != null && !member.IsDead && member.IsDefender;
		}

		/// <summary>
		/// Marks the character dead if it was crew; returns whether it was.
		/// </summary>
		public bool TryKillCrewMember(GameObject character)
		{
			ShipCrewMember member = Ship.FindCrewMember(character);
			if (member == null || member.IsDead)
			{
				return false;
			}
			member.IsDead = true;
			return true;
		}
	}
}
