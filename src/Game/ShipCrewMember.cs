using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A character serving on the party's ship: its post, and whether it fell.
	/// </summary>
	[Serializable]
	public class ShipCrewMember
	{
		public GameObject Character;

		/// <summary>
		/// Set for crew posted to defend the ship in boarding fights.
		/// </summary>
		public bool IsDefender;

		public bool IsDead;
	}
}
