using System;
using System.Collections.Generic;
using System.ComponentModel;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The abilities a character has, each made from its game data for this character.
	/// </summary>
	public class AbilityList : OnyxBehavior
	{
		private readonly List<GenericAbility> m_abilities = new List<GenericAbility>();

		/// <summary>
		/// The abilities picked at character creation (level 1), kept so a respec can give them back.
		/// </summary>
		public List<GenericAbilityGameData> AbilitiesLevel1 = new List<GenericAbilityGameData>();

		public List<GenericAbility> Abilities
		{
			get { return m_abilities; }
		}

		public GenericAbility this[int index]
		{
			get { return m_abilities[index]; }
		}

		/// <summary>
		/// Raised after an ability is added (ItemAdded, at its index) or removed (ItemDeleted, at the
		/// index it had).
		/// </summary>
		public event ListChangedEventHandler OnListChanged;

		/// <summary>
		/// Whether the abilities count among those the game tracks; a preview character's do not.
		/// </summary>
		public bool ShouldRegisterAbilitiesWithAbilityManager = true;

		/// <summary>
		/// Gives the character the ability of this data and returns it; null for no data.
		/// </summary>
		public GenericAbility AddAbility(GenericAbilityGameData abilityData, AbilitySource source)
		{
			if (DataObject.IsNullOrEmpty(abilityData))
			{
				return null;
			}
			GenericAbility ability = InstantiateAbility(abilityData);
			ability.Initialize(abilityData, gameObject, source);
			m_abilities.Add(ability);
			if (abilityData.IsPassive)
			{
				ability.Activate(gameObject);
			}
			RaiseListChanged(ListChangedType.ItemAdded, m_abilities.Count - 1);
			return ability;
		}

		/// <summary>
		/// Removes one ability of this data, preferring one the character has for good; returns
		/// whether one was removed.
		/// </summary>
		public bool RemoveAbility(GenericAbilityGameData abilityData)
		{
			GenericAbility ability = FindAbilityInstance(abilityData);
			if (ability == null)
			{
				return false;
			}
			Remove(ability);
			return true;
		}

		public void Remove(GenericAbility ability)
		{
			int index = ability != null ? m_abilities.IndexOf(ability) : -1;
			if (index >= 0)
			{
				m_abilities.RemoveAt(index);
				ability.Release();
				RaiseListChanged(ListChangedType.ItemDeleted, index);
			}
		}

		/// <summary>
		/// Removes every ability the predicate picks.
		/// </summary>
		public void RemoveAbilities(Func<GenericAbility, bool> shouldRemove)
		{
			for (int i = m_abilities.Count - 1; i >= 0; i--)
			{
				if (shouldRemove(m_abilities[i]))
				{
					Remove(m_abilities[i]);
				}
			}
		}

		private void RaiseListChanged(ListChangedType changeType, int index)
		{
			if (OnListChanged != null)
			{
				OnListChanged(this, new ListChangedEventArgs(changeType, index));
			}
		}

		public void Clear()
		{
			for (int i = m_abilities.Count - 1; i >= 0; i--)
			{
				GenericAbility ability = m_abilities[i];
				m_abilities.RemoveAt(i);
				ability.Release();
			}
		}

		/// <summary>
		/// Removes the abilities granted by status effects.
		/// </summary>
		public void RemoveTemporaryAbilities()
		{
			for (int i = m_abilities.Count - 1; i >= 0; i--)
			{
				if (m_abilities[i].StatusEffectGrantingAbility != null)
				{
					Remove(m_abilities[i]);
				}
			}
		}

		public bool HasAbility(GenericAbilityGameData abilityData)
		{
			return FindAbilityInstance(abilityData) != null;
		}

		/// <summary>
		/// Whether the character has the ability of this data other than through a status effect.
		/// </summary>
		public bool HasAbilityPermanently(GenericAbilityGameData abilityData)
		{
			for (int i = 0; i < m_abilities.Count; i++)
			{
				if (m_abilities[i].GenericAbilityData == abilityData && m_abilities[i].StatusEffectGrantingAbility == null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The character's ability of this data, one it has for good first; null when it has none.
		/// </summary>
		public GenericAbility FindAbilityInstance(GenericAbilityGameData abilityData)
		{
			if (abilityData == null)
			{
				return null;
			}
			GenericAbility temporary = null;
			for (int i = 0; i < m_abilities.Count; i++)
			{
				if (m_abilities[i].GenericAbilityData == abilityData)
				{
					if (m_abilities[i].StatusEffectGrantingAbility == null)
					{
						return m_abilities[i];
					}
					if (temporary == null)
					{
						temporary = m_abilities[i];
					}
				}
			}
			return temporary;
		}

		public T FindAbilityByType<T>() where T : GenericAbility
		{
			for (int i = 0; i < m_abilities.Count; i++)
			{
				T ability = m_abilities[i] as T;
				if (ability != null)
				{
					return ability;
				}
			}
			return null;
		}

		public List<T> FindAbilitiesByType<T>() where T : GenericAbility
		{
			List<T> result = new List<T>();
			for (int i = 0; i < m_abilities.Count; i++)
			{
				T ability = m_abilities[i] as T;
				if (ability != null)
				{
					result.Add(ability);
				}
			}
			return result;
		}

		/// <summary>
		/// Adds to the list the spells of this character, up to the spell level (0 for any), that
		/// the other list does not have and the list does not hold yet.
		/// </summary>
		public void FindNewSpells(List<GenericAbilityGameData> spells, AbilityList other, int maxSpellLevel)
		{
			for (int i = 0; i < m_abilities.Count; i++)
			{
				GenericAbility ability = m_abilities[i];
				if (!ability.IsSpell || (maxSpellLevel > 0 && ability.AbilityLevel > maxSpellLevel))
				{
					continue;
				}
				GenericAbilityGameData data = ability.GenericAbilityData;
				if (spells.Contains(data) || (other != null && other.HasAbility(data)))
				{
					continue;
				}
				spells.Add(data);
			}
		}

		protected override void OnyxDestroy()
		{
			Clear();
			base.OnyxDestroy();
		}

		/// <summary>
		/// The run-time ability class for the kind of data.
		/// </summary>
		private static GenericAbility InstantiateAbility(GenericAbilityGameData abilityData)
		{
			if (abilityData is WoundsTraitGameData)
			{
				return new WoundsTrait();
			}
			if (abilityData is GenericAbilityWithPrimaryAttackOverridesGameData)
			{
				return new GenericAbilityWithPrimaryAttackOverrides();
			}
			if (abilityData is GenericAbilityWithPositionSwapGameData)
			{
				return new GenericAbilityWithPositionSwap();
			}
			if (abilityData is WeaponAttackAbilityGameData)
			{
				return new WeaponAttackAbility();
			}
			if (abilityData is AccruedResourceTraitGameData)
			{
				return new AccruedResourceTrait();
			}
			if (abilityData is FocusTraitGameData)
			{
				return new FocusTrait();
			}
			if (abilityData is ChanterTraitGameData)
			{
				return new ChanterTrait();
			}
			if (abilityData is FlankingAbilityGameData)
			{
				return new FlankingAbility();
			}
			return new GenericAbility();
		}
	}
}
