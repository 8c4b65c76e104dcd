/*
 * Keeps the ship's crew list and finds the first member whose Character is the given object; a
 * null or unmatched character gives null.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The party's ship and its crew.
	/// </summary>
	[Serializable]
	public class ShipState
	{
		public List<ShipCrewMember> Crew = new List<ShipCrewMember>();

		public ShipCrewMember FindCrewMember(UnityEngine.GameObject character)
		{
			if (character == null)
			{
				return null;
			}
			for (int i = 0; i < Crew.Count; i++)
			{
				if (Crew[i].Character == character)
				{
					return Crew[i];
				}
			}
			return null;
		}
	}
}
