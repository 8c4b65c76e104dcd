using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A group of creatures met together; when it starts, its creatures are brought up to the
	/// party's progression.
	/// </summary>
	public class Encounter : OnyxBehavior
	{
		public List<GameObject> Creatures = new List<GameObject>();

		/// <summary>
		/// Starts the encounter: each of its creatures takes its progression for the party.
		/// </summary>
		public void StartEncounter()
		{
			for (int i = 0; i < Creatures.Count; i++)
			{
				CharacterStats stats = Creatures[i] != null ? Creatures[i].GetComponent<CharacterStats>() : null;
				if (stats != null)
				{
					stats.HandleEncounterStartingProgression(this);
				}
			}
		}
	}
}
