using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The items a character record starts with: head and chest pieces and its weapon sets, the
	/// first of which is the one drawn. Armor comes from the ArmorComponent of each item worn.
	/// </summary>
	public class EquipmentSetComponent : GameDataComponent
	{
		public static EquipmentSetComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new EquipmentSetComponent();
				}
				return s_empty;
			}
		}

		public EquippableGameData Head
		{
			get { return m_head ?? EquippableGameData.Empty; }
			private set { m_head = value; }
		}

		public EquippableGameData Chest
		{
			get { return m_chest ?? EquippableGameData.Empty; }
			private set { m_chest = value; }
		}

		public WeaponSetData[] WeaponSets { get; private set; } = new WeaponSetData[0];

		/// <summary>
		/// The summed armor rating of the items worn against the damage type; owner, when given,
		/// decides the gender of the item names in the breakdown.
		/// </summary>
		public float CalculateArmorRating(DamageType damageType, GameObject owner, StatBreakdown breakdown = null)
		{
			Gender gender = Gender.Neuter;
			CharacterStats ownerStats = owner != null ? owner.GetComponent<CharacterStats>() : null;
			if (ownerStats != null)
			{
				gender = ownerStats.Gender;
			}

			float armorRating = 0.0f;
			foreach (EquippableGameData item in GetWornItems())
			{
				ArmorComponent armor = item.GetComponent<ArmorComponent>();
				if (armor != null)
				{
					armorRating += StatBreakdown.AddAdditiveBonus(breakdown, armor.CalculateArmorRating(damageType), item.GetName(gender));
				}
			}
			return armorRating;
		}

		public bool IsImmuneToDamageType(DamageType damageType)
		{
			foreach (EquippableGameData item in GetWornItems())
			{
				ArmorComponent armor = item.GetComponent<ArmorComponent>();
				if (armor != null && armor.IsImmuneToDamageType(damageType))
				{
					return true;
				}
			}
			return false;
		}

		private IEnumerable<EquippableGameData> GetWornItems()
		{
			if (!DataObject.IsNullOrEmpty(Head))
			{
				yield return Head;
			}
			if (!DataObject.IsNullOrEmpty(Chest))
			{
				yield return Chest;
			}
			if (WeaponSets != null && WeaponSets.Length > 0 && WeaponSets[0] != null)
			{
				if (!DataObject.IsNullOrEmpty(WeaponSets[0].PrimaryWeapon))
				{
					yield return WeaponSets[0].PrimaryWeapon;
				}
				if (!DataObject.IsNullOrEmpty(WeaponSets[0].SecondaryWeapon))
				{
					yield return WeaponSets[0].SecondaryWeapon;
				}
			}
		}

		private EquippableGameData m_head;
		private EquippableGameData m_chest;

		private static EquipmentSetComponent s_empty = null;
	}
}
