using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A spell book worn in the grimoire slot: the spells in it can be cast by its wearer.
	/// </summary>
	[Serializable]
	public class Grimoire : Equippable
	{
		[NonSerialized]
		private readonly List<GenericAbilityGameData> m_spells = new List<GenericAbilityGameData>();

		public List<GenericAbilityGameData> Spells
		{
			get { return m_spells; }
		}

		public bool HasSpell(GenericAbilityGameData spell)
		{
			return spell != null && m_spells.Contains(spell);
		}

		/// <summary>
		/// The grimoire the character wears, or null.
		/// </summary>
		public static Grimoire Find(GameObject character)
		{
			Equipment equipment = character != null ? character.GetComponent<Equipment>() : null;
			if (equipment == null || equipment.CurrentItems == null)
			{
				return null;
			}
			return equipment.CurrentItems.GrimoireOrTrinket as Grimoire;
		}

		/// <summary>
		/// Adds to the list the grimoire's spells, up to the spell level (0 for any), that the other
		/// ability list does not have and the list does not hold yet.
		/// </summary>
		public void FindNewSpells(List<GenericAbilityGameData> spells, AbilityList other, int maxSpellLevel)
		{
			for (int i = 0; i < m_spells.Count; i++)
			{
				GenericAbilityGameData spell = m_spells[i];
				if (DataObject.IsNullOrEmpty(spell) || (maxSpellLevel > 0 && spell.AbilityLevel > maxSpellLevel))
				{
					continue;
				}
				if (spells.Contains(spell) || (other != null && other.HasAbility(spell)))
				{
					continue;
				}
				spells.Add(spell);
			}
		}
	}
}
