using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// On a character with an animal companion: the companion, and the abilities the character
	/// has picked for it through its progression.
	/// </summary>
	public class AnimalCompanionManager : OnyxBehavior
	{
		public GameObject AnimalCompanion;

		private readonly List<GenericAbilityGameData> m_abilities = new List<GenericAbilityGameData>();

		public List<GenericAbilityGameData> Abilities
		{
			get { return m_abilities; }
		}

		/// <summary>
		/// Takes the progression abilities away from the companion and forgets them.
		/// </summary>
		public void ClearAllProgressionAbilities()
		{
			AbilityList companionAbilities = AnimalCompanion != null ? AnimalCompanion.GetComponent<AbilityList>() : null;
			if (companionAbilities != null)
			{
				for (int i = 0; i < m_abilities.Count; i++)
				{
					companionAbilities.RemoveAbility(m_abilities[i]);
				}
			}
			m_abilities.Clear();
		}

		/// <summary>
		/// The companion left (it died or was dismissed).
		/// </summary>
		public void RemoveAnimalCompanion(GameObject companion)
		{
			if (companion != null && companion == AnimalCompanion)
			{
				AnimalCompanion = null;
			}
		}
	}
}
